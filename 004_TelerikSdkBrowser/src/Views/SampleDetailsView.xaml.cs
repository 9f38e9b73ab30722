using System.ComponentModel.Composition;
using System.Windows.Controls;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;
using System.Windows.Input;

namespace Telerik.Sdk.Browser.Views
{
    /// <summary>
    /// Provides additional information on a sample.
    /// </summary>    
    [Export(typeof(ISampleDetailsView))]
    public partial class SampleDetailsView : UserControl, ISampleDetailsView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SampleDetailsView"/> class.
        /// </summary>
        public SampleDetailsView()
        {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Blocks webbrowser control F5 key action.
        /// </summary>        
        private void webBrowser_KeyDown(object sender, KeyEventArgs e)
        {
            // Handled in PreviewKeyDown so the embedded browser never receives the key and does
            // not reload the page.
            if (e.Key == Key.F5)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The view model is assigned through this contract, not directly on the control.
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
