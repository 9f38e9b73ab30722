namespace PritaDex.Repositories {

    using System;
    using System.Collections.Generic;
    using MelvaBex;
    using PritaDexService;

    ///<summary>
    /// The car repository.
    ///</summary>
    public class CarRepository: RepositoryBase {
        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        public CarRepository(PritaDexContext context)
            : base(context) {
        }

        ///<summary>
        /// Gets one page of the cars that match the filter, in the sort order.
        ///</summary>
        public virtual void GetCars(int startRowIndex, int maximumRows, string filterExpression, string sortExpression, Action<IEnumerable<Car>> completedAction) {
            this.Load(this.Context.GetSpecificCarsQuery(startRowIndex, maximumRows, sortExpression, filterExpression), completedAction);
        }

        ///<summary>
        /// Gets the number of cars that match the filter.
        ///</summary>
        public virtual void GetCarsCount(string filterExpression, Action<int> completedAction) {
            this.Context.GetCarsCount(filterExpression, operation => completedAction(operation.Value), null);
        }

        ///<summary>
        /// Gets all cars.
        ///</summary>
        public virtual void GetAllCars(Action<IEnumerable<Car>> completedAction) {
            this.Load(this.Context.GetCarsQuery(), completedAction);
        }

        ///<summary>
        /// Gets the cars of the category.
        ///</summary>
        public virtual void GetCarsByCategory(int categoryID, Action<IEnumerable<Car>> completedAction) {
            this.Load(this.Context.GetCarsByCategoryQuery(categoryID), completedAction);
        }
    }
}
