/*
 * Declares a factory with one method for each of the six repository types; the interface does not
 * say whether a call returns a new or a shared instance.
 */
namespace PritaDex.Utils {

    using Repositories;

    ///<summary>
    /// Hands out the repositories.
    ///</summary>
    public interface IRepositoryFactory {
        CarRepository CreateCarRepository();

        CategoryRepository CreateCategoryRepository();

        RentalOrderRepository CreateRentalOrderRepository();

        RentalRateRepository CreateRentalRateRepository();

        CustomerRepository CreateCustomerRepository();

        EmployeeRepository CreateEmployeeRepository();
    }
}
