/*
 * A list of ConnectionString whose copy constructor clones each element, so the copy can be
 * consumed without touching the source.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System.Collections.Generic;

    internal class ConnectionStrings : List<ConnectionString>
    {
        public ConnectionStrings()
        {
        }

        public ConnectionStrings(IEnumerable<ConnectionString> connectionStrings)
        {
            foreach (ConnectionString connectionString in connectionStrings)
                this.Add(new ConnectionString(connectionString));
        }
    }
}
