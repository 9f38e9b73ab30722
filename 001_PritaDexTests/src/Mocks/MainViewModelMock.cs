/*
 * Lets tests fix the filter and sort expression strings the main view model would build from its
 * descriptor collections, and capture messages instead of showing them. All other behaviour stays
 * with the base view model.
 */
namespace PritaDexTests.Mocks
{
    using PritaDex.Contracts;
    using PritaDex.ViewModels;
    using Telerik.Windows.Data;

    /// <summary>
    /// Returns the preset filter and sort expressions, and records the message it would show.
    /// </summary>
    class MainViewModelMock : MainViewModel
    {
        public MainViewModelMock(IMainView view)
                : base(view)
        { }

        public string FilterExpressionToReturn { get; set; }

        public string SortExpressionToReturn { get; set; }

        public string MessageShown { get; set; }

        protected override string CreateFilterExpression(FilterDescriptorCollection filterDescriptors)
        {
            return FilterExpressionToReturn;
        }

        protected override string CreateSortExpression(SortDescriptorCollection sortDescriptors)
        {
            return SortExpressionToReturn;
        }

        protected override void ShowMessage(string message)
        {
            // Only the latest message is kept, because each call overwrites the one before.
            MessageShown = message;
        }
    }
}
