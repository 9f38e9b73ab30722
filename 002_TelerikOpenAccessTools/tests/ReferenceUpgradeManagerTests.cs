/*
 * Tests ReferenceUpgradeManager in file-based mode. Each test gets a fresh folder under the temp
 * path whose Product\bin holds three generated assemblies at version New. The helpers write
 * projects, solutions and content files beneath that folder, Manager builds the manager over them,
 * and Upgrade asserts that work was found and succeeded. Tests then read the files back and check
 * version strings, HintPaths and untouched markup. The class is partial, and the EnvDTE tests
 * share these fields and helpers.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using System.Xml.Xsl;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Tools.Services.Logging;
using Telerik.OpenAccess.Upgrade.Engine.Services.Logging;

namespace Telerik.OpenAccess.Tools.Tests
{
    /// <summary>
    /// Upgrades, file-based, solutions that each test writes to a folder of its own, against a
    /// product folder whose assemblies the tests build with the ORM's names and versions.
    /// </summary>
    [TestClass]
    public partial class ReferenceUpgradeManagerTests
    {
        /// <summary>
        /// The version every fixture starts out referencing. An upgraded file must not contain it
        /// anywhere.
        /// </summary>
        private const string Old = "2012.1.0.0";
        /// <summary>
        /// The version stamped on the generated product assemblies, so it is the version references
        /// must end up at.
        /// </summary>
        private const string New = "2013.2.611.1";
        /// <summary>
        /// C# project type GUID, written both into solution entries and into ProjectTypeGuids.
        /// </summary>
        private const string CSharp = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        /// <summary>
        /// Web site type GUID; such a solution entry has a URL path, and its physical folder comes
        /// from the WebsiteProperties section.
        /// </summary>
        private const string WebSite = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";
        /// <summary>
        /// Listed before CSharp in ProjectTypeGuids to mark a project as Silverlight.
        /// </summary>
        private const string Silverlight = "{A1591282-1198-4647-A2B1-27E5FF5F6F3B}";

        /// <summary>
        /// Per-test folder, so DeleteFolder can remove everything a test wrote in one call.
        /// </summary>
        private string root;
        private string product;
        /// <summary>
        /// Passed to the manager as the Silverlight assemblies folder; only tests that call Dll
        /// with it create it.
        /// </summary>
        private string silverlight;

        [TestInitialize]
        public void CreateProduct()
        {
            // A fresh GUID per test keeps runs from sharing or reusing each other's files.
            root = Path.Combine(Path.GetTempPath(), "oa-tools-" + Guid.NewGuid().ToString("N"));
            product = Path.Combine(root, "Product");
            silverlight = Path.Combine(root, "Silverlight");
            // These three are the assemblies that the config, page and resource fixtures
            // reference.
            foreach (string name in new[] { "Telerik.OpenAccess", "Telerik.OpenAccess.Web", "Telerik.OpenAccess.Config" })
            {
                Dll(Path.Combine(product, "bin"), name, New);
            }
        }

        [TestCleanup]
        public void DeleteFolder()
        {
            // Recursive delete; root always exists because CreateProduct made Product\bin beneath
            // it.
            Directory.Delete(root, true);
        }

        [TestMethod]
        public void ProjectReferencesTheInstalledAssemblyByItsPath()
        {
            // The System reference checks that a reference to something outside the product stays
            // as it was.
            string project = Project(@"App\App.csproj", Reference("Telerik.OpenAccess", Old) + "<Reference Include=\"System\" />");

            Upgrade(Manager(Solution(CSharp, @"App\App.csproj")));

            string text = File.ReadAllText(project);
            // The Include must become the full name at New, and the HintPath must be the absolute
            // path into product\bin.
            StringAssert.Contains(text, "Include=\"" + Name("Telerik.OpenAccess", New) + "\"");
            StringAssert.Contains(text, "<HintPath>" + Path.Combine(product, "bin", "Telerik.OpenAccess.dll") + "</HintPath>");
            StringAssert.Contains(text, "Include=\"System\"");
            Assert.IsFalse(text.Contains(Old));
        }

        [TestMethod]
        public void NativeLibraryInTheProductFolderIsPassedOver()
        {
            // A .dll that is not an assembly; the upgrade must still succeed and rewrite the real
            // reference.
            File.WriteAllText(Path.Combine(product, "bin", "native.dll"), "no version resources");
            string project = Project(@"App\App.csproj", Reference("Telerik.OpenAccess", Old));

            Upgrade(Manager(Solution(CSharp, @"App\App.csproj")));

            StringAssert.Contains(File.ReadAllText(project), "Include=\"" + Name("Telerik.OpenAccess", New) + "\"");
        }

        [TestMethod]
        public void UnchangedReferencesKeepTheirElementsInEachItemGroup()
        {
            // A reference with child elements that sits in the same ItemGroup as the reference
            // being rewritten.
            const string grid = "<Reference Include=\"Vendor.Grid\"><HintPath>lib\\Vendor.Grid.dll</HintPath><EmbedInteropTypes>False</EmbedInteropTypes></Reference>";
            // System.Xml goes in a second ItemGroup; the count of 1 below checks that rewriting
            // does not duplicate entries from other groups.
            string project = Project(@"App\App.csproj", "<Reference Include=\"System.Xml\" />",
                "<ItemGroup>" + grid + Reference("Telerik.OpenAccess", Old) + "</ItemGroup>");

            Upgrade(Manager(Solution(CSharp, @"App\App.csproj")));

            string text = File.ReadAllText(project);
            StringAssert.Contains(text, "<EmbedInteropTypes>False</EmbedInteropTypes>");
            Assert.AreEqual(1, Regex.Matches(text, "System.Xml").Count);
        }

        [TestMethod]
        public void ConfigFileAssembliesHandlersAndSectionsAreUpgraded()
        {
            // Four places carry an assembly name: the section type, the compilation assembly and
            // the handler in each of the two handler lists.
            string text = UpgradeProjectFile("Web.config", "<configuration><configSections>" +
                "<section name=\"openaccess\" type=\"Telerik.OpenAccess.Config.Handler, " + Name("Telerik.OpenAccess.Config", Old) + "\" />" +
                "</configSections><system.web><compilation><assemblies>" +
                "<add assembly=\"" + Name("Telerik.OpenAccess", Old) + "\" /></assemblies></compilation>" +
                "<httpHandlers><add verb=\"*\" path=\"oa.axd\" type=\"Telerik.OpenAccess.Web.Handler, " + Name("Telerik.OpenAccess.Web", Old) + "\" /></httpHandlers>" +
                "</system.web><system.webServer><handlers>" +
                "<add name=\"oa\" verb=\"*\" path=\"oa.axd\" type=\"Telerik.OpenAccess.Web.Handler, " + Name("Telerik.OpenAccess.Web", Old) + "\" />" +
                "</handlers></system.webServer></configuration>");

            Assert.IsFalse(text.Contains(Old));
            // Exactly four hits at New shows each entry was rewritten once and none were added.
            Assert.AreEqual(4, Regex.Matches(text, "Version=" + Regex.Escape(New)).Count);
        }

        [TestMethod]
        public void ConfigFileEntriesLeftAsTheyWereKeepTheirOtherAttributes()
        {
            // These entries name no product assembly and carry extra attributes; both must come
            // back character for character.
            const string section = "<section name=\"other\" type=\"Other.Section, Other\" requirePermission=\"false\" />";
            const string handler = "<add name=\"other\" verb=\"*\" path=\"other.axd\" type=\"Other.Handler, Other\" preCondition=\"integratedMode\" />";
            string text = UpgradeProjectFile("Web.config", "<configuration><configSections>" + section + "</configSections>" +
                "<system.web><compilation><assemblies><add assembly=\"" + Name("Telerik.OpenAccess", Old) + "\" /></assemblies></compilation></system.web>" +
                "<system.webServer><handlers>" + handler + "</handlers></system.webServer></configuration>");

            StringAssert.Contains(text, section);
            StringAssert.Contains(text, handler);
        }

        [TestMethod]
        public void PageRegisterAndAssemblyDirectivesAreUpgraded()
        {
            // The Page directive has no assembly, so it must stay first, unchanged, while the
            // Register and Assembly directives are rewritten.
            string text = UpgradeProjectFile("Default.aspx", "<%@ Page Language=\"C#\" %>\r\n" +
                "<%@ Register Assembly=\"" + Name("Telerik.OpenAccess.Web", Old) + "\" Namespace=\"Telerik.OpenAccess.Web\" TagPrefix=\"oa\" %>\r\n" +
                "<%@ Assembly Name=\"" + Name("Telerik.OpenAccess", Old) + "\" %>\r\n<html><body /></html>");

            StringAssert.StartsWith(text, "<%@ Page Language=\"C#\" %>");
            StringAssert.Contains(text, "Assembly=\"" + Name("Telerik.OpenAccess.Web", New) + "\"");
            StringAssert.Contains(text, "Name=\"" + Name("Telerik.OpenAccess", New) + "\"");
            StringAssert.EndsWith(text, "<html><body /></html>");
            Assert.IsFalse(text.Contains(Old));
        }

        [TestMethod]
        public void PageRegisterDirectiveLeftAsItWasKeepsItsText()
        {
            // A user control Register with no Assembly attribute.
            const string control = "<%@ Register TagPrefix=\"uc\" TagName=\"Header\" Src=\"Header.ascx\" %>";
            string text = UpgradeProjectFile("Default.aspx", control + "\r\n<%@ Assembly Name=\"" + Name("Telerik.OpenAccess", Old) + "\" %>\r\n<html />");

            StringAssert.StartsWith(text, control + "\r\n");
        }

        [TestMethod]
        public void PageEndingAtItsLastDirectiveIsUpgraded()
        {
            // The file ends right at %>, with no text after it, so the result is compared whole.
            string text = UpgradeProjectFile("Grid.ascx", "<%@ Assembly Name=\"" + Name("Telerik.OpenAccess", Old) + "\" %>");

            Assert.AreEqual("<%@ Assembly Name=\"" + Name("Telerik.OpenAccess", New) + "\" %>", text);
        }

        [TestMethod]
        public void ResourceFileTypeReferencesAreUpgraded()
        {
            // The resheaders make this a readable resx; only the data element's type attribute
            // names a product assembly.
            string text = UpgradeProjectFile("Strings.resx", "<root>" +
                "<resheader name=\"resmimetype\"><value>text/microsoft-resx</value></resheader>" +
                "<resheader name=\"version\"><value>2.0</value></resheader>" +
                "<resheader name=\"reader\"><value>System.Resources.ResXResourceReader, System.Windows.Forms</value></resheader>" +
                "<resheader name=\"writer\"><value>System.Resources.ResXResourceWriter, System.Windows.Forms</value></resheader>" +
                "<data name=\"Mode\" type=\"Telerik.OpenAccess.Mode, " + Name("Telerik.OpenAccess", Old) + "\"><value>Fast</value></data>" +
                "</root>");

            StringAssert.Contains(text, "Telerik.OpenAccess.Mode, " + Name("Telerik.OpenAccess", New));
            Assert.IsFalse(text.Contains(Old));
        }

        [TestMethod]
        public void WebSiteBinFolderGetsTheInstalledAssembly()
        {
            // The site's bin holds an old build that the upgrade has to replace with the product's
            // file.
            Dll(Path.Combine(root, "Site", "bin"), "Telerik.OpenAccess", Old);
            // The third entry does not start with "{", so Solution writes it as the
            // WebsiteProperties of the site, whose physical folder is root\Site.
            string solution = Solution(WebSite, @"http://localhost/Site", "PhysicalPath = \"Site\\\"");

            Upgrade(Manager(solution));

            // Reading the version from the file shows the bin copy was replaced with the New
            // build.
            Assert.AreEqual(new Version(New), AssemblyName.GetAssemblyName(Path.Combine(root, "Site", "bin", "Telerik.OpenAccess.dll")).Version);
        }

        [TestMethod]
        public void SilverlightProjectIsUpgradedAgainstTheSilverlightAssemblies()
        {
            // The Silverlight folder gets its own build, so a HintPath into it cannot be confused
            // with one into product\bin.
            Dll(silverlight, "Telerik.OpenAccess", New);
            string project = Project(@"Client\Client.csproj", Reference("Telerik.OpenAccess", Old),
                "<PropertyGroup><ProjectTypeGuids>" + Silverlight + ";" + CSharp + "</ProjectTypeGuids></PropertyGroup>");

            Upgrade(Manager(Solution(CSharp, @"Client\Client.csproj")));

            StringAssert.Contains(File.ReadAllText(project), "<HintPath>" + Path.Combine(silverlight, "Telerik.OpenAccess.dll") + "</HintPath>");
        }

        [TestMethod]
        public void AllAssembliesModeUpgradesEveryAssemblyOfTheProductFolder()
        {
            // Vendor.Grid is not an ORM assembly, so only AllAssemblies mode should move it to
            // 2.0.0.0.
            Dll(Path.Combine(product, "bin"), "Vendor.Grid", "2.0.0.0");
            string project = Project(@"App\App.csproj", Reference("Vendor.Grid", "1.0.0.0"));

            Upgrade(Manager(Solution(CSharp, @"App\App.csproj"), ReferenceUpgradeOption.AllAssemblies));

            StringAssert.Contains(File.ReadAllText(project), "Include=\"" + Name("Vendor.Grid", "2.0.0.0") + "\"");
        }

        [TestMethod]
        public void OpenAccessTargetsImportPointsAtTheGivenFile()
        {
            // This file need not exist; the test checks only that both the Condition and the
            // Project attribute become its absolute path.
            string targets = Path.Combine(root, "Dependencies", "OpenAccess.targets");
            // Empty items give an empty ItemGroup; the Import goes before it.
            string project = Project(@"App\App.csproj", string.Empty,
                "<Import Condition=\"Exists('..\\..\\OpenAccess.targets')\" Project=\"..\\..\\OpenAccess.targets\" />");
            ReferenceUpgradeManager manager = Manager(Solution(CSharp, @"App\App.csproj"));
            manager.Context.OpenAccessTargetsFileName = targets;

            Upgrade(manager);

            StringAssert.Contains(File.ReadAllText(project), "<Import Condition=\"Exists('" + targets + "')\" Project=\"" + targets + "\" />");
        }

        [TestMethod]
        public void ConnectionStringsAreListedAndReplaced()
        {
            const string connection = @"data source=.\SQLEXPRESS;initial catalog=Northwind";
            const string replacement = @"data source=localhost;initial catalog=Northwind_1";
            // App.config is listed as a None item, and that is how the manager reaches it through
            // the project.
            Project(@"App\App.csproj", "<None Include=\"App.config\" />");
            string config = Write(@"App\App.config", "<configuration><connectionStrings>" +
                "<add name=\"db\" connectionString=\"" + connection + "\" providerName=\"System.Data.SqlClient\" />" +
                "</connectionStrings></configuration>");
            ReferenceUpgradeManager manager = Manager(Solution(CSharp, @"App\App.csproj"));
            manager.Context.UpgradeConnectionStrings = true;

            // The listing is read before any replacement map is set, and this single connection
            // string is expected exactly once.
            CollectionAssert.AreEqual(new[] { connection }, manager.GetConnectionStringsInSolution().ToArray());
            manager.SetConnectionStringsToUpdate(new Dictionary<string, string> { { connection, replacement } });
            Assert.IsTrue(manager.UpgradeProject());

            StringAssert.Contains(File.ReadAllText(config), "connectionString=\"" + replacement + "\"");
        }

        [TestMethod]
        public void ProjectReferencesAreListedAndRewrittenInSolutionAndProjects()
        {
            string app = Project(@"Sample\App\App.csproj", "<ProjectReference Include=\"..\\..\\Shared\\Lib\\Lib.csproj\" />");
            Project(@"Shared\Lib\Lib.csproj", string.Empty);
            string solution = Solution(@"Sample\Sample.sln", CSharp, @"App\App.csproj", CSharp, @"..\Shared\Lib\Lib.csproj");
            ReferenceUpgradeManager manager = Manager(solution);
            manager.Context.UpgradeProjectReferences = true;

            // AreEquivalent ignores order. The two solution paths are as written relative to
            // Sample.sln, and the third is App.csproj's ProjectReference, relative to App's
            // folder.
            CollectionAssert.AreEquivalent(new[] { @"App\App.csproj", @"..\Shared\Lib\Lib.csproj", @"..\..\Shared\Lib\Lib.csproj" },
                manager.GetProjectReferencesInSolution().ToArray());
            // Keys are the exact path texts listed above. The solution entry becomes
            // Lib\Lib.csproj, and App's reference becomes ..\Lib\Lib.csproj; neither target has to
            // exist.
            manager.SetProjectReferencesToUpdate(new Dictionary<string, string>
            {
                { @"..\Shared\Lib\Lib.csproj", @"Lib\Lib.csproj" },
                { @"..\..\Shared\Lib\Lib.csproj", @"..\Lib\Lib.csproj" },
            });
            Assert.IsTrue(manager.UpgradeProject());

            StringAssert.Contains(File.ReadAllText(solution), "\"Lib\\Lib.csproj\"");
            StringAssert.Contains(File.ReadAllText(app), "<ProjectReference Include=\"..\\Lib\\Lib.csproj\" />");
        }

        [TestMethod]
        public void ProjectReferenceLeftAsItWasKeepsItsElement()
        {
            // Only the Old reference is mapped, so this one, with its child elements, must survive
            // whole.
            const string kept = "<ProjectReference Include=\"..\\Lib\\Lib.csproj\"><Project>{00000000-0000-0000-0000-00000000000B}</Project><Name>Lib</Name><Private>False</Private></ProjectReference>";
            string app = Project(@"App\App.csproj", kept + "<ProjectReference Include=\"..\\Old\\Old.csproj\" />");
            ReferenceUpgradeManager manager = Manager(Solution(CSharp, @"App\App.csproj"));
            manager.Context.UpgradeProjectReferences = true;

            manager.SetProjectReferencesToUpdate(new Dictionary<string, string> { { @"..\Old\Old.csproj", @"..\New\New.csproj" } });
            Assert.IsTrue(manager.UpgradeProject());

            StringAssert.Contains(File.ReadAllText(app), "<Private>False</Private>");
        }

        [TestMethod]
        public void FailingItemMessageReachesTheLogPage()
        {
            string project = Project(@"App\App.csproj", Reference("Telerik.OpenAccess", Old));
            ReferenceUpgradeManager manager = Manager(Solution(CSharp, @"App\App.csproj"));
            // IsForUpgrade is read while the project still exists; deleting it afterwards makes
            // the upgrade fail while reading the file.
            Assert.IsTrue(manager.IsForUpgrade);
            File.Delete(project);

            Assert.IsFalse(manager.UpgradeProject());

            UpgradeToolLoggerService logger = (UpgradeToolLoggerService)manager.Context.GetService(typeof(ILoggerService));
            // Single also asserts there is exactly one error item.
            LogItem error = logger.GetLogItems.Single(item => item.EventType == EventType.Error);
            Assert.AreEqual("Assembly References", error.ItemName);
            StringAssert.Contains(error.Message, "FileNotFoundException");
            string log = Path.Combine(root, LoggingConstants.UpgradeReferencesLogFileName);
            // Saving the log also writes the files folder next to it, which the next lines read
            // from.
            logger.SaveLog(log);
            string files = Path.Combine(root, LoggingConstants.UpgradeReferencesFilesDirectory);
            Assert.IsTrue(File.Exists(Path.Combine(files, LoggingConstants.UpgradeReferencesErrorPngFileName)));
            // The log is transformed with the XSLT written beside it, to check that the error
            // message reaches the HTML page.
            XslCompiledTransform page = new XslCompiledTransform();
            page.Load(Path.Combine(files, LoggingConstants.UpgradeReferencesLogXSLTFileName));
            StringWriter html = new StringWriter();
            page.Transform(log, null, html);
            StringAssert.Contains(html.ToString(), "FileNotFoundException");
        }

        /// <summary>
        /// Tests that don't pass an option upgrade only the ORM's assemblies, resolved under
        /// product and silverlight.
        /// </summary>
        private ReferenceUpgradeManager Manager(string solution, ReferenceUpgradeOption option = ReferenceUpgradeOption.OpenAccessAssemblies)
        {
            return new ReferenceUpgradeManager(solution, product, ReferenceUpgradeManager.InstallSubdirectories, silverlight, option);
        }

        /// <summary>
        /// Used only where a test expects the solution to need upgrading and the upgrade to
        /// succeed.
        /// </summary>
        private static void Upgrade(ReferenceUpgradeManager manager)
        {
            Assert.IsTrue(manager.IsForUpgrade);
            Assert.IsTrue(manager.UpgradeProject());
        }

        /// <summary>
        /// Upgrades a project that holds the given file as content, and returns the file's text.
        /// </summary>
        private string UpgradeProjectFile(string fileName, string text)
        {
            // The file is listed as Content so that the manager finds it through the project.
            Project(@"App\App.csproj", "<Content Include=\"" + fileName + "\" />");
            string path = Write(@"App\" + fileName, text);
            Upgrade(Manager(Solution(CSharp, @"App\App.csproj")));
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Builds a full display name, for example Name("Telerik.OpenAccess", Old) gives
        /// "Telerik.OpenAccess, Version=2012.1.0.0, Culture=neutral, PublicKeyToken=null". The null
        /// token matches the unsigned assemblies that Dll builds.
        /// </summary>
        private static string Name(string name, string version)
        {
            return name + ", Version=" + version + ", Culture=neutral, PublicKeyToken=null";
        }

        /// <summary>
        /// SpecificVersion True makes the old version part of what the project asks for.
        /// </summary>
        private static string Reference(string name, string version)
        {
            return "<Reference Include=\"" + Name(name, version) + "\"><SpecificVersion>True</SpecificVersion></Reference>";
        }

        /// <summary>
        /// Backslashes become the platform separator, so paths written the Windows way also work on
        /// other systems. Parent folders are created, and the full path is returned.
        /// </summary>
        private string Write(string path, string text)
        {
            path = Path.Combine(root, path.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The text in other goes before the ItemGroup, which lets a PropertyGroup, an Import or an
        /// extra ItemGroup precede the items.
        /// </summary>
        private string Project(string path, string items, string other = "")
        {
            return Write(path, "<Project ToolsVersion=\"4.0\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">" +
                other + "<ItemGroup>" + items + "</ItemGroup></Project>");
        }

        /// <summary>
        /// Writes Solution.sln, or the .sln named first, with one project per type GUID and path;
        /// a path may be followed by the lines of its web site properties.
        /// </summary>
        private string Solution(params string[] entries)
        {
            // A first entry ending in .sln is taken as the file path, and type/path pairs follow
            // it.
            string path = entries[0].EndsWith(".sln") ? entries[0] : "Solution.sln";
            string text = "Microsoft Visual Studio Solution File, Format Version 11.00\r\n";
            // With a .sln first, pairs start at index 1, so projects are named P1, P3 and so on,
            // or P0, P2 without one.
            for (int i = entries[0].EndsWith(".sln") ? 1 : 0; i < entries.Length; i += 2)
            {
                // Each project gets a new upper-case GUID, so entries are never tied between runs.
                text += "Project(\"" + entries[i] + "\") = \"P" + i + "\", \"" + entries[i + 1] + "\", \"{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}\"\r\n";
                // Type GUIDs start with "{", so any following entry that doesn't is taken as
                // properties. For Solution(WebSite, url, props), i is 0, entries[2] is props, i
                // becomes 1 and then 3, and the loop ends.
                if (i + 2 < entries.Length && !entries[i + 2].StartsWith("{"))
                {
                    text += "\tProjectSection(WebsiteProperties) = preProject\r\n\t\t" + entries[i + 2] + "\r\n\tEndProjectSection\r\n";
                    i++;
                }
                text += "EndProject\r\n";
            }
            return Write(path, text);
        }

        /// <summary>
        /// Writes a real single-module assembly with the given name and version. Its public enum
        /// name.Mode with Fast = 1 is the type the resx fixture refers to.
        /// </summary>
        private static void Dll(string folder, string name, string version)
        {
            Directory.CreateDirectory(folder);
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(
                new AssemblyName(name) { Version = new Version(version) }, AssemblyBuilderAccess.Save, folder);
            // The module file name equals the name passed to Save, so the assembly is one file.
            EnumBuilder mode = assembly.DefineDynamicModule(name, name + ".dll").DefineEnum(name + ".Mode", TypeAttributes.Public, typeof(int));
            mode.DefineLiteral("Fast", 1);
            mode.CreateType();
            assembly.Save(name + ".dll");
        }
    }
}
