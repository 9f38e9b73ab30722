/*
 * Pairs a server description with a database name and converts to and from the text form
 * server|database. Only the server's Name takes part in that text, and the constructors that get
 * just a name leave the server's other fields at their defaults.
 */
namespace Telerik.Sdk.DatabaseEngine
{
    using System;
    using System.Linq;
    using Microsoft.SqlServer.Management.Smo;

    public class DatabaseInstance
    {
        public DatabaseInstance()
        {
            this.Server = null;
            this.DatabaseName = string.Empty;
        }

        public DatabaseInstance(string serverDatabase)
        {
            // RemoveEmptyEntries drops empty pieces, so "srv||db" still yields two values, while
            // "srv|" or "srv|db|x" fails the count check below.
            string[] values = serverDatabase.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Count() != 2)
            {
                throw new Microsoft.SqlServer.Management.Common.InvalidArgumentException("The string is not in valid ('server|database') format.");
            }

            this.Server = new DataServerInformation()
            {
                Name = values[0]
            };

            this.DatabaseName = values[1];
        }

        public DatabaseInstance(string serverName, string databaseName)
        {
            this.Server = new DataServerInformation()
            {
                Name = serverName
            };

            this.DatabaseName = databaseName;
        }

        public DatabaseInstance(DataServerInformation server, string databaseName)
        {
            this.Server = server;
            this.DatabaseName = databaseName;
        }

        public DataServerInformation Server { get; protected set; }

        public string DatabaseName { get; set; }

        public override string ToString()
        {
            // Inverse of the string constructor, e.g. server SRV and database Shop give SRV|Shop.
            // Server must be set; after the parameterless constructor it is null.
            return string.Format("{0}|{1}", this.Server.Name, this.DatabaseName);
        }
    }
}
