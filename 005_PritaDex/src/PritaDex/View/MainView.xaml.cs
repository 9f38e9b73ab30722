namespace PritaDex.View {

    using System.Windows;
    using Contracts;

    ///<summary>
    /// The main view: the search for available cars.
    ///</summary>
    public partial class MainView: Window, IMainView {
        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        public MainView() {
            this.InitializeComponent();
        }
    }
}
