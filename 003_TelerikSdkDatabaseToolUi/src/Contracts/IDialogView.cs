/*
 * Describes a window that can be shown modeless or modal, closed, given an owner, and read back
 * for its dialog result.
 */
using System.Windows;
using Telerik.Sdk.DatabaseToolUi.Utils;

namespace Telerik.Sdk.DatabaseToolUi.Contracts
{
    public interface IDialogView : IView
    {
        void Show();
        void Close();
        bool IsVisible { get; }

        bool? ShowDialog();
        bool? DialogResult { get; set; }

        Window Owner { get; set; }
    }
}
