namespace Telerik.Sdk.Browser.Utils
{
  using Telerik.Sdk.Browser.ViewModels;

  /// <summary>
  ///     The web browser base class
  /// </summary>
  /// <typeparam name="TView">
  ///     The type of the view
  /// </typeparam>
  public class WebBrowserViewModelBase<TView> : ViewModelBase<TView>
    where TView : IView
  {
    #region Constants and Fields

    /// <summary>
    ///     The html content that should be displayed in the web browser.
    /// </summary>
    private string htmlContent = string.Empty;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    ///     Initializes a new instance of the WebBrowserViewModelBase class.
    /// </summary>
    /// <param name="view">
    ///     The view.
    /// </param>
    public WebBrowserViewModelBase(TView view)
      : base(view)
    {
    }

    #endregion

    #region Public Properties

    /// <summary>
    ///     Gets or sets the html content.
    ///     Empty values and values equal to the current content are ignored.
    /// </summary>
    public string HtmlContent
    {
      get
      {
        return this.htmlContent;
      }

      set
      {
        // Null or empty values are ignored, so the content cannot be cleared through this setter;
        // an equal value raises no change event.
        if (!string.IsNullOrEmpty(value) && value != this.htmlContent)
        {
          this.htmlContent = value;
          this.OnPropertyChanged("HtmlContent");
        }
      }
    }

    #endregion
  }
}
