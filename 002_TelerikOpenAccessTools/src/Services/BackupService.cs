/*
 * Copies files and directory trees to backup locations and back, using source-to-backup path pairs
 * registered through AddMapping. Two case-insensitive dictionaries hold each pair in both
 * directions. GetBackupPath and GetSourcePath translate any path by finding its nearest mapped
 * ancestor and swapping that prefix. Mappings must be added before the copy methods are called,
 * because an unmapped path translates to itself.
 */
namespace Telerik.OpenAccess.Tools.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;

    using Telerik.OpenAccess.Tools.Interfaces;

    internal class BackupService : IBackupService
    {
        /// <summary>
        /// Maps a backup path to its source path. It is the inverse of backupMappings and also
        /// tells BackupDirectory which folders are backup targets.
        /// </summary>
        private Dictionary<string, string> sourceMappings;
        private Dictionary<string, string> backupMappings;

        public BackupService()
        {
            this.sourceMappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            this.backupMappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public void AddMapping(string sourcePath, string backupPath)
        {
            sourcePath = Path.GetFullPath(sourcePath);
            backupPath = Path.GetFullPath(backupPath);

            // A source that is already mapped keeps its first backup path, and a later call for it
            // is ignored.
            if (!this.backupMappings.ContainsKey(sourcePath))
            {
                if (this.sourceMappings.ContainsKey(backupPath))
                {
                    // If an identical backup path is specified use a new unique path 
                    string copyPath = backupPath;
                    int index = 1;
                    // Suffixes are appended to the original path, not chained: if "C:\bak" and
                    // "C:\bak1" are both taken, the loop tries "C:\bak1" and then "C:\bak2".
                    while (this.sourceMappings.ContainsKey(backupPath))
                    {
                        backupPath = copyPath + index;
                        index++;
                    }
                }
                this.backupMappings.Add(sourcePath, backupPath);
                this.sourceMappings.Add(backupPath, sourcePath);
            }
        }

        public void BackupFile(string fileName)
        {
            string sourcePath = Path.GetFullPath(fileName);
            string backupPath = this.GetBackupPath(sourcePath);

            // Overwrites any earlier copy at the backup path.
            File.Copy(sourcePath, backupPath, true);
        }

        public void RestoreFile(string fileName)
        {
            string sourcePath = Path.GetFullPath(fileName);
            string backupPath = this.GetBackupPath(sourcePath);

            File.Copy(backupPath, sourcePath, true);
        }

        public void BackupDirectory(string directoryName)
        {
            string sourcePath = Path.GetFullPath(directoryName);

            string[] sourceFiles = Directory.GetFiles(sourcePath);
            if (sourceFiles != null && sourceFiles.Length > 0)
            {
                // The backup folder is created only when this level has files. CreateDirectory
                // also creates missing parents, so a nested level with files still gets its folder
                // when its parents had none.
                string backupPath = this.GetBackupPath(sourcePath);
                Directory.CreateDirectory(backupPath);

                foreach (var sourceFile in sourceFiles)
                {
                    string backupFile = this.GetBackupPath(sourceFile);
                    File.Copy(sourceFile, backupFile, true);
                }
            }

            var sourceDirs = Directory.GetDirectories(sourcePath);
            if (sourceDirs != null && sourceDirs.Length > 0)
            {
                foreach (var dir in sourceDirs)
                {
                    // Subdirectories that are themselves registered backup targets are skipped, so
                    // a backup folder inside the source tree is not copied into itself.
                    if (!this.sourceMappings.ContainsKey(dir))
                    {
                        this.BackupDirectory(dir);
                    }
                }
            }
        }

        public void RestoreDirectory(string directoryName)
        {
            // Delete all files in the source directory
            string sourcePath = Path.GetFullPath(directoryName);
            var sourceFiles = Directory.GetFiles(sourcePath);
            if (sourceFiles != null && sourceFiles.Length > 0)
            {
                foreach (var sourceFile in sourceFiles)
                {
                    File.Delete(sourceFile);
                }
            }

            // Copy all files from the backup directory back to the source directory
            string backupPath = this.GetBackupPath(sourcePath);
            // No backup folder was made for a tree that held no files.
            if (!Directory.Exists(backupPath))
            {
                // Returning here leaves this level's files deleted and its subdirectories
                // unvisited.
                return;
            }

            var backupFiles = Directory.GetFiles(backupPath);
            if (backupFiles != null && backupFiles.Length > 0)
            {
                foreach (var backupFile in backupFiles)
                {
                    string sourceFile = this.GetSourcePath(backupFile);
                    File.Copy(backupFile, sourceFile, true);
                }
            }

            // Continue in recursion for each folder
            var backupDirs = Directory.GetDirectories(backupPath);
            if (backupDirs != null && backupDirs.Length > 0)
            {
                foreach (var backupDir in backupDirs)
                {
                    string sourceDir = this.GetSourcePath(backupDir);
                    // Only subdirectories present in the backup are revisited, each mapped back to
                    // its source path so the recursive call repeats the delete-then-copy step
                    // there; source subdirectories with no backup counterpart keep their files.
                    this.RestoreDirectory(sourceDir);
                }
            }
        }

        private string GetSourcePath(string filePath)
        {
            // Walks from the path itself up through its ancestors; GetDirectoryName returns null
            // past the root, which ends the loop.
            for (string dirName = filePath; !string.IsNullOrEmpty(dirName); dirName = Path.GetDirectoryName(dirName))
            {
                string sourceDir;
                if (this.sourceMappings.TryGetValue(dirName, out sourceDir))
                {
                    // If "C:\bak" is the backup of "C:\proj", then "C:\bak\sub\a.cs" matches at
                    // "C:\bak" and becomes "C:\proj\sub\a.cs". The suffix keeps its own casing
                    // because only the lookup ignores case.
                    return sourceDir + filePath.Substring(dirName.Length);
                }
            }

            return filePath;
        }

        private string GetBackupPath(string filePath)
        {
            // The same walk runs against backupMappings, and the nearest mapped ancestor is found
            // first, so a nested mapping takes precedence over its parent's.
            for (string dirName = filePath; !string.IsNullOrEmpty(dirName); dirName = Path.GetDirectoryName(dirName))
            {
                string backupDir;
                if (this.backupMappings.TryGetValue(dirName, out backupDir))
                {
                    return backupDir + filePath.Substring(dirName.Length);
                }
            }

            return filePath;
        }
    }
}
