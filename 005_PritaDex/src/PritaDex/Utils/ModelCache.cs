namespace PritaDex.Utils {

    using System;
    using System.Collections.Generic;
    using MelvaBex;

    ///<summary>
    /// Holds the categories and rental rates, loaded once through the repositories.
    ///</summary>
    public class ModelCache {
        private static ModelCache instance;

        private readonly List<Action> onLoadActions = new List<Action>();

        ///<summary>
        /// Gets or sets the instance; it is created on first read, and setting null makes the
        /// next read create a fresh one.
        ///</summary>
        public static ModelCache Instance {
            get {
                if (instance == null) {
                    instance = new ModelCache();
                }

                return instance;
            }
            set { instance = value; }
        }

        ///<summary>
        /// Gets the categories; null until they are loaded.
        ///</summary>
        public IEnumerable<Category> Categories { get; private set; }

        ///<summary>
        /// Gets the rental rates; null until they are loaded.
        ///</summary>
        public IEnumerable<RentalRate> RentalRates { get; private set; }

        ///<summary>
        /// Adds an action that runs each time a load completes.
        ///</summary>
        public virtual void AddOnLoadAction(Action action) {
            this.onLoadActions.Add(action);
        }

        ///<summary>
        /// Loads the categories.
        ///</summary>
        public virtual void LoadCategories() {
            RepositoryFactory.Instance.CreateCategoryRepository().GetAllCategories(categories => {
                this.Categories = categories;
                this.OnLoad();
            });
        }

        ///<summary>
        /// Loads the rental rates.
        ///</summary>
        public virtual void LoadRentalRates() {
            RepositoryFactory.Instance.CreateRentalRateRepository().GetAllRentalRates(rentalRates => {
                this.RentalRates = rentalRates;
                this.OnLoad();
            });
        }

        private void OnLoad() {
            this.onLoadActions.ForEach(action => action());
        }
    }
}
