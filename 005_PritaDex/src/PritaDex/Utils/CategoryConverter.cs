namespace PritaDex.Utils {

    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using MelvaBex;

    ///<summary>
    /// Turns a car's category id into its category's name from ModelCache or, with the parameter
    /// "Daily", into the category's daily rental rate; nothing until they are loaded.
    ///</summary>
    public class CategoryConverter : IValueConverter {
        ///<summary>
        /// Gets the category's name or daily rate.
        ///</summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            int? categoryID = value as int?;
            if ((string)parameter == "Daily") {
                RentalRate rentalRate = (ModelCache.Instance.RentalRates ?? Enumerable.Empty<RentalRate>()).FirstOrDefault(r => r.CategoryID == categoryID);
                return rentalRate == null ? null : rentalRate.Daily;
            }

            Category category = (ModelCache.Instance.Categories ?? Enumerable.Empty<Category>()).FirstOrDefault(c => c.CategoryID == categoryID);
            return category == null ? null : category.CategoryName;
        }

        ///<summary>
        /// Not supported: the list is read-only.
        ///</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
