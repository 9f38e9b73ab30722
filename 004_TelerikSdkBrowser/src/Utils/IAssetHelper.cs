/*
 * EnsureDatabase and ResetDatabase each return a bool to their caller.
 */
namespace Telerik.Sdk.Browser.Utils
{
    public interface IAssetHelper
    {
        bool EnsureDatabase();
        bool ResetDatabase();
    }
}
