/*
 * Main window, exported through MEF as the main view; its explicit IMainView.Show forwards to
 * Window.Show, so callers holding only the interface can display it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Telerik.Sdk.Browser.Contracts;

namespace Telerik.Sdk.Browser
{
	[Export(typeof(IMainView))]
	public partial class MainWindow : Window, IMainView
	{
		public MainWindow()
        {
			InitializeComponent();
		}

        #region IMainView Members

        void IMainView.Show()
        {
            base.Show();
        }

        #endregion
    }
}
