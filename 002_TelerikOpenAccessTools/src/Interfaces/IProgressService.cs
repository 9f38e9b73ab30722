namespace Telerik.OpenAccess.Tools.Interfaces
{
    /// <summary>
    /// Represents a service that provides visualization of the current progress.
    /// </summary>
    internal interface IProgressService
    {
        /// <summary>
        /// Shows the specified text in the progress bar window.
        /// </summary>
        /// <param name="progressText">Text that describes the current progress.</param>
        void ShowProgress(string progressText);
    }
}
