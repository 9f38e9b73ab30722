/*
 * Resolves types and assemblies for ResXResourceReader from a list of referenced assembly names,
 * caching each assembly that loads. A requested assembly is replaced by a referenced one with the
 * same simple name. A type name is searched for first in its own named assembly, then in each
 * referenced assembly, and last through Type.GetType.
 */
using System;
using System.Reflection;
using System.ComponentModel.Design;

namespace Telerik.OpenAccess.Tools.Utilities
{
    /// <summary>
    /// Custom type resolver based on a specified list of assemblies
    /// </summary>
    internal class TypeResolver : ITypeResolutionService
    {
        #region Fields
        private AssemblyNames assemblyNames;
        private AssemblyCache assemblyCache;
        
        #endregion

        #region Properties
        public AssemblyNames AssemblyNames
        {
            get { return assemblyNames; }
        }
        #endregion

        #region Constructor(s)
        public TypeResolver()
        {
            assemblyNames = new AssemblyNames();
            assemblyCache = new AssemblyCache();
        }
        #endregion

        #region ITypeResolutionService Members
        public Assembly GetAssembly(AssemblyName assemblyName)
        {
            return GetAssembly(assemblyName, true);
        }

        public Assembly GetAssembly(AssemblyName assemblyName, bool throwOnError)
        {
            // Only successful loads are cached, so an assembly that failed to load is tried again
            // on every request.
            if (assemblyCache.Contains(assemblyName)) { return assemblyCache[assemblyName]; }
            try
            {
                Assembly assembly = LoadAssembly(assemblyName);
                assemblyCache[assemblyName] = assembly;
                return assembly;
            }
            catch (Exception)
            {
                // The bare throw keeps the original stack trace; with throwOnError false, the
                // failure is reported as null instead.
                if (throwOnError) { throw; }
                return null;
            }
        }

        private Assembly LoadAssembly(AssemblyName assemblyName)
        {
            foreach (AssemblyName name in assemblyNames)
            {
                // The simple name alone decides the match, compared ordinally and
                // case-sensitively, and the referenced name is loaded in place of the requested
                // one. A request for WidgetLib at any version therefore loads the referenced
                // WidgetLib name with the version that name carries.
                if (name.Name == assemblyName.Name) { return Assembly.Load(name); }
            }
            return Assembly.Load(assemblyName);
        }

        public Type GetType(string typeName)
        {
            return GetType(typeName, true);
        }

        public Type GetType(string typeName, bool throwOnError)
        {
            return GetType(typeName, throwOnError, false);
        }

        public Type GetType(string typeName, bool throwOnError, bool ignoreCase)
        {
            int namePairIndex = typeName.IndexOf(',');
            if (namePairIndex > 0)
            {
                string assemblyName = typeName.Substring(namePairIndex + 1);
                AssemblyName match = new AssemblyName(assemblyName);
                Assembly assembly = GetAssembly(match, false);
                // Cuts off the assembly part, so "Ns.Widget, WidgetLib" becomes "Ns.Widget" for
                // the searches below.
                typeName = typeName.Remove(namePairIndex);
                if (assembly != null)
                {
                    Type innerType = assembly.GetType(typeName, false, ignoreCase);
                    if (innerType != null) { return innerType; }
                }
            }
            // Reached when the name has no assembly part, its assembly failed to load, or the type
            // was not found there; the referenced assemblies are tried in list order.
            foreach (AssemblyName name in assemblyNames)
            {
                Assembly assembly = GetAssembly(name, false);
                if (assembly != null)
                {
                    Type outerType = assembly.GetType(typeName, false, ignoreCase);
                    if (outerType != null) { return outerType; }
                }
            }
            // The name passed here no longer has an assembly part, so Type.GetType searches only
            // the calling assembly and the core library. It throws only when throwOnError is true.
            return System.Type.GetType(typeName, throwOnError, ignoreCase);
        }

        public void ReferenceAssembly(AssemblyName assemblyName)
        {
            if (!assemblyNames.Contains(assemblyName)) { assemblyNames.Add(assemblyName); }
        }

        public string GetPathOfAssembly(AssemblyName assemblyName)
        {
            return assemblyName.CodeBase;
        }
        #endregion
    }
}
