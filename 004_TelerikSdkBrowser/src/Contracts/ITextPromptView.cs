/*
 * Modal prompt view contract that, unlike IDialogView, has a settable DialogResult but no Owner.
 */
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Contracts
{
    public interface ITextPromptView : IView
    {
        void Close();
        System.Nullable<bool> ShowDialog();
        System.Nullable<bool> DialogResult { get; set; }
    }
}
