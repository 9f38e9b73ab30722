namespace Telerik.OpenAccess.Tools.Interfaces
{
    /// <summary>
    /// Represents a service that provides controlling of the start of the upgrade process.
    /// </summary>
    internal interface IAutoStartService
    {
        /// <summary>
        /// Gets/sets whether the upgrade process to start automatically.
        /// </summary>
        bool AutoStartEnabled { get; set; }
    }
}
