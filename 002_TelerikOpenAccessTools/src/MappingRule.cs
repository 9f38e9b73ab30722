/*
 * Defines one mapping rule, a list of old assemblies and the list of new assemblies that replace
 * them, plus a plain list type for rules.
 */
using System.Collections.Generic;

namespace Telerik.OpenAccess.Tools
{
    internal class MappingRule
    {
        private Assemblies oldAssemblies = new Assemblies();
        private Assemblies newAssemblies = new Assemblies();

        internal Assemblies OldAssemblies
        {
            get
            {
                return oldAssemblies;
            }
        }

        internal Assemblies NewAssemblies
        {
            get
            {
                return newAssemblies;
            }
        }        

        internal MappingRule() 
        { 
        }

        /// <summary>
        /// Copies the list contents into this rule's own lists; the AssemblyName objects themselves
        /// are shared with the source rule.
        /// </summary>
        internal MappingRule(MappingRule rule)
        {
            oldAssemblies.AddRange(rule.oldAssemblies);
            newAssemblies.AddRange(rule.newAssemblies);
        }
                
        public override string ToString()
        {
            return oldAssemblies + " ---> " + newAssemblies;
        }
    }

    internal class MappingRules : List<MappingRule>
    { }    
}
