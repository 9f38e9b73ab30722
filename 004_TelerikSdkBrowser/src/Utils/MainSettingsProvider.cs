/*
 * Exposes the application's Settings.Default values through ISettingsProvider as a shared MEF
 * export, so every import resolved by one container receives the same instance. Each property
 * reads or writes Settings.Default directly with no caching of its own, so a value changed
 * elsewhere is visible at once. Setters change values only in memory until Save, or
 * Settings.Default.Save, is called. Most property names match their setting names;
 * FeaturedResourceFeed, FeaturedResourceName and TelerikOpenAccessORMVersion read
 * FeaturedResourcesFeed, FeaturedResourcesName and TelerikOpenAccessVersion.
 */
using System.ComponentModel.Composition;
using Telerik.Sdk.Browser.Properties;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// The settings reader that gets the configuration values from the application's configuration file.
    /// </summary>
    [Export(typeof(ISettingsProvider))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class MainSettingsProvider : ISettingsProvider
    {
        public string SDKName
        {
            get { return Settings.Default.SDKName; }
        }

        /// <summary>
        /// ReleaseNotesContentProvider downloads this URL and also hashes it case-insensitively
        /// into its unique name, so changing the URL changes that name.
        /// </summary>
        public string ReleaseNotesFeed
        {
            get { return Settings.Default.ReleaseNotesFeed; }
        }

        /// <summary>
        /// Passed to RssUtils.GetFeed as the filter, where every channel item whose title does not
        /// contain this text is removed; an empty value keeps all items.
        /// </summary>
        public string ReleaseNotesName
        {
            get { return Settings.Default.ReleaseNotesName; }
        }

        /// <summary>
        /// FeaturedVideosContentProvider uses this as its feed URL and hashes it into its unique
        /// name.
        /// </summary>
        public string FeaturedVideosFeed
        {
            get { return Settings.Default.FeaturedVideosFeed; }
        }

        public string FeaturedVideosName
        {
            get { return Settings.Default.FeaturedVideosName; }
        }

        /// <summary>
        /// Reads the plural FeaturedResourcesFeed setting; FeaturedResourcesContentProvider uses it
        /// as its feed URL and builds its unique name from its hash.
        /// </summary>
        public string FeaturedResourceFeed
        {
            get { return Settings.Default.FeaturedResourcesFeed; }
        }

        public string FeaturedResourceName
        {
            get { return Settings.Default.FeaturedResourcesName; }
        }

        public string RssFeeds
        {
            get { return Settings.Default.RssFeeds; }
        }

        public string BlogsLink
        {
            get { return Settings.Default.BlogsLink; }
        }

        public string ForumsLink
        {
            get { return Settings.Default.ForumsLink; }
        }

        public string SupportLink
        {
            get { return Settings.Default.SupportLink; }
        }

        public string TelerikTvLink
        {
            get { return Settings.Default.TelerikTvLink; }
        }

        public string DocumentsTutorialsLink
        {
            get { return Settings.Default.DocumentsTutorialsLink; }
        }

        public string SystemRequirementsLink
        {
            get { return Settings.Default.SystemRequirementsLink; }
        }

        public string SupportedDatabasesLink
        {
            get { return Settings.Default.SupportedDatabasesLink; }
        }

        public string AboutLink
        {
            get { return Settings.Default.AboutLink; }
        }

        public string DocumentationLink
        {
            get { return Settings.Default.DocumentationLink; }
        }

        public string FeedbackLink
        {
            get { return Settings.Default.FeedbackLink; }
        }

        public string ContentDefinitionPath
        {
            get { return Settings.Default.ContentDefinitionPath; }
        }

        /// <summary>
        /// Like the other setters, this changes only the in-memory value; it is written to disk
        /// only when Save is called.
        /// </summary>
        public string SamplesCacheFolder
        {
            get
            {
                return Settings.Default.SamplesCacheFolder;
            }
            set
            {
                Settings.Default.SamplesCacheFolder = value;
            }
        }

        public string SamplesCacheFolderRoot
        {
            get
            {
                return Settings.Default.SamplesCacheFolderRoot;
            }
            set
            {
                Settings.Default.SamplesCacheFolderRoot = value;
            }
        }

        public string CachedDatabases
        {
            get
            {
                return Settings.Default.CachedDatabases;
            }
            set
            {
                Settings.Default.CachedDatabases = value;
            }
        }

        public string DocumentsDefinitionPath
        {
            get { return Settings.Default.DocumentsDefinitionPath; }
        }

        public string DocumentsRootPathRegKey
        {
            get { return Settings.Default.DocumentsRootPathRegKey; }
        }

        public string DocumentsRootPathRegValue
        {
            get { return Settings.Default.DocumentsRootPathRegValue; }
        }

        /// <summary>
        /// Persists every value changed through the setters of this class, since they all write
        /// into the same Settings.Default.
        /// </summary>
        public void Save()
        {
            Settings.Default.Save();
        }

        public string RoadmapLink
        {
            get { return Settings.Default.RoadmapLink; }
        }

        public string IssueTrackerLink
        {
            get { return Settings.Default.IssueTrackerLink; }
        }

        public string LicensingFilePath
        {
            get
            {
                return Settings.Default.LicensingFilePath;
            }
            set
            {
                Settings.Default.LicensingFilePath = value;
            }
        }

        public string VisualStudio
        {
            get
            {
                return Settings.Default.VisualStudio;
            }
        }

        /// <summary>
        /// Backed by the TelerikOpenAccessVersion setting, not by a setting with the property's own
        /// name.
        /// </summary>
        public string TelerikOpenAccessORMVersion
        {
            get
            {
                return Settings.Default.TelerikOpenAccessVersion;
            }
        }

        /// <summary>
        /// While true, App.OnFirstStartUp clears the cached HTML folder, upgrades the settings from
        /// the previous version, and then sets this back to false and saves it.
        /// </summary>
        public bool UpdateSettings
        {
            get
            {
                return Settings.Default.UpdateSettings;
            }
            set
            {
                Settings.Default.UpdateSettings = value;
            }
        }

        public bool IsSampleCacheFolderInitialized
        {
            get
            {
                return Settings.Default.IsSampleCacheFolderInitialized;
            }
            set
            {
                Settings.Default.IsSampleCacheFolderInitialized = value;
            }
        }

        public string SamplesCacheFolderDefaultName
        {
            get
            {
                return Settings.Default.SamplesCacheFolderDefaultName;
            }
        }
    }
}
