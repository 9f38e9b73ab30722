/*
 * Serves a test-set category list through the repository's callback method, calling back before
 * returning, so a test sees the result straight away.
 */
namespace PritaDexTests.Mocks
{
    using System;
    using System.Collections.Generic;
    using MelvaBex;
    using PritaDex.Repositories;

    /// <summary>
    /// Hands back the preset categories at once.
    /// </summary>
    class CategoryRepositoryMock : CategoryRepository
    {
        public CategoryRepositoryMock()
                : base(null)
        { }

        public IEnumerable<Category> Categories { get; set; }

        public override void GetAllCategories(Action<IEnumerable<Category>> completedAction)
        {
            // The callback gets Categories as set, which is null if the test never assigned it.
            completedAction(Categories);
        }
    }
}
