/*
 * Holds the display name string for the samples kit as a constant.
 */
namespace Telerik.Sdk.Browser
{
    public class Constants
    {
        public const string TelerikOpenAccessSDK = "Telerik OpenAccess Samples Kit";
    }
}
