/*
 * Checks two fixed rules: which SQL Server version a requirement code needs, and the order
 * SamplesStateComparer gives to sample states.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Telerik.Sdk.Browser.Utils;
using Telerik.Sdk.Browser.Utils.Comparers;

namespace Telerik.Sdk.Browser.Tests
{
    [TestClass]
    public class SampleRulesTests
    {
        [TestMethod]
        public void SqlServerRequirementMapsToTheLowestServerVersion()
        {
            // 9.0, 10.0 and 11.0 are the version numbers of SQL Server 2005, 2008 and 2012.
            Assert.AreEqual(new Version(9, 0), RequirementToDbVersionMapper.GetVersionByDatabaseName("MSSQL"));
            Assert.AreEqual(new Version(10, 0), RequirementToDbVersionMapper.GetVersionByDatabaseName("MSSQL2008"));
            Assert.AreEqual(new Version(11, 0), RequirementToDbVersionMapper.GetVersionByDatabaseName("MSSQL2012"));
            // Unknown or differently cased codes fall back to SQL Server 2005.
            Assert.AreEqual(new Version(9, 0), RequirementToDbVersionMapper.GetVersionByDatabaseName("mssql2012"));
        }

        [TestMethod]
        public void NewSamplesComeFirstThenUpdatedOnes()
        {
            string[] states = { "", "Updated", "other", "NEW", null, "new" };

            // OrderBy is stable, so items the comparer ranks as equal keep their input order.
            string[] ordered = states.OrderBy(s => s, new SamplesStateComparer()).ToArray();

            // "NEW" and "new" both rank first, in input order, so "new" is matched without regard
            // to case. "Updated" comes next. "", "other" and null rank equal last and keep their
            // input order.
            CollectionAssert.AreEqual(new[] { "NEW", "new", "Updated", "", "other", null }, ordered);
        }
    }
}
