namespace Telerik.OpenAccess.Tools
{
    /// <summary>
    /// Represents the type of log event.
    /// </summary>
    public enum EventType
    {
        /// <summary>
        /// Represents an unknown or not defiined event.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Represents an event generated when an operation was accomplished successfully.
        /// </summary>
        Success,
        /// <summary>
        /// Represents an event that warns about a non-critical problem.
        /// </summary>
        Warning,
        /// <summary>
        /// Represents an event generated when an error has occurred. The operation has not been accomplished.
        /// </summary>
        Error,
    }
}
