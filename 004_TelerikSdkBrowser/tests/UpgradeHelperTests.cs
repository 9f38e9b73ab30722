/*
 * Writes a solution with one project into a sample's cached folder, runs
 * UpgradeHelper.ExecuteUpgrade with chosen server credentials, and reads the files back. Setup
 * places the root at CacheSettings.GetPath(name) and sets DependenciesFolder to the relative
 * name\Dependencies, so both the dependencies field and the setting name the same folder. A stub
 * that reports only Visual Studio 2010 replaces RequirementsChecker.Instance, and cleanup resets
 * it to null, reloads the settings and deletes the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Telerik.Sdk.Browser.Models;
using Telerik.Sdk.Browser.Properties;
using Telerik.Sdk.Browser.Utils;
using Telerik.Sdk.DatabaseEngine;

namespace Telerik.Sdk.Browser.Tests
{
    /// <summary>
    /// Upgrades a cached sample that the test writes, through 002's file-based back end, against
    /// a dependencies folder holding an ORM assembly the test builds, set as the program's setting
    /// is: relative to the program's folder.
    /// </summary>
    [TestClass]
    public class UpgradeHelperTests
    {
        /// <summary>
        /// The relative path that sample files hold before the upgrade; the upgrade is expected to
        /// replace it with the absolute dependencies path.
        /// </summary>
        private const string ShippedDependencies = @"..\..\..\..\..\Common\Dependencies";

        private string root;
        private string dependencies;

        [TestInitialize]
        public void CreateFolders()
        {
            string name = "sdk-upgrade-" + Guid.NewGuid().ToString("N");
            // The GUID in the name keeps test runs apart.
            root = CacheSettings.GetPath(name);
            dependencies = Path.Combine(root, "Dependencies");
            Settings.Default.SamplesCacheFolder = Path.Combine(root, "Cache");
            Settings.Default["DependenciesFolder"] = Path.Combine(name, "Dependencies");
            // The upgrade asks for a Visual Studio utility; none is installed here.
            RequirementsChecker.Instance = new VisualStudio2010Checker();
        }

        [TestCleanup]
        public void DeleteFolders()
        {
            // Reset so the stub does not reach later tests.
            RequirementsChecker.Instance = null;
            Settings.Default.Reload();
            Directory.Delete(root, true);
        }

        [TestMethod]
        public void CachedSampleIsPointedAtTheChosenServerAndTheDependencies()
        {
            // A real assembly file with version 2013.2.611.1, newer than the 2012.1.0.0 the
            // project references, so the asserts can see the version being rewritten.
            Dll(dependencies, "Telerik.OpenAccess", "2013.2.611.1");
            // The rewritten Import must point at this file.
            File.WriteAllText(Path.Combine(dependencies, "OpenAccess.targets"), "<Project />");
            SampleCache cache = new SampleCache(new Sample { Folder = "Demo", SampleSolution = "Demo.sln" }, null);
            string folder = cache.GetSampleCachedFolderPath();
            Write(folder, "Demo.sln", "Microsoft Visual Studio Solution File, Format Version 11.00\r\n" +
                "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"App\", \"App\\App.csproj\", \"{1B2C3D4E-0000-0000-0000-000000000001}\"\r\nEndProject\r\n");
            // One reference pinned to the old version with a relative HintPath, and an Import from
            // MSBuildExtensionsPath.
            string project = Write(folder, "App/App.csproj", "<Project ToolsVersion=\"4.0\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><ItemGroup>" +
                "<Reference Include=\"Telerik.OpenAccess, Version=2012.1.0.0, Culture=neutral, PublicKeyToken=null\"><SpecificVersion>True</SpecificVersion>" +
                "<HintPath>" + ShippedDependencies + "\\Telerik.OpenAccess.dll</HintPath></Reference><None Include=\"App.config\" /></ItemGroup>" +
                "<Import Condition=\"Exists('$(MSBuildExtensionsPath)\\OpenAccess.targets')\" Project=\"$(MSBuildExtensionsPath)\\OpenAccess.targets\" /></Project>");
            // Points at .\SQLEXPRESS; the upgrade must replace it with the chosen credentials'
            // ToString().
            string config = Write(folder, "App/App.config", "<configuration><connectionStrings><add name=\"Shop\" " +
                "connectionString=\"data source=.\\SQLEXPRESS;initial catalog=Shop;integrated security=True\" providerName=\"System.Data.SqlClient\" /></connectionStrings></configuration>");
            // The web site's .refresh file holds the same relative path and must become
            // dependencies + "\Telerik.OpenAccess.dll".
            string refresh = Write(folder, "App/Bin/Telerik.OpenAccess.dll.refresh", ShippedDependencies + "\\Telerik.OpenAccess.dll");
            // The Register directive carries a full strong name; afterwards only the simple
            // assembly name must remain.
            string page = Write(folder, "App/Default.aspx", "<%@ Register Assembly=\"Telerik.OpenAccess.Web, Version=2012.1.0.0, Culture=neutral, " +
                "PublicKeyToken=7ce17eeaf1d59342\" Namespace=\"Telerik.OpenAccess.Web\" TagPrefix=\"oa\" %>\r\n<html />");
            ServerCredentials chosen = new ServerCredentials { ServerName = "localhost", DatabaseName = "Shop", IsLocal = true };

            new UpgradeHelper().ExecuteUpgrade(new List<ServerCredentials> { chosen }, cache);

            StringAssert.Contains(File.ReadAllText(config), "connectionString=\"" + chosen + "\"");
            string projectText = File.ReadAllText(project);
            StringAssert.Contains(projectText, "<HintPath>" + Path.Combine(dependencies, "Telerik.OpenAccess.dll") + "</HintPath>");
            StringAssert.Contains(projectText, "Version=2013.2.611.1");
            // The Import is found by local name because it sits in the MSBuild namespace. Single
            // throws unless there is exactly one Import.
            string import = XDocument.Parse(projectText).Root.Elements().Single(e => e.Name.LocalName == "Import").Attribute("Project").Value;
            // The Import path is resolved against the project folder, and the path is shown if the
            // file is missing.
            Assert.IsTrue(File.Exists(Path.Combine(Path.GetDirectoryName(project), import)), import);
            Assert.AreEqual(dependencies + "\\Telerik.OpenAccess.dll", File.ReadAllText(refresh));
            StringAssert.StartsWith(File.ReadAllText(page), "<%@ Register Assembly=\"Telerik.OpenAccess.Web\" Namespace=");
        }

        [TestMethod]
        public void EachConnectionStringGetsTheServerOfItsOwnDatabase()
        {
            SampleCache cache = new SampleCache(new Sample { Folder = "Demo", SampleSolution = "Demo.sln" }, null);
            string folder = cache.GetSampleCachedFolderPath();
            Write(folder, "Demo.sln", "Microsoft Visual Studio Solution File, Format Version 11.00\r\n" +
                "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"App\", \"App\\App.csproj\", \"{1B2C3D4E-0000-0000-0000-000000000001}\"\r\nEndProject\r\n");
            // A project without references, so only the config file is upgraded.
            Write(folder, "App/App.csproj", "<Project ToolsVersion=\"4.0\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><ItemGroup><None Include=\"App.config\" /></ItemGroup></Project>");
            // Both connection strings point at "." and differ only in their catalog.
            string config = Write(folder, "App/App.config", "<configuration><connectionStrings>" +
                "<add name=\"Shop\" connectionString=\"data source=.;initial catalog=Shop;integrated security=True\" />" +
                "<add name=\"Rental\" connectionString=\"data source=.;initial catalog=Rental;integrated security=True\" /></connectionStrings></configuration>");
            // Each set of credentials names its own server and database, so each entry can get the
            // server of its own catalog: Shop goes to localhost and Rental to server2.
            ServerCredentials shop = new ServerCredentials("data source=localhost;initial catalog=Shop;integrated security=True");
            ServerCredentials rental = new ServerCredentials("data source=server2;initial catalog=Rental;integrated security=True");

            new UpgradeHelper().ExecuteUpgrade(new List<ServerCredentials> { shop, rental }, cache);

            string configText = File.ReadAllText(config);
            StringAssert.Contains(configText, "name=\"Shop\" connectionString=\"" + shop + "\"");
            StringAssert.Contains(configText, "name=\"Rental\" connectionString=\"" + rental + "\"");
        }

        private static string Write(string folder, string path, string text)
        {
            // Forward slashes in the relative path are accepted by Path.Combine. The parent folder
            // is created first, and the full path is returned so a test can read the file back.
            path = Path.Combine(folder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private static void Dll(string folder, string name, string version)
        {
            Directory.CreateDirectory(folder);
            // AssemblyBuilderAccess.Save with a folder lets the assembly be written to disk there.
            // The module has no types, because only the name and version matter.
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(
                new AssemblyName(name) { Version = new Version(version) }, AssemblyBuilderAccess.Save, folder);
            assembly.DefineDynamicModule(name, name + ".dll");
            // Writes name.dll into the given folder.
            assembly.Save(name + ".dll");
        }

        /// <summary>
        /// A machine with Visual Studio 2010 and nothing else.
        /// </summary>
        private class VisualStudio2010Checker : IRequirementsChecker
        {
            /// <summary>
            /// Only this check is true; every other check is false and every path is null.
            /// </summary>
            public bool IsVisualStudio2010Installed => true;
            public bool AreDataServices2Installed => false;
            public bool AreSilverligth4ToolsInstalled => false;
            public bool IsDotNet20Installed => false;
            public bool IsDotNet35Installed => false;
            public bool IsDotNet40Installed => false;
            public bool IsDotNet45Installed => false;
            public bool IsMSBuild35Installed => false;
            public bool IsMSBuild40Installed => false;
            public bool IsVisualStudio2008Installed => false;
            public bool IsVisualStudio2012Installed => false;
            public bool IsSqlServer2005Installed => false;
            public bool IsSqlServer2008Installed => false;
            public bool IsSqlServer2012Installed => false;
            public string MSBuild35Path => null;
            public string MSBuild40Path => null;
            public string VisualStudio2008Path => null;
            public string VisualStudio2010Path => null;
            public string VisualStudio11Path => null;
            public string Cassini11Path => null;
            public string Cassini10Path => null;
            public string Cassini09Path => null;
            public string IISExpressPath => null;
            public bool IsSilverLightToolkit4Installed => false;
            public bool IsMVC3Installed => false;
            public bool AreSilverlight5ToolsInstalled => false;
            public bool IsSilverLightToolkit5Installed => false;
            public bool IsIISExpress80Installed => false;
            public bool IsIISExpress75Installed => false;
        }
    }
}
