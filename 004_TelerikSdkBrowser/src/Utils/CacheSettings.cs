using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Telerik.Sdk.Browser.Properties;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// The folders the browser reads from and writes to. Relative paths are taken from the
    /// program's folder; the samples cache is the folder chosen in the settings.
    /// </summary>
    public static class CacheSettings
    {
        /// <summary>
        /// The folder of shared projects, as it appears in the project references of a sample.
        /// </summary>
        public const string SharedProjectsFolderName = "SharedProjects";

        public static string ExecutingDirectory
        {
            get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
        }

        public static string CacheFolder
        {
            get { return GetPath(Settings.Default.SamplesCacheFolder); }
        }

        /// <summary>
        /// Generated pages, their images and build logs; emptied when a new version starts first.
        /// Made with the state images when missing, wherever the samples cache folder now is.
        /// </summary>
        public static string HtmlTemp
        {
            get
            {
                string htmlTemp = Path.Combine(CacheFolder, "HtmlTemp");
                if (!Directory.Exists(htmlTemp))
                {
                    FileSystem.Instance.DirectoryCopy(Path.Combine(ExecutingDirectory, "Resources", "Images"), htmlTemp);
                }
                return htmlTemp;
            }
        }

        /// <summary>
        /// The assemblies shipped with the program, copied to the dependencies folder.
        /// </summary>
        public static string DependenciesSourceFolder
        {
            get { return Path.Combine(ExecutingDirectory, "Common", "Dependencies"); }
        }

        /// <summary>
        /// The dependencies folder of the settings as a full path, so that the upgraded projects'
        /// imports and hint paths find it from their own folders.
        /// </summary>
        internal static string GetDependenciesFolder(Settings settings)
        {
            return GetPath(settings.DependenciesFolder);
        }

        public static string SharedProjectsFolder
        {
            get { return Path.Combine(ExecutingDirectory, "Common", SharedProjectsFolderName); }
        }

        /// <summary>
        /// A rooted path is kept; a relative one is taken from the program's folder.
        /// </summary>
        public static string GetPath(string path)
        {
            return Path.Combine(ExecutingDirectory, path);
        }

        /// <summary>
        /// The page of a sample is named after its file and a hash of its path, so samples whose
        /// files share a name get pages of their own.
        /// </summary>
        public static string GetHtmlPath(string sampleXmlPath)
        {
            int hash = StringComparer.Create(CultureInfo.InvariantCulture, true).GetHashCode(sampleXmlPath);
            string fileName = Path.GetFileNameWithoutExtension(sampleXmlPath) + "_" + hash.ToString("X", CultureInfo.InvariantCulture) + ".html";
            return Path.Combine(HtmlTemp, fileName);
        }

        public static string GetRssTransformedHtmlPath(string providerName)
        {
            return Path.Combine(HtmlTemp, providerName + ".html");
        }

        /// <summary>
        /// Every OutputPath that the project file in the folder declares, as a full path; none
        /// when the folder holds no project file.
        /// </summary>
        public static List<string> GetOutputPaths(string projectFolder)
        {
            var outputPaths = new List<string>();
            string projectFile = Directory.Exists(projectFolder) ? Directory.GetFiles(projectFolder, "*.*proj", SearchOption.TopDirectoryOnly).FirstOrDefault() : null;
            if (projectFile != null)
            {
                XNamespace msbuild = "http://schemas.microsoft.com/developer/msbuild/2003";
                foreach (XElement outputPath in XDocument.Load(projectFile).Descendants(msbuild + "OutputPath"))
                {
                    outputPaths.Add(Path.Combine(projectFolder, outputPath.Value));
                }
            }

            return outputPaths;
        }
    }
}
