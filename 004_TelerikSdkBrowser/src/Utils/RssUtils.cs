using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// This class is used throughout the application for doing various RSS transformations.
    /// </summary>
    public class RssUtils : IRssUtils
    {
        /// <summary>
        /// This is the pattern that is used to match parts of the RSS feed where object and iframe tags are used.
        /// These tags shouldn't be presented in the transformed html as we cannot handle them.
        /// </summary>
        private const string Pattern = @"((<|&lt;)\s*object.*?(<|&lt;)\s*/\s*object\s*(>|&gt;))|((<|&lt;)\s*iframe.*?((<|&lt;)\s*/\s*iframe\s*(>|&gt;)|\s*/\s*(>|&gt;)))";

        /// <summary>
        /// Stores the instance of this class.
        /// </summary>
        private static IRssUtils instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static IRssUtils Instance
        {
            // Lazy creation without locking, so it is meant for single-threaded use; the internal
            // setter allows replacing it with another implementation.
            get
            {
                if (instance == null)
                {
                    instance = new RssUtils();
                }

                return instance;
            }
            internal set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Opens an RSS document
        /// </summary>
        /// <param name="path">path on disk to the rss document</param>
        /// <returns>the xml document</returns>
        public XmlDocument OpenDocument(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(string.Format("File at location {0} was not found.", path), path);
            }

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;

            using (XmlReader reader = XmlReader.Create(path, settings))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(reader);
                return doc;
            }
        }

        /// <summary>
        /// Transforms an XML document to html using the rss2html
        /// </summary>
        /// <param name="document">
        /// The XmlDocument to be transformed.
        /// </param>
        /// <returns>
        /// Returns a string representation of the html.
        /// </returns>
        public string TransformRssToHtml(XmlDocument document)
        {
            return TransformationHelper.Instance.Transform(document, @"Telerik.Sdk.Browser.Resources.RssToHtml.xslt");
        }

        /// <summary>
        /// Transforms an XML document that is an rss feed to html
        /// </summary>
        /// <param name="document">
        /// The XmlDocument to be transformed.
        /// </param>
        /// <returns>
        /// Returns a string representation of the html.
        /// </returns>
        public string TransformRssFeedToHtml(XmlDocument document)
        {
            return TransformationHelper.Instance.Transform(document, @"Telerik.Sdk.Browser.Resources.RssFeedToHtml.xslt");
        }

        public string TransformRssFeedToTrimmedHtml(XmlDocument document)
        {
            return TransformationHelper.Instance.Transform(document, @"Telerik.Sdk.Browser.Resources.RssFeedToTrimmedHtml.xslt");
        }

        /// <summary>
        /// Transforms an XML document that is an rss feed to html
        /// </summary>
        /// <param name="document">
        /// The XmlDocument to be transformed.
        /// </param>
        /// <returns>
        /// Returns a string representation of the html.
        /// </returns>
        public string TransformSampleToHtml(XmlDocument document)
        {
            return TransformationHelper.Instance.Transform(document, @"Telerik.Sdk.Browser.Resources.SampleToHtml.xslt");
        }

        /// <summary>
        /// This method makes a request to the url of the specified feed, downloads the content and validates it.
        /// </summary>
        /// <param name="feedURI">
        /// The feedURI.
        /// </param>
        /// <returns>
        /// Returns the downloaded feed in XmlDocument.
        /// </returns>
        public XmlDocument GetFeed(string feedURI, string newTitle, string filter)
        {
            XmlDocument response = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading the feed.
            response.XmlResolver = null;

            using (WebClient client = new WebClient())
            {
                try
                {
                    using (var stream = client.OpenRead(feedURI))
                    {
                        response.Load(stream);
                    }
                }
                catch (WebException)
                {
                    throw;
                }

                // The title and the filter both assume a channel element exists; with a filter and
                // no channel this throws.
                XmlNode channel = response.SelectSingleNode("//channel");

                if (!string.IsNullOrEmpty(newTitle))
                {
                    XmlNode title = response.SelectSingleNode("//channel/title");
                    if (title != null)
                    {
                        title.InnerText = newTitle;
                    }
                }

                if (!string.IsNullOrEmpty(filter))
                {
                    // Removes every item whose title does not contain the filter, so only matching
                    // items are kept; a filter containing an apostrophe is quoted with double quotes.
                    string quote = filter.Contains("'") ? "\"" : "'";
                    string queryString = string.Format("item[not(contains(./title, {1}{0}{1}))]", filter, quote);
                    XmlNodeList filteredItems = channel.SelectNodes(queryString);
                    foreach (XmlNode item in filteredItems)
                    {
                        channel.RemoveChild(item);
                    }
                }
                
                return response;
            }
        }
        /// <summary>
        /// Removes all the object and iframe tags from the rss documents that should be show in the browser.
        /// Because of security restrictions we cannot handle them in any way, not even ignore.
        /// </summary>
        /// <param name="content">The content of the rss document.</param>
        /// <returns></returns>
        public string RemoveObjectAndIFrameTags(string content)
        {
            // Empty input throws ArgumentNullException, even for an empty but non-null string.
            if (string.IsNullOrEmpty(content))
            {
                throw new ArgumentNullException("content");
            }

            return Regex.Replace(content, Pattern, string.Empty, RegexOptions.Singleline);
        }
    }
}
