/*
 * Unit tests for the main car-search view model, driven through a mock subclass, with repository,
 * date and cache services replaced by mocks. TestInitialize puts the mocks into the static
 * singletons RepositoryFactory.Instance, DateService.Instance and ModelCache.Instance and then
 * builds the view model, so view-model code finds the mocks when it runs. TestCleanup sets those
 * singletons back to null. Each test changes the view model through a property setter, a command,
 * Initialize or GetCars. It then checks what the car repository mock recorded (sort, filter, row
 * count, start row, whether a fetch happened), the view model's state, or which PropertyChanged
 * names were raised.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.Linq;
using MelvaBex;
using System.ServiceModel.DomainServices.Client;
using PritaDex.ViewModels;
using PritaDex.DomainServices;
using Telerik.Windows.Controls.Scheduler;
using PritaDexTests.Mocks;
using Telerik.Windows.Data;
using PritaDex.Utils;
using System.Collections.ObjectModel;


namespace PritaDexTests
{
    /// <summary>
    /// Every test gets a new view model and new mocks from TestInitialize, so no state carries over
    /// from one test to the next.
    /// </summary>
    [TestClass]
    public class MainViewModelTest
    {
        /// <summary>
        /// The fixture list the car repository mock returns; GetCarsTest expects the view model's
        /// Cars to hold these same items in the same order.
        /// </summary>
        private List<Car> cars;
        private CarRepositoryMock carRepositoryMock;
        private MainViewModelMock modelMock;
        private RepositoryFactoryMock repositoryFactoryMock;
        private DateServiceMock dateServiceMock;
        /// <summary>
        /// now and today are the same instant, 2013-09-04 13:21:15, so the mock's Today has a time
        /// of day and is not midnight; the date and time setter tests and SearchTodayCommandTest
        /// build their expected values from this.
        /// </summary>
        private DateTime now;
        private DateTime today;
        private ModelCacheMock modelCacheMock;
        private CategoryRepositoryMock categoryRepositoryMock;

        [TestInitialize()]
        public void TestInitialize()
        {
            // A new fixture list each time, so a test that changes it cannot affect later tests.
            cars = FixtureHelper.CreateListOfCars();

            now = new DateTime(2013, 09, 04, 13, 21, 15);
            today = new DateTime(2013, 09, 04, 13, 21, 15);

            // The repository mock returns the cars list and records the sort, filter, maximum rows
            // and start row arguments of the last GetCars call, plus a GetCarsCalled flag.
            carRepositoryMock = new CarRepositoryMock
            {
                Cars = cars,
            };

            categoryRepositoryMock = new CategoryRepositoryMock();

            repositoryFactoryMock = new RepositoryFactoryMock
            {
                CarRepository = carRepositoryMock,
                CategoryRepository = categoryRepositoryMock,
            };
            // RepositoryFactory.Instance is static and shared by everything in the process, which
            // is why TestCleanup sets it back to null.
            RepositoryFactory.Instance = repositoryFactoryMock;

            dateServiceMock = new DateServiceMock
            {
                Now = now,
                Today = today,
            };
            // With a fixed Now and Today, the expected date and time values in the tests are known
            // in advance and do not depend on the real clock.
            DateService.Instance = dateServiceMock;

            modelCacheMock = new ModelCacheMock();
            ModelCache.Instance = modelCacheMock;

            // Built last, after all three singletons are set, so any view-model code that reads
            // them finds the mocks.
            modelMock = new MainViewModelMock(new GenericViewMock());
        }

        [TestCleanup]
        public void TestCleanup()
        {
            // Clearing the singletons keeps this class's mocks from leaking into other test
            // classes that run in the same process.
            RepositoryFactory.Instance = null;
            DateService.Instance = null;
            ModelCache.Instance = null;
        }

        [TestMethod]
        public void InitializeTest()
        {
            // Initialize must ask the cache to load categories and rental rates, register at least
            // one action to run on load, and fetch cars from the repository.
            modelMock.Initialize();

            Assert.IsTrue(modelCacheMock.LoadCategoriesCalled);
            Assert.IsTrue(modelCacheMock.LoadRentalRatesCalled);
            Assert.IsTrue(modelCacheMock.OnLoadActions.Count() > 0);

            Assert.IsTrue(carRepositoryMock.GetCarsCalled);
        }

        [TestMethod]
        public void GetCarsTest()
        {
            // Date and time are separate inputs; the expected filter takes year, month and day
            // from the date values and hour, minute and second from the time values.
            DateTime rentalPickUpDate = new DateTime(2012, 08, 03, 13, 21, 15);
            DateTime rentalPickUpTime = new DateTime(2012, 08, 03, 13, 21, 15);
            DateTime rentalReturnDate = new DateTime(2012, 08, 04, 13, 21, 15);
            DateTime rentalReturnTime = new DateTime(2012, 08, 04, 13, 21, 15);
            // A user filter is set, so the expected filter has two parts: the rental-order clause
            // and this filter, joined with &&.
            string filterExpression = "Make == \"Audi\"";
            string sortExpression = "Make asc";
            int maximumRows = 20;

            modelMock.RentalPickUpDate = rentalPickUpDate;
            modelMock.RentalPickUpTime = rentalPickUpTime;
            modelMock.RentalReturnDate = rentalReturnDate;
            modelMock.RentalReturnTime = rentalReturnTime;
            // Setting these collections starts a fetch of its own (see the descriptor property
            // tests); the GetCars call below runs again and overwrites the recorded arguments.
            modelMock.FilterDescriptorCollection = new FilterDescriptorCollection();
            modelMock.SortDescriptorCollection = new SortDescriptorCollection();

            // The mock returns these strings in place of building expressions from the empty
            // descriptor collections.
            modelMock.FilterExpressionToReturn = filterExpression;
            modelMock.SortExpressionToReturn = sortExpression;
            modelMock.MaximumRows = maximumRows;

            // Worked example: pick-up 2012-08-03 13:21:15 and return 2012-08-04 13:21:15 give
            // "RentalOrders.All(RentStartDate >= DateTime(2012,8,4,13,21,15) || RentEndDate <=
            // DateTime(2012,8,3,13,21,15)) && Make == \"Audi\"".
            string expectedFilterExpression = GenerateExpectedOrderFilterExpression(rentalPickUpDate, rentalPickUpTime, rentalReturnDate, rentalReturnTime, filterExpression);

            modelMock.GetCars();

            // The sort string must reach the repository unchanged, and the filter must match the
            // expected string exactly, down to spacing and the order of its parts.
            Assert.AreEqual(sortExpression, carRepositoryMock.SortExpressionParam);
            Assert.AreEqual(expectedFilterExpression, carRepositoryMock.FilterExpressionParam);

            // ItemCount must match the number of returned cars, here the size of the fixture list.
            CollectionAssert.AreEqual(cars, modelMock.Cars.ToList());
            Assert.AreEqual(cars.Count, modelMock.ItemCount);

            Assert.AreEqual(maximumRows, carRepositoryMock.MaximumRowsParam);
        }

        /// <summary>
        /// Builds the filter the view model must send. It keeps a car when every one of its rental
        /// orders starts at or after the requested return, or ends at or before the requested
        /// pick-up, so the car has no order that overlaps the requested period. The return time
        /// goes into the RentStartDate test and the pick-up time into the RentEndDate test, which
        /// is why the format arguments are in that order.
        /// </summary>
        private string GenerateExpectedOrderFilterExpression(DateTime pickUpDate, DateTime pickUpTime, DateTime returnDate, DateTime returnTime, string filterExpression)
        {
            string rentalPickUp = GetDateTimeStringForDynamicLinq(pickUpDate, pickUpTime);
            string rentalReturn = GetDateTimeStringForDynamicLinq(returnDate, returnTime);

            string orderFilterExpression = String.Format("RentalOrders.All(RentStartDate >= {0} || RentEndDate <= {1})", rentalReturn, rentalPickUp);

            // A null or empty user filter leaves just the rental-order clause, with no trailing
            // &&.
            if (!String.IsNullOrEmpty(filterExpression))
            {
                orderFilterExpression = String.Format("{0} && {1}", orderFilterExpression, filterExpression);
            }

            return orderFilterExpression;
        }

        /// <summary>
        /// Plain integer formatting adds no leading zeros, so 3 August 2012 at 13:21:15 becomes
        /// "DateTime(2012,8,3,13,21,15)".
        /// </summary>
        private string GetDateTimeStringForDynamicLinq(DateTime date, DateTime time)
        {
            return String.Format("DateTime({0},{1},{2},{3},{4},{5})",
                                                                                    date.Year,
                                                                                    date.Month,
                                                                                    date.Day,
                                                                                    time.Hour,
                                                                                    time.Minute,
                                                                                    time.Second);
        }

        [TestMethod]
        public void GetCarsTest_PickUpDateBiggerThanReturnDate()
        {
            // The expected message must match the view model's text exactly, character for
            // character.
            string errorMessageExpected = "The rental return date must be before the rental pickup one!";

            // Uses the real clock, not the mock; only the order matters, with pick-up one day
            // after return, so GetCars must show the message.
            modelMock.RentalPickUpDate = DateTime.Now.AddDays(1);
            modelMock.RentalReturnDate = DateTime.Now;

            modelMock.GetCars();

            Assert.AreEqual(errorMessageExpected, modelMock.MessageShown);
        }

        [TestMethod]
        public void GetCarsTest_SortDescriptorCollectionIsNull()
        {
            // A placeholder value is stored first, so the assertion shows that GetCars really sent
            // an empty sort string when no sort collection was set, rather than the field just
            // staying empty.
            carRepositoryMock.SortExpressionParam = "default";

            modelMock.GetCars();

            Assert.AreEqual(String.Empty, carRepositoryMock.SortExpressionParam);
        }

        [TestMethod]
        public void SortDescriptorCollectionPropertyTest()
        {
            SortDescriptorCollection expectedSortDescriptorCollection = new SortDescriptorCollection();

            // Setting the collection must store the same instance and also start a car fetch.
            modelMock.SortDescriptorCollection = expectedSortDescriptorCollection;

            Assert.AreSame(expectedSortDescriptorCollection, modelMock.SortDescriptorCollection);
            Assert.IsTrue(carRepositoryMock.GetCarsCalled);
        }

        [TestMethod]
        public void FilterDescriptorCollectionPropertyTest()
        {
            FilterDescriptorCollection expectedFilterDescriptorCollection = new FilterDescriptorCollection();

            // Like the sort collection, assigning a filter collection must keep the instance and
            // fetch the cars again.
            modelMock.FilterDescriptorCollection = expectedFilterDescriptorCollection;

            Assert.AreSame(expectedFilterDescriptorCollection, modelMock.FilterDescriptorCollection);
            Assert.IsTrue(carRepositoryMock.GetCarsCalled);
        }

        [TestMethod]
        public void SetCarsPropertyTest()
        {
            string eventCalled = String.Empty;
            // Only the name of the last event raised is kept; the assertion expects it to be
            // "Cars".
            modelMock.PropertyChanged += (sender, e) => eventCalled = e.PropertyName;

            ObservableCollection<Car> expectedValue = new ObservableCollection<Car>(cars);

            modelMock.Cars = expectedValue;
            Assert.AreSame(expectedValue, modelMock.Cars);
            Assert.AreEqual("Cars", eventCalled);
        }

        [TestMethod]
        public void SetCarsPropertyTest_NewValueSameAsOld()
        {
            ObservableCollection<Car> expectedValue = new ObservableCollection<Car>(cars);

            // The handler is attached only after the first assignment, so only the second
            // assignment, with the same instance, could set the flag.
            modelMock.Cars = expectedValue;

            bool eventCalled = false;
            modelMock.PropertyChanged += (sender, e) => eventCalled = true;

            modelMock.Cars = expectedValue;

            // Assigning a reference the property already holds must raise no PropertyChanged
            // event.
            Assert.IsFalse(eventCalled);
        }

        [TestMethod]
        public void MaximumRowsPropertyTest()
        {
            string eventCalled = String.Empty;
            modelMock.PropertyChanged += (sender, e) => eventCalled = e.PropertyName;

            int expectedValue = 11;
            // The value 11 is only a number different from the default; the setter must store it
            // and raise "MaximumRows".
            modelMock.MaximumRows = expectedValue;

            Assert.AreEqual(expectedValue, modelMock.MaximumRows);
            Assert.AreEqual("MaximumRows", eventCalled);
        }

        [TestMethod]
        public void MaximumRowsPropertyTest_NewValueSameAsOld()
        {
            int expectedValue = 11;

            // The same guard as for Cars: setting an equal value again raises no event.
            modelMock.MaximumRows = expectedValue;

            bool eventCalled = false;
            modelMock.PropertyChanged += (sender, e) => eventCalled = true;

            modelMock.MaximumRows = expectedValue;

            Assert.IsFalse(eventCalled);
        }

        [TestMethod]
        public void ItemsCountPorpertyTest()
        {
            string eventCalled = String.Empty;
            modelMock.PropertyChanged += (sender, e) => eventCalled = e.PropertyName;

            int expectedValue = 11;
            // The setter must store the value and raise "ItemCount".
            modelMock.ItemCount = expectedValue;

            Assert.AreEqual(expectedValue, modelMock.ItemCount);
            Assert.AreEqual("ItemCount", eventCalled);
        }

        [TestMethod]
        public void ItemsCountPropertyTest_NewValueSameAsOld()
        {
            int expectedValue = 6;

            // The handler is attached after the first set, so only the repeated set of 6 is
            // watched, and it must raise nothing.
            modelMock.ItemCount = expectedValue;

            bool eventCalled = false;
            modelMock.PropertyChanged += (sender, e) => eventCalled = true;

            modelMock.ItemCount = expectedValue;

            Assert.IsFalse(eventCalled);
        }

        [TestMethod]
        public void PageIndexPorpertyTest()
        {
            int expectedValue = 2;
            // The flag is cleared so the assertion depends only on the page index setter.
            carRepositoryMock.GetCarsCalled = false;

            modelMock.PageIndex = expectedValue;

            Assert.AreEqual(expectedValue, modelMock.PageIndex);
            Assert.IsTrue(carRepositoryMock.GetCarsCalled);
            // The start row is the page index times the page size; with 20 rows per page, page 2
            // would start at row 40.
            Assert.AreEqual(expectedValue*modelMock.MaximumRows, carRepositoryMock.StartRowIndexParam);
        }

        [TestMethod]
        public void PageIndexPropertyTest_NewValueSameAsOld()
        {
            // Setting the current page index again must not fetch cars; this relies on nothing
            // having set GetCarsCalled since initialization.
            int expectedValue = modelMock.PageIndex;

            modelMock.PageIndex = expectedValue;

            Assert.IsFalse(carRepositoryMock.GetCarsCalled);
        }

        [TestMethod]
        public void RentalPickUpDatePropertyTest_RentalPickUpDateTimeIsNull()
        {
            //Arrange
            IList<string> eventsCalled = new List<string>();
            // All raised names are collected, since one setter may raise more than one event; the
            // test only needs "RentalPickUpDate" among them.
            modelMock.PropertyChanged += (sender, e) => eventsCalled.Add(e.PropertyName);

            // When no pick-up value exists yet, the setter keeps the date from the value and takes
            // the time from DateService.Now: 2011-01-01 becomes 2011-01-01 13:21:15.
            DateTime rentalPickUpDateTime = new DateTime(2011, 1, 1);
            DateTime expectedRentalPickUpTime = new DateTime(rentalPickUpDateTime.Year, 
                                                              rentalPickUpDateTime.Month, 
                                                              rentalPickUpDateTime.Day, 
                                                              DateService.Instance.Now.Hour, 
                                                              DateService.Instance.Now.Minute, 
                                                              DateService.Instance.Now.Second);

            //Act
            modelMock.RentalPickUpDate = rentalPickUpDateTime;

            //Assert
            Assert.AreEqual(expectedRentalPickUpTime, modelMock.RentalPickUpDate);
            Assert.IsTrue(eventsCalled.Contains("RentalPickUpDate"));
        }

        [TestMethod]
        public void RentalPickUpDatePropertyTest_RentalPickUpDateTimeNotNull()
        {
            //Arrange
            modelMock.RentalPickUpDate = new DateTime(2015, 06, 07, 03, 04, 05);
            // With a prior value of 03:04:05, setting 2011-01-01 must give 2011-01-01 03:04:05,
            // keeping the old time of day.
            DateTime? expectedRentalPickUpTimeOldValue = modelMock.RentalPickUpDate;

            IList<string> eventsCalled = new List<string>();
            modelMock.PropertyChanged += (sender, e) => eventsCalled.Add(e.PropertyName);

            DateTime rentalPickUpDateTime = new DateTime(2011, 1, 1);
            DateTime expectedRentalPickUpTime = new DateTime(rentalPickUpDateTime.Year,
                                                              rentalPickUpDateTime.Month,
                                                              rentalPickUpDateTime.Day,
                                                              expectedRentalPickUpTimeOldValue.Value.Hour,
                                                              expectedRentalPickUpTimeOldValue.Value.Minute,
                                                              expectedRentalPickUpTimeOldValue.Value.Second);

            //Act
            modelMock.RentalPickUpDate = rentalPickUpDateTime;

            //Assert
            Assert.AreEqual(expectedRentalPickUpTime, modelMock.RentalPickUpDate);
            Assert.IsTrue(eventsCalled.Contains("RentalPickUpDate"));
        }

        [TestMethod]
        public void RentalPickUpDatePropertyTest_ValueIsNull()
        {
            //Arrange
            modelMock.RentalPickUpDate = new DateTime(2015, 06, 07, 03, 04, 05);
            // Setting null must leave the previous value in place and raise no event at all.
            DateTime? expectedRentalPickUpTimeOldValue = modelMock.RentalPickUpDate;

            IList<string> eventsCalled = new List<string>();
            modelMock.PropertyChanged += (sender, e) => eventsCalled.Add(e.PropertyName);

            //Act
            modelMock.RentalPickUpDate = null;

            //Assert
            Assert.AreEqual(expectedRentalPickUpTimeOldValue, modelMock.RentalPickUpDate);
            Assert.AreEqual(0, eventsCalled.Count());
        }

        [TestMethod]
        public void RentalReturnDatePropertyTest_RentalReturnDateTimeIsNull()
        {
            //Arrange
            IList<string> eventsCalled = new List<string>();
            // The same rules as for pick-up apply to return: with no prior value the date comes
            // from the value and the time from DateService.Now.
            modelMock.PropertyChanged += (sender, e) => eventsCalled.Add(e.PropertyName);

            DateTime rentalReturnDateTime = new DateTime(2011, 1, 1);
            DateTime expectedRentalReturnTime = new DateTime(rentalReturnDateTime.Year,
                                                              rentalReturnDateTime.Month,
                                                              rentalReturnDateTime.Day,
                                                              DateService.Instance.Now.Hour,
                                                              DateService.Instance.Now.Minute,
                                                              DateService.Instance.Now.Second);

            //Act
            modelMock.RentalReturnDate = rentalReturnDateTime;

            //Assert
            Assert.AreEqual(expectedRentalReturnTime, modelMock.RentalReturnDate);
            Assert.IsTrue(eventsCalled.Contains("RentalReturnDate"));
        }

        [TestMethod]
        public void RentalReturnDatePropertyTest_RentalReturnDateNotNull()
        {
            //Arrange
            modelMock.RentalReturnDate = new DateTime(2015, 06, 07, 03, 04, 05);
            // The old time 03:04:05 must survive a date change, giving 2011-01-01 03:04:05.
            DateTime? expectedRentalReturnTimeOldValue = modelMock.RentalReturnDate;

            IList<string> eventsCalled = new List<string>();
            modelMock.PropertyChanged += (sender, e) => eventsCalled.Add(e.PropertyName);

            DateTime rentalReturnDateTime = new DateTime(2011, 1, 1);
            DateTime expectedRentalReturnTime = new DateTime(rentalReturnDateTime.Year,
                                                              rentalReturnDateTime.Month,
                                                              rentalReturnDateTime.Day,
                                                              expectedRentalReturnTimeOldValue.Value.Hour,
                                                              expectedRentalReturnTimeOldValue.Value.Minute,
                                                              expectedRentalReturnTimeOldValue.Value.Second);

            //Act
            modelMock.RentalReturnDate = rentalReturnDateTime;

            //Assert
            Assert.AreEqual(expectedRentalReturnTime, modelMock.RentalReturnDate);
            Assert.IsTrue(eventsCalled.Contains("RentalReturnDate"));
        }

        [TestMethod]
        public void RentalReturnDatePropertyTest_ValueIsNull()
        {
            //Arrange
            modelMock.RentalReturnDate = new DateTime(2015, 06, 07, 03, 04, 05);
            // Null is ignored: the return value stays at 2015-06-07 03:04:05 and no event is
            // raised.
            DateTime? expectedRentalReturnTimeOldValue = modelMock.RentalReturnDate;

            IList<string> eventsCalled = new List<string>();
            modelMock.PropertyChanged += (sender, e) => eventsCalled.Add(e.PropertyName);

            //Act
            modelMock.RentalReturnDate = null;

            //Assert
            Assert.AreEqual(expectedRentalReturnTimeOldValue, modelMock.RentalReturnDate);
            Assert.AreEqual(0, eventsCalled.Count());
        }

        [TestMethod]
        public void RentalPickUpTimePropertyTest_RentalPickUpTimeIsNull()
        {
            //Arrange
            IList<string> eventsCalled = new List<string>();
            modelMock.PropertyChanged += (sender, e) => eventsCalled.Add(e.PropertyName);

            // The time setter does the opposite of the date setter: the date comes from
            // DateService.Now and the time from the value, so 12:59:59 becomes 2013-09-04
            // 12:59:59.
            DateTime rentalPickUpDateTime = new DateTime(2011, 1, 1, 12, 59, 59);
            DateTime expectedRentalPickUpTime = new DateTime(DateService.Instance.Now.Year,
                                                              DateService.Instance.Now.Month,
                                                              DateService.Instance.Now.Day,
                                                              rentalPickUpDateTime.Hour,
                                                              rentalPickUpDateTime.Minute,
                                                              rentalPickUpDateTime.Second);

            //Act
            modelMock.RentalPickUpTime = rentalPickUpDateTime;

            //Assert
            Assert.AreEqual(expectedRentalPickUpTime, modelMock.RentalPickUpTime);
            Assert.IsTrue(eventsCalled.Contains("RentalPickUpTime"));
        }

        [TestMethod]
        public void RentalPickUpTimePropertyTest_RentalPickUpTimeNotNull()
        {
            //Arrange
            modelMock.RentalPickUpTime = new DateTime(2015, 06, 07, 03, 04, 05);
            // Even with a prior value dated 2015-06-07, the expected result still takes its date
            // from DateService.Now, not from the prior value; only the time comes from the new
            // value.
            DateTime? expectedRentalPickUpTimeOldValue = modelMock.RentalPickUpTime;

            IList<string> eventsCalled = new List<string>();
            modelMock.PropertyChanged += (sender, e) => eventsCalled.Add(e.PropertyName);

            DateTime rentalPickUpDateTime = new DateTime(2011, 1, 1, 12, 59, 59);
            DateTime expectedRentalPickUpTime = new DateTime(DateService.Instance.Now.Year,
                                                              DateService.Instance.Now.Month,
                                                              DateService.Instance.Now.Day,
                                                              rentalPickUpDateTime.Hour,
                                                              rentalPickUpDateTime.Minute,
                                                              rentalPickUpDateTime.Second);

            //Act
            modelMock.RentalPickUpTime = rentalPickUpDateTime;

            //Assert
            Assert.AreEqual(expectedRentalPickUpTime, modelMock.RentalPickUpTime);
            Assert.IsTrue(eventsCalled.Contains("RentalPickUpTime"));
        }

        [TestMethod]
        public void RentalPickUpTimePropertyTest_ValueIsNull()
        {
            //Arrange
            modelMock.RentalPickUpTime = new DateTime(2015, 06, 07, 03, 04, 05);
            // Setting the time to null must keep 2015-06-07 03:04:05 and raise nothing.
            DateTime? expectedRentalPickUpTimeOldValue = modelMock.RentalPickUpTime;

            IList<string> eventsCalled = new List<string>();
            modelMock.PropertyChanged += (sender, e) => eventsCalled.Add(e.PropertyName);

            //Act
            modelMock.RentalPickUpTime = null;

            //Assert
            Assert.AreEqual(expectedRentalPickUpTimeOldValue, modelMock.RentalPickUpTime);
            Assert.AreEqual(0, eventsCalled.Count());
        }

        [TestMethod]
        public void RentalReturnTimePropertyTest_RentalReturnTimeIsNull()
        {
            //Arrange
            IList<string> eventsCalled = new List<string>();
            modelMock.PropertyChanged += (sender, e) => eventsCalled.Add(e.PropertyName);

            // The expected value is 2013-09-04 12:59:59: the mock's date with the time from the
            // value.
            DateTime rentalReturnDateTime = new DateTime(2011, 1, 1, 12, 59, 59);
            DateTime expectedRentalRerturnTime = new DateTime(DateService.Instance.Now.Year,
                                                              DateService.Instance.Now.Month,
                                                              DateService.Instance.Now.Day,
                                                              rentalReturnDateTime.Hour,
                                                              rentalReturnDateTime.Minute,
                                                              rentalReturnDateTime.Second);
            //Act
            modelMock.RentalReturnTime = rentalReturnDateTime;

            //Assert
            Assert.AreEqual(expectedRentalRerturnTime, modelMock.RentalReturnTime);
            Assert.IsTrue(eventsCalled.Contains("RentalReturnTime"));
        }

        [TestMethod]
        public void RentalReturnTimePropertyTest_RentalReturnTimeNotNull()
        {
            //Arrange
            modelMock.RentalReturnTime = new DateTime(2015, 06, 07, 03, 04, 05);
            // As with pick-up time, the prior value's date is not used; the expected result is
            // 2013-09-04 12:59:59.
            DateTime? expectedRentalReturnTimeOldValue = modelMock.RentalReturnTime;

            IList<string> eventsCalled = new List<string>();
            modelMock.PropertyChanged += (sender, e) => eventsCalled.Add(e.PropertyName);

            DateTime rentalReturnDateTime = new DateTime(2011, 1, 1, 12, 59, 59);
            DateTime expectedRentalReturnTime = new DateTime(DateService.Instance.Now.Year,
                                                              DateService.Instance.Now.Month,
                                                              DateService.Instance.Now.Day,
                                                              rentalReturnDateTime.Hour,
                                                              rentalReturnDateTime.Minute,
                                                              rentalReturnDateTime.Second);

            //Act
            modelMock.RentalReturnTime = rentalReturnDateTime;

            //Assert
            Assert.AreEqual(expectedRentalReturnTime, modelMock.RentalReturnTime);
            Assert.IsTrue(eventsCalled.Contains("RentalReturnTime"));
        }

        [TestMethod]
        public void RentalReturnTimePropertyTest_ValueIsNull()
        {
            //Arrange
            modelMock.RentalReturnTime = new DateTime(2015, 06, 07, 03, 04, 05);
            // Setting the return time to null must keep the previous value and raise no event.
            DateTime? expectedRentalReturnTimeOldValue = modelMock.RentalReturnTime;

            IList<string> eventsCalled = new List<string>();
            modelMock.PropertyChanged += (sender, e) => eventsCalled.Add(e.PropertyName);

            //Act
            modelMock.RentalReturnTime = null;

            //Assert
            Assert.AreEqual(expectedRentalReturnTimeOldValue, modelMock.RentalReturnTime);
            Assert.AreEqual(0, eventsCalled.Count());
        }

        [TestMethod]
        public void SearchCommandTest()
        {
            // The search command takes no parameter and must start a car fetch.
            modelMock.SearchCommand.Execute(null);

            Assert.IsTrue(carRepositoryMock.GetCarsCalled);
        }

        [TestMethod]
        public void SearchTodayCommandTest()
        {
            // The mock's Today includes 13:21:15, so pick-up is expected at 2013-09-04 13:21:15
            // and return one day later at 2013-09-05 13:21:15, and the command must then fetch
            // cars.
            DateTime expectedRentalPickUpDateTime = today;
            DateTime expectedRentalReturnDateTime = today.AddDays(1);

            modelMock.SearchTodayCommand.Execute(null);

            Assert.AreEqual(expectedRentalPickUpDateTime, modelMock.RentalPickUpDate);
            Assert.AreEqual(expectedRentalReturnDateTime, modelMock.RentalReturnDate);
            Assert.IsTrue(carRepositoryMock.GetCarsCalled);
        }
    }
}
