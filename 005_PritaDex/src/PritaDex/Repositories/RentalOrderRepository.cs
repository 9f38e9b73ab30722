namespace PritaDex.Repositories {

    using PritaDexService;

    ///<summary>
    /// The rental order repository.
    ///</summary>
    public class RentalOrderRepository: RepositoryBase {
        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        public RentalOrderRepository(PritaDexContext context)
            : base(context) {
        }
    }
}
