// Stand-in for the PritaDex domain service (WCF RIA Services), named in 005's address
// PritaDexService-PritaDexService.svc, which cannot be had: the operations 005's PritaDexContext
// calls, by their names and parameters, over the cars (with their rental orders), categories and
// rental rates read once from PritaDex.xml. Filter and sort expressions are Dynamic LINQ; an
// empty one means none.
namespace PritaDexService
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Dynamic.Core;
    using System.Xml.Serialization;
    using Model;

    public class PritaDexService
    {
        private static readonly Store Data = (Store)new XmlSerializer(typeof(Store))
            .Deserialize(typeof(PritaDexService).Assembly.GetManifestResourceStream("PritaDex.xml"));

        public IQueryable<Car> GetCars()
        {
            return Data.Cars.AsQueryable();
        }

        public IQueryable<Car> GetCarsByCategory(int categoryID)
        {
            return this.GetCars().Where(c => c.CategoryID == categoryID);
        }

        public IQueryable<Category> GetCategories()
        {
            return Data.Categories.AsQueryable();
        }

        public IQueryable<RentalRate> GetRentalRates()
        {
            return Data.RentalRates.AsQueryable();
        }

        /// <summary>
        /// The page of the cars that match the filter, in the sort order.
        /// </summary>
        public IQueryable<Car> GetSpecificCars(int startRowIndex, int maximumRows, string sortExpression, string filterExpression)
        {
            IQueryable<Car> cars = this.Filter(filterExpression);
            if (!string.IsNullOrEmpty(sortExpression))
            {
                cars = cars.OrderBy(sortExpression);
            }
            return cars.Skip(startRowIndex).Take(maximumRows);
        }

        public int GetCarsCount(string filterExpression)
        {
            return this.Filter(filterExpression).Count();
        }

        private IQueryable<Car> Filter(string filterExpression)
        {
            return string.IsNullOrEmpty(filterExpression) ? this.GetCars() : this.GetCars().Where(filterExpression);
        }

        /// <summary>
        /// The shape of PritaDex.xml.
        /// </summary>
        public class Store
        {
            public List<Car> Cars { get; set; }

            public List<Category> Categories { get; set; }

            public List<RentalRate> RentalRates { get; set; }
        }
    }
}
