/*
 * Caches loaded assemblies keyed by simple name only, so names differing in version or key share
 * one entry; the getter throws when the name is absent, so check Contains first.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Telerik.OpenAccess.Tools.Utilities
{
	internal class AssemblyCache
	{
		Dictionary<string, Assembly> assemblies;

		public Assembly this[AssemblyName assemblyName]
		{
			get { return assemblies[assemblyName.Name]; }
			set { assemblies[assemblyName.Name] = value; }
		}

		public AssemblyCache()
		{
			assemblies = new Dictionary<string, Assembly>();
		}

		public bool Contains(AssemblyName assemblyName)
		{
			return assemblies.ContainsKey(assemblyName.Name);
		}
	}
}
