/*
 * Loads XML documents from a path, fetches a feed by URI with a new title and a filter, and turns
 * XML into HTML strings in four variants. RemoveObjectAndIFrameTags works on a plain content
 * string.
 */
using System.Xml;

namespace Telerik.Sdk.Browser.Utils
{
    public interface IRssUtils
    {
        XmlDocument OpenDocument(string path);
        string TransformRssToHtml(XmlDocument document);
        string TransformRssFeedToHtml(XmlDocument document);
        string TransformRssFeedToTrimmedHtml(XmlDocument document);
        string TransformSampleToHtml(XmlDocument document);
        XmlDocument GetFeed(string feedURI, string newTitle, string filter);
        string RemoveObjectAndIFrameTags(string content);

    }
}
