/*
 * Holds SQL Server connection settings as separate editable fields. The constructor parses a
 * connection string into them through SqlConnectionStringBuilder, and ToString builds a fresh
 * connection string from the current field values. Only the fields kept here survive that round
 * trip; other keywords in the input string are dropped.
 */
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace Telerik.Sdk.DatabaseEngine
{
    public class ServerCredentials
    {
        public ServerCredentials()
            : this(null)
        {
        }

        public ServerCredentials(string connectionString)
        {
            SqlConnectionStringBuilder builder;
            if (!string.IsNullOrEmpty(connectionString))
            {
                builder = new SqlConnectionStringBuilder(connectionString);
            }
            else
            {
                builder = new SqlConnectionStringBuilder();
            }

            this.SyncObjectToBuilder(builder);
        }

        private void SyncObjectToBuilder(SqlConnectionStringBuilder builder)
        {
            this.ServerName = builder.DataSource;
            this.DatabaseName = builder.InitialCatalog;
            this.AttachDBFileName = builder.AttachDBFilename;
            // IsLocal mirrors Integrated Security: true means Windows authentication.
            this.IsLocal = builder.IntegratedSecurity;
            this.UserInstance = builder.UserInstance;
            this.ConnectionTimeout = builder.ConnectTimeout;

            // User name and password are read only for SQL authentication; with integrated
            // security they stay null.
            if (!this.IsLocal)
            {
                this.UserName = builder.UserID;
                this.Password = builder.Password;
            }
        }

        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        public string AttachDBFileName { get; set; }

        public bool IsLocal { get; set; }

        public bool UserInstance { get; set; }

        public int ConnectionTimeout { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public override string ToString()
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = this.ServerName;
            // A null field becomes an empty string because the builder's setters reject null.
            builder.InitialCatalog = this.DatabaseName ?? string.Empty;
            // Left out when empty, so the output has no empty AttachDbFilename entry.
            if (!string.IsNullOrEmpty(this.AttachDBFileName))
            {
                builder.AttachDBFilename = this.AttachDBFileName;
            }

            builder.ConnectTimeout = this.ConnectionTimeout;
            builder.IntegratedSecurity = this.IsLocal;
            builder.UserInstance = this.UserInstance;
            // Microsoft.Data.SqlClient encrypts by default; System.Data.SqlClient, which this was
            // written for, did not.
            builder.Encrypt = false;

            // Mirrors the constructor: credentials are written only when integrated security is
            // off, and null becomes an empty string.
            if (!this.IsLocal)
            {
                builder.UserID = this.UserName ?? string.Empty;
                builder.Password = this.Password ?? string.Empty;
            }

            return builder.ConnectionString;
        }
    }
}
