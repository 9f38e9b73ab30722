namespace PritaDexTests.Mocks
{
    using PritaDex.Contracts;

    /// <summary>
    /// A view with nothing but its data context.
    /// </summary>
    class GenericViewMock : IMainView, ICarRentView
    {
        public object DataContext { get; set; }
    }
}
