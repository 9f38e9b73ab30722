using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Telerik.Sdk.Browser.Properties;
using Telerik.Sdk.Browser.Utils;
using Telerik.Sdk.DatabaseEngine;

namespace Telerik.Sdk.Browser.Tests
{
    /// <summary>
    /// The databases a sample set up, kept in the list and in the CachedDatabases setting. The
    /// list starts empty, as from a machine whose servers hold no database.
    /// </summary>
    [TestClass]
    public class LocalCacheTests
    {
        private LocalCache cache;

        [TestInitialize]
        public void EmptyCache()
        {
            Settings.Default.CachedDatabases = string.Empty;
            cache = new LocalCache { databases = new List<DatabaseInstance>() };
        }

        [TestCleanup]
        public void ClearSetting()
        {
            Settings.Default.CachedDatabases = string.Empty;
            Settings.Default.Save();
        }

        [TestMethod]
        public void DatabaseIsAddedOnceAndRemoved()
        {
            cache.AddDatabaseToLocalCache("localhost", "Shop");
            cache.AddDatabaseToLocalCache("localhost", "Shop");

            Assert.AreEqual("localhost|Shop", cache.Databases.Single().ToString());
            Assert.AreEqual(";localhost|Shop", Settings.Default.CachedDatabases);

            cache.RemoveDatabaseFromLocalCache("localhost", "Shop");

            Assert.AreEqual(0, cache.Databases.Count);
            Assert.AreEqual(string.Empty, Settings.Default.CachedDatabases);
        }

        [TestMethod]
        public void RemovingOneDatabaseKeepsTheOthersInTheSetting()
        {
            cache.AddDatabaseToLocalCache("localhost", "Shop");
            cache.AddDatabaseToLocalCache("localhost", "Rental");
            cache.AddDatabaseToLocalCache(@"localhost\SQLEXPRESS", "Shop");

            cache.RemoveDatabaseFromLocalCache("localhost", "Shop");

            CollectionAssert.AreEqual(new[] { "localhost|Rental", @"localhost\SQLEXPRESS|Shop" }, cache.Databases.Select(x => x.ToString()).ToArray());
            Assert.AreEqual(@";localhost|Rental;localhost\SQLEXPRESS|Shop", Settings.Default.CachedDatabases);
        }
    }
}
