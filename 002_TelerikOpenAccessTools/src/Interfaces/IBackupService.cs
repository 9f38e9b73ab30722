namespace Telerik.OpenAccess.Tools.Interfaces
{
    /// <summary>
    /// Represents a service that provides backup and restore policies.
    /// </summary>
    internal interface IBackupService
    {
        /// <summary>
        /// Adds a source path mapped to its backup path.
        /// </summary>
        /// <param name="sourcePath">The source (absolute) path to be mapped.</param>
        /// <param name="backupPath">The backup (relative to the backup directory) path to be mapped.</param>
        void AddMapping(string sourcePath, string backupPath);

        /// <summary>
        /// Creates a backup of the specified file.
        /// </summary>
        /// <param name="fileName">File name of the file to be backed up.</param>
        void BackupFile(string fileName);

        /// <summary>
        /// Restores the specified file from its backup.
        /// </summary>
        /// <param name="fileName">File name of the file to be restored.</param>
        void RestoreFile(string fileName);

        /// <summary>
        /// Creates a backup of the specified folder and all of its files.
        /// </summary>
        /// <param name="directoryName">Path of the folder to be copied.</param>
        void BackupDirectory(string directoryName);

        /// <summary>
        /// Restores the specified folder and all of its files.
        /// </summary>
        /// <param name="directoryName">Path of the folder to be restored.</param>
        void RestoreDirectory(string directoryName);
    }
}
