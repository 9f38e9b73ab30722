/*
 * Provides the window that MEF exports as IDatabaseToolView, and adapts it to IDialogView and
 * IView by forwarding each member to the matching inherited Window member. The password box is
 * pushed to the view model by hand, so DataContext must already be a DatabaseToolViewModel when
 * the password changes.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Sdk.DatabaseToolUi.Contracts;
using Telerik.Sdk.DatabaseToolUi.Utils;
using Telerik.Sdk.DatabaseToolUi.ViewModels;

namespace Telerik.Sdk.DatabaseToolUi.Views
{
    /// <summary>
    /// Interaction logic for DatabaseToolView.xaml
    /// </summary>
    [Export(typeof(IDatabaseToolView))]
    public partial class DatabaseToolView : Window, IDatabaseToolView, IDialogView
    {
        public DatabaseToolView()
        {
            // Loads the XAML markup; PasswordBox and the other named elements are null until this
            // has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// PasswordBox.Password cannot be bound, so each change is handed to the view model here.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((DatabaseToolViewModel)this.DataContext).Password = this.PasswordBox.Password;
        }

        /// <summary>
        /// Inside an explicit interface implementation, this.Show() resolves to Window.Show rather
        /// than back to this member, so there is no recursion.
        /// </summary>
        void IDialogView.Show()
        {
            this.Show();
        }

        void IDialogView.Close()
        {
            this.Close();
        }

        bool IDialogView.IsVisible
        {
            get { return this.IsVisible; }
        }

        bool? IDialogView.ShowDialog()
        {
            return this.ShowDialog();
        }

        bool? IDialogView.DialogResult
        {
            get
            {
                return this.DialogResult;
            }
            // Setting Window.DialogResult closes the window and makes ShowDialog return that
            // value; WPF throws if the window was not opened with ShowDialog.
            set
            {
                this.DialogResult = value;
            }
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
