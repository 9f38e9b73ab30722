/*
 * Code-behind for a MEF-exported user control that serves as the getting-started view; apart from
 * building its XAML, it only swallows F5 key presses.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Sdk.Browser.Contracts;

namespace Telerik.Sdk.Browser
{
    [Export(typeof(IGettingStartedView))]
    public partial class GettingStartedView : UserControl, IGettingStartedView
    {
        #region Constructor(s)
        /// <summary>
        /// Initializes a new instance of the <see cref="GettingStartedView"/> class.
        /// </summary>
        public GettingStartedView()
        {
            InitializeComponent();
        }

        #endregion Constructor(s)

        #region Event Handler(s)
        private void webBrowser_KeyDown(object sender, KeyEventArgs e)
        {
            // Only F5 is marked handled, so it stops travelling along the routed-event path; every
            // other key passes through unchanged.
            if (e.Key == Key.F5)
            {
                e.Handled = true;
            }
        }

        #endregion Event Handler(s)
    }
}
