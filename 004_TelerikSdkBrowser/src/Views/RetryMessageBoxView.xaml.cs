/*
 * Window that exposes itself as an IDialogView. It forwards ShowDialog, Close, Owner and
 * DataContext through explicit interface members to the Window members, so callers can drive it as
 * a modal dialog.
 */
using System.Windows;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Views
{
    public partial class RetryMessageBoxView : Window, IDialogView
    {
        public RetryMessageBoxView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// this.ShowDialog calls Window's public method rather than this explicit member, so the
        /// call doesn't recurse.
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
        /// Forwards to FrameworkElement.DataContext so a view model set through IView is what the
        /// window's bindings read.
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
