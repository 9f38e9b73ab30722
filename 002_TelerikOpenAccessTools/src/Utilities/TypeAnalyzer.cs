/*
 * Acts as the type resolution service while a .resx file is read, turning every assembly or type
 * lookup into a recorded assembly name instead of a real load. Every request gets back the
 * assembly holding System.String, or System.String itself, whatever was asked for. The gathered
 * names are read back from AssemblyNames.
 */
using System;
using System.Reflection;
using System.ComponentModel.Design;

namespace Telerik.OpenAccess.Tools.Utilities
{
    /// <summary>
    /// Custom type resolver that collects the available assemblies by name
    /// </summary>
    internal class TypeAnalyzer : ITypeResolutionService
    {
        #region Fields
        private AssemblyNames assemblyNames;
        #endregion

        #region Properties
        public AssemblyNames AssemblyNames
        {
            get { return assemblyNames; }
        }
        #endregion

        #region Constructor(s)
        public TypeAnalyzer()
        {
            assemblyNames = new AssemblyNames();
        }
        #endregion

        #region ITypeResolutionService Members
        public Assembly GetAssembly(AssemblyName assemblyName)
        {
            return GetAssembly(assemblyName, true);
        }

        public Assembly GetAssembly(AssemblyName assemblyName, bool throwOnError)
        {
            if (!assemblyNames.Contains(assemblyName)) { assemblyNames.Add(assemblyName); }
            return typeof(string).Assembly;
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
            // Only the text after the first comma is taken as the assembly name. In "Ns.Widget,
            // WidgetLib" the comma is at index 9, so " WidgetLib" is recorded. A name without a
            // comma, or one that starts with a comma, records nothing.
            int namePairIndex = typeName.IndexOf(',');
            if (namePairIndex > 0)
            {
                string assemblyName = typeName.Substring(namePairIndex + 1);
                AssemblyName match = new AssemblyName(assemblyName);
                if (!assemblyNames.Contains(match)) { assemblyNames.Add(match); }
            }
            return typeof(string);
        }

        public void ReferenceAssembly(AssemblyName assemblyName)
        {
            if (!assemblyNames.Contains(assemblyName)) { assemblyNames.Add(assemblyName); }
        }

        public string GetPathOfAssembly(AssemblyName assemblyName)
        {
            // No lookup is done; the result is whatever CodeBase the given name already carries.
            return assemblyName.CodeBase;
        }
        #endregion
    }
}
