using Telerik.Sdk.DatabaseEngine;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// Consistue of several methods related to the testing current database connection
    /// </summary>
    public class DatabaseHelper : IDatabaseHelper
    {
        /// <summary>
        /// Lazily created and not thread-safe; the internal setter lets another implementation be
        /// substituted.
        /// </summary>
        private static IDatabaseHelper instance = null;
        /// <summary >
        /// In case of MVVM architecture, replace this method with the appropriate message sent from the view.
        /// Gets the Singletone instance of this class.
        /// </summary >
        public static IDatabaseHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DatabaseHelper();
                }

                return instance;
            }
            internal set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Gets local databases based on a concatenation of local databases and data retrieved from SQL Server.
        /// </summary>
        public System.Collections.Generic.IList<DatabaseInstance> GetLocalDatabases()
        {
            // A new list is fetched on each call; nothing is cached here.
            return Sdk.DatabaseEngine.DatabaseUtils.GetLocalDatabases();
        }
    }
}
