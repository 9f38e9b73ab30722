/*
 * Exported as ISamplesView, this control switches its navigation row between collapsed and shown
 * when the toggle button is clicked. It also updates the button label to offer the opposite
 * action. The flag starts true, so the first click collapses the row.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Telerik.Sdk.Browser.Contracts;

namespace Telerik.Sdk.Browser.Views
{
    [Export(typeof(ISamplesView))]
    public partial class SamplesView : UserControl, ISamplesView
    {
        private bool isNavigationVisible;

        public SamplesView()
        {
            this.InitializeComponent();

            this.isNavigationVisible = true;
        }

        private string GetButtonText()
        {
            if (!this.isNavigationVisible)
            {
                return "Show navigation";
            }

            return "Hide navigation";
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A height of 0 star collapses the row; 2 star gives it twice the share of a 1-star
            // row.
            double newHeight = this.isNavigationVisible ? 0 : 2;

            this.NavigationRow.Height = new GridLength(newHeight, GridUnitType.Star);
            this.isNavigationVisible = !this.isNavigationVisible;

            // When the sender is not a Button, the row still toggles but no label is changed.
            var buttonToShowHideNavigation = sender as Button;
            if (buttonToShowHideNavigation != null)
            {
                buttonToShowHideNavigation.Content = this.GetButtonText();
            }
        }
    }
}
