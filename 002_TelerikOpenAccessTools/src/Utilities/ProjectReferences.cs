/*
 * A list of ProjectReference whose copy constructor adds a new ProjectReference built from each
 * source element.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System.Collections.Generic;

    internal class ProjectReferences : List<ProjectReference>
    {
        public ProjectReferences()
        {
        }

        public ProjectReferences(IEnumerable<ProjectReference> projectReferences)
        {
            foreach (ProjectReference projectReference in projectReferences)
                this.Add(new ProjectReference(projectReference));
        }
    }
}
