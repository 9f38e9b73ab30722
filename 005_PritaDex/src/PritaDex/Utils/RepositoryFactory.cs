namespace PritaDex.Utils {

    using Repositories;
	using PritaDexService;

    ///<summary>
    /// The repository factory.
    ///</summary>
    public class RepositoryFactory: IRepositoryFactory {
        /// <summary>
        /// This field is shared by all callers. It is null until Instance is first read or is
        /// explicitly set.
        /// </summary>
        private static IRepositoryFactory instance;

        ///<summary>
        /// Gets the instance.
        ///</summary>
        public static IRepositoryFactory Instance {
            // The instance is created lazily on first read, with no locking. Two concurrent first
            // reads could each create a separate factory.
            get { 
				if (instance == null) {
        			instance = new RepositoryFactory();
				}

				return instance; 
			}
            // The setter lets a different factory replace the shared one. Setting null makes the
            // next read create a fresh RepositoryFactory.
            set { instance = value; }
        }
        
        /// <summary>
        /// This field is null until Service is assigned. Repositories created before that receive
        /// null.
        /// </summary>
        private PritaDexContext service;

        ///<summary>
        /// Gets or sets the service.
        ///</summary>
        public PritaDexContext Service {
            get { return this.service; }
            set { this.service = value; }
        }

        ///<summary>
        /// Creates the car repository.
        ///</summary>
        public CarRepository CreateCarRepository() {
            // Each call returns a new repository over the current Service value. A repository
            // already created keeps the context it was given if Service later changes.
            return new CarRepository(Service);
        }

        ///<summary>
        /// Creates the category repository.
        ///</summary>
        public CategoryRepository CreateCategoryRepository() {
            return new CategoryRepository(Service);
        }

        ///<summary>
        /// Creates the rental order repository.
        ///</summary>
        public RentalOrderRepository CreateRentalOrderRepository() {
            return new RentalOrderRepository(Service);
        }

        ///<summary>
        /// Creates the rental rate repository.
        ///</summary>
        public RentalRateRepository CreateRentalRateRepository() {
            return new RentalRateRepository(Service);
        }

        ///<summary>
        /// Creates the customer repository.
        ///</summary>
        public CustomerRepository CreateCustomerRepository() {
            return new CustomerRepository(Service);
        }

		///<summary>
        /// Creates the employee repository.
        ///</summary>
        public EmployeeRepository CreateEmployeeRepository() {
            return new EmployeeRepository(Service);
        }
    }
}
