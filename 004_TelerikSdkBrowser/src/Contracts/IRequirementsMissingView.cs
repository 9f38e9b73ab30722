/*
 * Modal view contract with ShowDialog, Close, an owner window and a settable nullable
 * DialogResult, so the view can set its own outcome.
 */
using System.Windows;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Contracts
{
    public interface IRequirementsMissingView : IView
    {
        void Close();
        System.Nullable<bool> ShowDialog();
        System.Nullable<bool> DialogResult { get; set; }
        Window Owner { get; set; }
    }
}
