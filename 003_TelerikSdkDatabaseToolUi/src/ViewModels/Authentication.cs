/*
 * Two login choices: Windows account, or user name with password.
 */
namespace Telerik.Sdk.DatabaseToolUi.ViewModels
{
    public enum Authentication
    {
        Windows,
        UserPassword
    }
}
