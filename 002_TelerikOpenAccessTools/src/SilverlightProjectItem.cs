namespace Telerik.OpenAccess.Tools
{
	using Telerik.OpenAccess.Tools.Interfaces;

	/// <summary>
	/// Project item analysed and upgraded against the Silverlight product set instead of the
	/// context's default one.
	/// </summary>
	internal class SilverlightProjectItem : ProjectItem
    {
        private delegate bool UpgradeAction();

        public SilverlightProjectItem(UpgradeContext context, IProject project)
			: base(context, project)
		{
		}

        protected override bool AnalyzeInternal()
        {
            return this.ExecuteActionWithSilverlightProducts(base.AnalyzeInternal);
        }

        public override bool Upgrade()
        {
            return this.ExecuteActionWithSilverlightProducts(base.Upgrade);
        }

        /// <summary>
        /// Swaps Context.Products for the duration of the action. With no Silverlight products it
        /// returns false without running the action.
        /// </summary>
        private bool ExecuteActionWithSilverlightProducts(UpgradeAction action)
        {
            Products silverlightProducts = this.Context.SilverlightProducts;

            // If silverlight products are unloaded then the project item cannot be upgraded
            if (silverlightProducts == null || silverlightProducts.Count == 0)
            {
                return false;
            }

            Products previousProducts = this.Context.Products;
            this.Context.Products = silverlightProducts;
            // Context.Products is shared state, so the previous set is put back after the action
            // returns or throws.
            try
            {
                return action();
            }
            finally
            {
                this.Context.Products = previousProducts;
            }
        }
    }    
}
