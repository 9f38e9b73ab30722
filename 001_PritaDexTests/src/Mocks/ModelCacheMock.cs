/*
 * Records which loads were requested and keeps queued on-load actions without running them. No
 * data is loaded, so a test has to invoke OnLoadActions itself to go on.
 */
namespace PritaDexTests.Mocks
{
    using System;
    using System.Collections.Generic;
    using PritaDex.Utils;

    /// <summary>
    /// Records the loads asked for and the actions queued, and loads nothing.
    /// </summary>
    class ModelCacheMock : ModelCache
    {
        public bool LoadCategoriesCalled { get; set; }

        public bool LoadRentalRatesCalled { get; set; }

        public List<Action> OnLoadActions { get; } = new List<Action>();

        public override void AddOnLoadAction(Action action)
        {
            // Actions stay in the order they were added, and duplicates are kept.
            OnLoadActions.Add(action);
        }

        public override void LoadCategories()
        {
            LoadCategoriesCalled = true;
        }

        public override void LoadRentalRates()
        {
            LoadRentalRatesCalled = true;
        }
    }
}
