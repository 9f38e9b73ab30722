/*
 * Builds fixed in-memory test data for the car-rental model types: five each of employees,
 * customers, categories, cars, rental orders, rental rates and rental appointments, plus one fully
 * populated appointment. Every call builds new collections and objects, so a test may change what
 * it gets without affecting another. IDs run 1 to 5 in each list, and cars, orders and
 * appointments refer to each other by matching numbers, so data from different helpers can be
 * joined without extra setup.
 */
using System;
using System.Collections.Generic;
using MelvaBex;
using PritaDex.Utils;
using System.Collections.ObjectModel;

namespace PritaDexTests.Mocks
{
    public class FixtureHelper
    {
        #region Mock objects helpers

        /// <summary>
        /// Generates mock <code>IList</code> of 5 <code>Employee</code>(s)
        /// </summary>
        /// <returns></returns>
        public static IList<Employee> CreateListOfEmployees()
        {
            // Only EmployeeID is set; every other property keeps its default value, and the same
            // holds for the customers below.
            IList<Employee> employees = new List<Employee>();
            employees.Add(new Employee { EmployeeID = 1 });
            employees.Add(new Employee { EmployeeID = 2 });
            employees.Add(new Employee { EmployeeID = 3 });
            employees.Add(new Employee { EmployeeID = 4 });
            employees.Add(new Employee { EmployeeID = 5 });
            return employees;
        }

        /// <summary>
        /// Generates mock <code>IList</code> of 5 <code>Customer</code>(s)
        /// </summary>
        /// <returns></returns>
        public static IList<Customer> CreateListOfCustomers()
        {
            IList<Customer> customers = new List<Customer>();
            customers.Add(new Customer { CustomerID = 1 });
            customers.Add(new Customer { CustomerID = 2 });
            customers.Add(new Customer { CustomerID = 3 });
            customers.Add(new Customer { CustomerID = 4 });
            customers.Add(new Customer { CustomerID = 5 });
            return customers;
        }

        /// <summary>
        /// Generates mock <code>IList</code> of 5 <code>Category</code>(ies)
        /// </summary>
        /// <returns></returns>
        public static IList<Category> CreateListOfCategories()
        {
            IList<Category> categories = new List<Category>();
            // The name and image strings end in the same number as the ID, so a test that looks a
            // category up by ID can also check its text fields, e.g. ID 3 pairs with "CategoryName
            // 3".
            categories.Add(new Category { CategoryID = 1, CategoryName = "CategoryName 1", ImageFileName = "Image File Name 1" });
            categories.Add(new Category { CategoryID = 2, CategoryName = "CategoryName 2", ImageFileName = "Image File Name 2" });
            categories.Add(new Category { CategoryID = 3, CategoryName = "CategoryName 3", ImageFileName = "Image File Name 3" });
            categories.Add(new Category { CategoryID = 4, CategoryName = "CategoryName 4", ImageFileName = "Image File Name 4" });
            categories.Add(new Category { CategoryID = 5, CategoryName = "CategoryName 5", ImageFileName = "Image File Name 5" });
            return categories;
        }

        /// <summary>
        /// Generates mock <code>IList</code> of 5 <code>Car</code>(s)
        /// </summary>
        /// <returns></returns>
        public static List<Car> CreateListOfCars()
        {
            // Returned as a concrete List rather than an IList, unlike the other list helpers.
            List<Car> cars = new List<Car>();
            // CategoryID equals CarID for each car, so car n belongs to the category with ID n
            // from CreateListOfCategories; no ImageFileName is set on any car.
            cars.Add(new Car { CarID = 1, CategoryID = 1, Make = "Audi", Model = "A3" });
            cars.Add(new Car { CarID = 2, CategoryID = 2, Make = "Opel", Model = "Vectra" });
            cars.Add(new Car { CarID = 3, CategoryID = 3, Make = "Opel", Model = "Corsa" });
            cars.Add(new Car { CarID = 4, CategoryID = 4, Make = "Opel", Model = "Zafira" });
            cars.Add(new Car { CarID = 5, CategoryID = 5, Make = "Toyota", Model = "Corolla" });
            return cars;
        }

