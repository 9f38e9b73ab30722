/*
 * Opens files and solutions in Visual Studio, shows folders in Windows Explorer, and builds a
 * solution to an int result with a build file name. It also runs compiled output and starts a web
 * host Process on a given port.
 */
using System.Diagnostics;

namespace Telerik.Sdk.Browser.Utils
{
    public interface IVSUtility
    {
        void StartVSAndOpenFile(string pathToFile);
        string GetRealSolutionPath(string pathToFile);
        void StartWindowsExplorer(string relativePathToFolder);
        int BuildSolution(string solutionFilePath, string buildFileShortName);
        string GetBuildOutputFilePath(string buildFileShortName);
        void RunCompiledSolution(string solutionFolderFullPath, string projectName);
        void OpenFile(string fileFullPath);
        Process StartWebHost(string solutionFolderFullPath, int portToUse);
    }
}
