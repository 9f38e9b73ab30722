namespace PritaDex.Repositories {

    using PritaDexService;

    ///<summary>
    /// The customer repository.
    ///</summary>
    public class CustomerRepository: RepositoryBase {
        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        public CustomerRepository(PritaDexContext context)
            : base(context) {
        }
    }
}
