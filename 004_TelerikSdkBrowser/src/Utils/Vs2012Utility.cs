/*
 * Adapts VsUtilityBase to Visual Studio 2012 by taking the MSBuild 4.0, Visual Studio 11 and
 * Cassini 11 paths from the requirements checker. Each project is started in either Cassini or IIS
 * Express. When a ".11.sln" solution sits beside the requested one, that file is used instead.
 */
using System.Diagnostics;

namespace Telerik.Sdk.Browser.Utils
{
    public class Vs2012Utility : VsUtilityBase
    {
        private const string preferedNameSuffix = ".11.sln";

        public Vs2012Utility(IRequirementsChecker requirementsChecker) : base(requirementsChecker)
        {
        }
        /// <summary>
        /// ShouldRunInCassiniWebHost from the base class picks Cassini; every other project goes to
        /// IIS Express on the same port.
        /// </summary>
        public override Process StartWebHost(string projectFolderFullPath, int portToUse)
        {
            if (ShouldRunInCassiniWebHost(projectFolderFullPath))
            {
                return this.StartCassini(projectFolderFullPath, portToUse);
            }

            return this.StartIISExpress(projectFolderFullPath, portToUse);
        }

        internal override string GetMSBuildExePath()
        {
            return this.requirementsChecker.MSBuild40Path;
        }

        internal override string GetVSExecutablePath()
        {
            return this.requirementsChecker.VisualStudio11Path;
        }

        internal override string CassiniPath
        {
            get
            {
                return this.requirementsChecker.Cassini11Path;
            }
        }

        /// <summary>
        /// Example: C:\S\App.sln becomes C:\S\App.11.sln when that file exists; otherwise the base
        /// class decides. The last four characters are removed without checking that they are
        /// ".sln".
        /// </summary>
        public override string GetRealSolutionPath(string pathToFile)
        {
            var fileInfo = new System.IO.FileInfo(pathToFile);
            var pathWithoutExtension = fileInfo.FullName.Substring(0, fileInfo.FullName.Length - ".sln".Length);

            var finalPath = pathWithoutExtension + preferedNameSuffix;
            if (System.IO.File.Exists(finalPath))
            {
                return finalPath;
            }

            return base.GetRealSolutionPath(pathToFile);
        }
    }
}
