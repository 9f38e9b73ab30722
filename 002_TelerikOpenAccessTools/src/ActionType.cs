namespace Telerik.OpenAccess.Tools
{
    /// <summary>
    /// Represents the type of the action.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Represents an unknown or not defiined action.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Represents a backup action.
        /// </summary>
        Backup,

        /// <summary>
        /// Represents a restore action.
        /// </summary>
        Restore,

        /// <summary>
        /// Represents an analyze action.
        /// </summary>
        Analyze,

        /// <summary>
        /// Represents an upgrade action.
        /// </summary>
        Upgrade,
    }
}
