using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// This interface represents the API of the disk functionality.
    /// </summary>
    public interface IFileSystem
    {
        /// <summary>
        /// Checks if a given directory exists.
        /// </summary>
        /// <param name="path">The path to check.</param>
        /// <returns>True if the directory exists, false otherwise.</returns>
        bool DirectoryExists(string path);

        /// <summary>
        /// Creates a new directory.
        /// </summary>
        /// <param name="destDirName">The full path of the new directory.</param>
        void CreateDirectory(string destDirName);
        /// <summary>
        /// Copies all the content from one directory to another.
        /// </summary>
        /// <param name="sourceDirName">The source directory.</param>
        /// <param name="destDirName">The directory where the source should be cloned.</param>
        void DirectoryCopy(string sourceDirName, string destDirName);
        /// <summary>
        /// Gets all the files in a given directory.
        /// </summary>
        /// <param name="sourceDirName">The name of the directory to be scanned.</param>
        /// <returns>A collection of file info objects. </returns>
        IEnumerable<FileInfo> GetFiles(string sourceDirName);
        /// <summary>
        /// Gets all the folders in a given directory.
        /// </summary>
        /// <param name="sourceDirName">The name of the directory to be scanned.</param>
        /// <returns>A collection of directory info objects.</returns>
        DirectoryInfo[] GetDirectories(string sourceDirName);
        /// <summary>
        /// Deletes a given directory.
        /// </summary>
        /// <param name="path">The full path to the directory.</param>
        /// <param name="recursive">If you set it to true this will delete everything that is in it.</param>
        void DeleteDirectory(string path, bool recursive);

        /// <summary>
        /// Verifies that a given file exists.
        /// </summary>
        /// <param name="sourceAssemblyPath">The the file name to be verified.</param>
        /// <returns>True if it exists, false otherwise.</returns>
        bool FileExists(string sourceAssemblyPath);
        /// <summary>
        /// Creates an assembly name instance from a given file path.
        /// </summary>
        /// <param name="sourceAssemblyPath">The path to the file that contains the assembly.</param>
        /// <returns>An assembly name instance. </returns>
        AssemblyName GetAssemblyName(string sourceAssemblyPath);
        /// <summary>
        /// Copies a given file.
        /// </summary>
        /// <param name="from">The full file path from.</param>
        /// <param name="to">The full file path to.</param>
        void FileCopy(string from, string to);
        /// <summary>
        /// Copies a given file.
        /// </summary>
        /// <param name="from">The full file path from.</param>
        /// <param name="to">The full file path to.</param>
        /// <param name="overwrite">True if you want to override if it exists. Otherwise false.</param>
        void FileCopy(string from, string to, bool overwrite);
        /// <summary>
        /// Gets the name of the file from a given path.
        /// </summary>
        /// <param name="pathToXml">The full path to the file from which to extract the name.</param>
        /// <returns>The name of the file with its extension as a string. If there is no such file the call <code>returns string.Empty.</code></returns>
        string GetFileName(string pathToXml);
        /// <summary>
        /// Gets the name of the parent directory from a given path.
        /// </summary>
        /// <param name="newPath">The full path to the folder from which to extract its parent name.</param>
        /// <returns>The name of the parent directory as a string. If there is no such directory the call <code>returns string.Empty.</code></returns>
        string GetParentDirectory(string newPath);

        /// <summary>
        /// This creates a file at a given path.
        /// </summary>
        /// <param name="markerFullPath">The full path to the file</param>
        void FileCreate(string markerFullPath);
    }
}
