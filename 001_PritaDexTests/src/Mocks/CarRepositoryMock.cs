/*
 * Stands in for the car repository in tests. Each override records the arguments it received and
 * flags that it ran, then calls the supplied callback straight away with data the test placed in
 * Cars or CarsByCategory beforehand. Because the callback runs before the method returns, a test
 * can check the results and the recorded parameters right after the call.
 */
namespace PritaDexTests.Mocks
{
    using PritaDex.Repositories;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MelvaBex;

    class CarRepositoryMock : CarRepository
    {
        #region Properties
        public bool GetCarsCalled { get; set; }

        public int StartRowIndexParam { get; set; }

        public int MaximumRowsParam { get; set; }

        public string FilterExpressionParam { get; set; }

        public string SortExpressionParam { get; set; }

        public IEnumerable<Car> CarsByCategory { get; set; }

        public int CategoryIDParameter { get; set; }

        public bool GetCarsByCategoryCalled { get; set; }
        #endregion

        /// <summary>
        /// Passes null to the base constructor; the overrides below answer only from this mock's
        /// own properties.
        /// </summary>
        public CarRepositoryMock()
                : base(null)
        { }

        public IEnumerable<Car> Cars { get; set; }

        #region Methods
        public override void GetCars(int startRowIndex, int maximumRows, string filterExpression, string sortExpression, Action<IEnumerable<Car>> completedAction)
        {
            GetCarsCalled = true;
            this.StartRowIndexParam = startRowIndex;
            this.MaximumRowsParam = maximumRows;
            this.FilterExpressionParam = filterExpression;
            this.SortExpressionParam = sortExpression;

            completedAction(Cars);
        }

        public override void GetCarsCount(string filterExpression, Action<int> completedAction)
        {
            // Counts whatever is in Cars and ignores the filter, so it matches GetCars only if the
            // test keeps them consistent. Cars must be set first, since Count() on null throws
            // ArgumentNullException.
            completedAction(Cars.Count());
        }

        public override void GetAllCars(Action<IEnumerable<Car>> completedAction)
        {
            completedAction(Cars);
        }

        public override void GetCarsByCategory(int categoryID, Action<IEnumerable<Car>> completedAction)
        {
            this.CategoryIDParameter = categoryID;

            this.GetCarsByCategoryCalled = true;
            completedAction(this.CarsByCategory);
        }
        #endregion

    }

}
