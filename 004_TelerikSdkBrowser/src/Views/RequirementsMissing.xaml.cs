/*
 * Window exported to MEF as IRequirementsMissingView whose hyperlinks open their targets through
 * SystemUtil. It forwards Close, ShowDialog, DialogResult, Owner and DataContext from the
 * interface to the Window members.
 */
using System.Windows;
using Telerik.Sdk.Browser.Contracts;
using System.ComponentModel.Composition;
using System.Windows.Documents;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Views
{
    [Export(typeof(IRequirementsMissingView))]
    public partial class RequirementsMissing: Window, IRequirementsMissingView
    {
        public RequirementsMissing()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Starts a process from the hyperlink's NavigateUri string through
        /// SystemUtil.Instance.StartProcess. A sender that isn't a Hyperlink is ignored and the
        /// event is left unhandled.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink navigation = sender as Hyperlink;
            if (navigation != null)
            {
                string uri = navigation.NavigateUri.ToString();
                SystemUtil.Instance.StartProcess(new System.Diagnostics.ProcessStartInfo(uri));

                // mark event as handled
                e.Handled = true;
            }
        }

        void IRequirementsMissingView.Close()
        {
            this.Close();
        }

        bool? IRequirementsMissingView.ShowDialog()
        {
            return this.ShowDialog();
        }

        /// <summary>
        /// In WPF, setting DialogResult closes a window shown with ShowDialog and throws
        /// InvalidOperationException if it wasn't shown modally.
        /// </summary>
        bool? IRequirementsMissingView.DialogResult
        {
            get
            {
                return this.DialogResult;
            }
            set
            {
                this.DialogResult = value;
            }
        }

        /// <summary>
        /// Forwards to Window.Owner, which ties this window to its parent.
        /// </summary>
        Window IRequirementsMissingView.Owner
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
