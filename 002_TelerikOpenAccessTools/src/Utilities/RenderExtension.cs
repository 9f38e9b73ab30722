/*
 * Describes one render extension by name, type, description and visibility, together with its own
 * list of parameters. Equality and hashing rest on Name and Type only. Two extensions that differ
 * in description, visibility or parameters therefore still count as equal. The copy constructor
 * builds a new parameter list from the source's, so a copy and its source never share one list
 * object.
 */
using System;

namespace Telerik.OpenAccess.Tools.Utilities
{
    internal class RenderExtension : IEquatable<RenderExtension>
    {
        #region Fields
        private string name, type, description, visible;
        private ExtensionParameters extensionParameters;
        #endregion

        #region Properties
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public ExtensionParameters ExtensionParameters
        {
            get { return extensionParameters; }
        }
        #endregion

        #region Constructor(s)
        public RenderExtension()
        {
            // The parameterless constructor also creates the parameter list, so
            // ExtensionParameters, which has no setter, is never null.
            extensionParameters = new ExtensionParameters();
        }

        public RenderExtension(RenderExtension renderExtension)
        {
            name = renderExtension.name;
            type = renderExtension.type;
            description = renderExtension.description;
            visible = renderExtension.visible;
            extensionParameters = new ExtensionParameters(renderExtension.ExtensionParameters);
        }
        #endregion

        #region IEquatable<RenderExtension> Members
        public bool Equals(RenderExtension renderExtension)
        {
            if (ReferenceEquals(this, renderExtension)) { return true; }
            if (ReferenceEquals(null, renderExtension)) { return false; }
            // An ordinal comparison in which a null Name or Type does not equal an empty one.
            return name == renderExtension.name && type == renderExtension.type;
        }
        #endregion

        #region Overrides of Object
        public override bool Equals(object objectInstance)
        {
            return Equals(objectInstance as RenderExtension);
        }

        public override int GetHashCode()
        {
            int hashCode = 0;
            // XORs the Name and Type hashes and skips empty values; an extension with neither
            // value hashes to 0.
            if (!string.IsNullOrEmpty(name)) { hashCode ^= name.GetHashCode(); }
            if (!string.IsNullOrEmpty(type)) { hashCode ^= type.GetHashCode(); }
            return hashCode;
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(name)) { return name; }
            if (!string.IsNullOrEmpty(type)) { return type; }
            return string.Empty;
        }
        #endregion
    }
}
