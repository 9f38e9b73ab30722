using System;
using System.Collections.Specialized;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace Telerik.Sdk.DatabaseEngine
{
    /// <summary>
    /// All members are virtual so tests can replace the real server; the parameterless constructor
    /// leaves no server, and every member then throws.
    /// </summary>
    public class ServerWrapper
    {
        /// <summary>
        /// reference to a real Server (SMO)
        /// </summary>
        private Microsoft.SqlServer.Management.Smo.Server server;

        /// <summary>
        /// default contructor
        /// </summary>
        public ServerWrapper()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="server">SMO server object</param>
        public ServerWrapper(Microsoft.SqlServer.Management.Smo.Server server)
        {
            this.server = server;
        }

        #region Real Server API wrapper

        /// <summary>
        /// connects to the database
        /// </summary>
        public virtual void Connect()
        {
            this.server.ConnectionContext.Connect();
        }

        /// <summary>
        /// Get the database name
        /// </summary>
        /// <remarks>No setter is implemented so no test for that</remarks>
        public virtual string DatabaseName
        {
            get { return this.server.ConnectionContext.DatabaseName; }
        }

        /// <summary>
        /// Attaches a database based on the databaseName and the location of the mdf
        /// and log files
        /// </summary>
        /// <param name="databaseName">name of the database</param>
        /// <param name="mdfFiles">location of the mdf and log files</param>
        /// <param name="options">all options for attaching</param>
        public virtual void AttachDatabase(string databaseName, StringCollection mdfFiles, AttachOptions options)
        {
            this.server.AttachDatabase(databaseName, mdfFiles, options);
        }

        /// <summary>
        /// Indicates whether the database is already attached or not
        /// </summary>
        /// <param name="databaseName">name of the database</param>
        /// <returns>True if the database is installed, false otherwise</returns>
        public virtual bool IsDatabaseInstalled(string databaseName)
        {
            // Lookup is by name in the SMO database collection; null means not found.
            return (this.server.Databases[databaseName] != null);
        }

        /// <summary>
        /// Detaches the database based on its name
        /// </summary>
        /// <param name="databaseName">name of the database</param>
        public virtual void DetachDatabase(string databaseName)
        {
            // The false argument skips updating statistics before the detach.
            this.server.DetachDatabase(databaseName, false);
        }

        /// <summary>
        /// Execets the given SQL script . If it takes time it will execute it until it is done
        /// </summary>
        /// <param name="sqlScript">a sql script whcih may contain comments</param>
        public virtual void ExecuteScript(string sqlScript)
        {
            this.server.ConnectionContext.ExecuteNonQuery(sqlScript);
        }

        /// <summary>
        /// Creates a database based on the name of the database
        /// </summary>
        /// <param name="databaseName">name of the database</param>
        public virtual void CreateDatabase(string databaseName)
        {
            Microsoft.SqlServer.Management.Smo.Database database = new Database(this.server, databaseName);
            database.Create();
        }

        /// <summary>
        /// Drops a database, based on its name
        /// </summary>
        /// <param name="databaseName">name of the database</param>
        public virtual void DropDatabase(string databaseName)
        {
            Microsoft.SqlServer.Management.Smo.Database database = this.server.Databases[databaseName];

            if (database == null)
            {
                throw new Exception(string.Format("A database with name '{0}' cannot be found.", databaseName));
            }

            // Killing the database closes open connections as it drops it, so the drop does not
            // fail on sessions in use.
            this.server.KillDatabase(databaseName);
        }

        /// <summary>
        /// Returns the database directory by using the Microsoft.SqlServer.Management.SMO API
        /// </summary>
        public virtual string DatabaseDirectory
        {
            // The master database folder is used as the destination for attached files.
            get { return this.server.MasterDBPath; }
        }
        #endregion
    }
}
