/*
 * Names three content sizes; NormalContent is 0, so it is the enum's default.
 */
namespace Telerik.Sdk.Browser.Utils
{
    public enum ContentState { SmallContent = 1, NormalContent = 0, LargeContent = 2 }
}
