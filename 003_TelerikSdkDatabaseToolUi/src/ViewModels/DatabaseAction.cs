/*
 * Names the five operations the tool can perform on a database.
 */
namespace Telerik.Sdk.DatabaseToolUi.ViewModels
{
    public enum DatabaseAction
    {
        SelectOrCreate,
        Attach,
        Detach,
        ExecuteSQLScript,
        Drop
    }
}
