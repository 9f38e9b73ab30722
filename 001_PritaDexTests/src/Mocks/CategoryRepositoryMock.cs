namespace PritaDexTests.Mocks
{
    using System;
    using System.Collections.Generic;
    using MelvaBex;
    using PritaDex.Repositories;
    using PritaDexService;

    /// <summary>
    /// Hands back the preset categories at once.
    /// </summary>
    class CategoryRepositoryMock : CategoryRepository
    {
        public CategoryRepositoryMock()
                : base((PritaDexContext)null)
        { }

        public IEnumerable<Category> Categories { get; set; }

        public override void GetAllCategories(Action<IEnumerable<Category>> completedAction)
        {
            completedAction(Categories);
        }
    }
}
