/*
 * Builds the sample list once, on the first read of Samples. The content definition XML names
 * sample files in Path elements at any depth. Each named file is resolved through
 * CacheSettings.GetPath, deserialized by SampleDeserializer and tagged with the path it came from.
 * Later reads return the cached list, even when it is empty.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Xml;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Models;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.ContentProviders
{
    [Export(typeof(ISamplesProvider))]
    public class SamplesContentProvider : ISamplesProvider
    {
        private List<Sample> samples;

        [Import]
        public ISettingsProvider Settings { get; set; }

        public List<Sample> Samples
        {
            get
            {
                if (this.samples == null)
                {
                    var path = CacheSettings.GetPath(this.Settings.ContentDefinitionPath);
                    var settings = new XmlReaderSettings();
                    settings.IgnoreComments = true;
                    settings.IgnoreWhitespace = true;

                    using (var reader = XmlReader.Create(path, settings))
                    {
                        var document = new XmlDocument();
                        document.Load(reader);
                        var nodes = document.SelectNodes("//Path");

                        this.samples = new List<Sample>();
                        foreach (XmlNode node in nodes)
                        {
                            var samplePath = CacheSettings.GetPath(node.InnerText);
                            // Only FileNotFoundException is caught, so a listed sample file that
                            // is missing is skipped. Other failures, such as malformed XML or a
                            // non-numeric Complexity, propagate out of the getter.
                            try
                            {
                                var deserializedSample = SampleDeserializer.Deserialize(samplePath);
                                deserializedSample.SampleXmlPath = samplePath;
                                this.samples.Add(deserializedSample);
                            }
                            catch (FileNotFoundException)
                            {

                            }
                        }
                    }
                }

                return this.samples;
            }
        }
    }
}
