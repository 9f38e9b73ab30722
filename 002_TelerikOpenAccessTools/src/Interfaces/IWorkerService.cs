namespace Telerik.OpenAccess.Tools.Interfaces
{
    /// <summary>
    /// Represents a service that provides background processing.
    /// </summary>
    internal interface IWorkerService
    {
        /// <summary>
        /// Gets if the execution could be canceled.
        /// </summary>
        bool CancellationAllowed { get; }

        /// <summary>
        /// Gets if a cancellation is pending.
        /// </summary>
        bool CancellationPending { get; }

        /// <summary>
        /// Cancels the current execution.
        /// </summary>
        void CancelExecution();
    }
}
