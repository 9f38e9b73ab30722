/*
 * Set of assembly names keyed by full name, so names that differ only in version, culture or key
 * are separate entries, unlike Assemblies, which compares simple names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Telerik.OpenAccess.Tools
{
	internal class AssemblyNames : ICollection<AssemblyName>
	{
		#region Private fields
		private Dictionary<string, AssemblyName> assemblies;
        #endregion

        #region Public properties
		public int Count
		{
			get { return this.assemblies.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}
		#endregion

		#region Constructors
		public AssemblyNames()
		{
			this.assemblies = new Dictionary<string, AssemblyName>();
		}

		public AssemblyNames(IEnumerable<AssemblyName> assemblyNames)
		{
			this.assemblies = new Dictionary<string, AssemblyName>();
			foreach (AssemblyName assemblyName in assemblyNames)
			{
				string fullName = assemblyName.FullName;
				// Stores a fresh AssemblyName parsed from the full name; a repeated full name in
				// the source throws from Dictionary.Add.
				this.assemblies.Add(fullName, new AssemblyName(fullName));
			}
		}

		#endregion

		#region Public methods
		public bool Contains(AssemblyName assemblyName)
		{
			return this.assemblies.ContainsKey(assemblyName.FullName);
		}

		public void Add(AssemblyName assemblyName)
		{
			// Throws ArgumentException when the same full name is already present.
			this.assemblies.Add(assemblyName.FullName, assemblyName);
		}

		public bool Remove(AssemblyName assemblyName)
		{
			return this.assemblies.Remove(assemblyName.FullName);
		}

		public void CopyTo(AssemblyName[] assemblyNames, int arrayIndex)
		{
			this.assemblies.Values.CopyTo(assemblyNames, arrayIndex);
		}

		/// <summary>
		/// Yields the stored values in dictionary order, which is not guaranteed to match insertion
		/// order.
		/// </summary>
		public IEnumerator<AssemblyName> GetEnumerator()
		{
            return this.assemblies.Values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.assemblies.Values.GetEnumerator();
		}

		public void Clear()
		{
			this.assemblies.Clear();
		}

		#endregion
	}
}
