using System.ComponentModel.Composition;
using System.Windows.Controls;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Views
{
    /// <summary>
    /// Enables end users to select a sample.
    /// </summary>
    [Export(typeof(ISamplesNavigationView))]
    public partial class SamplesNavigationView : UserControl, ISamplesNavigationView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SamplesNavigationView"/> class.
        /// </summary>
        public SamplesNavigationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Lets the view model be attached through the view contract; the areas list binds through
        /// this DataContext.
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
