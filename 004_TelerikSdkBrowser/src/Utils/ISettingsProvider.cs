/*
 * Application settings: feed addresses with display names, link strings, definition paths,
 * registry key and value names, and sample cache state. Most members are read-only. The six with
 * setters are the two cache folder paths, the cached databases, the license path and two flags,
 * and Save is the only method.
 */
namespace Telerik.Sdk.Browser.Utils
{
    public interface ISettingsProvider
    {
        string SDKName { get; }
        string ReleaseNotesFeed { get; }
        string ReleaseNotesName { get; }
        string FeaturedVideosFeed { get; }
        string FeaturedVideosName { get; }
        string FeaturedResourceFeed { get; }
        string FeaturedResourceName { get; }
        string RssFeeds { get; }

        string BlogsLink { get; }
        string ForumsLink { get; }
        string SupportLink { get; }
        string TelerikTvLink { get; }
        string DocumentsTutorialsLink { get; }
        string SystemRequirementsLink { get; }
        string SupportedDatabasesLink { get; }
        string AboutLink { get; }
        string FeedbackLink { get; }
        string DocumentationLink { get; }
        string RoadmapLink { get; }
        string IssueTrackerLink { get; }
        string VisualStudio { get; }
        string ContentDefinitionPath { get; }
        string SamplesCacheFolder { get; set; }
        string SamplesCacheFolderRoot { get; set; }
        string CachedDatabases { get; set; }
        string DocumentsDefinitionPath { get; }
        string DocumentsRootPathRegKey { get; }
        string DocumentsRootPathRegValue { get; }
        string LicensingFilePath { get; set; }
        string TelerikOpenAccessORMVersion { get; }
        /// <summary>
        /// These two are the only bool members, and both can be set.
        /// </summary>
        bool UpdateSettings { get; set; }
        bool IsSampleCacheFolderInitialized { get; set; }

        /// <summary>
        /// Read-only default name, kept apart from the settable SamplesCacheFolder.
        /// </summary>
        string SamplesCacheFolderDefaultName { get; }

        void Save();
    }
}
