/*
 * Implements the repository factory by returning the car, category and rental-rate repositories a
 * test assigns. Each Create call returns that same instance every time. The order, customer and
 * employee creators always return null.
 */
namespace PritaDexTests.Mocks
{
    using PritaDex.Repositories;
    using PritaDex.Utils;

    /// <summary>
    /// Hands out the repositories the test sets; the others are null.
    /// </summary>
    class RepositoryFactoryMock : IRepositoryFactory
    {
        public CarRepository CarRepository { get; set; }

        public CategoryRepository CategoryRepository { get; set; }

        public RentalRateRepository RentalRateRepository { get; set; }

        /// <summary>
        /// Returns null until the test sets CarRepository.
        /// </summary>
        public CarRepository CreateCarRepository() { return CarRepository; }

        public CategoryRepository CreateCategoryRepository() { return CategoryRepository; }

        public RentalOrderRepository CreateRentalOrderRepository() { return null; }

        public RentalRateRepository CreateRentalRateRepository() { return RentalRateRepository; }

        public CustomerRepository CreateCustomerRepository() { return null; }

        public EmployeeRepository CreateEmployeeRepository() { return null; }
    }
}
