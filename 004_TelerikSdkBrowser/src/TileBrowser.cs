/*
 * Models one content tile, built either from RSS XML or from an exception. FromXml wraps the XML
 * and runs it through RssUtils twice, once for full HTML and once for trimmed HTML. It gives each
 * result a cache path from CacheSettings, keyed by provider name. FromException fills the same
 * fields with the exception message. Only ContentState raises PropertyChanged; the other
 * properties change silently.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser
{
    public class TileBrowser : INotifyPropertyChanged
    {
        private ContentState contentState;

        public string Title { get; set; }

        public string HtmlContent { get; set; }

        public string TrimmedHtmlContent { get; set; }

        public string HtmlPath { get; set; }

        public string TrimmedHtmlPath { get; set; }

        private ScriptingHelper scriptingHelper;

        public ContentState ContentState
        {
            get
            {
                return contentState;
            }
            set
            {
                if (contentState != value)
                {
                    contentState = value;
                    OnPropertyChanged("ContentState");
                }
            }
        }

        public ScriptingHelper ScriptingHelper
        {
            get
            {
                if (scriptingHelper == null)
                {
                    scriptingHelper = new ScriptingHelper();
                }
                return scriptingHelper;
            }
        }

        public static TileBrowser FromXml(string xml, string providerName)
        {
            var doc = new XmlDocument();
            var content = doc.CreateElement("content");
            doc.AppendChild(content);
            // Setting InnerXml parses the text as children of the content element, so XML with
            // several top-level elements is accepted, and malformed XML throws XmlException here.
            content.InnerXml = xml;

            var tileBrowser = new TileBrowser();
            tileBrowser.HtmlPath = CacheSettings.GetRssTransformedHtmlPath(providerName);
            tileBrowser.HtmlContent = RssUtils.Instance.TransformRssFeedToHtml(doc);

            // The suffix keeps the two files apart: provider "Blog" gets paths for "Blog" and
            // "BlogTrimmed".
            var trimmedHtmlProviderName = providerName + "Trimmed";
            tileBrowser.TrimmedHtmlPath = CacheSettings.GetRssTransformedHtmlPath(trimmedHtmlProviderName);
            tileBrowser.TrimmedHtmlContent = RssUtils.Instance.TransformRssFeedToTrimmedHtml(doc);

            // The title path expects channel directly inside the wrapped XML. For example,
            // "<channel><title>News</title></channel>" gives Title "News", while XML whose channel
            // sits inside an rss element leaves Title null.
            var nodeTitle = doc.SelectSingleNode("/content/channel/title");
            if (nodeTitle != null)
            {
                tileBrowser.Title = nodeTitle.InnerText;
            }

            return tileBrowser;
        }

        public static TileBrowser FromException(Exception exception)
        {
            var tileBrowser = new TileBrowser();
            tileBrowser.Title = "Error";

            // Hashing the message with a case-sensitive invariant comparer gives the same provider
            // name, and so the same cache path, for identical messages in one run. A negative hash
            // gives a name like "Error-42".
            var providerName = string.Format("Error{0}", StringComparer.Create(System.Globalization.CultureInfo.InvariantCulture, false).GetHashCode(exception.Message));
            tileBrowser.HtmlPath = CacheSettings.GetRssTransformedHtmlPath(providerName);
            tileBrowser.HtmlContent = exception.Message;

            tileBrowser.TrimmedHtmlPath = tileBrowser.HtmlPath;
            tileBrowser.TrimmedHtmlContent = tileBrowser.HtmlContent;
            return tileBrowser;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber leaving between the null check and the
            // call cannot cause a NullReferenceException.
            var h = this.PropertyChanged;
            if (h != null)
                h(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
