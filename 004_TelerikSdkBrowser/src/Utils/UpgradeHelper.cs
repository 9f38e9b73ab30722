/*
 * Prepares a cached sample for the local machine. ExecuteUpgrade fills three fields (the
 * OpenAccess targets path, the Silverlight assembly folder and the sample's upgrade paths) that
 * the private steps read later, so it must run before any of them. The sample solution is
 * processed first, then the unit-test solution if one is set. Each is processed in both its given
 * form and its Visual Studio 2008 form. For each solution, shared projects are first copied into
 * the cache and their references retargeted. Then connection strings and references are upgraded,
 * .refresh files are pointed at the dependencies folder, and assembly version details are stripped
 * from Register directives in .aspx and .ascx files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Telerik.OpenAccess.Tools;
using Telerik.Sdk.Browser.Properties;
using Telerik.Sdk.DatabaseEngine;

namespace Telerik.Sdk.Browser.Utils
{
    public class UpgradeHelper : IUpgradeHelper
    {
        private static IUpgradeHelper instance;

        /// <summary>
        /// These three fields hold no value until ExecuteUpgrade sets them.
        /// </summary>
        private List<string> upgradePaths;
        private string openAccessTargetsPath;
        private string silverlightAssemblyPath;

        private readonly Settings settings;

        public UpgradeHelper()
            :this(Settings.Default)
        {
        }

        /// <summary>
        /// Lets callers in the same assembly supply a Settings instance other than
        /// Settings.Default.
        /// </summary>
        internal UpgradeHelper(Settings settings)
        {
            this.settings = settings;
        }
        public static IUpgradeHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UpgradeHelper();
                }
                return instance;
            }
            internal set
            {
                instance = value;
            }
        }

        public void ExecuteUpgrade(List<ServerCredentials> connections, SampleCache sampleCache)
        {            
            string dependenciesFolder = CacheSettings.GetDependenciesFolder(this.settings);
            openAccessTargetsPath = Path.Combine(dependenciesFolder, "OpenAccess.targets");
            silverlightAssemblyPath = Path.Combine(dependenciesFolder, "Silverlight");
            this.upgradePaths = sampleCache.Sample.UpgradePaths;
            this.ExecuteUpgradeCore(connections, sampleCache);
            this.ExecuteUpgradeTests(connections, sampleCache);
        }

        private void ExecuteUpgradeTests(List<ServerCredentials> connections, SampleCache sampleCache)
        {
            // Samples without a unit-test startup skip this step entirely.
            if (!string.IsNullOrEmpty(sampleCache.Sample.UnitTestStartup))
            {
                string mainExamplesFolder = sampleCache.GetSampleCachedFolder();
                string unitTestPath = Path.Combine(mainExamplesFolder, sampleCache.Sample.UnitTestStartup);
                this.AddSharedProjectsAndUpgradeSolution(connections, sampleCache, unitTestPath);
            }
        }

        private void ExecuteUpgradeCore(List<ServerCredentials> connections, SampleCache sampleCache)
        {
            string mainExamplesFolder = sampleCache.GetSampleCachedFolder();
            string solutionPath = Path.Combine(mainExamplesFolder, sampleCache.Sample.SampleSolution);
            AddSharedProjectsAndUpgradeSolution(connections, sampleCache, solutionPath);
        }

        private void AddSharedProjectsAndUpgradeSolution(List<ServerCredentials> connections, SampleCache sampleCache, string solutionPath)
        {
            // GetVsUtility may fall back to a newer installed version or throw
            // NotSupportedException when no Visual Studio is found; only a 2008 utility on a
            // machine with VS 2008 returns the "80.sln" name.
            IVSUtility vsUtility = VsUtilityFactory.GetVsUtility(VsVersionConsts.Vs2008Key1);
            string solutionBasedOnVersion = vsUtility.GetRealSolutionPath(solutionPath);
            // When the resolved path equals the given one, each step below runs twice on the same
            // file. All shared-project copying happens before any solution upgrade.
            AddSharedProjects(solutionPath, sampleCache);
            AddSharedProjects(solutionBasedOnVersion, sampleCache);

            UpgradeSolution(connections, solutionPath);
            UpgradeSolution(connections, solutionBasedOnVersion);
        }

        /// <summary>
        /// Files that don't exist are skipped, so a missing 2008 variant is harmless.
        /// </summary>
        private void AddSharedProjects(string solutionPath, SampleCache sampleCache)
        {
            Dictionary<string, string> projectReferencesToUpdate = new Dictionary<string, string>();
            if (!File.Exists(solutionPath))
            {
                return;
            }

            ReferenceUpgradeManager upgrader = new ReferenceUpgradeManager(solutionPath, CacheSettings.GetDependenciesFolder(settings), upgradePaths, silverlightAssemblyPath, ReferenceUpgradeOption.OpenAccessAssemblies);
            upgrader.Context.UpgradeProjectReferences = true;
            foreach (string projectReference in upgrader.GetProjectReferencesInSolution())
            {
                if (projectReference.Contains(CacheSettings.SharedProjectsFolderName))
                {
                    // RemoveEmptyEntries drops empty parts, so a reference must have text both
                    // before and after the shared folder name. A reference that starts with the
                    // name, or that contains it twice, does not give two parts and is left alone.
                    string[] splitResults = projectReference.Split(new string[] {CacheSettings.SharedProjectsFolderName}, StringSplitOptions.RemoveEmptyEntries);
                    if (splitResults.Count() == 2)
                    {
                        // e.g. for a second part of "\Lib\Lib.csproj", the trimmed path is
                        // "Lib\Lib.csproj", the folder copied is "Lib", and the reference is
                        // rewritten to the cached sample folder plus "Lib\Lib.csproj".
                        string pathPart = splitResults[1].Trim(new char[] { Path.DirectorySeparatorChar });
                        string projectCacheRelativePath = Path.GetDirectoryName(pathPart);
                        sampleCache.CopySharedProject(projectCacheRelativePath);

                        string toLocation = Path.Combine(sampleCache.GetSampleCachedFolder(), pathPart);
                        projectReferencesToUpdate[projectReference] = toLocation;
                    }
                }
            }
            // The project is upgraded only when some shared reference was found.
            if (projectReferencesToUpdate.Count > 0)
            {
                upgrader.SetProjectReferencesToUpdate(projectReferencesToUpdate);
                upgrader.UpgradeProject();
            }
        }

        private void UpgradeSolution(List<ServerCredentials> connections, string solutionPath)
        {
            if (!File.Exists(solutionPath))
            {
                return;
            }
            string dependenciesFolder = CacheSettings.GetDependenciesFolder(this.settings);
            ReferenceUpgradeManager upgrader = new ReferenceUpgradeManager(solutionPath, dependenciesFolder, upgradePaths, silverlightAssemblyPath, ReferenceUpgradeOption.OpenAccessAssemblies);
            upgrader.Context.UpgradeConnectionStrings = true;
            upgrader.Context.OpenAccessTargetsFileName = openAccessTargetsPath;
            upgrader.Context.ForceUpgrade = true;
            Dictionary<string, string> connectionsToUpdate = new Dictionary<string, string>();
            List<string> projectConnectionStrings = upgrader.GetConnectionStringsInSolution().ToList();
            // Each distinct string maps to the first credential matching by database name or by a
            // named attached file; Distinct prevents a duplicate key on Add.
            foreach (string projectConnectionString in projectConnectionStrings.Distinct())
            {
                foreach (ServerCredentials connection in connections)
                {
                    ServerCredentials projectCredentials = new ServerCredentials(projectConnectionString);
                    // A credential matches on equal database names, or on equal attached file
                    // names when the credential names a file; an empty file name never matches by
                    // file.
                    if (projectCredentials.DatabaseName == connection.DatabaseName || (!string.IsNullOrEmpty(connection.AttachDBFileName) && projectCredentials.AttachDBFileName == connection.AttachDBFileName))
                    {
                        connectionsToUpdate.Add(projectConnectionString, connection.ToString());
                        break;
                    }
                }
            }
            // Strings that match no credential are left out of the map and keep their values. The
            // upgrade still runs, with ForceUpgrade set.
            upgrader.SetConnectionStringsToUpdate(connectionsToUpdate);
            upgrader.UpgradeProject();
            UpgradeRefreshFiles(solutionPath, dependenciesFolder);
            ReverseDefaultAspxPatching(solutionPath, dependenciesFolder);
        }

        private void UpgradeRefreshFiles(string solutionPath, string dependenciesPath)
        {
            FileInfo solutionFile = new FileInfo(solutionPath);
            string solutionDir = solutionFile.DirectoryName;
            // Searches every folder below the solution's directory.
            IEnumerable<string> refreshFiles = Directory.GetFiles(solutionDir, "*.refresh", SearchOption.AllDirectories);
            foreach (var file in refreshFiles)
            {
                string content = String.Empty;
                // The reader is closed before the writer opens the same file; every file is
                // rewritten even when nothing was replaced.
                using (StreamReader reader = new StreamReader(file))
                {
                    content = reader.ReadToEnd();
                }
                // The literal relative path is replaced by the absolute dependencies folder.
                content = content.Replace(@"..\..\..\..\..\Common\Dependencies", dependenciesPath);
                using (StreamWriter writer = new StreamWriter(file, false))
                {
                    writer.Write(content);
                }
            }
        }

        private void ReverseDefaultAspxPatching(string solutionPath, string dependenciesPath)
        {
            FileInfo solutionFile = new FileInfo(solutionPath);
            string solutionDir = solutionFile.DirectoryName;
            IEnumerable<string> aspxFiles = Directory.GetFiles(solutionDir, "*.aspx", SearchOption.AllDirectories);
            IEnumerable<string> ascxFiles = Directory.GetFiles(solutionDir, "*.ascx", SearchOption.AllDirectories);
            IEnumerable<string> webFiles = aspxFiles.Concat(ascxFiles);
            Regex refregex = new Regex(@"<%@\sRegister\sAssembly=""([^,]+)(,\s[\s\w=\d\.,]+)""", RegexOptions.Compiled);
            foreach (var file in webFiles)
            {
                string content = String.Empty;
                using (StreamReader reader = new StreamReader(file))
                {
                    content = reader.ReadToEnd();
                }
                MatchCollection cm = refregex.Matches(content);
                // Removing from the last match backwards keeps the indexes of earlier matches
                // valid.
                for (int i = cm.Count-1; i >= 0; i--)
                {
                    Match m = cm[i];
                    content = content.Remove(m.Groups[2].Index, m.Groups[2].Length);
                }
                using (StreamWriter writer = new StreamWriter(file, false))
                {
                    writer.Write(content);
                }
            }
        }
    }
}
