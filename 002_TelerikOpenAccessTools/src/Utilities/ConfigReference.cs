/*
 * Holds one assembly entry from the compilation assemblies block: the element name as Action and
 * the assembly attribute. Value equality lets ConfigFile match entries against elements when
 * saving.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System;

    internal class ConfigReference : IEquatable<ConfigReference>
    {
        private string action;
        private string assembly;

        public string Action
        {
            get
            {
                return this.action;
            }
            set
            {
                this.action = value;
            }
        }

        public string Assembly
        {
            get
            {
                return this.assembly;
            }
            set
            {
                this.assembly = value;
            }
        }

        public ConfigReference()
        {
        }

        public ConfigReference(ConfigReference configReference)
        {
            this.action = configReference.action;
            this.assembly = configReference.assembly;
        }

        /// <summary>
        /// Two entries are equal when Action and Assembly are equal strings. Null and "" count as
        /// different values.
        /// </summary>
        public bool Equals(ConfigReference configReference)
        {
            if (object.ReferenceEquals(this, configReference))
                return true;
            if (configReference == null)
                return false;

            return
                (this.action == configReference.action) &&
                (this.assembly == configReference.assembly);
        }

        public override bool Equals(object objectInstance)
        {
            return Equals(objectInstance as ConfigReference);
        }

        /// <summary>
        /// XORs the hashes of the non-empty fields. Equal entries always hash alike, because Equals
        /// compares these same two fields.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (!string.IsNullOrEmpty(this.action))
                hashCode ^= this.action.GetHashCode();
            if (!string.IsNullOrEmpty(this.assembly))
                hashCode ^= this.assembly.GetHashCode();
            return hashCode;
        }

        public override string ToString()
        {
            return this.assembly;
        }
    }
}
