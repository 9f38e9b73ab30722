/*
 * Holds the data of one ProjectReference element, namely its Include attribute, Name and
 * ProjectGuid, and defines the equality ProjectFile uses to match file elements against its list.
 * Equality compares all three strings. The hash uses only Include and ProjectGuid, which still
 * keeps equal instances hashing alike. The copy constructor gives list copies that can be consumed
 * without changing the originals.
 */
using System;

namespace Telerik.OpenAccess.Tools.Utilities
{
    internal class ProjectReference : IEquatable<ProjectReference>
	{
        #region Fields
        private string name;
        private string include;
        private string projectGuid;        
        #endregion

        #region Properties
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Include
        {
            get { return include; }
            set { include = value; }
        }

        public string ProjectGuid
        {
            get { return projectGuid; }
            set { projectGuid = value; }
        }
        #endregion

        #region Constructor(s)
        public ProjectReference() { }

        public ProjectReference(ProjectReference projectReference)
        {
            name = projectReference.name;
            include = projectReference.include;
            projectGuid = projectReference.projectGuid;
        }
        #endregion

		#region IEquatable<ProjectReference> Members

        public bool Equals(ProjectReference projectReference)
        {
            if (ReferenceEquals(this, projectReference)) { return true; }
            if (ReferenceEquals(null, projectReference)) { return false; }
            // This is an ordinal comparison in which null and empty differ. A Name read as null,
            // from an element without a Name child, does not equal an entry whose Name is empty.
            return include == projectReference.include &&
                   name == projectReference.name &&
                   projectGuid == projectReference.projectGuid;
        }

		#endregion

        #region Overrides of Object
        public override bool Equals(object objectInstance)
        {
            return Equals(objectInstance as ProjectReference);
        }

        public override int GetHashCode()
        {
            int hashCode = 0;
            if (!string.IsNullOrEmpty(include)) { hashCode ^= include.GetHashCode(); }
            // XORs the two hashes and skips empty values; when Include and ProjectGuid hold the
            // same text the result is 0.
            if (!string.IsNullOrEmpty(projectGuid)) { hashCode ^= projectGuid.GetHashCode(); }
            return hashCode;
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(name)) { return name; }
            if (!string.IsNullOrEmpty(include)) { return include; }
            return string.Empty;
        }
        #endregion
    }
}
