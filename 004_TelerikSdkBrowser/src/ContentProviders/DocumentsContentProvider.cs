/*
 * Loads document entries from an XML definition file into Document objects and offers them through
 * the MEF-exported IDocumentsProvider. The Documents getter reads the file on first use.
 * ReadDocuments opens the path taken from the imported settings, ReadDocumentFromXml collects
 * every Document element at any depth, and GenerateDocumentFromNode copies four child values into
 * each object. Settings must be imported before Documents is first read.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Models;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.ContentProviders
{
    [Export(typeof(IDocumentsProvider))]
    public class DocumentsContentProvider : IDocumentsProvider
    {
        private IEnumerable<Document> documents;

        public DocumentsContentProvider()
        {
            this.documents = new List<Document>();
        }

        [Import]
        public ISettingsProvider Settings { get; set; }

        public IEnumerable<Document> Documents
        {
            get
            {
                // An empty list is not cached, so if the file defines no Document elements, every
                // read of Documents opens and parses the file again.
                if (!this.documents.Any())
                {
                    this.documents = this.ReadDocuments();
                }

                return this.documents;
            }
        }

        private IEnumerable<Document> ReadDocuments()
        {
            var path = CacheSettings.GetPath(this.Settings.DocumentsDefinitionPath);
            var settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            using (var reader = XmlReader.Create(path, settings))
            {
                // Returning inside the using block works because the result is a fully built list,
                // so nothing reads from the reader after it is disposed.
                return this.ReadDocumentFromXml(reader);
            }
        }

        private IEnumerable<Document> ReadDocumentFromXml(XmlReader reader)
        {
            var document = new XmlDocument();
            document.Load(reader);
            var docNodes = document.SelectNodes("//Document");

            var result = new List<Document>();
            for (int i = 0; i < docNodes.Count; i++)
            {
                var node = docNodes[i];
                if (node != null)
                {
                    var doc = this.GenerateDocumentFromNode(node);
                    result.Add(doc);
                }
            }

            return result;
        }

        private Document GenerateDocumentFromNode(XmlNode node)
        {
            return new Document
            {
                Name = this.GetElementFromNode("Name", node),
                Description = this.GetElementFromNode("Description", node),
                Path = this.GetElementFromNode("Path", node),
                Url = this.GetElementFromNode("Url", node)
            };
        }

        private string GetElementFromNode(string elementName, XmlNode node)
        {
            string result = null;
            if (node != null)
            {
                // The indexer returns the first child element with that name, or null when there
                // is none, so a missing element gives a null property rather than an error.
                var element = node[elementName];
                result = element != null ? element.InnerText : null;
            }

            return result;
        }
    }
}
