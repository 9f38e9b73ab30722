namespace PritaDex.Repositories {

    using System;
    using System.Collections.Generic;
    using MelvaBex;
    using PritaDexService;

    ///<summary>
    /// The category repository.
    ///</summary>
    public class CategoryRepository: RepositoryBase {
        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        public CategoryRepository(PritaDexContext context)
            : base(context) {
        }

        ///<summary>
        /// Gets all categories.
        ///</summary>
        public virtual void GetAllCategories(Action<IEnumerable<Category>> completedAction) {
            this.Load(this.Context.GetCategoriesQuery(), completedAction);
        }
    }
}
