/*
 * A list of ImportDirective whose copy constructor clones each directive into the new list.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System.Collections.Generic;

    internal class ImportDirectives : List<ImportDirective>
    {
        public ImportDirectives()
        {
        }

        public ImportDirectives(IEnumerable<ImportDirective> importDirectives)
        {
            foreach (ImportDirective importDirective in importDirectives)
                this.Add(new ImportDirective(importDirective));
        }
    }
}
