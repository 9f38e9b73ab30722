/*
 * Holds rules that map assemblies of an old product to assemblies of a new one, and answers which
 * new assemblies replace a given old one. Each rule pairs an old list with a new list; the helpers
 * split rules into one-to-one pairs and then regroup them by old assembly. Merge chains further
 * mappings onto this one, ReverseRules swaps the direction, and AddMissingRules adds self-mapping
 * rules for the new product's assemblies, so that ResolveAssembly also covers references already
 * on the new product.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Telerik.OpenAccess.Tools
{
    internal class Mapping
    {
        private MappingRules mappingRules = new MappingRules();

        internal Product OldProduct { get; set; }

        internal Product NewProduct { get; set; }

        internal MappingRules MappingRules
        {
            get
            {
                return mappingRules;
            }
        }
        
        /// <summary>
        /// Expands each rule into the cross product of its lists: {A1, A2} -&gt; {B1, B2} gives
        /// four rules with one old and one new assembly each, the shape that the [0] indexing
        /// elsewhere relies on.
        /// </summary>
        private static MappingRules GetSimpleMappingRules(MappingRules sourceMappingRules)
        {
            MappingRules resultMappingRules = new MappingRules();
            
            foreach(MappingRule mappingRule in sourceMappingRules)
            {
                foreach (AssemblyName oldAssemblyName in mappingRule.OldAssemblies)
                {
                    foreach (AssemblyName newAssemblyName in mappingRule.NewAssemblies)
                    {
                        MappingRule newMappingRule = new MappingRule();
                        newMappingRule.OldAssemblies.Add(oldAssemblyName);
                        newMappingRule.NewAssemblies.Add(newAssemblyName);
                        resultMappingRules.Add(newMappingRule);
                    }
                }
            }
            
            return resultMappingRules;
        }

        /// <summary>
        /// Regroups one-to-one rules by old assembly, so A-&gt;B1 and A-&gt;B2 become A-&gt;{B1,
        /// B2}; the first group whose old list contains the assembly absorbs the rest.
        /// </summary>
        private void OptimizeRules()
        {
            MappingRules resultMappingRules = new MappingRules();
            foreach (MappingRule rule in GetSimpleMappingRules(mappingRules))
            {
                MappingRule resolvedRule = null;
                foreach (MappingRule resultRule in resultMappingRules)
                {
                    if (resultRule.OldAssemblies.Contains(rule.OldAssemblies[0]))
                    {
                        resolvedRule = resultRule;
                        break;
                    }
                }

                if (resolvedRule == null)
                {
                    resolvedRule = new MappingRule();
                    resolvedRule.OldAssemblies.AddRange(rule.OldAssemblies);
                    resolvedRule.NewAssemblies.AddRange(rule.NewAssemblies);
                    resultMappingRules.Add(resolvedRule);
                }
                else
                {
                    resolvedRule.NewAssemblies.AddRange(rule.NewAssemblies);
                }
            }

            mappingRules = resultMappingRules;
        }

        /// <summary>
        /// Applies the mappings in order, each chaining onto the result so far, so mapping A-&gt;B
        /// followed by B-&gt;C ends as A-&gt;C.
        /// </summary>
        internal void Merge(IEnumerable<Mapping> mappingSequence)
        {
            foreach (Mapping mapping in mappingSequence)
            {
                Merge(mapping);
            }
        }

        private void Merge(Mapping mapping)
        {
            MappingRules mergedRules = GetSimpleMappingRules(MappingRules);
            MappingRules mergingRules = GetSimpleMappingRules(mapping.MappingRules);

            MappingRules resultMappingRules = new MappingRules();
            foreach (MappingRule mergedRule in mergedRules)
            {
                Assemblies mergingAssemblies = new Assemblies();
                foreach (MappingRule mergingRule in mergingRules)
                {
                    // Compares simple Names only, so versions are ignored: with this mapping
                    // holding A->B and the other holding B->C1, B->C2 and X->Y, the rule becomes
                    // A->{C1, C2}.
                    if (mergedRule.NewAssemblies[0].Name == mergingRule.OldAssemblies[0].Name)
                    {
                        mergingAssemblies.AddRange(mergingRule.NewAssemblies);
                        resultMappingRules.Add(mergingRule);
                    }
                }

                if (mergingAssemblies.Count > 0)
                {
                    // The intermediate assembly is replaced only when the other mapping continues
                    // it; otherwise A->B stays.
                    mergedRule.NewAssemblies.Remove(mergedRule.NewAssemblies[0]);
                    mergedRule.NewAssemblies.AddRange(mergingAssemblies);
                }
            }

            // Rules of the other mapping that no rule chained into, such as X->Y above, are
            // carried over unchanged.
            foreach (MappingRule mergingRule in mergingRules)
            {
                if (resultMappingRules.IndexOf(mergingRule) < 0)
                {
                    mergedRules.Add(mergingRule);
                }
            }

            mappingRules = mergedRules;
            OptimizeRules();
        }       
        
        internal void ReverseRules()
        {
            foreach (MappingRule currMappingRule in MappingRules)
            {
                // The new list is copied to an array before it is cleared, because the old list is
                // written into it next.
                AssemblyName[] newAssemblyNames = currMappingRule.NewAssemblies.ToArray();
                currMappingRule.NewAssemblies.Clear();
                currMappingRule.NewAssemblies.AddRange(currMappingRule.OldAssemblies);
                currMappingRule.OldAssemblies.Clear();
                currMappingRule.OldAssemblies.AddRange(newAssemblyNames);
            }

            OptimizeRules();            
        }

        internal void AddMissingRules()
        {
            // Merging an identity mapping over the new product's assemblies sets every rule target
            // that shares a Name with one of them to that exact assembly name.
            Mapping mergedMapping = new Mapping();

            foreach (AssemblyName assemblyName in NewProduct.Assemblies)
            {
                MappingRule mappingRule = new MappingRule();
                mappingRule.OldAssemblies.Add(assemblyName);
                mappingRule.NewAssemblies.Add(assemblyName);
                mergedMapping.MappingRules.Add(mappingRule);
            }

            Merge(mergedMapping);
                        
            MappingRules newMappingRules = new MappingRules();
            // Then any new-product assembly that no rule lists on its old side gets a rule mapping
            // it to itself.
            foreach (AssemblyName newAssemblyName in NewProduct.Assemblies)
            {
                bool isMissing = true;
                foreach (MappingRule mappingRule in MappingRules)
                {
                    if (mappingRule.OldAssemblies.Contains(newAssemblyName))
                    {
                        isMissing = false;
                        break;
                    }
                }

                if (isMissing)
                {
                    MappingRule newMappingRule = new MappingRule();
                    newMappingRule.OldAssemblies.Add(newAssemblyName);
                    newMappingRule.NewAssemblies.Add(newAssemblyName);
                    newMappingRules.Add(newMappingRule);
                }
            }

            MappingRules.AddRange(newMappingRules);
        }

        public Assemblies ResolveAssembly(AssemblyName srcAssemblyName)
        {
            foreach (MappingRule mappingRule in mappingRules)
            {
                if (mappingRule.OldAssemblies.Contains(srcAssemblyName))
                {
                    // Returns the first matching rule's own list rather than a copy, so a caller
                    // that changes it changes the rule; null means no rule covers the assembly.
                    return mappingRule.NewAssemblies;
                }
            }

            return null;
        }
    }
}
