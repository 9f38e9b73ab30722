using System.IO;
using System.Linq;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// Picks the port that a sample's web project is hosted on.
    /// </summary>
    public static class PortHelper
    {
        /// <summary>
        /// The project file in the folder names the port; a folder without one (a plain web site)
        /// gets a free port.
        /// </summary>
        public static int GetPortForWebProject(string projectFolder)
        {
            string projectFile = Directory.GetFiles(projectFolder, "*.*proj", SearchOption.TopDirectoryOnly).FirstOrDefault();
            if (projectFile == null)
            {
                return PortUtils.Instance.GetRandomAvailablePort();
            }

            return PortUtils.Instance.GetDevelopmentServerVPathAndPortFromProjectFile(projectFile);
        }
    }
}
