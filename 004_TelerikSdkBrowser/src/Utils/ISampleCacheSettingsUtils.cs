/*
 * One call that edits the sample cache settings and returns a bool.
 */
namespace Telerik.Sdk.Browser.Utils
{
    public interface ISampleCacheSettingsUtils
    {
        bool EditSettings();
    }
}
