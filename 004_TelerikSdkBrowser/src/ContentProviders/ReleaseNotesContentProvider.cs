using System.ComponentModel.Composition;
using System.Xml;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;
using System;
using System.Globalization;

namespace Telerik.Sdk.Browser.ContentProviders
{
    /// <summary>
    /// Providers content for the "Release Notes" presenter.
    /// The underlying content is an RSS feed.
    /// </summary>
    [Export(typeof(IGettingStartedContentProvider))]
    public class ReleaseNotesContentProvider : IGettingStartedContentProvider
    {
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
                if (content == null)
                {
                    content = RssUtils.Instance.GetFeed(
                        this.Settings.ReleaseNotesFeed,
                        "Release Notes",
                        this.Settings.ReleaseNotesName);

                    // Assumes the feed has a channel and at least one item; otherwise
                    // SelectSingleNode returns null and this throws.
                    XmlNode channel = this.content.SelectSingleNode("//channel");

                    XmlNode firstItem = channel.SelectSingleNode("item");
                    XmlNodeList items = channel.SelectNodes("item");
                    // Keeps only items whose text equals the first item's, so duplicates of the
                    // newest entry survive and every other item is removed.
                    foreach (XmlNode item in items)
                    {
                        if (item.InnerText != firstItem.InnerText)
                        {
                            channel.RemoveChild(item);
                        }
                    }
                }

                return content;
            }
        }

        /// <summary>
        /// Gets the order of the content in Getting Started view
        /// </summary>
        public int Order
        {
            // Fixed ordering value; the lowest of the three Getting Started providers.
            get { return 80; }
        }

        /// <summary>
        /// Gets the unique name of the content provide.
        /// </summary>
        public string ProviderUniqueName
        {
            get
            {
                // Name is "ReleaseNotes" plus a case-insensitive hash of the feed URL.
                if (string.IsNullOrEmpty(providerUniqueName))
                {
                    string baseName = "ReleaseNotes";
                    int hash = StringComparer.Create(CultureInfo.InvariantCulture, true).GetHashCode(
                        Settings.ReleaseNotesFeed);
                    providerUniqueName = string.Format("{0}{1}", baseName, hash);
                }

                return providerUniqueName;
            }
        }
    }
}
