/*
 * Holds one render extension parameter as a name and value pair, with equality over both fields.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System;

    internal class ExtensionParameter : IEquatable<ExtensionParameter>
    {
        private string name;
        private string value;

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        public ExtensionParameter()
        {
        }

        public ExtensionParameter(ExtensionParameter extensionParameter)
        {
            this.name = extensionParameter.name;
            this.value = extensionParameter.value;
        }

        /// <summary>
        /// Name and Value must both be equal strings; null and "" are different values.
        /// </summary>
        public bool Equals(ExtensionParameter extensionParameter)
        {
            if (object.ReferenceEquals(this, extensionParameter))
                return true;
            if (extensionParameter == null)
                return false;

            return
                (this.name == extensionParameter.name) &&
                (this.value == extensionParameter.value);
        }

        public override bool Equals(object objectInstance)
        {
            return Equals(objectInstance as ExtensionParameter);
        }

        /// <summary>
        /// Hashes only the name. A null or empty name hashes like string.Empty, so the two cases
        /// collide while Equals still tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(this.name))
                return string.Empty.GetHashCode();
            return this.name.GetHashCode();
        }

        public override string ToString()
        {
            return this.name;
        }
    }
}
