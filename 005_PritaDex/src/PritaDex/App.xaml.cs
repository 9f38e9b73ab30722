namespace PritaDex {

    using System.Windows;
    using PritaDexService;
    using Utils;
    using View;
    using ViewModels;

    ///<summary>
    /// The application: the repositories go through the service's context, and the main view
    /// shows its model's search.
    ///</summary>
    public partial class App: Application {
        protected override void OnStartup(StartupEventArgs e) {
            base.OnStartup(e);
            RepositoryFactory.Instance = new RepositoryFactory { Service = new PritaDexContext() };
            MainView view = new MainView();
            new MainViewModel(view).Initialize();
            view.Show();
        }
    }
}
