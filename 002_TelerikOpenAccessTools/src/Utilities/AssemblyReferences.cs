/*
 * A list of assembly references whose second constructor adds a new copy of each source entry, so
 * consuming the new list leaves the source entries untouched.
 */
using System.Collections.Generic;

namespace Telerik.OpenAccess.Tools.Utilities
{
    internal class AssemblyReferences : List<AssemblyReference>
	{
        #region Constructor(s)
        public AssemblyReferences() { }

        public AssemblyReferences(IEnumerable<AssemblyReference> assemblyReferences)
        {
            foreach (AssemblyReference assemblyReference in assemblyReferences)
            {
                this.Add(new AssemblyReference(assemblyReference));
            }
        }
        #endregion
    }
}
