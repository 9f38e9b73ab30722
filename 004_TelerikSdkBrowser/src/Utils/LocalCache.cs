using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telerik.Sdk.Browser.Properties;
using Telerik.Sdk.DatabaseEngine;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// Temporal database storage
    /// </summary>
    public class LocalCache : ILocalCache
    {
        internal IList<DatabaseInstance> databases;
        /// <summary>
        /// CachedDatabases holds entries in the form ";entry1;entry2", with the separator written
        /// before each item.
        /// </summary>
        static readonly char SplitSettingsCharacter = ';';
        private static ILocalCache instance;

        public static ILocalCache Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocalCache();
                }

                return instance;
            }
            internal set
            {
                instance = value;
            }
        }

        /// <summary>
        /// The list containing <see cref="DatabaseInstance"/> objects
        /// </summary>
        public IList<DatabaseInstance> Databases
        {
            get
            {
                if (this.databases == null)
                {
                    // Loaded lazily; Refresh fills a new list on a background thread and only
                    // then puts it in place of this one.
                    this.databases = DatabaseHelper.Instance.GetLocalDatabases();
                }

                return this.databases;
            }
        }

        /// <summary>
        /// If the database is not present in the <see cref="Databases"/> a new instance is added
        /// </summary>
        public void AddDatabaseToLocalCache(string server, string databaseName)
        {
            this.AddDatabaseToLocalCache(new DatabaseInstance(server, databaseName));
        }

        /// <summary>
        /// If the <paramref name="instance"/> is not present in the <see cref="Databases"/> a new instance is added
        /// </summary>
        public void AddDatabaseToLocalCache(DatabaseInstance instance)
        {
            var instanceStorage = Settings.Default;
            // check if item wan't already added
            if (!Databases.Any(x => x.DatabaseName.Equals(instance.DatabaseName) && x.Server.Name.Equals(instance.Server.Name)))
            {
                this.Databases.Add(instance);

                // Prepends the separator, so the stored string always begins with ';' when it was
                // built by this method.
                instanceStorage.CachedDatabases += SplitSettingsCharacter + instance.ToString();
                instanceStorage.Save();
            }
        }

        /// <summary>
        /// If the database is present in the <see cref="Databases"/> is is removed.
        /// </summary>
        public void RemoveDatabaseFromLocalCache(string server, string databaseName)
        {
            this.RemoveDatabaseFromLocalCache(new DatabaseInstance(server, databaseName));
        }

        /// <summary>
        /// If the <paramref name="instance"/> is present in the <see cref="Databases"/> is is removed.
        /// </summary>
        public void RemoveDatabaseFromLocalCache(DatabaseInstance instance)
        {
            var instanceStorage = Settings.Default;

            var itemForRemoval = Databases.Where(x => x.DatabaseName.Equals(instance.DatabaseName) && x.Server.Name.Equals(instance.Server.Name)).FirstOrDefault();

            if (itemForRemoval != null)
            {
                this.Databases.Remove(itemForRemoval);

                string itemRepresentationInSettings = itemForRemoval.ToString();
                // The whole entry is matched, between its separator and the next one or the end,
                // so an entry that holds it as part of a longer name is left alone.
                int currentIndexOfForRemovalString = (instanceStorage.CachedDatabases + SplitSettingsCharacter).IndexOf(SplitSettingsCharacter + itemRepresentationInSettings + SplitSettingsCharacter) + 1;
                // we exclude the case where the item is in the begining or doesn't exist
                if (currentIndexOfForRemovalString > 0 && currentIndexOfForRemovalString < instanceStorage.CachedDatabases.Length)
                {
                    // Removes the entry together with its leading separator; for example in
                    // ";a;b", removing "b" at index 3 deletes 2 characters and leaves ";a".
                    instanceStorage.CachedDatabases = instanceStorage.CachedDatabases.Remove(currentIndexOfForRemovalString - 1, itemRepresentationInSettings.Length + 1);
                }

                // Saved even when the settings string did not change.
                instanceStorage.Save();
            } 
        }

        public void Refresh()
        {
            var worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            // Fire-and-forget: there is no completion handler, and an exception inside DoWork is
            // never observed.
            worker.RunWorkerAsync();
        }
        
        internal void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The list is replaced, not merged, so databases added before the refresh survive only
            // if they are also stored in settings. It is filled before it replaces the shown one.
            var databases = DatabaseHelper.Instance.GetLocalDatabases();
            
            var settings = Settings.Default;

            if (!string.IsNullOrEmpty(settings.CachedDatabases))
            {
                // RemoveEmptyEntries drops the empty item that the leading ';' produces.
                string[] splitted = settings.CachedDatabases.Split(new char[] { SplitSettingsCharacter }, System.StringSplitOptions.RemoveEmptyEntries);

                var savedDatabases = splitted.Select(serverSlashDatabase => new DatabaseInstance(serverSlashDatabase));

                foreach (var instance in savedDatabases)
                {
                    // The server is matched by Name, as in Add and Remove.
                    if (!databases.Any(x => x.Server.Name.Equals(instance.Server.Name) && x.DatabaseName.Equals(instance.DatabaseName)))
                    {
                        databases.Add(instance);
                    }
                }
            }

            this.databases = databases;
        }
    }
}
