/*
 * Models an ASP.NET @ Assembly directive with Name and Src attributes, compared by value on both
 * strings.
 */
using System;
using System.Text;

namespace Telerik.OpenAccess.Tools.Utilities
{
	internal class AssemblyDirective : IEquatable<AssemblyDirective>
	{
		string name;
		string source;

		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		public string Source
		{
			get { return source; }
			set { source = value; }
		}

		public AssemblyDirective()
		{
		}
		/// <summary>
		/// Copies both strings so the new directive can be edited without touching the source.
		/// </summary>
		public AssemblyDirective(AssemblyDirective assemblyDirective)
		{
			name = assemblyDirective.name;
			source = assemblyDirective.source;
		}

		public bool Equals(AssemblyDirective assemblyDirective)
		{
			if (object.ReferenceEquals(this, assemblyDirective))
				return true;
			if (null == assemblyDirective)
				return false;
			return (name == assemblyDirective.name
				&& source == assemblyDirective.source);
		}

		public override bool Equals(object objectInstance)
		{
			return Equals(objectInstance as AssemblyDirective);
		}

		/// <summary>
		/// Null and empty strings add nothing, and equal directives always hash alike; XOR means a
		/// name equal to the source cancels to zero.
		/// </summary>
		public override int GetHashCode()
		{
			int hashCode = 0;
			if (!string.IsNullOrEmpty(name))
				hashCode ^= name.GetHashCode();
			if (!string.IsNullOrEmpty(source))
				hashCode ^= source.GetHashCode();
			return hashCode;
		}

		/// <summary>
		/// Empty attributes are left out, so a directive with only Name "X" renders as &lt;%@
		/// Assembly Name="X" %&gt;.
		/// </summary>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("<%@ Assembly ");
			if (!string.IsNullOrEmpty(name))
				stringBuilder.AppendFormat("Name=\"{0}\" ", name);
			if (!string.IsNullOrEmpty(source))
				stringBuilder.AppendFormat("Src=\"{0}\" ", source);
			stringBuilder.Append("%>");
			return stringBuilder.ToString();
		}
	}
}
