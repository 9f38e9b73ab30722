/*
 * A modal message box with a title, text, the system error icon and two buttons, Try again and
 * Cancel. Each button's command records its choice in Result and then closes the view. Result
 * starts as Cancel, and the caller reads Result after ShowDialog returns.
 */
namespace Telerik.Sdk.Browser.ViewModels
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Telerik.Sdk.Browser.Contracts;
    using Telerik.Sdk.Browser.Utils;
    using Telerik.Sdk.DatabaseToolUi.Utils;
    using Telerik.Sdk.Browser.Views;

    using SystemDrawing = System.Drawing;

    public class RetryMessageBoxViewModel : ViewModelBase<IDialogView>
    {
        private readonly ICommand tryAgainCommand;
        private readonly ICommand cancelCommand;

        private string textContent;

        private string title;

        /// <summary>
        /// Builds its own view with an empty title and empty text.
        /// </summary>
        public RetryMessageBoxViewModel() : this(string.Empty, string.Empty, new RetryMessageBoxView())
        {   
        }

        public RetryMessageBoxViewModel(string title, string textContent) : this(title, textContent, new RetryMessageBoxView())
        {
        }

        public RetryMessageBoxViewModel(string title, string textContent, IDialogView view) : base(view)
        {
            // Title and TextContent go through their setters so PropertyChanged fires, and Result
            // is set to Cancel before any command can change it.
            this.Title = title;
            this.TextContent = textContent;
            this.Result = RetryMessageBoxResult.Cancel;

            this.tryAgainCommand = new RelayCommand(o =>
            {
                // Result is set before CloseAction, so it already holds the choice when the dialog
                // returns.
                this.Result = RetryMessageBoxResult.TryAgain;
                this.CloseAction();
            });

            this.cancelCommand = new RelayCommand(o =>
            {
                this.Result = RetryMessageBoxResult.Cancel;
                this.CloseAction();
            });
        }

        /// <summary>
        /// Stays Cancel if the window is closed without either button.
        /// </summary>
        public RetryMessageBoxResult Result { get; set; }

        public ICommand TryAgainCommand
        {
            get
            {
                return this.tryAgainCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return this.cancelCommand;
            }
        }

        public string TextContent
        {
            get
            {
                return this.textContent;
            }

            set
            {
                this.textContent = value;
                this.OnPropertyChanged("TextContent");
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                this.title = value;
                this.OnPropertyChanged("Title");
            }
        }

        public ImageSource ErrorImage
        {
            get
            {
                SystemDrawing.Icon icon = SystemDrawing.SystemIcons.Error;
                // Converts the system error icon's handle into a WPF image; Int32Rect.Empty takes
                // the whole icon, and a new bitmap is created on every read of the property.
                return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
        }

        /// <summary>
        /// Sets the owner to the main window right before showing.
        /// </summary>
        public void ShowDialog()
        {
            this.View.Owner = Application.Current.MainWindow;
            this.View.ShowDialog();
        }

        private void CloseAction()
        {
            this.View.Close();
        }
    }
}
