using System;
using System.IO;
using Telerik.Sdk.Browser.ViewModels;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// The utility class used to manage actions on the files and folder
    /// </summary>
    public class DirectoryUtils : IDirectoryUtils
    {
        public RetryMessageBoxViewModel RetryDeleteViewModel { get; set; }

        /// <summary>
        /// Deletes the specified directory.
        /// </summary>
        /// <param name="directoryForDelete">The directory for delete.</param>
        /// <returns><c>true</c> if the folder was deleted successfuly, <c>False</c> if the user does not agree to try deleteion operation again</returns>
        public virtual bool DeleteDirectory(string directoryForDelete)
        {
            // A missing directory counts as already deleted, so the method returns true without
            // showing any dialog.
            if (FileSystem.Instance.DirectoryExists(directoryForDelete))
            {
                var isDeleted = false;
                // Keeps retrying until the delete succeeds or the user cancels; a dialog result
                // other than Cancel or TryAgain also leads to another attempt.
                while (!isDeleted)
                {
                    try
                    {
                        // Deletes recursively, so files left inside the folder do not block the
                        // delete.
                        FileSystem.Instance.DeleteDirectory(directoryForDelete, true);
                        isDeleted = true;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Access denied is reported as a file in use, and the user decides whether
                        // to retry.
                        RetryMessageBoxViewModel retryDeleteViewModel = this.GetRetryDeleteViewModel(
                            "File in use", "A process is using the application");

                        if (retryDeleteViewModel.Result == RetryMessageBoxResult.Cancel)
                        {
                            return false;
                        }
                        else if (retryDeleteViewModel.Result == RetryMessageBoxResult.TryAgain)
                        {
                            isDeleted = false;
                        }
                    }
                    catch (IOException)
                    {
                        // Any other IO failure names the cache directory so the user can see which
                        // folder is locked.
                        RetryMessageBoxViewModel retryDeleteViewModel = this.GetRetryDeleteViewModel("Directory in use", String.Format("The sample cache directory could not be deleted: \r\n{0}", directoryForDelete));

                        switch (retryDeleteViewModel.Result)
                        {
                            case RetryMessageBoxResult.Cancel:
                                return false;
                            case RetryMessageBoxResult.TryAgain:
                                isDeleted = false;
                                break;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the retry delete view model.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="caption">The caption.</param>
        /// <returns></returns>
        public virtual RetryMessageBoxViewModel GetRetryDeleteViewModel(string title, string caption)
        {
            // Blocks until the dialog closes, so Result is set before the caller reads it.
            var retryDeleteViewModel = new RetryMessageBoxViewModel(title, caption);
            retryDeleteViewModel.ShowDialog();
            return retryDeleteViewModel;
        }

    }
}
