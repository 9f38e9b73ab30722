/*
 * StartProcess takes a URI, a Process or a ProcessStartInfo; only the last overload returns the
 * Process.
 */
using System.Diagnostics;

namespace Telerik.Sdk.Browser.Utils
{
    public interface ISystemUtil
    {
        void StartProcess(string uri);
        void StartProcess(Process proccess);
        Process StartProcess(ProcessStartInfo processInfo);
    }
}
