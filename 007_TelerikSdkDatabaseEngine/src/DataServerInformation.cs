/*
 * Describes one SQL Server instance. It can be filled in by hand through its settable properties,
 * or read from a DataRow whose columns match the ones SMO's EnumAvailableSqlServers returns, as
 * DatabaseUtils supplies them.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Management.Smo;

namespace Telerik.Sdk.DatabaseEngine
{
    public class DataServerInformation
    {
        public DataServerInformation()
        {
        }

        public DataServerInformation(DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            // A missing column makes the DataRow indexer throw ArgumentException, and a DBNull
            // value becomes an empty string through ToString.
            this.Name = row["Name"].ToString();
            this.Server = row["Server"].ToString();
            this.Instance = row["Instance"].ToString();
            bool isClustered = false;
            // Text that does not parse leaves isClustered false.
            bool.TryParse(row["IsClustered"].ToString(), out isClustered);
            this.IsClustered = isClustered;
            // An empty value gives Version 0.0, while non-empty text that is not a version makes
            // the Version constructor throw.
            this.Version = (string.IsNullOrEmpty(row["Version"].ToString()) ? new Version() : new Version(row["Version"].ToString()));

            bool isLocal = true;
            // TryParse sets isLocal to false on failure, so the explicit true is needed to default
            // to local when the text is empty or not a boolean.
            if (!bool.TryParse(row["IsLocal"].ToString(), out isLocal))
            {
                this.IsLocal = true;
            }
            else
            {
                this.IsLocal = isLocal;
            }
        }

        public string Name { get; set; }

        public string Server { get; set; }

        public string Instance { get; set; }

        public bool IsClustered { get; set; }

        public Version Version { get; set; }

        public bool IsLocal { get; set; }
    }
}
