using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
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
