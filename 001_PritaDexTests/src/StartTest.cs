using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.ComponentModel;
using System.Linq;
using PritaDex.DomainServices;
using PritaDex.Utils;
using PritaDex.ViewModels;
using PritaDexService;
using PritaDexTests.Mocks;
using Telerik.Windows.Data;

namespace PritaDexTests
{
    /// <summary>
    /// The main view model joined as App.OnStartup joins it: the repositories over a PritaDexContext
    /// at its own address, so every search goes through WebDomainClient to the service stand-in and
    /// its PritaDex.xml (five cars, three of them booked over 2013-09-04 13:00 to 2013-09-05 13:00).
    /// </summary>
    [TestClass]
    public class StartTest
    {
        private MainViewModel model;

        [TestInitialize]
        public void TestInitialize()
        {
            DateService.Instance = new DateServiceMock { Now = new DateTime(2013, 9, 4, 13, 0, 0), Today = new DateTime(2013, 9, 4) };
            RepositoryFactory.Instance = new RepositoryFactory { Service = new PritaDexContext() };
            model = new MainViewModel(new GenericViewMock());
            model.Initialize();
        }

        [TestCleanup]
        public void TestCleanup()
        {
            RepositoryFactory.Instance = null;
            DateService.Instance = null;
            ModelCache.Instance = null;
        }

        private int[] CarIDs()
        {
            return model.Cars.Select(c => c.CarID).ToArray();
        }

        [TestMethod]
        public void InitializeLoadsCategoriesRatesAndAllCars()
        {
            CollectionAssert.AreEqual(new[] { "Economy", "Compact", "SUV" }, ModelCache.Instance.Categories.Select(c => c.CategoryName).ToArray());
            CollectionAssert.AreEqual(new decimal?[] { 30, 40, 60 }, ModelCache.Instance.RentalRates.Select(r => r.Daily).ToArray());
            // No period, filter or sort: every car, in the service's order.
            CollectionAssert.AreEqual(new[] { 1, 2, 3, 4, 5 }, CarIDs());
            Assert.AreEqual(5, model.ItemCount);
        }

        [TestMethod]
        public void SearchFindsTheCarsFreeInThePeriodOnePageAtATime()
        {
            model.RentalPickUpDate = new DateTime(2013, 9, 4);
            model.RentalPickUpTime = new DateTime(2013, 9, 4, 10, 0, 0);
            model.RentalReturnDate = new DateTime(2013, 9, 5);
            model.RentalReturnTime = new DateTime(2013, 9, 5, 10, 0, 0);
            model.MaximumRows = 2;

            model.SearchCommand.Execute(null);
            // Car 3's order starts at 12:00 on the return day; 1 and 5 are booked.
            CollectionAssert.AreEqual(new[] { 2, 3 }, CarIDs());
            Assert.AreEqual(3, model.ItemCount);

            model.PageIndex = 1;
            CollectionAssert.AreEqual(new[] { 4 }, CarIDs());
            Assert.AreEqual(3, model.ItemCount);
        }

        [TestMethod]
        public void SearchTodayFindsTheCarsFreeFromNowToTomorrow()
        {
            model.SearchTodayCommand.Execute(null);

            CollectionAssert.AreEqual(new[] { 2, 4 }, CarIDs());
            Assert.AreEqual(2, model.ItemCount);
        }

        [TestMethod]
        public void FilterAndSortDescriptorsShapeTheSearch()
        {
            model.FilterDescriptorCollection = new FilterDescriptorCollection
            {
                new FilterDescriptor { Member = "Make", Operator = FilterOperator.Contains, Value = "o" },
                new FilterDescriptor { Member = "CategoryID", Operator = FilterOperator.IsLessThan, Value = 3 }
            };
            model.SortDescriptorCollection = new SortDescriptorCollection { new SortDescriptor { Member = "Make", SortDirection = ListSortDirection.Descending } };

            // Volkswagen, Ford: Audi and Opel have no "o" (Contains tells case), the Toyota is of category 3.
            CollectionAssert.AreEqual(new[] { 3, 1 }, CarIDs());
            Assert.AreEqual(2, model.ItemCount);
        }

        [TestMethod]
        public void FilterTextIsSentAsAStringLiteral()
        {
            // A backslash and a quote are the literal's own characters: no car has them.
            model.FilterDescriptorCollection = new FilterDescriptorCollection { new FilterDescriptor { Member = "Make", Operator = FilterOperator.Contains, Value = "A\\B\"" } };
            Assert.AreEqual(0, model.Cars.Count);
            Assert.AreEqual(0, model.ItemCount);

            model.FilterDescriptorCollection = new FilterDescriptorCollection { new FilterDescriptor { Member = "Make", Operator = FilterOperator.Contains, Value = "Audi" } };
            CollectionAssert.AreEqual(new[] { 4 }, CarIDs());
        }
    }
}
