/*
 * Tests the parts of the sample cache that can run here: recursive folder copy, per-sample cache
 * paths, copying dependency assemblies to a project's output path, and the updated mark. Each test
 * works under a new temporary root and points SamplesCacheFolder at its Cache subfolder. Cleanup
 * reloads the settings, dropping the values the tests changed, and then deletes the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Telerik.Sdk.Browser.Models;
using Telerik.Sdk.Browser.Properties;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Tests
{
    /// <summary>
    /// The steps of the sample cache that run here: ResetSample itself (and so EnsureExists on a
    /// missing copy) and DependenciesManager reference WPF types, which Mono cannot load.
    /// </summary>
    [TestClass]
    public class SampleCacheTests
    {
        private string root;

        [TestInitialize]
        public void CreateFolders()
        {
            root = Path.Combine(Path.GetTempPath(), "sdk-cache-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            // Every cached folder path built during a test lies under this folder.
            Settings.Default.SamplesCacheFolder = Path.Combine(root, "Cache");
        }

        [TestCleanup]
        public void DeleteFolders()
        {
            // Reload rereads the stored settings, discarding the in-memory changes made by the
            // tests.
            Settings.Default.Reload();
            Directory.Delete(root, true);
        }

        [TestMethod]
        public void SampleFolderIsCopiedWithItsSubfolders()
        {
            string source = Path.Combine(root, "Demo");
            Directory.CreateDirectory(Path.Combine(source, "App"));
            File.WriteAllText(Path.Combine(source, "Demo.sln"), "solution");
            File.WriteAllText(Path.Combine(source, "App", "App.csproj"), "project");
            string copy = Path.Combine(root, "Copy");

            // The copy must include the App subfolder and its file, not just the top level.
            FileSystem.Instance.DirectoryCopy(source, copy);

            Assert.AreEqual("solution", File.ReadAllText(Path.Combine(copy, "Demo.sln")));
            Assert.AreEqual("project", File.ReadAllText(Path.Combine(copy, "App", "App.csproj")));
            // ThrowsExactly fails on any derived exception type. The target must not exist
            // afterwards, so a missing source must fail before anything is created.
            Assert.ThrowsExactly<DirectoryNotFoundException>(() => FileSystem.Instance.DirectoryCopy(Path.Combine(root, "Missing"), Path.Combine(root, "None")));
            Assert.IsFalse(Directory.Exists(Path.Combine(root, "None")));
        }

        [TestMethod]
        public void SamplesOfTheSameFolderNameGetCacheFoldersOfTheirOwn()
        {
            // Both samples end in a "Demo" folder, and the second has a trailing backslash that
            // must not change its name.
            string first = new SampleCache(new Sample { Folder = @"Samples\A\Demo" }, null).GetSampleCachedFolderPath();
            string second = new SampleCache(new Sample { Folder = @"Samples\B\Demo\" }, null).GetSampleCachedFolderPath();

            Assert.AreEqual(Path.Combine(root, "Cache"), Path.GetDirectoryName(first));
            // Both names start with "Demo_", but the asserts require the two paths to differ.
            StringAssert.StartsWith(Path.GetFileName(first), "Demo_");
            StringAssert.StartsWith(Path.GetFileName(second), "Demo_");
            Assert.AreNotEqual(first, second);
        }

        [TestMethod]
        public void ProjectOutputPathsGetTheNeededAssemblies()
        {
            string dependencies = Path.Combine(root, "Dependencies");
            Directory.CreateDirectory(dependencies);
            File.WriteAllText(Path.Combine(dependencies, "Shop.Model.dll"), "model");
            File.WriteAllText(Path.Combine(dependencies, "Telerik.OpenAccess.dll"), "orm");
            // Two marker files let the asserts tell which assembly was copied.
            Settings.Default["DependenciesFolder"] = dependencies;
            string project = Path.Combine(root, "Web");
            Directory.CreateDirectory(project);
            // OutputPath is bin, so copied assemblies are expected in Web\bin.
            File.WriteAllText(Path.Combine(project, "Web.csproj"), "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">" +
                "<PropertyGroup><OutputPath>bin</OutputPath></PropertyGroup></Project>");

            // The sample's own list replaces the ORM's assemblies; a missing one is skipped.
            new SampleCache(new Sample { WebSiteReferences = new List<string> { "Shop.Model.dll", "Missing.dll" } }, null).CopyNeededAssemblies(project);

            Assert.AreEqual("model", File.ReadAllText(Path.Combine(project, "bin", "Shop.Model.dll")));
            // A sample with its own reference list must not get the ORM assembly.
            Assert.IsFalse(File.Exists(Path.Combine(project, "bin", "Telerik.OpenAccess.dll")));

            // With an empty list, the ORM assembly is copied into the same bin folder.
            new SampleCache(new Sample { WebSiteReferences = new List<string>() }, null).CopyNeededAssemblies(project);

            Assert.AreEqual("orm", File.ReadAllText(Path.Combine(project, "bin", "Telerik.OpenAccess.dll")));
        }

        [TestMethod]
        public void SampleIsUpdatedOnceMarkedUntilItsCopyIsDeleted()
        {
            SampleCache cache = new SampleCache(new Sample { Folder = "Demo", SampleSolution = "Demo.sln" }, null);
            // Nothing is cached yet, so the sample is not updated.
            Assert.IsFalse(cache.IsUpdated());

            // Marking is expected to create the cached folder too, since Exists must be true
            // afterwards.
            cache.MarkAsUpdated();

            Assert.IsTrue(cache.Exists());
            Assert.IsTrue(cache.IsUpdated());
            // Deleting the cached folder must also remove the mark, so the updated state depends
            // on that folder existing.
            Assert.IsTrue(new DirectoryUtils().DeleteDirectory(cache.GetSampleCachedFolderPath()));
            Assert.IsFalse(cache.IsUpdated());
        }
    }
}
