/*
 * Checks that LocalCache keeps its Databases list and the CachedDatabases setting in step as
 * databases are added, removed and refreshed. Each test starts from an empty setting and a cache
 * whose databases field is set straight to an empty list. Cleanup empties the setting again and
 * saves it. The refresh test swaps DatabaseHelper.Instance for a fake list and puts null back in a
 * finally block, so later tests never see the fake.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
        /// <summary>
        /// Rebuilt before every test, so no entry carries over from one test to the next.
        /// </summary>
        private LocalCache cache;

        [TestInitialize]
        public void EmptyCache()
        {
            // The setting is cleared before the cache is built, so values left by an earlier test
            // are not counted.
            Settings.Default.CachedDatabases = string.Empty;
            cache = new LocalCache { databases = new List<DatabaseInstance>() };
        }

        [TestCleanup]
        public void ClearSetting()
        {
            Settings.Default.CachedDatabases = string.Empty;
            // Save writes the cleared value to the settings store, so entries a test added are not
            // left there.
            Settings.Default.Save();
        }

        [TestMethod]
        public void DatabaseIsAddedOnceAndRemoved()
        {
            cache.AddDatabaseToLocalCache("localhost", "Shop");
            // Adding the same server and name twice must leave a single entry. In the setting,
            // each entry starts with ';' and joins server and name with '|', so "localhost","Shop"
            // becomes ";localhost|Shop".
            cache.AddDatabaseToLocalCache("localhost", "Shop");

            Assert.AreEqual("localhost|Shop", cache.Databases.Single().ToString());
            Assert.AreEqual(";localhost|Shop", Settings.Default.CachedDatabases);

            cache.RemoveDatabaseFromLocalCache("localhost", "Shop");

            Assert.AreEqual(0, cache.Databases.Count);
            // Removing the last entry must leave an empty string, not a lone ';'.
            Assert.AreEqual(string.Empty, Settings.Default.CachedDatabases);
        }

        [TestMethod]
        public void RemovingOneDatabaseKeepsTheOthersInTheSetting()
        {
            cache.AddDatabaseToLocalCache("localhost", "Shop");
            cache.AddDatabaseToLocalCache("localhost", "Rental");
            // A named instance keeps its backslash in both the list and the setting.
            cache.AddDatabaseToLocalCache(@"localhost\SQLEXPRESS", "Shop");

            cache.RemoveDatabaseFromLocalCache("localhost", "Shop");

            // The remaining entries keep the order in which they were added.
            CollectionAssert.AreEqual(new[] { "localhost|Rental", @"localhost\SQLEXPRESS|Shop" }, cache.Databases.Select(x => x.ToString()).ToArray());
            Assert.AreEqual(@";localhost|Rental;localhost\SQLEXPRESS|Shop", Settings.Default.CachedDatabases);
        }

        [TestMethod]
        public void RemovingADatabaseLeavesALongerNameThatHoldsIt()
        {
            cache.AddDatabaseToLocalCache("localhost", "Shop2");
            cache.AddDatabaseToLocalCache("localhost", "Shop");

            // Removal must match whole entries: ";localhost|Shop2;localhost|Shop" must become
            // ";localhost|Shop2", not lose the "localhost|Shop" text inside "Shop2".
            cache.RemoveDatabaseFromLocalCache("localhost", "Shop");

            Assert.AreEqual(";localhost|Shop2", Settings.Default.CachedDatabases);
        }

        [TestMethod]
        public void RefreshShowsTheFoundDatabasesOnlyWithTheSavedOnes()
        {
            // Two saved databases; the fake helper finds none of its own.
            Settings.Default.CachedDatabases = ";localhost|Shop;localhost|Rental";
            var found = new FoundDatabases(cache);
            DatabaseHelper.Instance = found;
            try
            {
                // Called directly with null arguments, so the refresh runs on the test thread and
                // has finished before the asserts.
                cache.worker_DoWork(null, null);
            }
            finally
            {
                DatabaseHelper.Instance = null;
            }

            // Databases must be the very list the helper returned, now holding the two saved
            // entries. It must not have been exposed while those entries were being added.
            Assert.AreSame(found, cache.Databases);
            Assert.AreEqual(2, found.Count);
            Assert.IsFalse(found.ShownWhileFilled);
        }

        /// <summary>
        /// The servers hold no database; notes whether the cache showed the list of those found
        /// while the saved ones were added to it.
        /// </summary>
        private class FoundDatabases : Collection<DatabaseInstance>, IDatabaseHelper
        {
            /// <summary>
            /// The cache under test, whose Databases is checked on every insert.
            /// </summary>
            private readonly LocalCache cache;

            public FoundDatabases(LocalCache cache)
            {
                this.cache = cache;
            }

            /// <summary>
            /// Becomes true once any item is inserted while the cache already exposes this list.
            /// </summary>
            public bool ShownWhileFilled { get; private set; }

            public IList<DatabaseInstance> GetLocalDatabases()
            {
                // Returns itself, so the list the cache receives is this object and every insert
                // into it can be watched.
                return this;
            }

            protected override void InsertItem(int index, DatabaseInstance item)
            {
                // Collection<T>.Add goes through InsertItem, so every add is checked. The
                // comparison is by reference, and |= keeps the flag true once it is set.
                this.ShownWhileFilled |= this.cache.Databases == this;
                base.InsertItem(index, item);
            }
        }
    }
}
