using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.ContentProviders
{
    /// <summary>
    /// Provides content for the "Feeds" presenter. Reads the feeds from the application's configuration.
    /// </summary>
    [Export(typeof(IFeedsContentProvider))]
    public class FeedsContentProvider : IFeedsContentProvider
    {
        /// <summary>
        /// Once built, the merged document is reused even if the feed setting changes later.
        /// </summary>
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
                if (content != null)
                {
                    return content;
                }

                // The setting is a semicolon-separated list; empty entries are dropped.
                var feeds = this.Settings.RssFeeds.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                content = new XmlDocument();
                var newRoot = content.CreateElement("content");
                foreach (var feed in feeds.Where(x => { return x.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase); }))
                {
                    XmlDocument doc = null;

                    // In order to sync with new 3.30 content providers get content creation should always return somethings, 
                    // unaffected by the exceptions that may be thrown.
                    try
                    {
                        doc = RssUtils.Instance.GetFeed(feed, null, null);
                    }
                    catch (Exception)
                    {
                        // A feed that fails to load is skipped, so the merged result may be empty
                        // but is always returned.
                        continue;
                    }

                    var unfilteredContent = doc.DocumentElement.InnerXml;
                    try
                    {
                        // The inner XML of each feed root is appended under one "content" element,
                        // in list order.
                        var filteredDocumentContent = RssUtils.Instance.RemoveObjectAndIFrameTags(doc.DocumentElement.InnerXml);
                        newRoot.InnerXml += filteredDocumentContent;
                    }
                    catch
                    {
                        // If filtering throws, such as on empty content, the unfiltered XML is
                        // used instead.
                        newRoot.InnerXml += unfilteredContent;
                    }
                }

                // The root is attached after all feeds are merged.
                content.AppendChild(newRoot);
                return content;
            }
        }
    }
}
