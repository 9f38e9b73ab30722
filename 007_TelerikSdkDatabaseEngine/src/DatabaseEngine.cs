/*
 * Drives one SQL Server database through SMO from a connection string, a file Path and a
 * DatabaseName: it runs a .sql script, attaches an .mdf together with its log file, or creates,
 * drops or detaches the database. All work goes through a ServerWrapper that the Server property
 * creates on first use and keeps for the object's lifetime, so ConnectionString must be set before
 * the first call that touches the server. Execute chooses between script and attach by Path's
 * extension. Library exceptions are caught and rethrown as DatabaseToolException, usually carrying
 * only the innermost exception's message.
 */
using System;
using System.Collections.Specialized;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using System.IO;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace Telerik.Sdk.DatabaseEngine
{
    /// <summary>
    /// This class makes it possible to 
    /// create/execute/detach/attach a database via the sql server api
    /// </summary>
    public class DatabaseEngine
    {
        /// <summary>
        /// Null until the first successful InitializeServer; Attach also reads it directly once the
        /// Server property has filled it.
        /// </summary>
        internal ServerWrapper server;

        public string ConnectionString { get; set; }

        public string Path { get; set; }

        public string DatabaseName { get; set; }

        /// <summary>
        /// Connects on first access. A DbException keeps its own message, while a
        /// ConnectionException is unwrapped to its innermost cause, so the text names the
        /// underlying network or login error rather than SMO's outer wrapper; either way the new
        /// DatabaseToolException has no inner exception.
        /// </summary>
        internal ServerWrapper Server
        {
            get
            {
                if (this.server == null)
                {
                    try
                    {
                        this.InitializeServer();
                    }
                    catch (DbException ex)
                    {
                        throw new DatabaseToolException(ex.Message);
                    }
                    catch (ConnectionException ex)
                    {
                        Exception databaseException = ex;
                        while (databaseException.InnerException != null)
                        {
                            databaseException = databaseException.InnerException;
                        }

                        throw new DatabaseToolException("Failed to connect to server: " + databaseException.Message);
                    }
                }

                return this.server;
            }
        }

        /// <summary>
        /// Builds a SqlConnection, then an SMO ServerConnection and Server, wraps them and
        /// connects. The field is assigned only after Connect returns, so a failed connect leaves
        /// it null and the next access to Server tries again. An override must set the field
        /// itself, or Server returns null.
        /// </summary>
        internal virtual void InitializeServer()
        {
            if (this.server == null)
            {
                var connection = new SqlConnection(this.ConnectionString);
                var smoConnection = new ServerConnection(connection);
                var smoServer = new Microsoft.SqlServer.Management.Smo.Server(smoConnection);
                var serverWrapper = new ServerWrapper(smoServer);
                serverWrapper.Connect();
                this.server = serverWrapper;
            }
        }

        public virtual void Execute()
        {
            // GetAssetType returns Unknown for a missing file or any other extension, and that
            // value matches no case, so Execute then does nothing and raises nothing.
            AssetType type = DatabaseUtils.GetAssetType(this.Path);
            switch (type)
            {
                case AssetType.Sql:
                    this.ExecuteSqlScript();
                    break;
                case AssetType.Mdf:
                    this.Attach();
                    break;
            }
        }

        public virtual void Create()
        {
            string databaseName = this.DatabaseName;
            try
            {
                // Returning when the name already exists makes Create repeatable; a second call
                // does nothing.
                if (this.Server.IsDatabaseInstalled(databaseName))
                {
                    return;
                }

                this.Server.CreateDatabase(databaseName);
            }
            catch (Exception ex)
            {
                // The catch is broad, so it also rewraps the DatabaseToolException that the Server
                // property throws on a failed connection; that exception has no inner one, so its
                // own text becomes the Reason.
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }

                throw new DatabaseToolException(string.Format("Error creating database with name '{0}'. Reason: {1}", databaseName, ex.Message));
            }
        }

        public virtual void Drop()
        {
            string databaseName = this.DatabaseName;
            try
            {
                // Dropping a name that does not exist does nothing rather than raising an error.
                if (!this.Server.IsDatabaseInstalled(databaseName))
                {
                    return;
                }

                // ServerWrapper.DropDatabase calls SMO KillDatabase, which also ends open
                // connections to that database.
                this.Server.DropDatabase(databaseName);
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }

                throw new DatabaseToolException(string.Format("Error dropping database with name '{0}'. Reason: {1}", databaseName, ex.Message));
            }
        }

        protected internal virtual void Attach()
        {
            string databaseName = this.DatabaseName;
            AttachOptions options = AttachOptions.RebuildLog;

            // Checked before any server access, so a wrong path fails without connecting.
            if (!File.Exists(this.Path))
            {
                string exceptionMessage = string.Format("File not found '{0}'", this.Path);
                throw new DatabaseToolException(exceptionMessage);
            }

            var mdfInfo = new FileInfo(this.Path);

            if (string.IsNullOrEmpty(databaseName))
            {
                // Without a DatabaseName the file name minus its extension is used, e.g.
                // C:\data\Shop.mdf attaches as Shop.
                databaseName = mdfInfo.Name.Replace(mdfInfo.Extension, string.Empty);
            }

            // A name that is already attached returns before any files are copied.
            if (this.Server.IsDatabaseInstalled(databaseName))
            {
                return;
            }

            var mdfFiles = new StringCollection();

            // The log file must sit next to the .mdf, named after it with _log.ldf in place of the
            // extension: C:\data\Shop.mdf needs C:\data\Shop_log.ldf.
            string ldfPath = this.Path.Replace(mdfInfo.Extension, "_log.ldf");

            if (!File.Exists(ldfPath))
            {
                throw new DatabaseToolException(string.Format("File not found '{0}'", ldfPath));
            }

            var ldfInfo = new FileInfo(ldfPath);

            // Both files are copied into the directory of the server's master database, and the
            // attach uses those copies, not the originals at Path; this process does the copy with
            // local file APIs on the path the server reports.
            string mdfFileName = System.IO.Path.Combine(this.Server.DatabaseDirectory, mdfInfo.Name);
            // The field can be read directly because the line above went through Server and
            // initialized it.
            string ldfFileName = System.IO.Path.Combine(this.server.DatabaseDirectory, ldfInfo.Name);

            try
            {
                // Overwrite is true, so a copy left by an earlier attach is replaced; an
                // UnauthorizedAccessException, e.g. for a read-only target file, is reported as
                // the files already existing.
                mdfInfo.CopyTo(mdfFileName, true);
                ldfInfo.CopyTo(ldfFileName, true);
            }
            catch (UnauthorizedAccessException)
            {
                string message = @"The {0} file and {1} already exists in the {2} directory, please move/rename these filed and try again";
                string exceptionMessage = string.Format(message, mdfInfo.Name, ldfInfo.Name, this.Server.DatabaseDirectory);
                throw new DatabaseToolException(exceptionMessage);
            }

            // Passed to SMO in this order: data file first, then log file.
            mdfFiles.Add(mdfFileName);
            mdfFiles.Add(ldfFileName);

            try
            {
                // A FailedOperationException is reduced to its innermost message; other exceptions
                // from the attach propagate unchanged.
                this.Server.AttachDatabase(databaseName, mdfFiles, options);
            }
            catch (FailedOperationException ex)
            {
                Exception databaseException = ex;
                while (databaseException.InnerException != null)
                {
                    databaseException = databaseException.InnerException;
                }

                throw new DatabaseToolException("Error attaching database (the location of the mdf file might not be secure) : " + databaseException.Message);
            }
        }

        public virtual void Detach()
        {
            // The && short-circuits, so when DatabaseName is set the server is not touched here;
            // only when it is empty does this connect to read the name from the connection itself.
            if (string.IsNullOrEmpty(this.DatabaseName) && string.IsNullOrEmpty(this.Server.DatabaseName))
            {
                throw new DatabaseToolException("There is no DatabaseName specified.");
            }

            string databaseName;
            if (!string.IsNullOrEmpty(this.DatabaseName))
            {
                databaseName = this.DatabaseName;
            }
            else
            {
                // Falls back to the database name that the SMO connection reports for
                // ConnectionString.
                databaseName = this.Server.DatabaseName;
            }

            try
            {
                // ServerWrapper passes false for SMO's update-statistics argument, so statistics
                // are not refreshed before the detach.
                this.Server.DetachDatabase(databaseName);
            }
            catch (Exception ex)
            {
                var databaseException = ex;
                while (databaseException.InnerException != null)
                {
                    databaseException = databaseException.InnerException;
                }

                throw new DatabaseToolException("Error detaching the database : " + databaseException.Message);
            }
        }

        /// <summary>
        /// Only three exception types are translated: a missing script file keeps its message, and
        /// SMO failures are unwrapped to the innermost message. Anything else from reading or
        /// running the script propagates as it is.
        /// </summary>
        protected internal virtual void ExecuteSqlScript()
        {
            try
            {
                this.ExecuteSqlScriptAction();
            }
            catch (FileNotFoundException ex)
            {
                throw new DatabaseToolException(ex.Message);
            }
            catch (FailedOperationException ex)
            {
                Exception databaseException = ex;
                while (databaseException.InnerException != null)
                {
                    databaseException = databaseException.InnerException;
                }

                throw new DatabaseToolException(databaseException.Message);
            }
            catch (ExecutionFailureException ex)
            {
                Exception databaseException = ex;
                while (databaseException.InnerException != null)
                {
                    databaseException = databaseException.InnerException;
                }

                throw new DatabaseToolException(databaseException.Message);
            }
        }

        protected internal virtual void ExecuteSqlScriptAction()
        {
            // The whole file is read into one string and sent in a single ExecuteNonQuery call;
            // StreamReader reads it as UTF-8 unless the file starts with a byte order mark.
            using (StreamReader reader = new StreamReader(this.Path))
            {
                string script = reader.ReadToEnd();
                this.Server.ExecuteScript(script);
            }
        }
    }
}
