/*
 * Names three kinds of Visual Studio project system.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    public enum VisualStudioProjectSystem
    {
        WindowsApplication = 0,
        WebApplication,
        Website
    }
}
