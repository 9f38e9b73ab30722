using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Xml;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.ContentProviders
{
    /// <summary>
    /// Provides content for the "Featured Resources" presenter.
    /// The underlying storage of the content is an RSS feed
    /// </summary>
    [Export(typeof(IGettingStartedContentProvider))]
    public class FeaturedResourcesContentProvider : IGettingStartedContentProvider
    {
        /// <summary>
        /// Computed lazily; null or empty means not yet computed.
        /// </summary>
        private string providerUniqueName;
        private XmlDocument content;

        [Import]
        public ISettingsProvider Settings { get; set; }

        /// <summary>
        /// Gets the description of the content through an XmlDocument.
        /// </summary>
        public XmlDocument Content
        {
            get
            {
                // The feed is downloaded once and cached; a download failure throws to the caller
                // and nothing is cached, so the next read retries.
                if (content == null)
                {
                    content = RssUtils.Instance.GetFeed(
                        this.Settings.FeaturedResourceFeed,
                        "Featured Resources",
                        this.Settings.FeaturedResourceName);
                }

                return content;
            }
        }

        /// <summary>
        /// Gets the order of the content in Getting Started view
        /// </summary>
        public int Order
        {
            // Fixed position in the Getting Started view; compare with 90 for videos and 80 for
            // release notes.
            get { return 100; }
        }

        /// <summary>
        /// Gets the unique name of the content provide.
        /// </summary>
        public string ProviderUniqueName
        {
            get
            {
                // The name is the base plus a case-insensitive invariant hash of the feed URL, so
                // changing the feed setting changes the name.
                if (string.IsNullOrEmpty(providerUniqueName))
                {
                    string baseName = "FeaturedResources";
                    // The hash is not stable across runtimes, so the name is only fit for use
                    // within one process.
                    int hash = StringComparer.Create(CultureInfo.InvariantCulture, true).GetHashCode(
                        Settings.FeaturedResourceFeed);
                    providerUniqueName = string.Format("{0}{1}", baseName, hash);
                }

                return providerUniqueName;
            }
        }
    }
}
