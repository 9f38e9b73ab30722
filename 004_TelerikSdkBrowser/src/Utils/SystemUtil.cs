/*
 * Starts external processes through one replaceable instance: a URI or file opened by the shell, a
 * configured Process, or a ProcessStartInfo whose started process is handed back.
 */
using System.Diagnostics;

namespace Telerik.Sdk.Browser.Utils
{
    public class SystemUtil : ISystemUtil
    {
        /// <summary>
        /// Built on first read of Instance; the internal setter replaces it, and null makes the
        /// next read build a new SystemUtil.
        /// </summary>
        private static ISystemUtil instance;

        public static ISystemUtil Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SystemUtil();
                }
                return instance;
            }
            internal set
            {
                instance = value;
            }
        }

        public void StartProcess(string uri)
        {
            // A ProcessStartInfo built from a string alone uses shell execution by default on .NET
            // Framework, so a URL opens in the default browser and a file in its associated
            // program.
            Process.Start(new ProcessStartInfo(uri));
        }
        public void StartProcess(Process proccess)
        {
            proccess.Start();
        }

        public Process StartProcess(ProcessStartInfo processInfo)
        {
            return Process.Start(processInfo);
        }
    }
}
