using System;
using System.Xml.Serialization;

namespace Telerik.OpenAccess.Tools.Interfaces
{
    /// <summary>
    /// Describes one entry in the upgrade list, such as a solution, project or website. Backup,
    /// Restore, Analyze and Upgrade report success through their bool result. Warning and Error are
    /// message strings filled by the analyze process. The IsFor flags state which of those
    /// operations apply to the entry, while Selected is the only member callers can set.
    /// </summary>
    internal interface IUpgradeItem
    {
        /// <summary>
        /// Gets the type of the file (solution, project, sub-project, website, etc).
        /// </summary>
        FileType FileType { get; }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// Gets the name of the entity.
        /// </summary>
        string ItemName { get; }

        /// <summary>
        /// Gets the description for the item.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the full name of the item.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Gets the OpenAccess version of the current item.
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Gets if warning occured during analyze process.
        /// </summary>
        string Warning { get; }

        /// <summary>
        /// Gets if error occured during analyze process.
        /// </summary>
        string Error { get; }

        /// <summary>
        /// Gets or sets if the current item is selected.
        /// </summary>
        bool Selected { get; set; }

        /// <summary>
        /// Gets if the current item is for backup.
        /// </summary>
        bool IsForBackup { get; }

        /// <summary>
        /// Gets if the current item is for restore.
        /// </summary>
        bool IsForRestore { get; }

        /// <summary>
        /// Gets if the current item is for upgrade to the latest OpenAccess version.
        /// </summary>
        bool IsForUpgrade { get; }

        /// <summary>
        /// Makes backup from the current item.
        /// </summary>
        /// <returns>Returns true if the operation succeed.</returns>
        bool Backup();

        /// <summary>
        /// Makes restore from the current item.
        /// </summary>
        /// <returns>Returns true if the operation succeed.</returns>
        bool Restore();

        /// <summary>
        /// Makes an analyze of the current item.
        /// </summary>
        /// <returns>Returns true if the operation succeed.</returns>
        bool Analyze();

        /// <summary>
        /// Upgrades the current item to the latest OpenAccess version.
        /// </summary>
        /// <returns>Returns true if the operation succeed.</returns>
        bool Upgrade();
    }
}
