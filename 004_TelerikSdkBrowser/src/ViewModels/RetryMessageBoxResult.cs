/*
 * Two outcomes of a retry prompt; TryAgain is 0, so it is the default.
 */
namespace Telerik.Sdk.Browser.ViewModels
{
    public enum RetryMessageBoxResult { TryAgain , Cancel}
}
