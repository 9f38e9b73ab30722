/*
 * Checks, without any server, how ServerCredentials reads and writes connection strings, how
 * DatabaseInstance parses its server|database form, and how DatabaseUtils.GetAssetType classifies
 * a file by its extension.
 */
using System.IO;
using Microsoft.SqlServer.Management.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Telerik.Sdk.DatabaseEngine.Tests
{
    [TestClass]
    public class RulesTests
    {
        [TestMethod]
        public void CredentialsReadWindowsAndSqlAuthenticationFromAConnectionString()
        {
            // Integrated Security makes the credentials local, and the User ID in the string is
            // then not read, so UserName stays null.
            var windows = new ServerCredentials(@"Data Source=.\SQLEXPRESS;Initial Catalog=Shop;Integrated Security=True;User ID=ignored;AttachDbFilename=C:\data\Shop.mdf");
            Assert.AreEqual(@".\SQLEXPRESS", windows.ServerName);
            Assert.AreEqual("Shop", windows.DatabaseName);
            Assert.AreEqual(@"C:\data\Shop.mdf", windows.AttachDBFileName);
            Assert.IsTrue(windows.IsLocal);
            Assert.IsNull(windows.UserName);

            // Without Integrated Security the credentials are SQL authentication and carry the
            // user and password.
            var sql = new ServerCredentials("Data Source=srv;User ID=sa;Password=secret");
            Assert.IsFalse(sql.IsLocal);
            Assert.AreEqual("sa", sql.UserName);
            Assert.AreEqual("secret", sql.Password);
        }

        [TestMethod]
        public void CredentialsWriteAConnectionStringThatReadsBackTheSame()
        {
            var windows = new ServerCredentials { ServerName = "srv", IsLocal = true, UserName = "sa", ConnectionTimeout = 2 };
            var sql = new ServerCredentials { ServerName = "srv", DatabaseName = "Shop", UserName = "sa", AttachDBFileName = @"C:\Shop.mdf" };

            // Local credentials write neither User ID nor AttachDbFilename, even with UserName
            // set, and always write Encrypt=False.
            StringAssert.DoesNotMatch(windows.ToString(), new System.Text.RegularExpressions.Regex("User ID|AttachDbFilename"));
            StringAssert.Contains(windows.ToString(), "Encrypt=False");
            // A round trip keeps name, user and file; the unset password comes back as an empty
            // string.
            var back = new ServerCredentials(sql.ToString());
            Assert.AreEqual("Shop", back.DatabaseName);
            Assert.AreEqual("sa", back.UserName);
            Assert.AreEqual(string.Empty, back.Password);
            Assert.AreEqual(@"C:\Shop.mdf", back.AttachDBFileName);
        }

        [TestMethod]
        public void DatabaseInstanceIsServerPipeDatabase()
        {
            var instance = new DatabaseInstance(@".\SQLEXPRESS|Shop");
            Assert.AreEqual(@".\SQLEXPRESS", instance.Server.Name);
            Assert.AreEqual("Shop", instance.DatabaseName);
            // An empty part between the pipes is not kept: "srv||Shop" comes back as "srv|Shop".
            Assert.AreEqual("srv|Shop", new DatabaseInstance("srv||Shop").ToString());
            // Three non-empty parts, or a single part with no server, are rejected.
            Assert.ThrowsExactly<InvalidArgumentException>(() => new DatabaseInstance("srv|Shop|x"));
            Assert.ThrowsExactly<InvalidArgumentException>(() => new DatabaseInstance("Shop"));
        }

        [TestMethod]
        public void AssetTypeFollowsAnExistingFilesExtension()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                // The files must exist, because a missing one gives Unknown whatever its
                // extension.
                foreach (string name in new[] { "a.sql", "a.mdf", "b.SQL" })
                {
                    File.WriteAllText(Path.Combine(folder, name), string.Empty);
                }

                Assert.AreEqual(AssetType.Sql, DatabaseUtils.GetAssetType(Path.Combine(folder, "a.sql")));
                Assert.AreEqual(AssetType.Mdf, DatabaseUtils.GetAssetType(Path.Combine(folder, "a.mdf")));
                // The upper-case extension .SQL is still read as Sql.
                Assert.AreEqual(AssetType.Sql, DatabaseUtils.GetAssetType(Path.Combine(folder, "b.SQL")));
                Assert.AreEqual(AssetType.Unknown, DatabaseUtils.GetAssetType(Path.Combine(folder, "missing.sql")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
