/*
 * Holds one section declaration with its name, type, allowLocation and allowDefinition attributes.
 * Value equality over all four lets ConfigFile keep unchanged section elements when it saves.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System;

    internal class ConfigSection : IEquatable<ConfigSection>
    {
        private string name;
        private string type;
        private string allowLocation;
        private string allowDefinition;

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

        public string Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        public string AllowLocation
        {
            get
            {
                return this.allowLocation;
            }
            set
            {
                this.allowLocation = value;
            }
        }

        public string AllowDefinition
        {
            get
            {
                return this.allowDefinition;
            }
            set
            {
                this.allowDefinition = value;
            }
        }

        public ConfigSection()
        {
        }

        /// <summary>
        /// Copies all four fields, so the clone equals the source.
        /// </summary>
        public ConfigSection(ConfigSection configSection)
        {
            this.type = configSection.type;
            this.name = configSection.name;
            this.allowLocation = configSection.allowLocation;
            this.allowDefinition = configSection.allowDefinition;
        }

        /// <summary>
        /// All four fields must match exactly, with null and "" treated as different. Changing
        /// AllowLocation alone therefore makes ConfigFile replace the element.
        /// </summary>
        public bool Equals(ConfigSection configSection)
        {
            if (object.ReferenceEquals(this, configSection))
                return true;
            if (configSection == null)
                return false;

            return
                (this.name == configSection.name) &&
                (this.type == configSection.type) &&
                (this.allowLocation == configSection.allowLocation) &&
                (this.allowDefinition == configSection.allowDefinition);
        }

        public override bool Equals(object objectInstance)
        {
            return Equals(objectInstance as ConfigSection);
        }

        /// <summary>
        /// Hashes only name and type, a subset of the fields Equals compares. Entries that differ
        /// only in the allow fields share a hash but remain unequal.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (!string.IsNullOrEmpty(this.name))
                hashCode ^= this.name.GetHashCode();
            if (!string.IsNullOrEmpty(this.type))
                hashCode ^= this.type.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Prefers the name, falls back to the type, and returns "" when both are empty.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.name))
                return this.name;
            if (!string.IsNullOrEmpty(this.type))
                return this.type;
            return string.Empty;
        }
    }
}
