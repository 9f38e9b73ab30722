namespace PritaDex.Contracts {

    ///<summary>
    /// A view, whose data context is its view model.
    ///</summary>
    public interface IView {
        object DataContext { get; set; }
    }

    ///<summary>
    /// The main view: the search for available cars.
    ///</summary>
    public interface IMainView: IView {
    }

    ///<summary>
    /// The car rent view.
    ///</summary>
    public interface ICarRentView: IView {
    }
}
