using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.Management.Common;

using Microsoft.SqlServer.Management.Smo;
using Microsoft.Data.SqlClient;
using System.Data.Common;
using System.Net.Sockets;

namespace Telerik.Sdk.DatabaseEngine
{
    /// <summary>
    /// This class provides some general database utility methods.
    /// </summary>
    public static class DatabaseUtils
    {
        private const string ConnectionSucceededMessage = "Connection succeeded!";

        /// <summary>
        /// Cached for the process lifetime, until a call asks with the other isLocal argument.
        /// Not guarded against concurrent first calls.
        /// </summary>
        private static IList<DataServerInformation> serverInformation;

        private static bool serverInformationIsLocal;

        /// <summary>
        /// Returns information about the sql servers available.
        /// </summary>
        /// <param name="isLocal">Specifies if local servers should be taken in consideration.</param>
        /// <returns>List that contains information about the sql servers available.</returns>
        public static IList<DataServerInformation> GetServerInformation(bool isLocal)
        {
            if (serverInformation == null || serverInformationIsLocal != isLocal)
            {
                serverInformation = DatabaseUtils.GetRefreshedServerInformation(isLocal);
                serverInformationIsLocal = isLocal;
            }

            return serverInformation;
        }

        /// <summary>
        /// Returns refreshed information about the sql servers available.
        /// </summary>
        /// <param name="isLocal">Specifies if local servers should be taken in consideration.</param>
        /// <returns>List that contains information about the sql servers available.</returns>
        public static IList<DataServerInformation> GetRefreshedServerInformation(bool isLocal)
        {
            // Network enumeration of servers, which can be slow.
            DataTable servers = SmoApplication.EnumAvailableSqlServers(isLocal);

            return GetRefreshedServerInformation(servers);
        }

        internal static IList<DataServerInformation> GetRefreshedServerInformation(DataTable servers)
        {
            if (servers == null)
            {
                throw new ArgumentNullException("servers");
            }

            List<DataServerInformation> result = new List<DataServerInformation>();

            foreach (DataRow row in servers.Rows)
            {
                result.Add(new DataServerInformation(row));
            }

            // A row whose Server equals its Name is the default, unnamed instance; without one,
            // the local machine is probed directly.
            var unnamedInstance = result.FirstOrDefault(srv => srv.Server == srv.Name);

            if (unnamedInstance == null)
            {
                // Query server names in a different way.
                var defaultMachine = GetDefaultServer();

                if (defaultMachine != null)
                {
                    result.Add(defaultMachine);
                }
            }

            // Returns a new copy of the list built above.
            return result.ToList();
        }

        private static DataServerInformation GetDefaultServer()
        {
            string servername = Environment.MachineName;

            var serverConnection = new ServerConnection(new SqlConnectionInfo(servername));
            // Seconds; keeps the probe short when no local server answers.
            serverConnection.ConnectTimeout = 5;
            var server = new Server(serverConnection);

            DataServerInformation serverInfo = null;

            try
            {
                // Reading the SMO properties is what actually connects, so a failure is caught
                // here and null is returned.
                serverInfo = new DataServerInformation
                                 {
                                     Instance = server.InstanceName,
                                     Name = server.Name,
                                     Server = server.NetName,
                                     IsClustered = server.IsClustered,
                                     IsLocal = true,
                                     Version = server.Version
                                 };
            }
            catch (ConnectionFailureException ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            finally
            {
                serverConnection.Disconnect();
            }

            return serverInfo;
        }

        /// <summary>
        /// Returns list of instances of databases available locally.
        /// </summary>
        /// <returns>The list of instances of databases available locally.</returns>
        public static IList<DatabaseInstance> GetLocalDatabases()
        {
            List<DatabaseInstance> result = new List<DatabaseInstance>();
            var servers = GetServerInformation(true);

            foreach (DataServerInformation info in servers)
            {
                try
                {
                    // Connects by name with default Windows credentials; any server that fails is
                    // skipped without an error.
                    Server server = new Server(info.Name);
                    foreach (Database db in server.Databases)
                    {
                        result.Add(new DatabaseInstance(info, db.Name));
                    }
                }
                catch { }
            }

            return result;
        }

        /// <summary>
        /// Returns a list of local databases that are available on the server instance that is described by the <paramref name="connectionString"/>
        /// </summary>
        /// <param name="connectionString">Specifies a valid connection string connecting the server instance.</param>
        /// <returns>List with database instances information.</returns>
        public static IList<DatabaseInstance> GetDatabaseInstances(string connectionString)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                var smoConnection = new ServerConnection(connection);
                var smoServer = new Microsoft.SqlServer.Management.Smo.Server(smoConnection);

                return DatabaseUtils.GetDatabaseInstances(smoServer);
            }
        }

