/*
 * Puts file and directory operations from System.IO behind IFileSystem through a lazily created
 * singleton. The internal setter can swap that singleton for another implementation. Most members
 * are virtual pass-throughs to File, Directory or AssemblyName. The members with logic of their
 * own are the recursive copy, deletion after clearing attributes, and name stripping. Other
 * utilities reach these operations through FileSystem.Instance rather than System.IO directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// A class which contains the common methods related to the file system
    /// </summary>
    public class FileSystem : IFileSystem
    {
        private static IFileSystem instance;
        public static IFileSystem Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FileSystem();
                }

                return instance;
            }
            internal set
            {
                instance = value;
            }
        }

        public virtual bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public virtual void CreateDirectory(string destDirName)
        {
            Directory.CreateDirectory(destDirName);
        }

        public virtual void DirectoryCopy(string sourceDirName, string destDirName)
        {
            if (!Directory.Exists(sourceDirName))
            {
                // The message speaks of the sample's default directory whatever path was passed.
                throw new DirectoryNotFoundException("The sample's default directory is not found");
            }

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            var directory = new DirectoryInfo(sourceDirName);

            // Only this level's files are copied here; deeper levels are handled by the recursive
            // call below.
            FileInfo[] files = directory.GetFiles();
            foreach (FileInfo file in files)
            {
                // Clearing the flag on the source file means the copy, which takes the source's
                // attributes, is writable. The source file is left without read-only as well.
                file.IsReadOnly = false;
                // With overwrite false, an existing file of the same name at the target throws
                // IOException and stops the copy part-way.
                file.CopyTo(Path.Combine(destDirName, file.Name), false);
            }

            DirectoryInfo[] directories = directory.GetDirectories();
            foreach (DirectoryInfo directoryInfo in directories)
            {
                // Each subdirectory recurses, and the recursion creates it at the target even when
                // it is empty.
                DirectoryCopy(directoryInfo.FullName, Path.Combine(destDirName, directoryInfo.Name));
            }
        }

        /// <summary>
        /// Returns top-level files only; unlike most members this one and GetDirectories are not
        /// virtual.
        /// </summary>
        public IEnumerable<FileInfo> GetFiles(string sourceDirName)
        {
            var directory = new DirectoryInfo(sourceDirName);
            return directory.GetFiles();
        }

        public DirectoryInfo[] GetDirectories(string sourceDirName)
        {
            var directory = new DirectoryInfo(sourceDirName);
            return directory.GetDirectories();
        }

        public virtual void DeleteDirectory(string path, bool recursive)
        {
            // Attributes are reset first because Directory.Delete can fail on read-only files. A
            // path that does not exist skips the reset, and Directory.Delete then throws.
            this.ClearAttributes(path);
            Directory.Delete(path, recursive);
        }

        private void ClearAttributes(string currentDirectory)
        {
            if (Directory.Exists(currentDirectory))
            {
                string[] subDirectories = Directory.GetDirectories(currentDirectory);

                foreach (string dir in subDirectories)
                {
                    // Directories are reset before descending so that their contents can be
                    // reached and deleted. The top directory's own attributes are not changed.
                    File.SetAttributes(dir, FileAttributes.Normal);
                    ClearAttributes(dir);
                }

                string[] files = Directory.GetFiles(currentDirectory);
                foreach (string file in files)
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                }
            }
        }

        public virtual bool FileExists(string sourceAssemblyPath)
        {
            return File.Exists(sourceAssemblyPath);
        }

        public virtual AssemblyName GetAssemblyName(string sourceAssemblyPath)
        {
            return AssemblyName.GetAssemblyName(sourceAssemblyPath);
        }

        public virtual void FileCopy(string from, string to)
        {
            File.Copy(from, to, false);
        }

        public virtual void FileCopy(string from, string to, bool overwrite)
        {
            File.Copy(from, to, overwrite);
        }

        /// <summary>
        /// Every occurrence of the extension text is removed, not just the last one: "data.xml"
        /// gives "data" and "notes.xml.xml" gives "notes". A name with no extension makes Replace
        /// receive an empty string, which throws ArgumentException.
        /// </summary>
        public string GetFileName(string pathToXml)
        {
            var fileinfo = new FileInfo(pathToXml);
            return fileinfo.Name.Replace(fileinfo.Extension, "");
        }

        public string GetParentDirectory(string newPath)
        {
            // For a root path GetParent returns null, so reading FullName throws.
            return System.IO.Directory.GetParent(newPath).FullName;
        }

        public void FileCreate(string markerFullPath)
        {
            // The stream is disposed at once, leaving an empty file. An existing file at that path
            // is truncated to zero length.
            using (File.Create(markerFullPath))
            {
            }
        }
    }
}
