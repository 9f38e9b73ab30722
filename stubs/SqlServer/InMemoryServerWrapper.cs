// Stand-in for SMO's Server behind 007's ServerWrapper: every call goes to an InMemorySqlServer,
// reached through the connection string as SQL Server is.
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Telerik.Sdk.DatabaseEngine;

namespace SqlServer
{
    public class InMemoryServerWrapper : ServerWrapper
    {
        private readonly InMemorySqlServer sqlServer;
        private readonly SqlConnectionStringBuilder connection;

        public InMemoryServerWrapper(InMemorySqlServer sqlServer, string connectionString)
        {
            this.sqlServer = sqlServer;
            this.connection = new SqlConnectionStringBuilder(connectionString);
        }

        public override void Connect()
        {
            // The server is found by comparing Data Source with the in-memory server's name,
            // ignoring case; no network connection or login takes place, unlike SMO.
            if (!string.Equals(this.connection.DataSource, this.sqlServer.Name, System.StringComparison.OrdinalIgnoreCase))
            {
                throw new ConnectionFailureException("Failed to connect to server " + this.connection.DataSource + ".", new System.Exception("The server was not found or was not accessible."));
            }

            if (!string.IsNullOrEmpty(this.connection.InitialCatalog) && !this.IsDatabaseInstalled(this.connection.InitialCatalog))
            {
                throw new ConnectionFailureException("Failed to connect to server " + this.connection.DataSource + ".", new System.Exception("Cannot open database \"" + this.connection.InitialCatalog + "\" requested by the login. The login failed."));
            }
        }

        public override string DatabaseName
        {
            get { return this.connection.InitialCatalog; }
        }

        public override void AttachDatabase(string databaseName, StringCollection mdfFiles, AttachOptions options)
        {
            // options is ignored in this stub, while SMO's AttachDatabase applies the attach
            // options it is given.
            this.sqlServer.Attach(databaseName, mdfFiles.Cast<string>());
        }

        public override bool IsDatabaseInstalled(string databaseName)
        {
            return this.sqlServer.Databases.ContainsKey(databaseName);
        }

        public override void DetachDatabase(string databaseName)
        {
            this.sqlServer.Detach(databaseName);
        }

        public override void ExecuteScript(string sqlScript)
        {
            this.sqlServer.Execute(sqlScript, this.connection.InitialCatalog);
        }

        public override void CreateDatabase(string databaseName)
        {
            this.sqlServer.Create(databaseName);
        }

        public override void DropDatabase(string databaseName)
        {
            this.sqlServer.Drop(databaseName);
        }

        public override string DatabaseDirectory
        {
            get { return this.sqlServer.MasterDBPath; }
        }

    }

    /// <summary>
    /// A DatabaseEngine whose server is the in-memory one: it plugs in through the engine's own
    /// seam, InitializeServer, and then does its work unchanged.
    /// </summary>
    public class InMemoryDatabaseEngine : Telerik.Sdk.DatabaseEngine.DatabaseEngine
    {
        private readonly InMemorySqlServer sqlServer;

        public InMemoryDatabaseEngine(InMemorySqlServer sqlServer)
        {
            this.sqlServer = sqlServer;
        }

        internal override void InitializeServer()
        {
            if (this.server == null)
            {
                var wrapper = new InMemoryServerWrapper(this.sqlServer, this.ConnectionString);
                wrapper.Connect();
                this.server = wrapper;
            }
        }
    }
}