        internal static IList<DatabaseInstance> GetDatabaseInstances(Server server)
        {
            if (server == null)
            {
                throw new ArgumentNullException("server");
            }

            List<DatabaseInstance> result = new List<DatabaseInstance>();

            try
            {
                // Any failure while enumerating stops it and returns what was gathered so far,
                // possibly an empty list.
                foreach (Database db in server.Databases)
                {
                    result.Add(new DatabaseInstance(
                        new DataServerInformation()
                        {
                            Name = server.Name,
                            Server = server.NetName,
                            Instance = server.InstanceName,
                            Version = server.Version,
                            IsClustered = server.IsClustered,
                            IsLocal = true,
                        }, db.Name));
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Can be used to test the connection string and get back a string with a message that describes the problem.
        /// The method returns an exception string if the connection failed.
        /// </summary>
        /// <param name="connectionString">The connection string for the current sql server instance.</param>
        /// <returns>Exception string if the connection fails and a succeeded message otherwise.</returns>
        public static string TestConnection(string connectionString)
        {
            string error;
            if (CanConnect(connectionString, out error))
            {
                return ConnectionSucceededMessage;
            }
            else
            {
                return error;
            }
        }

        /// <summary>
        /// Can be used to test the connection string.
        /// The method returns false if the connection failed.
        /// </summary>
        /// <param name="connectionString">The connection string for the current sql server instance.</param>
        /// <returns>False if the connection fails and trueotherwise.</returns>
        public static bool CanConnect(string connectionString)
        {
            string exceptionMessage;
            return CanConnect(connectionString, out exceptionMessage);
        }

        /// <summary>
        /// Can be used to test the connection string and get back a string with a message that describes the problem.
        /// The method returns false and nonempty string if the connection failed.
        /// </summary>
        /// <param name="connectionString">The connection string for the current sql server instance.</param>
        /// <param name="exceptionMessage">The value that will be assigned if exception occurs.</param>
        /// <returns>False if the connection fails and true otherwise.</returns>
        public static bool CanConnect(string connectionString, out string exceptionMessage)
        {
            IDbConnection connection = new SqlConnection(connectionString);
            return CanConnect(connection, out exceptionMessage);
        }

        /// <summary>
        /// Can be used to test database connection and get back a string with a message that describes the problem.
        /// The method returns false and nonempty string if the connection failed.
        /// </summary>
        /// <param name="connection">The connection for the current sql server instance.</param>
        /// <param name="exceptionMessage">The value that will be assigned if exception occurs.</param>
        /// <returns>False if the connection fails and true otherwise.</returns>
        public static bool CanConnect(IDbConnection connection, out string exceptionMessage)
        {
            // Stays empty on success, so callers can test the string as well as the result.
            exceptionMessage = string.Empty;

            try
            {
                // Errors other than database and invalid-operation ones, such as a malformed
                // connection string, are not caught here.
                connection.Open();
                connection.Close();
            }
            catch (DbException e)
            {
                exceptionMessage = string.Format("Connection failed!\n{0}", e.Message);
                return false;
            }
            catch (InvalidOperationException ioe)
            {
                exceptionMessage = string.Format("Connection failed!\n{0}", ioe.Message);
                return false;
            }

            return true;
        }
      
        /// <summary>
        /// Returns the enum value if the file is .sql or .mdf;
        /// </summary>
        /// <param name="path">Specifies the path to the file.</param>
        /// <returns>The file type.</returns>
        public static AssetType GetAssetType(string path)
        {
            if (File.Exists(path))
            {
                var fileInfo = new FileInfo(path);
                // Extension comparison ignores case, as Windows file names do.
                if (fileInfo.Extension.Equals(".sql", StringComparison.OrdinalIgnoreCase))
                {
                    return AssetType.Sql;
                }
                else if (fileInfo.Extension.Equals(".mdf", StringComparison.OrdinalIgnoreCase))
                {
                    return AssetType.Mdf;
                }
            }

            return AssetType.Unknown;
        }
    }
}
