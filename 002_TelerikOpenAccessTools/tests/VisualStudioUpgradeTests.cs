/*
 * Drives ReferenceUpgradeManager through EnvDTE objects from an Ide opened on the solution each
 * test writes, reusing the fields and helpers of the file-based half. OpenInVisualStudio records
 * product as the install folder in the registry before opening, so managers built from a DTE
 * solution or project resolve New assemblies there. Tests then check files with AssertUpgraded,
 * and they check the source control pending edits and the browser the log was shown in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Microsoft.Win32;
using Telerik.OpenAccess.Tools.Utilities;
using VisualStudio;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Telerik.OpenAccess.Tools.Tests
{
    /// <summary>
    /// Upgrades through Visual Studio's objects (EnvDTE), on the stand-in for Visual Studio over the
    /// solution each test writes; the product is the one installed where the registry says.
    /// </summary>
    public partial class ReferenceUpgradeManagerTests
    {
        /// <summary>
        /// Web application type GUID; put before CSharp in ProjectTypeGuids, it marks a web
        /// application project.
        /// </summary>
        private const string WebApplication = "{349C5851-65DF-11DA-9384-00065B846F21}";

        /// <summary>
        /// Runs once for the whole partial class, so the registry path is also set before the
        /// file-based tests.
        /// </summary>
        [ClassInitialize]
        public static void KeepRegistryInTheTestFolder(TestContext context)
        {
            // Mono keeps the machine's registry in files; this run's own go beside the tests.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry"));
        }

        [TestMethod]
        public void SolutionProjectsConfigFilesAndPagesAreUpgraded()
        {
            // Every file in this array, in both projects, has to come out upgraded.
            string[] files =
            {
                Project(@"App\App.csproj", Reference("Telerik.OpenAccess", Old) + "<Content Include=\"Web.config\" /><Content Include=\"Pages\\Default.aspx\" />"),
                Write(@"App\Web.config", Config(Old)),
                Write(@"App\Pages\Default.aspx", "<%@ Assembly Name=\"" + Name("Telerik.OpenAccess", Old) + "\" %>\r\n<html><body /></html>"),
                Project(@"Lib\Lib.csproj", Reference("Telerik.OpenAccess", Old)),
            };
            // "Libraries" is a solution folder that holds Lib through NestedProjects, so reaching
            // Lib requires going into solution folders.
            string solution = Write("Solution.sln", "Microsoft Visual Studio Solution File, Format Version 12.00\r\n" +
                "Project(\"" + CSharp + "\") = \"App\", \"App\\App.csproj\", \"{00000000-0000-0000-0000-00000000000A}\"\r\nEndProject\r\n" +
                "Project(\"{2150E333-8FDC-42A3-9474-1A3956D46DE8}\") = \"Libraries\", \"Libraries\", \"{00000000-0000-0000-0000-00000000000F}\"\r\nEndProject\r\n" +
                "Project(\"" + CSharp + "\") = \"Lib\", \"Lib\\Lib.csproj\", \"{00000000-0000-0000-0000-00000000000B}\"\r\nEndProject\r\n" +
                "Global\r\n\tGlobalSection(NestedProjects) = preSolution\r\n" +
                "\t\t{00000000-0000-0000-0000-00000000000B} = {00000000-0000-0000-0000-00000000000F}\r\n\tEndGlobalSection\r\nEndGlobal\r\n");

            // Built from the whole DTE solution rather than one project.
            Upgrade(new ReferenceUpgradeManager(OpenInVisualStudio(solution).DTE.Solution));

            foreach (string file in files)
            {
                AssertUpgraded(file);
            }
        }

        [TestMethod]
        [DataRow(CSharp, "", VisualStudioProjectSystem.WindowsApplication)]
        [DataRow(CSharp, "<PropertyGroup><ProjectTypeGuids>" + WebApplication + ";" + CSharp + "</ProjectTypeGuids></PropertyGroup>", VisualStudioProjectSystem.WebApplication)]
        [DataRow(WebSite, null, VisualStudioProjectSystem.Website)]
        public void ProjectOfEachApplicationTypeIsUpgraded(string type, string properties, VisualStudioProjectSystem applicationType)
        {
            string config = Write(@"App\Web.config", Config(Old));
            if (properties != null)
            {
                Project(@"App\App.csproj", "<Content Include=\"Web.config\" />", properties);
            }
            EnvDTE.Project project = FirstProject(OpenInVisualStudio(Solution(type, properties == null ? @"App\" : @"App\App.csproj")));

            // The classification is checked from the project's type GUIDs before the upgrade runs.
            Assert.AreEqual(applicationType, ReferenceUpgradeManager.GetApplicationType(new ServiceProvider((IOleServiceProvider)project.DTE), project));
            Upgrade(new ReferenceUpgradeManager(project));

            AssertUpgraded(config);
        }

        [TestMethod]
        public void FilesUnderSourceControlAreCheckedOutBeforeTheyAreWritten()
        {
            string project = Project(@"App\App.csproj", Reference("Telerik.OpenAccess", Old) + "<Content Include=\"Web.config\" />");
            string config = Write(@"App\Web.config", Config(Old));
            Ide visualStudio = OpenInVisualStudio(Solution(CSharp, @"App\App.csproj"));
            // Only the project is checked in; the config stays outside source control.
            visualStudio.SourceControl.CheckIn(project);
            string checkedIn = File.ReadAllText(project);

            Upgrade(new ReferenceUpgradeManager(FirstProject(visualStudio)));

            // Exactly one pending edit, holding the checked-in text, shows the project was checked
            // out before it was written and the config was never checked out.
            CollectionAssert.AreEqual(new Dictionary<string, string> { { project, checkedIn } }, visualStudio.SourceControl.PendingEdits);
            AssertUpgraded(project);
            AssertUpgraded(config);
        }

        [TestMethod]
        public void ShowLogSavesTheLogBesideTheSolutionAndNavigatesToIt()
        {
            string project = Project(@"App\App.csproj", Reference("Telerik.OpenAccess", Old));
            Ide visualStudio = OpenInVisualStudio(Solution(CSharp, @"App\App.csproj"));
            ReferenceUpgradeManager manager = new ReferenceUpgradeManager(visualStudio.DTE.Solution);
            Upgrade(manager);

            manager.ShowLog();

            // ShowLog writes the log next to the solution, which is root here, and navigates the
            // browser to it.
            Assert.AreEqual(Path.Combine(root, "Log_OpenAccessUpdateReferences.xml"), visualStudio.ItemOperations.Browser.Url);
            StringAssert.Contains(visualStudio.ItemOperations.Browser.Page, "Action=\"Upgrade\" SourceItem=\"" + project + "\"");
        }

        /// <summary>
        /// Records the product folder as the installed one, then opens the solution.
        /// </summary>
        private Ide OpenInVisualStudio(string solution)
        {
            // CreateSubKey opens the key if it exists, so every call overwrites the value with
            // this test's product folder.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Telerik\OpenAccess\5.0"))
            {
                key.SetValue("OPENACCESSINSTALLDIR", product);
            }
            return new Ide(solution);
        }

        private static EnvDTE.Project FirstProject(Ide visualStudio)
        {
            // Takes the first project in solution order, and throws if there is none.
            return visualStudio.DTE.Solution.Projects.Cast<EnvDTE.Project>().First();
        }

        /// <summary>
        /// A minimal config with one compilation assembly at the given version.
        /// </summary>
        private static string Config(string version)
        {
            return "<configuration><system.web><compilation><assemblies><add assembly=\"" + Name("Telerik.OpenAccess", version) +
                "\" /></assemblies></compilation></system.web></configuration>";
        }

        /// <summary>
        /// The file path is passed as the assert message, to show which file failed.
        /// </summary>
        private static void AssertUpgraded(string file)
        {
            string text = File.ReadAllText(file);
            StringAssert.Contains(text, "Version=" + New, file);
            Assert.IsFalse(text.Contains(Old), file);
        }
    }
}
