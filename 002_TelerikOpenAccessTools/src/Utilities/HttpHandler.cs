/*
 * Holds one handler entry: the element name as Action, plus the name, type, path, verb and
 * validate attributes. ConfigFile uses it for both the system.web and the system.webServer handler
 * blocks, and matches elements through its value equality.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System;

    internal class HttpHandler : IEquatable<HttpHandler>
    {
        private string action;
        private string name;
        private string type;
        private string path;
        private string verb;
        private string validate;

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

        public string Path
        {
            get
            {
                return this.path;
            }
            set
            {
                this.path = value;
            }
        }

        public string Verb
        {
            get
            {
                return this.verb;
            }
            set
            {
                this.verb = value;
            }
        }

        public string Validate
        {
            get
            {
                return this.validate;
            }
            set
            {
                this.validate = value;
            }
        }

        public HttpHandler()
        {
        }

        public HttpHandler(HttpHandler httpHandler)
        {
            this.action = httpHandler.action;
            this.name = httpHandler.name;
            this.type = httpHandler.type;
            this.path = httpHandler.path;
            this.verb = httpHandler.verb;
            this.validate = httpHandler.validate;
        }

        /// <summary>
        /// All six fields must be equal strings, with null and "" treated as different. Any edited
        /// field makes the saved element unmatched, so it is deleted and the edited entry is
        /// appended as a new element.
        /// </summary>
        public bool Equals(HttpHandler httpHandler)
        {
            if (object.ReferenceEquals(this, httpHandler))
                return true;
            if (httpHandler == null)
                return false;

            return
                (this.name == httpHandler.name) &&
                (this.type == httpHandler.type) &&
                (this.path == httpHandler.path) &&
                (this.verb == httpHandler.verb) &&
                (this.action == httpHandler.action) &&
                (this.validate == httpHandler.validate);
        }

        public override bool Equals(object objectInstance)
        {
            return Equals(objectInstance as HttpHandler);
        }

        /// <summary>
        /// XORs the hashes of the non-empty action, name and type, a subset of the Equals fields.
        /// Equal handlers therefore always share a hash. Handlers differing only in path, verb or
        /// validate also collide but stay unequal.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (!string.IsNullOrEmpty(this.action))
                hashCode ^= this.action.GetHashCode();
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
