/*
 * Two port lookups: a random available port, and one derived from a project file name.
 */
namespace Telerik.Sdk.Browser.Utils
{
    public interface IPortUtils
    {
        int GetRandomAvailablePort();
        int GetDevelopmentServerVPathAndPortFromProjectFile(string projFileName);
    }
}
