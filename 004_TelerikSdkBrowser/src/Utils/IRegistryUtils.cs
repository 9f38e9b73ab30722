/*
 * Holds a settable ISettingsProvider and returns the documents root path as a string.
 */
namespace Telerik.Sdk.Browser.Utils
{
    public interface IRegistryUtils
    {
        ISettingsProvider SettingsProvider { get; set; }
        string GetDocumentsRootPath();
    }
}
