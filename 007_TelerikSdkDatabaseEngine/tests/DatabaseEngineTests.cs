/*
 * Runs DatabaseEngine's create, attach, script, detach and drop work against an in-memory SQL
 * Server named "(local)" whose data folder lies inside a random temp folder. Each test gets a new
 * server and a new folder, and TearDown removes the folder with every file in it. Engine builds
 * each engine from a connection string written by ServerCredentials, and WriteFile puts the .mdf,
 * .ldf and .sql inputs into the same folder. The assertions then look at the server's Databases
 * and at the files in its data folder.
 */
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SqlServer;

namespace Telerik.Sdk.DatabaseEngine.Tests
{
    [TestClass]
    public class DatabaseEngineTests
    {
        private string folder;
        private InMemorySqlServer sqlServer;

        [TestInitialize]
        public void SetUp()
        {
            // A random folder name per test. The server's constructor creates the DATA subfolder
            // and, with it, this folder, so WriteFile can write here.
            this.folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            this.sqlServer = new InMemorySqlServer("(local)", Path.Combine(this.folder, "DATA"));
        }

        [TestCleanup]
        public void TearDown()
        {
            // A recursive delete, so attached copies in DATA are removed too.
            Directory.Delete(this.folder, true);
        }

        /// <summary>An engine as the database dialog makes one: Windows authentication, no catalog.</summary>
        private DatabaseEngine Engine(string databaseName = null, string path = null, string catalog = null)
        {
            // ServerName matches the in-memory server's name, so connecting succeeds. A catalog
            // becomes the connection's initial catalog, which must already exist or the connection
            // fails.
            var credentials = new ServerCredentials { ServerName = "(local)", ConnectionTimeout = 2, IsLocal = true, DatabaseName = catalog };
            return new InMemoryDatabaseEngine(this.sqlServer) { ConnectionString = credentials.ToString(), DatabaseName = databaseName, Path = path };
        }

        private string WriteFile(string name, string content)
        {
            string path = Path.Combine(this.folder, name);
            File.WriteAllText(path, content);
            return path;
        }

        [TestMethod]
        public void CreateAddsTheDatabaseAndLeavesAnExistingOneAsItIs()
        {
            this.Engine("Shop").Create();
            this.sqlServer.Databases["Shop"].Scripts.Add("kept");

            // The second Create neither throws nor replaces the database: the script added in
            // between is still there.
            this.Engine("Shop").Create();

            Assert.AreEqual("kept", this.sqlServer.Databases["Shop"].Scripts[0]);
        }

        [TestMethod]
        public void AttachCopiesTheFilesIntoTheDataFolderAndNamesTheDatabaseAfterTheFile()
        {
            string mdf = this.WriteFile("Shop.mdf", "data");
            this.WriteFile("Shop_log.ldf", "log");

            // Only a path is given, so the database takes the file's name, Shop, and both the .mdf
            // and its _log.ldf are copied into the data folder.
            this.Engine(path: mdf).Execute();

            string copied = Path.Combine(this.sqlServer.MasterDBPath, "Shop.mdf");
            Assert.AreEqual("data", File.ReadAllText(copied));
            Assert.IsTrue(File.Exists(Path.Combine(this.sqlServer.MasterDBPath, "Shop_log.ldf")));
            CollectionAssert.Contains(this.sqlServer.Databases["Shop"].Files as System.Collections.ICollection, copied);
        }

        [TestMethod]
        public void AttachWithoutItsLogFileFails()
        {
            string mdf = this.WriteFile("Shop.mdf", "data");

            // With no log file beside the .mdf, the engine throws before anything is attached.
            var ex = Assert.ThrowsExactly<DatabaseToolException>(() => this.Engine("Shop", mdf).Execute());

            StringAssert.StartsWith(ex.Message, "File not found");
            Assert.IsFalse(this.sqlServer.Databases.ContainsKey("Shop"));
        }

        [TestMethod]
        public void ExecuteRunsTheScriptAndReportsAFailingBatch()
        {
            // The in-memory server creates Shop, switches to it with USE, and keeps only the
            // CREATE TABLE batch in Shop's scripts.
            string sql = this.WriteFile("setup.sql", "CREATE DATABASE [Shop]\nGO\nUSE [Shop]\nGO\nCREATE TABLE Cars (Id int)\nGO\n");
            this.Engine(path: sql).Execute();
            CollectionAssert.AreEqual(new[] { "CREATE TABLE Cars (Id int)" }, (System.Collections.ICollection)this.sqlServer.Databases["Shop"].Scripts);

            string failing = this.WriteFile("failing.sql", "USE [Missing]\nGO\n");
            // USE of a database that does not exist fails in the server, and the engine passes on
            // its text inside a DatabaseToolException.
            var ex = Assert.ThrowsExactly<DatabaseToolException>(() => this.Engine(path: failing).Execute());
            StringAssert.Contains(ex.Message, "Database 'Missing' does not exist");
        }

        [TestMethod]
        public void DetachTakesTheNamedDatabaseOrTheConnectionsOne()
        {
            this.Engine("Shop").Create();
            this.Engine("Fleet").Create();

            this.Engine("Shop").Detach();
            // With no name given, the engine detaches the connection's catalog, Fleet.
            this.Engine(catalog: "Fleet").Detach();

            Assert.IsFalse(this.sqlServer.Databases.ContainsKey("Shop"));
            Assert.IsFalse(this.sqlServer.Databases.ContainsKey("Fleet"));
            // Neither a name nor a catalog is given, so nothing can be detached.
            var ex = Assert.ThrowsExactly<DatabaseToolException>(() => this.Engine().Detach());
            Assert.AreEqual("There is no DatabaseName specified.", ex.Message);
        }

        [TestMethod]
        public void DropRemovesTheDatabaseWithItsFilesAndIgnoresAMissingOne()
        {
            string mdf = this.WriteFile("Shop.mdf", "data");
            this.WriteFile("Shop_log.ldf", "log");
            this.Engine(path: mdf).Execute();

            this.Engine("Shop").Drop();
            // Dropping a database that is already gone returns without error.
            this.Engine("Shop").Drop();

            Assert.IsFalse(this.sqlServer.Databases.ContainsKey("Shop"));
            Assert.IsFalse(File.Exists(Path.Combine(this.sqlServer.MasterDBPath, "Shop.mdf")));
        }

        [TestMethod]
        public void AServerThatDoesNotAnswerGivesADatabaseToolException()
        {
            // Data Source names another server, so connecting fails, and Create reports it with
            // the not-found reason.
            var engine = new InMemoryDatabaseEngine(this.sqlServer) { ConnectionString = "Data Source=elsewhere;Integrated Security=True", DatabaseName = "Shop" };

            var ex = Assert.ThrowsExactly<DatabaseToolException>(() => engine.Create());

            Assert.AreEqual("Error creating database with name 'Shop'. Reason: Failed to connect to server: The server was not found or was not accessible.", ex.Message);
        }
    }
}
