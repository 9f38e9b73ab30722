/*
 * Visual Studio 2010 variant of the utility: it points to the VS 2010 and MSBuild 4.0 tools and
 * the matching Cassini host. Web projects run in IIS Express unless the project asks for Cassini
 * or no IIS Express is installed.
 */
using System.Diagnostics;

namespace Telerik.Sdk.Browser.Utils
{
    public class Vs2010Utility : VsUtilityBase
    {
        public Vs2010Utility(IRequirementsChecker requirementsChecker) : base(requirementsChecker)
        {
        }

        internal override string GetMSBuildExePath()
        {
            return requirementsChecker.MSBuild40Path;
        }

        internal override string GetVSExecutablePath()
        {
            return requirementsChecker.VisualStudio2010Path;
        }

        internal override string CassiniPath
        {
            get
            {
                return requirementsChecker.Cassini10Path;
            }
        }

        public override Process StartWebHost(string projectFolderFullPath, int portToUse)
        {
            // Cassini wins when the project file sets UseIIS to false, when the folder has no
            // project file, or when neither IIS Express 7.5 nor 8.0 is installed. e.g. a project
            // with UseIIS true on a machine with IIS Express 8.0 goes to IIS Express.
            bool shouldRunInCassini = this.ShouldRunInCassiniWebHost(projectFolderFullPath);
            bool iisExpress = requirementsChecker.IsIISExpress80Installed || requirementsChecker.IsIISExpress75Installed;
            if (shouldRunInCassini || !iisExpress)
            {
                return this.StartCassini(projectFolderFullPath, portToUse);
            }
            else
            {
                return this.StartIISExpress(projectFolderFullPath, portToUse);
            }
        }
    }
}
