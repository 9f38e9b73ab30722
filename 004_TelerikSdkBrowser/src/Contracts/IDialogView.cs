/*
 * Contract for a modal window view that can be shown, closed and given an owner window.
 */
using System.Windows;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Contracts
{
    public interface IDialogView : IView
    {
        System.Nullable<bool> ShowDialog();
        void Close();
        Window Owner { get; set; }
    }
}
