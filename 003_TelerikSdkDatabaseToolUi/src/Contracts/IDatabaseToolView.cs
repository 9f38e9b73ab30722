namespace Telerik.Sdk.DatabaseToolUi.Contracts
{
    /// <summary>
    /// The database dialog: exported by DatabaseToolView and imported by DatabaseToolViewModel.
    /// </summary>
    public interface IDatabaseToolView : IDialogView
    {
    }
}
