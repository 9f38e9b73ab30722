/*
 * Checks that ModelCache loads categories and rental rates through the repositories it gets from
 * RepositoryFactory. Before each test a fresh mock factory is put into a static, and afterwards it
 * is cleared. Results are compared against the same fixture lists the mocks hand out.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Linq;
using System.Collections.Generic;
using PritaDex.Utils;
using MelvaBex;
using System.Windows;
using PritaDexTests.Mocks;

namespace PritaDexTests.UtilsTests
{
    [TestClass]
    public class ModelCacheTest
    {
        /// <summary>
        /// Kept so the asserts compare against the very objects given to the mock repositories.
        /// </summary>
        private IEnumerable<Category> categories;
        private IEnumerable<RentalRate> rentalRates;
        
        [TestInitialize()]
        public void TestInitialize()
        {
            CategoryRepositoryMock categoryRepositoryMock = new CategoryRepositoryMock();
            categories = FixtureHelper.CreateListOfCategories();
            categoryRepositoryMock.Categories = categories;
            RentalRateRepositoryMock rentalRateRepositoryMock = new RentalRateRepositoryMock();
            rentalRates = FixtureHelper.CreateListOfRentalRates();
            rentalRateRepositoryMock.RentalRates = rentalRates;
            // RepositoryFactory.Instance is static and shared, so it has to be set before any
            // ModelCache load runs in a test.
            RepositoryFactory.Instance = new RepositoryFactoryMock
            {
                CategoryRepository = categoryRepositoryMock,
                RentalRateRepository = rentalRateRepositoryMock
            };
        }

        /// <summary>
        /// Clearing the static after each test keeps one test's mocks from leaking into the next.
        /// </summary>
        [TestCleanup()]
        public void TestCleanup()
        {
            //Reset repository instance
            RepositoryFactory.Instance = null;
        }

        [TestMethod]
        public void GetCategoriesTest()
        {
            ModelCache modelCache = new ModelCache();
            bool actionExecuted = false;

            // Registered before the load, so actionExecuted shows whether LoadCategories runs the
            // registered action.
            modelCache.AddOnLoadAction(() => { actionExecuted = true; });
            modelCache.LoadCategories();

            IEnumerable<Category> returnedCategories = modelCache.Categories;

            Assert.IsTrue(actionExecuted);
            // CollectionAssert.AreEqual checks order as well as elements, so the cache has to keep
            // the order the repository returned.
            CollectionAssert.AreEqual(categories.ToList(), returnedCategories.ToList());
        }

        [TestMethod]
        public void GetRentalRatesTest()
        {
            ModelCache modelCache = new ModelCache();
            modelCache.LoadRentalRates();

            IEnumerable<RentalRate> returnedRentalRates = modelCache.RentalRates;

            CollectionAssert.AreEqual(rentalRates.ToList(), returnedRentalRates.ToList());
        }
    }
}
