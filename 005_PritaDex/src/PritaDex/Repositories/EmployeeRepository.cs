namespace PritaDex.Repositories {

    using PritaDexService;

    ///<summary>
    /// The employee repository.
    ///</summary>
    public class EmployeeRepository: RepositoryBase {
        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        public EmployeeRepository(PritaDexContext context)
            : base(context) {
        }
    }
}
