/*
 * Holds assembly names matched by simple name alone, ignoring version and key, so Add skips a name
 * already present and Remove drops the entry with that name whatever its version.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Telerik.OpenAccess.Tools
{
	internal class Assemblies : List<AssemblyName>
	{
		/// <summary>
		/// Linear scan where the first match wins; returns -1 when the name is absent.
		/// </summary>
		public int IndexOf(AssemblyName assemblyName)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (assemblyName.Name == this[i].Name)
				{
					return i;
				}
			}
			return -1;
		}

		public void Add(AssemblyName assemblyName)
		{
			int index = this.IndexOf(assemblyName);
			if (index < 0)
			{
				base.Add(assemblyName);
			}
		}

		public bool Contains(AssemblyName assemblyName)
		{
			return this.IndexOf(assemblyName) > -1;
		}

		public void Remove(AssemblyName assemblyName)
		{
			int index = this.IndexOf(assemblyName);
			if (index > -1)
			{
				this.RemoveAt(index);
			}
		}

		public override string ToString()
		{
			string[] names = new string[this.Count];
			for (int i = 0; i < this.Count; i++)
			{
				names[i] = this[i].Name;
			}
			return String.Join(", ", names);
		}
	}
}
