using System.IO;
using System.Windows;
using System.Xml;
using Telerik.Sdk.Browser.Models;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// Provides methods for modifying and saving HTML based on the XML sample files
    /// </summary>
    public class HtmlHelper : IHtmlHelper
    {
        private static IHtmlHelper instance = null;
        /// <summary >
        /// In case of MVVM architecture, replace this method with the appropriate message sent from the view.
        /// Gets the Singletone instance of this class.
        /// </summary >
        public static IHtmlHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new HtmlHelper();
                }

                return instance;
            }
            internal set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Cleans the HTML temporary folder. The folder is used for Multilanguage specific showing of the HTML
        /// </summary>
        public void CleanHtmlTemporaryFolder()
        {
            if (FileSystem.Instance.DirectoryExists(CacheSettings.HtmlTemp))
            {
                FileSystem.Instance.DeleteDirectory(CacheSettings.HtmlTemp, true);
            }
        }

        /// <summary>
        /// Saves the created HTML from the <see cref="Sample"/> XML representationand returns the saved HTML's path. In case of localized Samples, the method saves all of the HTML strings that are needed for the creation of the HTML.
        /// This one gets the HTML using the <see cref="RssUtils.TransformSampleToHtml"/> method, saves it on the <see cref="CacheSettings.HtmlTemp"/> folder and returns the path of this <c>HTML</c> file.
        /// The method also ensures that the XML sample has all of the referenced images available. If they do not exist, the method will copy the images from the <see cref="CacheSettings.CacheFolder"/>
        /// </summary>
        /// <param name="sample">The <see cref="Sample"/> containing the <see cref="Sample.SampleXmlPath"/></param>
        /// <returns>The path of the newly created HTML</returns>
        public string EnsureHtmlExists(Sample sample)
        {
            // A null sample gives an empty string, not null.
            string path = string.Empty;
            if (sample != null)
            {
                // Open the XmlDocument
                var doc = RssUtils.Instance.OpenDocument(sample.SampleXmlPath);
                // The sample is transformed on every call, even when the HTML file already exists
                // and its result is not used.
                string htmlOut = RssUtils.Instance.TransformSampleToHtml(doc);

                path = CacheSettings.GetHtmlPath(sample.SampleXmlPath);

                // An existing HTML file is never rewritten, and its images are not checked again.
                if (!File.Exists(path))
                {
                    var directoryName = Path.GetDirectoryName(path);
                    if (!Directory.Exists(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    // Images are copied before the HTML is written, so an exception here leaves no
                    // HTML and a later call copies them again.
                    EnsureImagesExist(sample);

                    using (StreamWriter writer = new StreamWriter(path))
                    {
                        writer.Write(htmlOut);
                    }
                }
            }

            return path;
        }

        private void EnsureImagesExist(Sample sample)
        {
            var doc = sample.XmlDocument;
            var nsManager = sample.XmlManager;

            XmlNode imagePathNode = doc.SelectSingleNode("//sdk:ImagePath", nsManager);
            XmlNodeList screenshotNodes = doc.SelectNodes("//sdk:Screenshot", nsManager);

            if (imagePathNode != null)
            {
                string originalImagePath = Path.Combine(CacheSettings.ExecutingDirectory, imagePathNode.InnerText);
                if (Directory.Exists(originalImagePath) && screenshotNodes != null)
                {
                    foreach (XmlNode node in screenshotNodes)
                    {
                        // Images are mirrored under HtmlTemp with the same relative image path, so
                        // relative references in the generated HTML still resolve.
                        string internalImagePath = Path.Combine(CacheSettings.HtmlTemp, imagePathNode.InnerText);
                        if (!Directory.Exists(internalImagePath))
                        {
                            Directory.CreateDirectory(internalImagePath);
                        }

                        string originalImageDirection = Path.Combine(originalImagePath, node.InnerText);
                        string internalImageDirection = Path.Combine(internalImagePath, node.InnerText);

                        // Missing screenshots are skipped silently; existing copies are
                        // overwritten.
                        if (File.Exists(originalImageDirection))
                        {
                            try
                            {
                                File.Copy(originalImageDirection, internalImageDirection, true);
                            }
                            catch (IOException exc)
                            {
                                var innerMostException = exc.GetInnerMostException();
                                MessageBox.Show(innerMostException.Message);
                                // The innermost message is shown to the user and the original
                                // exception is still rethrown to the caller.
                                throw;
                            }
                        }
                    }
                }
            }
        }
    }
}
