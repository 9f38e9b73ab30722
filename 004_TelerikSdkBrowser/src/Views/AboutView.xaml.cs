/*
 * Window that exposes itself as an IDialogView, so callers can set its owner and data context and
 * show it modally without depending on the concrete window type. Each interface member is an
 * explicit implementation that forwards to the matching Window member.
 */
using System.Windows;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Views;
using Telerik.Windows.Controls;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Views
{
    public partial class AboutView : Window, IDialogView
    {
        public AboutView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Inside the class, this.ShowDialog resolves to Window's public method, not to this
        /// explicit member, so there is no recursion; the same holds for Close.
        /// </summary>
        bool? IDialogView.ShowDialog()
        {
            return this.ShowDialog();
        }

        void IDialogView.Close()
        {
            this.Close();
        }

        Window IDialogView.Owner
        {
            get
            {
                return this.Owner;
            }
            set
            {
                this.Owner = value;
            }
        }

        /// <summary>
        /// Forwards to FrameworkElement.DataContext, so a view model assigned through IView becomes
        /// the binding source.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
