/*
 * List of directives whose copy constructor duplicates each element, so edits to the copy leave
 * the source items untouched.
 */
using System.Collections.Generic;

namespace Telerik.OpenAccess.Tools.Utilities
{
	internal class AssemblyDirectives : List<AssemblyDirective>
	{
		public AssemblyDirectives()
		{
		}
		public AssemblyDirectives(IEnumerable<AssemblyDirective> assemblyDirectives)
		{
			foreach (AssemblyDirective assemblyDirective in assemblyDirectives)
			{
				Add(new AssemblyDirective(assemblyDirective));
			}
		}
	}
}
