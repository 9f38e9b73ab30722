/*
 * Holds the data of one assembly Reference element of a project file as eight strings, and defines
 * the equality ProjectFile uses to decide which Reference elements already match its in-memory
 * list. Equality compares all eight fields. The hash uses only Include and Exclude, so equal
 * instances always hash alike. The copy constructor lets the list class build a separate working
 * copy, which can be consumed without changing the original entries.
 */
using System;

namespace Telerik.OpenAccess.Tools.Utilities
{
    internal class AssemblyReference : IEquatable<AssemblyReference> 
	{
        #region Fields
        /// <summary>
        /// Each field stays null until set. ProjectFile fills Include, Exclude and Condition from
        /// attributes, which come back as empty strings when absent. It fills the other fields only
        /// when the matching child element exists.
        /// </summary>
        private string name, include, exclude, condition, aliases, copyLocal, hintPath, specificVersion;
        #endregion

        #region Properties
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Include
        {
            get { return include ;}
            set { include = value; }
        }

        public string Exclude
        {
            get { return exclude; }
            set { exclude = value; }
        }

        public string Condition
        {
            get { return condition; }
            set { condition = value; }
        }

        public string Aliases
        {
            get { return aliases; }
            set { aliases = value; }
        }

        public string CopyLocal
        {
            get { return copyLocal; }
            set { copyLocal = value; }
        }

        public string HintPath
        {
            get { return hintPath; }
            set { hintPath = value; }
        }

        public string SpecificVersion
        {
            get { return specificVersion; }
            set { specificVersion = value; }
        }
        #endregion

        #region Constructor(s)
        public AssemblyReference() { }

        /// <summary>
        /// Copies every field in turn. Strings are immutable, so the copy shares no changeable
        /// state with its source.
        /// </summary>
        public AssemblyReference(AssemblyReference assemblyReference)
        {
            name = assemblyReference.name;
            include = assemblyReference.include;
            exclude = assemblyReference.exclude;
            condition = assemblyReference.condition;
            aliases = assemblyReference.aliases;
            copyLocal = assemblyReference.copyLocal;
            hintPath = assemblyReference.hintPath;
            specificVersion = assemblyReference.specificVersion;
        }
        #endregion

		#region IEquatable<AssemblyReference> Members

        public bool Equals(AssemblyReference assemblyReference)
        {
            if (ReferenceEquals(this, assemblyReference)) { return true; }
            if (ReferenceEquals(null, assemblyReference)) { return false; }
            // This is an ordinal comparison in which null and empty differ. A reference whose
            // HintPath is null does not equal one whose HintPath is the empty string.
            return include == assemblyReference.include &&
                   exclude == assemblyReference.exclude &&
                   name == assemblyReference.name &&
                   condition == assemblyReference.condition &&
                   aliases == assemblyReference.aliases &&
                   copyLocal == assemblyReference.copyLocal &&
                   hintPath == assemblyReference.hintPath &&
                   specificVersion == assemblyReference.specificVersion;
        }

		#endregion

        #region Overrides of Object
        public override bool Equals(object objectInstance)
        {
            return Equals(objectInstance as AssemblyReference);
        }

        public override int GetHashCode()
        {
            // XORs the two hashes and skips null or empty values. If Include and Exclude hold the
            // same text they cancel out to 0, the same as when both are empty.
            int hashCode = 0;
            if (!string.IsNullOrEmpty(include)) { hashCode ^= include.GetHashCode(); }
            if (!string.IsNullOrEmpty(exclude)) { hashCode ^= exclude.GetHashCode(); }
            return hashCode;
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(name)) { return name; }
            if (!string.IsNullOrEmpty(include)) { return include; }
            if (!string.IsNullOrEmpty(exclude)) { return exclude; }
            return string.Empty;
        }
        #endregion
    }
}
