using System;
using System.Windows.Forms;
using System.IO;

namespace Telerik.OpenAccess.Tools.Interfaces
{
    /// <summary>
    /// Represents a service that provides log functionality.
    /// </summary>
    public interface ILoggerService
    {
        /// <summary>
        /// Opens the specified log file.
        /// </summary>
        /// <param name="fileName">File name of the log file to be opened.</param>
        void OpenLog(string fileName);

        /// <summary>
        /// Saves the current log to the specified file.
        /// </summary>
        /// <param name="fileName">File name where the log should be saved.</param>
        void SaveLog(string fileName);

        /// <summary>
        /// Writes the specified values to the end of the log file.
        /// </summary>
        /// <param name="actionType">Type of the action that generated the event.</param>
        /// <param name="eventType">Type of the logged event.</param>
        /// <param name="itemName">Name of the entity to which the event relates.</param>
        /// <param name="filePath">Path of the entity to which the event relates.</param>
        /// <param name="message">Message describing the logged event.</param>
        void LogEvent(ActionType actionType, EventType eventType, string itemName, string filePath, string message);
    }
}
