using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Telerik.Sdk.Browser.Properties;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Tests
{
    [TestClass]
    public class CacheSettingsTests
    {
        [TestMethod]
        public void RootedPathIsKeptAndRelativeOneIsTakenFromTheProgramFolder()
        {
            string rooted = Path.Combine(Path.GetTempPath(), "Samples");

            Assert.AreEqual(rooted, CacheSettings.GetPath(rooted));
            Assert.AreEqual(Path.Combine(Path.GetDirectoryName(typeof(CacheSettings).Assembly.Location), "Cache"), CacheSettings.GetPath("Cache"));
        }

        [TestMethod]
        public void PagesFolderHasItsImagesAfterTheCacheFolderIsChosen()
        {
            string root = Path.Combine(Path.GetTempPath(), "sdk-pages-" + Guid.NewGuid().ToString("N"));
            try
            {
                foreach (string cacheFolder in new[] { Path.Combine(root, "Cache"), Path.Combine(root, "Chosen", "SamplesCache") })
                {
                    Settings.Default.SamplesCacheFolder = cacheFolder;

                    File.WriteAllText(CacheSettings.GetRssTransformedHtmlPath("Feed"), "page");

                    string pages = Path.Combine(cacheFolder, "HtmlTemp");
                    Assert.IsTrue(File.Exists(Path.Combine(pages, "Feed.html")));
                    Assert.IsTrue(File.Exists(Path.Combine(pages, "new.png")));
                    Assert.IsTrue(File.Exists(Path.Combine(pages, "updated.png")));
                }
            }
            finally
            {
                Settings.Default.Reload();
                Directory.Delete(root, true);
            }
        }

        [TestMethod]
        public void OutputPathsAreEveryOutputPathOfTheProjectFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sdk-output-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Assert.AreEqual(0, CacheSettings.GetOutputPaths(folder).Count);

                File.WriteAllText(Path.Combine(folder, "App.csproj"), "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">" +
                    "<PropertyGroup><OutputPath>bin</OutputPath></PropertyGroup><PropertyGroup><OutputPath>out</OutputPath></PropertyGroup></Project>");

                CollectionAssert.AreEqual(new[] { Path.Combine(folder, "bin"), Path.Combine(folder, "out") }, CacheSettings.GetOutputPaths(folder));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
