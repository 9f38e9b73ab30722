using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Xml;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.ContentProviders
{
    /// <summary>
    /// Provides content for the "Featured Videos" presenter. 
    /// The underlying storage of the content is an RSS feed
    /// </summary>
    [Export(typeof(IGettingStartedContentProvider))]
    public class FeaturedVideosContentProvider : IGettingStartedContentProvider
    {
        /// <summary>
        /// Cached after the first successful download.
        /// </summary>
        private XmlDocument content;
        private string providerUniqueName;

        [Import]
        public ISettingsProvider Settings { get; set; }

        /// <summary>
        /// Gets the description of the content through an XmlDocument.
        /// </summary>
        public XmlDocument Content
        {
            get
            {
                // Fetched once; exceptions from the download propagate and leave the cache empty.
                if (content == null)
                {
                    content = RssUtils.Instance.GetFeed(
                        this.Settings.FeaturedVideosFeed,
                        "Featured Videos",
                        this.Settings.FeaturedVideosName);
                }

                return content;
            }
        }

        /// <summary>
        /// Gets the order of the content in Getting Started view
        /// </summary>
        public int Order
        {
            // Fixed ordering value among Getting Started providers.
            get { return 90; }
        }

        /// <summary>
        /// Gets the unique name of the content provide.
        /// </summary>
        public string ProviderUniqueName
        {
            get
            {
                // Name combines "FeaturedVideos" with a case-insensitive hash of the feed URL, so
                // two URLs differing only in case share a name.
                if (string.IsNullOrEmpty(providerUniqueName))
                {
                    string baseName = "FeaturedVideos";
                    // Hashes are not guaranteed stable between runtimes.
                    int hash = StringComparer.Create(CultureInfo.InvariantCulture, true).GetHashCode(
                        Settings.FeaturedVideosFeed);
                    providerUniqueName = string.Format("{0}{1}", baseName, hash);
                }

                return providerUniqueName;
            }
        }
    }
}
