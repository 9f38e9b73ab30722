/*
 * Keeps a list of DatabaseInstance entries, with a Refresh call. Each add and remove has two
 * overloads, one taking a server and database name and one taking an instance.
 */
using System.Collections.Generic;
using Telerik.Sdk.DatabaseEngine;

namespace Telerik.Sdk.Browser.Utils
{
    public interface ILocalCache
    {
        IList<DatabaseInstance> Databases { get; }
        
        void AddDatabaseToLocalCache(string server, string databaseName);
        void RemoveDatabaseFromLocalCache(string server, string databaseName);
        void AddDatabaseToLocalCache(DatabaseInstance instance);
        void RemoveDatabaseFromLocalCache(DatabaseInstance instance);

        void Refresh();
    }
}
