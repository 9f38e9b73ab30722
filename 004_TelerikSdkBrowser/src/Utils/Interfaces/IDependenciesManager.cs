/*
 * Tracks an SDK version string and its file name beside a dependencies folder, with steps to
 * ensure, reset and copy dependencies, write a version file and compare XML files.
 */
namespace Telerik.Sdk.Browser.Utils.Interfaces
{
    public interface IDependenciesManager
    {
        string AssemblySDKVersion { get; set; }
        string AssemblySDKVersionFileName { get; }
        string DependenciesFolder { get; }

        void EnsureDependencies();
        void ResetDependencies();
        void CopyDependencies();
        void CreateFileWithVersion();
        bool CompareXMLFilesWithVersion();
    }
}
