using System;
using System.Collections.Generic;
using Telerik.Sdk.Browser.ViewModels;

namespace Telerik.Sdk.Browser.Utils.Comparers
{
    /// <summary>
    /// Orders sample states: "new" samples first, then "updated" ones, then all others; states
    /// are compared case-insensitively, like the areas' marks.
    /// </summary>
    public class SamplesStateComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            return GetRank(x).CompareTo(GetRank(y));
        }

        private static int GetRank(string state)
        {
            if (string.Equals(state, SamplesNavigationViewModel.NewState, StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }

            if (string.Equals(state, SamplesNavigationViewModel.UpdatedState, StringComparison.OrdinalIgnoreCase))
            {
                return 1;
            }

            return 2;
        }
    }
}
