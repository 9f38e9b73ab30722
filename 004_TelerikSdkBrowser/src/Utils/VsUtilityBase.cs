/*
 * Shared base for the Visual Studio version utilities. Subclasses supply the devenv, MSBuild and
 * Cassini paths and choose the web host. The base uses them to open solutions, build with MSBuild
 * into a log file, run a built executable, open files or folders, and start Cassini or IIS Express
 * and then a browser on localhost. Solution paths go through GetRealSolutionPath before use, so a
 * subclass can redirect to a version-specific file. All launching goes through
 * SystemUtil.Instance, and most launch failures (Win32Exception) are rethrown as
 * ApplicationException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
namespace Telerik.Sdk.Browser.Utils
{
    public abstract class VsUtilityBase : IVSUtility
    {
        protected readonly IRequirementsChecker requirementsChecker;

        internal abstract string GetVSExecutablePath();

        internal abstract string GetMSBuildExePath();

        internal abstract string CassiniPath { get; }
        public abstract Process StartWebHost(string projectFolderFullPath, int portToUse);

        /// <summary>
        /// A null checker fails at construction instead of at the first tool lookup.
        /// </summary>
        public VsUtilityBase(IRequirementsChecker requirementsChecker)
        {
            if (requirementsChecker == null)
            {
                throw new ArgumentNullException("requirementsChecker");
            }
            this.requirementsChecker = requirementsChecker;
        }

        public void StartVSAndOpenFile(string pathToFile)
        {
            // The redirected path is checked, so a 2008 utility needs the "80.sln" file to exist.
            pathToFile = this.GetRealSolutionPath(pathToFile);
            if (!FileSystem.Instance.FileExists(pathToFile))
            {
                throw new FileNotFoundException("Path is incorrect" + pathToFile);
            }
            string devenvPath = GetVSExecutablePath();
            if (!FileSystem.Instance.FileExists(devenvPath))
            {
                throw new FileNotFoundException("No Visual Studio installation was found.");
            }

            // Disposing the Process object frees only the handle; the started Visual Studio keeps
            // running.
            using (Process process = new Process())
            {
                process.StartInfo.FileName = devenvPath;
                // The path is quoted so spaces survive as one argument.
                process.StartInfo.Arguments = "\"" + pathToFile + "\"";
                process.StartInfo.UseShellExecute = true;
                try
                {
                    SystemUtil.Instance.StartProcess(process);
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    throw new ApplicationException(ex.Message);
                }
            }
        }

        public virtual string GetRealSolutionPath(string pathToFile)
        {
            return pathToFile;
        }
        /// <summary>
        /// A folder that does not exist shows a message box; a failure to start Explorer is
        /// swallowed and nothing is reported.
        /// </summary>
        public void StartWindowsExplorer(string relativePathToFolder)
        {
            string explorerPath = "Explorer";
            if (FileSystem.Instance.DirectoryExists(relativePathToFolder))
            {
                Process explorerProcess = new Process();
                explorerProcess.StartInfo.FileName = explorerPath;
                // The first Insert adds a leading quote; the second uses the original length plus
                // one, which is the new end. e.g. C:\a becomes "C:\a".
                explorerProcess.StartInfo.Arguments = relativePathToFolder.Insert(0, "\"").Insert(relativePathToFolder.Length + 1, "\"");
                explorerProcess.StartInfo.UseShellExecute = true;
                try
                {
                    SystemUtil.Instance.StartProcess(explorerProcess);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                }
                finally
                {
                    explorerProcess.Dispose();
                }
            }
            else
            {
                MessageBox.Show("Incorrect Path", Properties.Settings.Default.SDKName, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Returns MSBuild's exit code after it finishes. A missing solution throws
        /// FileNotFoundException, and a start failure becomes ApplicationException with the
        /// original as inner exception.
        /// </summary>
        public int BuildSolution(string solutionFilePath, string buildFileShortName)
        {
            solutionFilePath = this.GetRealSolutionPath(solutionFilePath);
            if (!FileSystem.Instance.FileExists(solutionFilePath))
            {
                throw new FileNotFoundException(string.Format("Solution path is not correct '{0}'", solutionFilePath));
            }

            int exitCode = -1;
            Process process = new Process();
            process.StartInfo.FileName = GetMSBuildExePath();
            process.StartInfo.Arguments = string.Format("\"{0}\"", solutionFilePath);
            // Redirecting output requires UseShellExecute false.
            process.StartInfo.UseShellExecute = false;

            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.CreateNoWindow = true;
            try
            {
                SystemUtil.Instance.StartProcess(process);
                // All output is read before WaitForExit, so MSBuild cannot block on a full output
                // pipe. The log overwrites any earlier file of the same name.
                using (StreamReader sr = process.StandardOutput)
                {
                    string buildOutput = sr.ReadToEnd();
                    string buildFileName = this.GetBuildOutputFilePath(buildFileShortName);
                    using (StreamWriter swr = new StreamWriter(buildFileName))
                    {
                        swr.Write(buildOutput);
                    }
                }
                process.WaitForExit();
                exitCode = process.ExitCode;
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                throw new ApplicationException(ex.Message, ex);
            }
            finally
            {
                process.Dispose();
            }
            return exitCode;
        }

        /// <summary>
        /// e.g. "Build1" gives HtmlTemp\Build1.txt; null or empty gives
        /// HtmlTemp\buildOutputDefault.txt.
        /// </summary>
        public string GetBuildOutputFilePath(string buildFileShortName)
        {
            string buildOutputFolder = CacheSettings.HtmlTemp;
            string buildOutputFileName = "buildOutputDefault.txt";
            if (!string.IsNullOrEmpty(buildFileShortName))
            {
                buildOutputFileName = string.Format("{0}.txt", buildFileShortName);
            }
            return Path.Combine(buildOutputFolder, buildOutputFileName);
        }

        public void RunCompiledSolution(string solutionFolderFullPath, string projectName)
        {
            try
            {
                string projectExecutable = this.GetProjectExecutableFileFullPath(solutionFolderFullPath, projectName);
                SystemUtil.Instance.StartProcess(projectExecutable);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                throw new ApplicationException(ex.Message);
            }
        }
        /// <summary>
        /// projectName serves as both the project's folder and the executable's name. With exactly
        /// one distinct output path that path is used; otherwise bin/Debug is assumed. e.g. "C:\S"
        /// and "App" with no output paths give C:\S\App\bin/Debug\App.exe.
        /// </summary>
        private string GetProjectExecutableFileFullPath(string solutionFolder, string projectName)
        {
            string projectRelativePath = Path.Combine(solutionFolder, projectName);
            var outputPaths = CacheSettings.GetOutputPaths(projectRelativePath).Distinct();
            if (outputPaths.Count() == 1)
            {
                projectRelativePath = outputPaths.First();
            }
            else
            {
                projectRelativePath = Path.Combine(projectRelativePath, "bin/Debug");
            }
            projectRelativePath = Path.Combine(projectRelativePath, string.Format("{0}.exe", projectName));
            return projectRelativePath;
        }

        public void OpenFile(string fileFullPath)
        {
            try
            {
                SystemUtil.Instance.StartProcess(fileFullPath);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                throw new ApplicationException(ex.Message);
            }
        }

        /// <summary>
        /// Returns true (use Cassini) when the folder has no project file or when the first one
        /// sets UseIIS to "false" in any letter case. Returns false when the element is absent or
        /// holds any other value. Only the top folder is searched, and the file order decides which
        /// project is read.
        /// </summary>
        public virtual bool ShouldRunInCassiniWebHost(string projectFolderPath)
        {
            string[] webAppFiles = Directory.GetFiles(projectFolderPath, "*.*proj", SearchOption.TopDirectoryOnly);
            if (!webAppFiles.Any())
            {
                return true;
            }
            string firstProject = webAppFiles.FirstOrDefault();
            if (string.IsNullOrEmpty(firstProject))
            {
                return false;
            }
            XDocument project = XDocument.Load(firstProject);
            XNamespace msbuild = "http://schemas.microsoft.com/developer/msbuild/2003";
            // Each Elements step yields nothing when a level is missing, so a project without
            // these extensions reaches FirstOrDefault as null instead of throwing.
            XElement useIISExpress = project.Root.Elements(msbuild + "ProjectExtensions")
                .Elements(msbuild + "VisualStudio")
                .Elements(msbuild + "FlavorProperties")
                .Elements(msbuild + "WebProjectProperties")
                .Elements(msbuild + "UseIIS").FirstOrDefault();
            if (useIISExpress == null)
            {
                return false;
            }
            if (string.Equals(useIISExpress.Value, "false", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        public virtual Process StartIISExpress(string projectFolderFullPath, int portToUse)
        {
            string path = RequirementsChecker.Instance.IISExpressPath;
            // The argument indexes are swapped: {1} is the folder and {0} the port.
            string arguments = string.Format(" /path:\"{1}\" /port:{0} /systray:true ", portToUse, projectFolderFullPath);
            var procInfo = new ProcessStartInfo();
            procInfo.Arguments = arguments;
            procInfo.CreateNoWindow = true;
            procInfo.FileName = path;
            procInfo.UseShellExecute = false;
            procInfo.RedirectStandardOutput = false;
            // The working directory is the part of the path before its last backslash, so the path
            // must contain one.
            procInfo.WorkingDirectory = path.Substring(0, path.LastIndexOf('\\'));
            var proc = SystemUtil.Instance.StartProcess(procInfo);
            string uri = string.Format("http://localhost:{0}/", portToUse);
            // The browser is opened right after the host starts, without waiting for it to listen.
            SystemUtil.Instance.StartProcess(uri);
            return proc;
        }

        /// <summary>
        /// Returns null without starting anything when the Cassini executable is missing. The site
        /// is served at the root virtual path "/".
        /// </summary>
        public virtual Process StartCassini(string projectFolderFullPath, int portToUse)
        {
            string virtualDirectory = @"/";
            string cassiniPath = this.CassiniPath;
            if (FileSystem.Instance.FileExists(cassiniPath))
            {
                string arguments = string.Format(@" /port:{0} /path:""{1}"" /vpath:{2}", portToUse, projectFolderFullPath, virtualDirectory);
                Process cassiniProcess = new Process();
                cassiniProcess.StartInfo.Arguments = arguments;
                cassiniProcess.StartInfo.CreateNoWindow = true;
                cassiniProcess.StartInfo.FileName = cassiniPath;
                cassiniProcess.StartInfo.UseShellExecute = false;
                // As with IIS Express, CassiniPath must contain a backslash for the working
                // directory to be cut from it.
                cassiniProcess.StartInfo.WorkingDirectory = cassiniPath.Substring(0, cassiniPath.LastIndexOf('\\'));
                SystemUtil.Instance.StartProcess(cassiniProcess);

                string uri = string.Format(@"http://localhost:{0}/", portToUse);
                SystemUtil.Instance.StartProcess(uri);
                return cassiniProcess;
            }
            return null;
        }
    }
}
