/*
 * Code-behind for the community feed view: it hooks a ScriptingHelper into the web browser and
 * swallows F5 key presses.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Views
{
    [Export(typeof(ICommunityFeedView))]
    public partial class CommunityFeedView : UserControl, ICommunityFeedView
    {
        #region Constructor(s)

        public CommunityFeedView()
        {
            InitializeComponent();

            //Allows calling C# from JavaScript
            webBrowser.ObjectForScripting = new ScriptingHelper();
        }
        #endregion Constructor(s)

        private void webBrowser_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handling F5 in the preview pass also marks the paired bubbling KeyDown as handled.
            if (e.Key == Key.F5)
            {
                e.Handled = true;
            }
        }
    }
}
