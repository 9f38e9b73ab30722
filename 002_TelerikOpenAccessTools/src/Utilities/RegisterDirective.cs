/*
 * Models one ASP.NET Register page directive by its Assembly, Namespace, Src, TagName and
 * TagPrefix values. Equality compares all five strings. The hash uses only Source and Assembly, so
 * equal directives always hash alike. ToString renders the directive as page text, and the copy
 * constructor lets the list class hold independent copies.
 */
using System;
using System.Text;

namespace Telerik.OpenAccess.Tools.Utilities
{
    internal class RegisterDirective : IEquatable<RegisterDirective>
	{
        #region Fields
        private string assembly;
        /// <summary>
        /// Named nameSpace because namespace is a C# keyword; it is exposed as the Namespace
        /// property.
        /// </summary>
        private string nameSpace;
        private string source;
        private string tagName;
        private string tagPrefix;        
        #endregion

        #region Properties
        public string Assembly
        {
            get { return assembly; }
            set { assembly = value; }
        }

        public string Namespace
        {
            get { return nameSpace; }
            set { nameSpace = value; }
        }

        public string Source
        {
            get { return source; }
            set { source = value; }
        }

        public string TagName
        {
            get { return tagName; }
            set { tagName = value; }
        }

        public string TagPrefix
        {
            get { return tagPrefix; }
            set { tagPrefix = value; }
        }
        #endregion

        #region Constructor(s)
        public RegisterDirective() { }

        public RegisterDirective(RegisterDirective registerDirective)
        {
            assembly = registerDirective.assembly;
            nameSpace = registerDirective.nameSpace;
            source = registerDirective.source;
            tagName = registerDirective.tagName;
            tagPrefix = registerDirective.tagPrefix;
        }
        #endregion

		#region IEquatable<RegisterDirective> Members

        public bool Equals(RegisterDirective registerDirective)
        {
            if (ReferenceEquals(this, registerDirective)) { return true; }
            if (ReferenceEquals(null, registerDirective)) { return false; }
            // An ordinal comparison of all five fields, in which null and empty differ.
            return source == registerDirective.source &&
                   assembly == registerDirective.assembly &&
                   nameSpace == registerDirective.nameSpace &&
                   tagName == registerDirective.tagName &&
                   tagPrefix == registerDirective.tagPrefix;
        }

		#endregion

        #region Overrides of Object
        public override bool Equals(object objectInstance)
        {
            return Equals(objectInstance as RegisterDirective);
        }

        public override int GetHashCode()
        {
            int hashCode = 0;
            // XORs the Source and Assembly hashes and skips null or empty values; a directive with
            // neither value hashes to 0.
            if (!string.IsNullOrEmpty(source)) { hashCode ^= source.GetHashCode(); }
            if (!string.IsNullOrEmpty(assembly)) { hashCode ^= assembly.GetHashCode(); }
            return hashCode;
        }

        public override string ToString()
        {
            // Each non-empty value adds name="value" plus a trailing space, in the fixed order
            // Assembly, Namespace, Src, TagName, TagPrefix. For example, Src "~/A.ascx" and
            // TagPrefix "uc" give <%@ Register Src="~/A.ascx" TagPrefix="uc" %>, and a directive
            // with no values gives <%@ Register %>.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<%@ Register ");
            if (!string.IsNullOrEmpty(assembly)) { stringBuilder.AppendFormat("Assembly=\"{0}\" ", assembly); }
            if (!string.IsNullOrEmpty(nameSpace)) { stringBuilder.AppendFormat("Namespace=\"{0}\" ", nameSpace); }
            if (!string.IsNullOrEmpty(source)) { stringBuilder.AppendFormat("Src=\"{0}\" ", source); }
            if (!string.IsNullOrEmpty(tagName)) { stringBuilder.AppendFormat("TagName=\"{0}\" ", tagName); }
            if (!string.IsNullOrEmpty(tagPrefix)) { stringBuilder.AppendFormat("TagPrefix=\"{0}\" ", tagPrefix); }            
            stringBuilder.Append("%>");
            return stringBuilder.ToString();
        }
        #endregion
    }
}
