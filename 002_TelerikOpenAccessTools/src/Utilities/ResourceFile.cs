/*
 * Rewrites a .resx file so that the types it refers to are resolved against the assemblies it
 * names. The constructor reads the file once through TypeAnalyzer, which only records the assembly
 * names it is asked for, and keeps that list. Save builds a TypeResolver primed with those names
 * and reads the file again through it. It then writes every metadata and resource entry back to
 * the same path.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using System.Resources;
using System.ComponentModel.Design;

namespace Telerik.OpenAccess.Tools.Utilities
{
    internal class ResourceFile
    {
        #region Fields
        private string fileName;
        private AssemblyNames assemblyNames;
        #endregion

        #region Properties
        public string FileName
        {
            get { return fileName; }
        }

        public AssemblyNames AssemblyNames
        {
            get { return assemblyNames; }
        }
        #endregion

        #region Constructor(s)
        public ResourceFile(string fileName)
        {
            this.fileName = fileName;
            TypeAnalyzer typeAnalyzer = new TypeAnalyzer();
            // Read the ResX entries with the analytic type resolver
            using (ResXResourceReader resourceReader = new ResXResourceReader(this.fileName, typeAnalyzer))
            {
                // BasePath makes file references inside the .resx resolve against the file's own
                // folder rather than the working directory.
                resourceReader.BasePath = Path.GetDirectoryName(this.fileName);
                // load the entries to resolve all referenced types
                resourceReader.GetEnumerator();
            }
            // just store all referenced assemblies
            this.assemblyNames = typeAnalyzer.AssemblyNames;
        }
        #endregion

        #region Members
        public void Save()
        {
            TypeResolver typeResolver = new TypeResolver();
            // Priming the resolver with the collected names lets it load those exact names
            // whenever a type's assembly is looked up by simple name.
            foreach (AssemblyName assemblyName in assemblyNames)
            {
                typeResolver.ReferenceAssembly(assemblyName);
            }
            // read the original ResX again
            using (ResXResourceReader resourceReader = new ResXResourceReader(fileName, typeResolver))
            {
                resourceReader.BasePath = Path.GetDirectoryName(fileName);
                // rewrite document with updated type references
                using (ResXResourceWriter resourceWriter = new ResXResourceWriter(fileName))
                {
                    // copy all metadata
                    IDictionaryEnumerator metadataEnumerator = resourceReader.GetMetadataEnumerator();
                    while (metadataEnumerator.MoveNext())
                    {
                        resourceWriter.AddMetadata((string)metadataEnumerator.Key, metadataEnumerator.Value);
                    }
                    // copy all resource entries
                    IDictionaryEnumerator resourceEnumerator = resourceReader.GetEnumerator();
                    while (resourceEnumerator.MoveNext())
                    {
                        resourceWriter.AddResource((string)resourceEnumerator.Key, resourceEnumerator.Value);
                    }
                }
            }
        }
        #endregion
    }
}
