/*
 * Visual Studio 2008 variant of the utility: it points to the VS 2008 and MSBuild 3.5 tools and
 * the matching Cassini host. Solution names are mapped to their "80.sln" form, and web projects
 * always run in Cassini.
 */
using System;
using System.Diagnostics;

namespace Telerik.Sdk.Browser.Utils
{
    public class Vs2008Utility : VsUtilityBase
    {
        public Vs2008Utility(IRequirementsChecker requirementsChecker)
            : base(requirementsChecker)
        {
        }

        public override string GetRealSolutionPath(string pathToFile)
        {
            //the VS 2008 solution has the same name but with 80.sln instead of .sln ext
            //so mainPage.sln -> mainPage80.sln
            if (RequirementsChecker.Instance.IsVisualStudio2008Installed && pathToFile.EndsWith(".sln"))
            {
                // Drops the four characters of ".sln" before adding the suffix.
                string withoutSln=pathToFile.Substring(0,pathToFile.Length - 4);
                pathToFile = withoutSln + "80.sln";
            }

            return pathToFile;
        }

        internal override string GetVSExecutablePath()
        {
            return requirementsChecker.VisualStudio2008Path;
        }

        internal override string GetMSBuildExePath()
        {
            return requirementsChecker.MSBuild35Path;
        }

        internal override string CassiniPath
        {
            get 
            {
                return requirementsChecker.Cassini09Path;
            }
        }

        /// <summary>
        /// Always uses Cassini, which returns null when the Cassini executable is missing.
        /// </summary>
        public override Process StartWebHost(string projectFolderFullPath, int portToUse)
        {
            return base.StartCassini(projectFolderFullPath, portToUse);
        }
    }
}