        /// <summary>
        /// Generates mock <code>IList</code> of 5 <code>RentalOrder</code>(s)
        /// </summary>
        /// <returns></returns>
        public static IList<RentalOrder> CreateListOfRentalOrders()
        {
            IList<RentalOrder> rentalOrders = new List<RentalOrder>();
            // Each order's CarID equals its RentalOrderID, linking order n to car n from
            // CreateListOfCars; all five share one fixed start, with the end exactly one day
            // later.
            rentalOrders.Add(new RentalOrder { RentalOrderID = 1, CarID = 1, RentStartDate = new DateTime(2011, 05, 01, 13, 21, 32), RentEndDate = new DateTime(2011, 05, 02, 13, 21, 32) });
            rentalOrders.Add(new RentalOrder { RentalOrderID = 2, CarID = 2, RentStartDate = new DateTime(2011, 05, 01, 13, 21, 32), RentEndDate = new DateTime(2011, 05, 02, 13, 21, 32) });
            rentalOrders.Add(new RentalOrder { RentalOrderID = 3, CarID = 3, RentStartDate = new DateTime(2011, 05, 01, 13, 21, 32), RentEndDate = new DateTime(2011, 05, 02, 13, 21, 32) });
            rentalOrders.Add(new RentalOrder { RentalOrderID = 4, CarID = 4, RentStartDate = new DateTime(2011, 05, 01, 13, 21, 32), RentEndDate = new DateTime(2011, 05, 02, 13, 21, 32) });
            rentalOrders.Add(new RentalOrder { RentalOrderID = 5, CarID = 5, RentStartDate = new DateTime(2011, 05, 01, 13, 21, 32), RentEndDate = new DateTime(2011, 05, 02, 13, 21, 32) });
            return rentalOrders;
        }

        /// <summary>
        /// Generates mock <code>IList</code> of 5 <code>RentalRate</code>(s)
        /// </summary>
        /// <returns></returns>
        public static IList<RentalRate> CreateListOfRentalRates()
        {
            IList<RentalRate> rentalRates = new List<RentalRate>();
            // CategoryID does not follow RentalRateID: the five rates cover categories 2, 1, 4, 3
            // and 5, so each category has exactly one rate, but a lookup must go by CategoryID,
            // not by position or rate ID.
            rentalRates.Add(new RentalRate { RentalRateID = 1, CategoryID = 2, Daily = 2, Monthly = 44, Weekly = 12 });
            rentalRates.Add(new RentalRate { RentalRateID = 2, CategoryID = 1, Daily = 1, Monthly = 22, Weekly = 6 });
            // The amounts follow no fixed ratio; here Weekly 33 is above Monthly 11, so tests
            // should compare the values as given rather than derive one from another.
            rentalRates.Add(new RentalRate { RentalRateID = 3, CategoryID = 4, Daily = 5, Monthly = 11, Weekly = 33 });
            rentalRates.Add(new RentalRate { RentalRateID = 4, CategoryID = 3, Daily = 1, Monthly = 13, Weekly = 9 });
            rentalRates.Add(new RentalRate { RentalRateID = 5, CategoryID = 5, Daily = 5, Monthly = 36, Weekly = 12 });
            return rentalRates;
        }



        /// <summary>
        /// Generates mock <code>IList</code> of 5 <code>RentalAppointment</code>(s)
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<RentalAppointment> CreateListOfRentalAppointments()
        {
            // Start and End come from separate reads of the clock, so each span is one day plus
            // the ticks between reads, and the times differ from one call to the next; compare
            // dates with a tolerance or not at all.
            ObservableCollection<RentalAppointment> rentalAppointments = new ObservableCollection<RentalAppointment>();
            // UniqueId and CarID are strings here, holding the same numbers 1 to 5 used as integer
            // IDs elsewhere in this helper.
            rentalAppointments.Add(new RentalAppointment { UniqueId = "1", Start = DateTime.Now, End = DateTime.Now.AddDays(1), CarID = "1" });
            rentalAppointments.Add(new RentalAppointment { UniqueId = "2", Start = DateTime.Now, End = DateTime.Now.AddDays(1), CarID = "2" });
            rentalAppointments.Add(new RentalAppointment { UniqueId = "3", Start = DateTime.Now, End = DateTime.Now.AddDays(1), CarID = "3" });
            rentalAppointments.Add(new RentalAppointment { UniqueId = "4", Start = DateTime.Now, End = DateTime.Now.AddDays(1), CarID = "4" });
            rentalAppointments.Add(new RentalAppointment { UniqueId = "5", Start = DateTime.Now, End = DateTime.Now.AddDays(1), CarID = "5" });
            return rentalAppointments;
        }

        /// <summary>
        /// Creates <code>RentalAppointment</code> object for testing purposes
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static RentalAppointment CreateRentalAppointment(DateTime? startDate, DateTime? endDate)
        {
            RentalAppointment rentalAppointment = new RentalAppointment();
            // Every property but the dates is fixed, so two calls differ only in Start and End,
            // which AssertHelper.AreEqual does not compare; it would treat the two results as
            // equal.
            rentalAppointment.UniqueId = "1337";
            // A null argument falls back to the current time; when both are null the clock is read
            // twice, so End may be a few ticks after Start rather than equal to it.
            rentalAppointment.Start = startDate.HasValue ? startDate.Value : DateTime.Now;
            rentalAppointment.End = endDate.HasValue ? endDate.Value : DateTime.Now;
            rentalAppointment.ImageFileName = "imageFileName";
            rentalAppointment.CarID = "1";
            rentalAppointment.Model = "C 200 Kompressor";
            rentalAppointment.ID = 99;
            rentalAppointment.Importance = Telerik.Windows.Controls.Scheduler.Importance.High;
            rentalAppointment.Subject = "subject";

            return rentalAppointment;
        }

        #endregion
    }
}
