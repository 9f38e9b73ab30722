/*
 * Directory deletion that returns a bool, paired with a settable RetryMessageBoxViewModel.
 */
using Telerik.Sdk.Browser.ViewModels;

namespace Telerik.Sdk.Browser.Utils
{
    public interface IDirectoryUtils
    {
        bool DeleteDirectory(string directoryForDelete);
        RetryMessageBoxViewModel RetryDeleteViewModel { get; set; }
    }
}
