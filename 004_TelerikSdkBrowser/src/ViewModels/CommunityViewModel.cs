/*
 * Groups the community section's two child view models for its view. MEF builds it with the
 * community view and then sets both imports, so composing this part also composes the feed view
 * model, which starts loading its feed.
 */
using System.ComponentModel.Composition;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.ViewModels
{
    [Export]
    public class CommunityViewModel : ViewModelBase<ICommunityView>
    {
        #region Constructor(s)

        [ImportingConstructor]
        public CommunityViewModel(ICommunityView view) : base(view) { }
        #endregion Constructor(s)

        #region Nested Class(es)

        #endregion Nested Class(es)

        #region Event Handler(s)

        #endregion Event Handler(s)

        #region Member(s)

        #endregion Member(s)
        
        #region Propert(y|ies)

        [Import]
        public CommunityFeedViewModel CommunityFeedViewModel { get; set; }
        [Import]
        public CommunityResourcesViewModel CommunityResourcesViewModel { get; set; }
        #endregion Propert(y|ies)

        #region Method(s)

        #endregion Method(s)
    }
}
