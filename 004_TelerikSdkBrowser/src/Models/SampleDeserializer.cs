/*
 * Turns a sample's metadata XML into a Sample object. The three Deserialize overloads chain from a
 * file URI to an XmlReader to a loaded XmlDocument, and the last one does all the mapping through
 * XPath queries that use the sdk prefix. Single-valued fields become null when their element is
 * absent. Each list field starts as a new empty list and gains one entry per matching element, in
 * document order. The XmlDocument and namespace manager are stored on the Sample so that later
 * code can query it further.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Telerik.Sdk.Browser.Models
{
    public static class SampleDeserializer
    {
        #region Public Methods

        public static Sample Deserialize(string uri)
        {
            var settings = new XmlReaderSettings();
            // Fragment conformance makes the reader accept fragment-level input rather than
            // enforcing document-level rules.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            using (var reader = XmlReader.Create(uri, settings))
            {
                // The using block disposes the reader once the XmlDocument overload has loaded
                // everything into memory.
                return Deserialize(reader);
            }
        }

        /// <summary>
        /// Loads an instance of <see cref="Sample"/> from an XmlDocument. 
        /// </summary>
        /// <param name="reader">Xml reader that contains the sample's metadata.</param>
        /// <returns>An instance of <see cref="Sample"/></returns>
        public static Sample Deserialize(XmlReader reader)
        {
            var document = new XmlDocument();
            document.Load(reader);
            // This also closes the caller's reader, so a caller must not read from it afterwards.
            reader.Close();
            return Deserialize(document);
        }

        /// <summary>
        /// Deserializes a sample from Xml.
        /// </summary>
        /// <param name="document">The Xml to load the sample from.</param>
        /// <returns>A new instance of <see cref="Sample"/></returns>
        public static Sample Deserialize(XmlDocument document)
        {
            var sample = new Sample();

            var manager = new XmlNamespaceManager(document.NameTable);
            // Every XPath below uses the sdk prefix, so elements outside the namespace URI bound
            // here are not matched, even when their local names fit.
            manager.AddNamespace("sdk", "http://www.telerik.com/OpenAccess/SDK");

            sample.XmlDocument = document;
            sample.XmlManager = manager;

            // The leading // searches the whole document and takes the first SDKSample element
            // found.
            var sampleMetadataNode = document.SelectSingleNode("//sdk:SDKSample", manager) as XmlElement;
            if (sampleMetadataNode == null)
            {
                // On this early return every metadata property, lists included, keeps its default:
                // null strings and lists, Complexity 0 and LastModified DateTime.MinValue.
                return sample;
            }

            var node = sampleMetadataNode.SelectSingleNode("sdk:ShortName", manager);
            sample.ShortName = node == null ? null : node.InnerText;

            node = sampleMetadataNode.SelectSingleNode("sdk:State", manager);
            sample.State = node == null ? null : node.InnerText;

            node = sampleMetadataNode.SelectSingleNode("sdk:Type", manager);
            sample.Type = node == null ? null : node.InnerText;

            node = sampleMetadataNode.SelectSingleNode("sdk:Complexity", manager);
            // A sample without Complexity keeps the default, 0.
            sample.Complexity = node == null ? 0 : int.Parse(node.InnerText);

            sample.Areas = new List<string>();
            // The relative path matches Area elements only directly under an Areas child of
            // SDKSample; duplicates are kept.
            foreach (XmlElement areaNode in sampleMetadataNode.SelectNodes("sdk:Areas/sdk:Area", manager))
            {
                sample.Areas.Add(areaNode.InnerText);
            }

            node = sampleMetadataNode.SelectSingleNode("sdk:DocumentPath", manager);
            sample.DocumentPath = node == null ? null : node.InnerText;

            node = sampleMetadataNode.SelectSingleNode("sdk:DocumentUrl", manager);
            sample.DocumentUrl = node == null ? null : node.InnerText;

            node = sampleMetadataNode.SelectSingleNode("sdk:Language", manager);
            sample.Language = node == null ? null : node.InnerText;

            node = sampleMetadataNode.SelectSingleNode("sdk:Folder", manager);
            sample.Folder = node == null ? null : node.InnerText;

            node = sampleMetadataNode.SelectSingleNode("sdk:SampleSolution", manager);
            sample.SampleSolution = node == null ? null : node.InnerText;

            node = sampleMetadataNode.SelectSingleNode("sdk:FolderUnitTest", manager);
            sample.FolderUnitTest = node == null ? null : node.InnerText;

            node = sampleMetadataNode.SelectSingleNode("sdk:UnitTestStartup", manager);
            sample.UnitTestStartup = node == null ? null : node.InnerText;

            sample.UpgradePaths = new List<string>();
            foreach (XmlElement upgradePathNode in sampleMetadataNode.SelectNodes("sdk:UpgradePaths/sdk:UpgradePath", manager))
            {
                sample.UpgradePaths.Add(upgradePathNode.InnerText);
            }

            sample.ProjectsToRun = new List<string>();
            foreach (XmlElement projectNode in sampleMetadataNode.SelectNodes("sdk:ProjectsToRun/sdk:Project", manager))
            {
                sample.ProjectsToRun.Add(projectNode.InnerText);
            }

            sample.WebProjectsToRun = new List<string>();
            foreach (XmlElement projectNode in sampleMetadataNode.SelectNodes("sdk:WebProjectsToRun/sdk:Project", manager))
            {
                sample.WebProjectsToRun.Add(projectNode.InnerText);
            }

            sample.WebSiteReferences = new List<string>();
            foreach (XmlElement projectNode in sampleMetadataNode.SelectNodes("sdk:WebSiteReferences/sdk:Reference", manager))
            {
                sample.WebSiteReferences.Add(projectNode.InnerText);
            }

            sample.Keywords = new List<string>();
            foreach (XmlElement keywordNode in sampleMetadataNode.SelectNodes("sdk:Keywords/sdk:Keyword", manager))
            {
                sample.Keywords.Add(keywordNode.InnerText);
            }

            DateTime updated;
            sample.LastModified = DateTime.MinValue;
            // Unlike the relative queries above, this path starts with //, so it searches the
            // whole document rather than only SDKSample. The latest date that parses wins: of two
            // parseable dates the later one is kept, unparseable text is skipped, and with none
            // LastModified stays DateTime.MinValue. TryParse uses the current culture, so an
            // ambiguous day/month string can parse differently on different machines.
            foreach (XmlNode dateNode in sampleMetadataNode.SelectNodes("//sdk:History/descendant::sdk:Date", manager))
            {
                if (DateTime.TryParse(dateNode.InnerText, out updated))
                {
                    if (DateTime.Compare(updated, sample.LastModified) > 0)
                    {
                        sample.LastModified = updated;
                    }
                }
            }

            // Deserialize the Assets list
            sample.Assets = new List<Asset>();
            // This query also starts at the document root, so Asset elements anywhere in the
            // document count. An asset missing Name or FileName is still added, with that property
            // null.
            foreach (XmlNode assetNode in sampleMetadataNode.SelectNodes("//sdk:Asset", manager))
            {
                XmlNode assetNameNode = assetNode.SelectSingleNode("sdk:Name", manager);
                XmlNode assetFileNameNode = assetNode.SelectSingleNode("sdk:FileName", manager);

                var asset = new Asset();
                if (assetNameNode != null)
                {
                    asset.Name = assetNameNode.InnerText;
                }

                if (assetFileNameNode != null)
                {
                    asset.FileName = assetFileNameNode.InnerText;
                }

                sample.Assets.Add(asset);
            }

            // Deserialize the Requirements
            sample.Requirements = new List<Requirement>();
            // Requirements and test requirements differ only in their parent element, and both
            // queries search the whole document from its root.
            foreach (XmlNode requirementNode in sampleMetadataNode.SelectNodes("//sdk:SampleInfo/sdk:Requirements/sdk:Requirement", manager))
            {
                sample.Requirements.Add(CreateAndPopulateRequirement(manager, requirementNode));
            }

            //Deserialize the Test Requirements
            sample.TestRequirements = new List<Requirement>();
            foreach (XmlNode requirementNode in sampleMetadataNode.SelectNodes("//sdk:SampleInfo/sdk:TestRequirements/sdk:Requirement", manager))
            {
                sample.TestRequirements.Add(CreateAndPopulateRequirement(manager, requirementNode));
            }

            return sample;
        }

        /// <summary>
        /// Builds one Requirement from the first Code, Name, Description and URL children of the
        /// node; each missing child leaves its property null.
        /// </summary>
        private static Requirement CreateAndPopulateRequirement(XmlNamespaceManager manager, XmlNode requirementNode)
        {
            var requirement = new Requirement();

            var requirementCodeNode = requirementNode.SelectSingleNode("sdk:Code", manager);
            var requirementNameNode = requirementNode.SelectSingleNode("sdk:Name", manager);
            var requirementDescriptionNode = requirementNode.SelectSingleNode("sdk:Description", manager);
            var requirementDescriptionUrlNode = requirementNode.SelectSingleNode("sdk:URL", manager);

            if (requirementCodeNode != null)
            {
                requirement.Code = requirementCodeNode.InnerText;
            }

            if (requirementNameNode != null)
            {
                requirement.Name = requirementNameNode.InnerText;
            }

            if (requirementDescriptionNode != null)
            {
                requirement.Description = requirementDescriptionNode.InnerText;
            }

            if (requirementDescriptionUrlNode != null)
            {
                requirement.Url = requirementDescriptionUrlNode.InnerText;
            }

            return requirement;
        }

        #endregion Public Methods
    }
}
