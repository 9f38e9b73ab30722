/*
 * Holds one connection string entry: the name attribute as Id, the connection string text as
 * Content, and the provider name. Its equality treats unset fields on this instance as wildcards
 * when ConfigFile matches elements.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System;


    internal class ConnectionString : IEquatable<ConnectionString>
    {
        private string id;
        private string content;
        private string providerName;

        public ConnectionString()
        {
        }

        public ConnectionString(ConnectionString connectionString)
        {
            this.id = connectionString.id;
            this.content = connectionString.content;
            this.providerName = connectionString.providerName;
        }

        public bool Equals(ConnectionString other)
        {
            if (object.ReferenceEquals(this, other))
                return true;
            if (other == null)
                return false;

            // A null or empty field on this instance matches any value on the other side. For
            // example, this Id "" against other Id "Main" gives true, while this Id "Main" against
            // other Id "" gives false. The result can therefore depend on which object is the
            // receiver.
            bool idMatches = string.IsNullOrEmpty(this.id) || this.id.Equals(other.id);
            bool contentMatches = string.IsNullOrEmpty(this.content) || this.content.Equals(other.content);
            bool providerNameMatches = string.IsNullOrEmpty(this.providerName) || this.providerName.Equals(other.providerName);

            return idMatches && contentMatches && providerNameMatches;
        }

        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public string Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
            }
        }

        public string ProviderName
        {
            get
            {
                return this.providerName;
            }
            set
            {
                this.providerName = value;
            }
        }
    }
}
