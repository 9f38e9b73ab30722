/*
 * Holds one import entry as a condition and project pair, with equality over both fields and a
 * ToString that renders it as an Import element.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System;
    using System.Text;

    internal class ImportDirective : IEquatable<ImportDirective>
    {
        private string condition;
        private string project;

        public string Condition
        {
            get
            {
                return this.condition;
            }
            set
            {
                this.condition = value;
            }
        }

        public string Project
        {
            get
            {
                return this.project;
            }
            set
            {
                this.project = value;
            }
        }

        public ImportDirective()
        {
        }

        public ImportDirective(ImportDirective importDirective)
        {
            this.condition = importDirective.condition;
            this.project = importDirective.project;
        }

        /// <summary>
        /// Condition and Project must both be equal strings; null and "" are different values.
        /// </summary>
        public bool Equals(ImportDirective importDirective)
        {
            if (object.ReferenceEquals(this, importDirective))
                return true;
            if (importDirective == null)
                return false;

            return
                (this.condition == importDirective.condition) &&
                (this.project == importDirective.project);
        }

        public override bool Equals(object objectInstance)
        {
            return Equals(objectInstance as ImportDirective);
        }

        /// <summary>
        /// XORs the hashes of the non-empty fields, which are the same two that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (!string.IsNullOrEmpty(this.condition))
                hashCode ^= this.condition.GetHashCode();
            if (!string.IsNullOrEmpty(this.project))
                hashCode ^= this.project.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Writes only non-empty fields as attributes. For example, an empty condition with project
        /// "a.targets" gives &lt;Import Project="a.targets" /&gt;, and two empty fields give
        /// &lt;Import /&gt;.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<Import ");
            if (!string.IsNullOrEmpty(this.condition))
                sb.AppendFormat("Condition=\"{0}\" ", this.condition);
            if (!string.IsNullOrEmpty(this.project))
                sb.AppendFormat("Project=\"{0}\" ", this.project);
            sb.Append("/>");
            return sb.ToString();
        }
    }
}
