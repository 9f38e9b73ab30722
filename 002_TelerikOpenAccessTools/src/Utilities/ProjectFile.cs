/*
 * Loads an XML project file and mirrors three parts of it in memory: assembly Reference items,
 * ProjectReference items and top-level Import elements. The constructor parses the file once and
 * fills the three lists; callers then edit the lists and call one of the Save methods. Each Save
 * method reloads the file from disk, syncs only its own part through SaveDocument, and writes the
 * file back. As a result, unsaved edits to the other lists are not written, and changes made to
 * other parts of the file since loading are kept. Syncing keeps every element whose values equal
 * an entry still in the list, and appends elements only for the entries left over.
 */
using System;
using System.Xml;

namespace Telerik.OpenAccess.Tools.Utilities
{
    internal class ProjectFile
    {
        #region Fields
        /// <summary>
        /// The path used to load the file and, on every save, to reload and overwrite it.
        /// </summary>
        private string fileName;
        private AssemblyReferences assemblyReferences;
        private ProjectReferences projectReferences;
        private ImportDirectives importDirectives;
        #endregion

        #region Properties
        public string FileName
        {
            get { return fileName; }
        }

        public AssemblyReferences AssemblyReferences
        {
            get { return assemblyReferences; }
        }

        public ProjectReferences ProjectReferences
        {
            get { return projectReferences; }
        }

        public ImportDirectives ImportDirectives
        {
            get { return importDirectives; }
        }
        #endregion

        #region Constructor(s)
        /// <summary>
        /// The file must exist and be well-formed XML, or Load throws. The lists are filled in the
        /// order assembly references, imports, project references, each in document order.
        /// </summary>
        public ProjectFile(string fileName)
        {
            this.fileName = fileName;
            XmlDocument document = new XmlDocument();
            document.Load(this.fileName);
            XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
            // XPath 1.0 does not apply a default namespace to unprefixed names, so the prefix prj
            // is bound to the root's namespace and every query below uses it.
            if (document.DocumentElement != null) { manager.AddNamespace("prj", document.DocumentElement.NamespaceURI); }
            assemblyReferences = new AssemblyReferences();
            ReadAssemblyReferences(document, manager);
            importDirectives = new ImportDirectives();
            ReadImportDirectives(document, manager);
            projectReferences = new ProjectReferences();
            ReadProjectReferences(document, manager);
        }
        #endregion

        #region Member(s)
        public void SaveAssemblyReferences()
        {
            SaveDocument(delegate(XmlDocument document, XmlNamespaceManager manager) { WriteAssemblyReferences(document, manager); });
        }

        public void SaveProjectReferences()
        {
            SaveDocument(delegate(XmlDocument document, XmlNamespaceManager manager) { WriteProjectReferences(document, manager); });
        }

        public void SaveImportDirectives()
        {
            SaveDocument(delegate(XmlDocument document, XmlNamespaceManager manager) { WriteImportDirectives(document, manager); });
        }

        /// <summary>
        /// PreserveWhitespace is left false, so insignificant whitespace is dropped on load and the
        /// saved layout comes from XmlDocument's own formatting. The file is saved even when the
        /// section writer changed nothing.
        /// </summary>
        public void SaveDocument(Func<XmlDocument, XmlNamespaceManager> action)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
            // Same prefix binding as in the constructor; the section writers depend on prj
            // resolving to the root's namespace.
            if (document.DocumentElement != null) { manager.AddNamespace("prj", document.DocumentElement.NamespaceURI); }
            action(document, manager);
            document.Save(fileName);
        }

        private void ReadAssemblyReferences(XmlDocument document, XmlNamespaceManager manager)
        {
            // Only Reference elements in ItemGroups that are direct children of the root Project
            // element are read; Reference items nested deeper are ignored.
            XmlNodeList referenceNodes = document.SelectNodes("prj:Project/prj:ItemGroup/prj:Reference", manager);
            if (referenceNodes != null)
            {
                AssemblyReference assemblyReference;
                foreach (XmlElement referenceElement in referenceNodes)
                {
                    assemblyReference = new AssemblyReference();
                    // GetAttribute returns the empty string for a missing attribute, so these
                    // three values are never null, while the child-element values below stay null
                    // when the element is absent. WriteAssemblyReferences builds its probe the
                    // same way so that Equals can match.
                    assemblyReference.Include = referenceElement.GetAttribute("Include");
                    assemblyReference.Exclude = referenceElement.GetAttribute("Exclude");
                    assemblyReference.Condition = referenceElement.GetAttribute("Condition");
                    XmlNode nameNode = referenceElement.SelectSingleNode("prj:Name", manager);
                    if (nameNode != null) { assemblyReference.Name = nameNode.InnerText; }
                    XmlNode aliasesNode = referenceElement.SelectSingleNode("prj:Aliases", manager);
                    if (aliasesNode != null) { assemblyReference.Aliases = aliasesNode.InnerText; }
                    XmlNode privateNode = referenceElement.SelectSingleNode("prj:Private", manager);
                    // The Private child element is stored as CopyLocal and is written back under
                    // the name Private.
                    if (privateNode != null) { assemblyReference.CopyLocal = privateNode.InnerText; }
                    XmlNode hintPathNode = referenceElement.SelectSingleNode("prj:HintPath", manager);
                    if (hintPathNode != null) { assemblyReference.HintPath = hintPathNode.InnerText; }
                    XmlNode specificVersionNode = referenceElement.SelectSingleNode("prj:SpecificVersion", manager);
                    if (specificVersionNode != null) { assemblyReference.SpecificVersion = specificVersionNode.InnerText; }
                    assemblyReferences.Add(assemblyReference);
                }
            }
        }

        private void ReadImportDirectives(XmlDocument document, XmlNamespaceManager manager)
        {
            // Only Import elements directly under the root are read; imports inside other elements
            // are not.
            XmlNodeList importNodes = document.SelectNodes("prj:Project/prj:Import", manager);
            if (importNodes != null)
            {
                ImportDirective importDirective;
                foreach (XmlElement importElement in importNodes)
                {
                    importDirective = new ImportDirective();
                    importDirective.Condition = importElement.GetAttribute("Condition");
                    importDirective.Project = importElement.GetAttribute("Project");
                    importDirectives.Add(importDirective);
                }
            }
        }

        private void ReadProjectReferences(XmlDocument document, XmlNamespaceManager manager)
        {
            // Same direct-child rule as for assembly references: a ProjectReference counts only
            // inside an ItemGroup directly under the root.
            XmlNodeList referenceNodes = document.SelectNodes("prj:Project/prj:ItemGroup/prj:ProjectReference", manager);
            if (referenceNodes != null)
            {
                ProjectReference projectReference;
                foreach (XmlElement projectReferenceElement in referenceNodes)
                {
                    projectReference = new ProjectReference();
                    projectReference.Include = projectReferenceElement.GetAttribute("Include");
                    XmlNode nameNode = projectReferenceElement.SelectSingleNode("prj:Name", manager);
                    if (nameNode != null) { projectReference.Name = nameNode.InnerText; }
                    XmlNode projectNode = projectReferenceElement.SelectSingleNode("prj:Project", manager);
                    // The text of the Project child element is stored as ProjectGuid and is
                    // written back as a Project element.
                    if (projectNode != null) { projectReference.ProjectGuid = projectNode.InnerText; }
                    this.ProjectReferences.Add(projectReference);
                }
            }
        }

        /// <summary>
        /// Syncs the References of every ItemGroup, as read, with the in-memory list. Any file
        /// element that has no match is removed, and any list entry that has no element is
        /// appended to the first ItemGroup that holds a Reference, or to a new ItemGroup when
        /// there is none.
        /// </summary>
        private void WriteAssemblyReferences(XmlDocument document, XmlNamespaceManager manager)
        {
            // Picks the first ItemGroup, in document order, that already holds a Reference; new
            // elements go there so they sit beside existing ones.
            XmlNode assemblyReferencesNode = document.SelectSingleNode("prj:Project/prj:ItemGroup[prj:Reference]", manager);
            // With no Reference in the file and an empty list there is nothing to sync, so no
            // empty ItemGroup is created.
            if (assemblyReferencesNode == null && this.AssemblyReferences.Count > 0)
            {
                // The new ItemGroup takes the root's namespace and is appended after every other
                // child of the root, including any Import elements.
                assemblyReferencesNode = document.DocumentElement.AppendChild(document.CreateElement("ItemGroup", document.DocumentElement.NamespaceURI));
            }
            if (assemblyReferencesNode != null)
            {
                // A working copy whose entries are consumed as file elements match them; the
                // in-memory list itself is not changed.
                AssemblyReferences writtenReferences = new AssemblyReferences(this.AssemblyReferences);
                // Every Reference in any direct ItemGroup is checked, not only those in the
                // ItemGroup chosen above.
                XmlNodeList referenceNodes = document.SelectNodes("prj:Project/prj:ItemGroup/prj:Reference", manager);
                if (referenceNodes != null)
                {
                    AssemblyReference reference;
                    foreach (XmlElement referenceElement in referenceNodes)
                    {
                        // The probe is filled as on read, since Remove relies on the full
                        // IEquatable match; an unchanged reference keeps its element.
                        reference = new AssemblyReference();
                        reference.Include = referenceElement.GetAttribute("Include");
                        reference.Exclude = referenceElement.GetAttribute("Exclude");
                        reference.Condition = referenceElement.GetAttribute("Condition");
                        reference.Name = ChildText(referenceElement, "prj:Name", manager);
                        reference.Aliases = ChildText(referenceElement, "prj:Aliases", manager);
                        reference.CopyLocal = ChildText(referenceElement, "prj:Private", manager);
                        reference.HintPath = ChildText(referenceElement, "prj:HintPath", manager);
                        reference.SpecificVersion = ChildText(referenceElement, "prj:SpecificVersion", manager);
                        // List.Remove drops the first equal entry, so each list entry keeps at
                        // most one element. Example: with list {A, B} and file {A, A, C}, the
                        // first A is kept, the second A and C are removed, and B is appended. An
                        // ItemGroup emptied this way stays in the file.
                        if (!writtenReferences.Remove(reference)) { referenceElement.ParentNode.RemoveChild(referenceElement); }
                    }
                }
                string currentNamespace;
                XmlElement referenceElem;
                foreach (AssemblyReference assemblyReference in writtenReferences)
                {
                    // New elements use the target ItemGroup's namespace, which keeps an empty
                    // xmlns attribute off them when the document is saved.
                    currentNamespace = assemblyReferencesNode.NamespaceURI;
                    referenceElem = document.CreateElement("Reference", currentNamespace);
                    // Null and empty values are both left out. When the file is read back, an
                    // omitted attribute becomes the empty string and an omitted child element
                    // becomes null. Child elements are always written in the order Name, Aliases,
                    // Private, HintPath, SpecificVersion.
                    if (!string.IsNullOrEmpty(assemblyReference.Include)) { referenceElem.SetAttribute("Include", assemblyReference.Include); }
                    if (!string.IsNullOrEmpty(assemblyReference.Exclude)) { referenceElem.SetAttribute("Exclude", assemblyReference.Exclude); }
                    if (!string.IsNullOrEmpty(assemblyReference.Condition)) { referenceElem.SetAttribute("Condition", assemblyReference.Condition); }
                    if (!string.IsNullOrEmpty(assemblyReference.Name))
                    {
                        XmlElement nameElement = document.CreateElement("Name", currentNamespace);
                        nameElement.InnerText = assemblyReference.Name;
                        referenceElem.AppendChild(nameElement);
                    }
                    if (!string.IsNullOrEmpty(assemblyReference.Aliases))
                    {
                        XmlElement aliasesElement = document.CreateElement("Aliases", currentNamespace);
                        aliasesElement.InnerText = assemblyReference.Aliases;
                        referenceElem.AppendChild(aliasesElement);
                    }
                    if (!string.IsNullOrEmpty(assemblyReference.CopyLocal))
                    {
                        XmlElement privateElement = document.CreateElement("Private", currentNamespace);
                        privateElement.InnerText = assemblyReference.CopyLocal;
                        referenceElem.AppendChild(privateElement);
                    }
                    if (!string.IsNullOrEmpty(assemblyReference.HintPath))
                    {
                        XmlElement hintPathElement = document.CreateElement("HintPath", currentNamespace);
                        hintPathElement.InnerText = assemblyReference.HintPath;
                        referenceElem.AppendChild(hintPathElement);
                    }
                    if (!string.IsNullOrEmpty(assemblyReference.SpecificVersion))
                    {
                        XmlElement specificVersionElement = document.CreateElement("SpecificVersion", currentNamespace);
                        specificVersionElement.InnerText = assemblyReference.SpecificVersion;
                        referenceElem.AppendChild(specificVersionElement);
                    }
                    assemblyReferencesNode.AppendChild(referenceElem);
                }
            }
        }

        /// <summary>
        /// Same sync as for assembly references, for the ProjectReferences; new ones go to the
        /// first ItemGroup that holds a ProjectReference, or to a new ItemGroup.
        /// </summary>
        private void WriteProjectReferences(XmlDocument document, XmlNamespaceManager manager)
        {
            // Picks the first ItemGroup holding a ProjectReference, which may differ from the one
            // used for assembly references.
            XmlNode projectReferencesNode = document.SelectSingleNode("prj:Project/prj:ItemGroup[prj:ProjectReference]", manager);
            if (projectReferencesNode == null && this.ProjectReferences.Count > 0)
            {
                // Created only when the file has no ProjectReference and the list is not empty. It
                // takes the root's namespace and goes at the end of the root.
                projectReferencesNode = document.DocumentElement.AppendChild(document.CreateElement("ItemGroup", document.DocumentElement.NamespaceURI));
            }
            if (projectReferencesNode != null)
            {
                ProjectReferences writtenReferences = new ProjectReferences(this.ProjectReferences);
                XmlNodeList referenceNodes = document.SelectNodes("prj:Project/prj:ItemGroup/prj:ProjectReference", manager);
                if (referenceNodes != null)
                {
                    ProjectReference reference;
                    foreach (XmlElement referenceElement in referenceNodes)
                    {
                        // Filled as on read, so an unchanged entry keeps its element.
                        reference = new ProjectReference();
                        reference.Include = referenceElement.GetAttribute("Include");
                        reference.Name = ChildText(referenceElement, "prj:Name", manager);
                        reference.ProjectGuid = ChildText(referenceElement, "prj:Project", manager);
                        // Same one-for-one matching as for Reference elements, using
                        // ProjectReference equality over Include, Name and ProjectGuid.
                        if (!writtenReferences.Remove(reference)) { referenceElement.ParentNode.RemoveChild(referenceElement); }
                    }
                }
                string currentNamespace;
                XmlElement referenceElem;
                foreach (ProjectReference projectReference in writtenReferences)
                {
                    // New elements take the target ItemGroup's namespace, and an empty Name or
                    // ProjectGuid produces no child element.
                    currentNamespace = projectReferencesNode.NamespaceURI;
                    referenceElem = document.CreateElement("ProjectReference", currentNamespace);
                    if (!string.IsNullOrEmpty(projectReference.Include)) { referenceElem.SetAttribute("Include", projectReference.Include); }
                    if (!string.IsNullOrEmpty(projectReference.Name))
                    {
                        XmlElement nameElement = document.CreateElement("Name", currentNamespace);
                        nameElement.InnerText = projectReference.Name;
                        referenceElem.AppendChild(nameElement);
                    }
                    if (!string.IsNullOrEmpty(projectReference.ProjectGuid))
                    {
                        XmlElement projectElement = document.CreateElement("Project", currentNamespace);
                        projectElement.InnerText = projectReference.ProjectGuid;
                        referenceElem.AppendChild(projectElement);
                    }
                    projectReferencesNode.AppendChild(referenceElem);
                }
            }
        }

        private void WriteImportDirectives(XmlDocument document, XmlNamespaceManager manager)
        {
            // Imports are synced only among direct children of the root, and new ones are appended
            // at the end of the root, after any ItemGroup.
            XmlNode projectNode = document.SelectSingleNode("prj:Project", manager);
            if (projectNode != null)
            {
                // A working copy built from the imports list; matching consumes entries from it,
                // so ImportDirective equality decides which elements survive.
                ImportDirectives writtenDirectives = new ImportDirectives(this.importDirectives);
                XmlNodeList importNodes = projectNode.SelectNodes("prj:Import", manager);
                if (importNodes != null)
                {
                    ImportDirective directive;
                    foreach (XmlElement importElement in importNodes)
                    {
                        directive = new ImportDirective();
                        directive.Condition = importElement.GetAttribute("Condition");
                        directive.Project = importElement.GetAttribute("Project");
                        // Unmatched Import elements are removed from the root. The probe holds
                        // empty strings, not nulls, for missing attributes, because that is what
                        // GetAttribute returns.
                        if (!writtenDirectives.Remove(directive)) { projectNode.RemoveChild(importElement); }
                    }
                }
                string currentNamespace;
                XmlElement importElem;
                foreach (ImportDirective importDirective in writtenDirectives)
                {
                    // Import elements take the root's namespace, and an attribute is written only
                    // when its value is not empty.
                    currentNamespace = projectNode.NamespaceURI;
                    importElem = document.CreateElement("Import", currentNamespace);
                    if (!string.IsNullOrEmpty(importDirective.Condition)) { importElem.SetAttribute("Condition", importDirective.Condition); }
                    if (!string.IsNullOrEmpty(importDirective.Project)) { importElem.SetAttribute("Project", importDirective.Project); }
                    projectNode.AppendChild(importElem);
                }
            }
        }

        /// <summary>
        /// The text of the child element, or null when there is none, as the Read methods leave it.
        /// </summary>
        private static string ChildText(XmlElement element, string xpath, XmlNamespaceManager manager)
        {
            XmlNode node = element.SelectSingleNode(xpath, manager);
            return node != null ? node.InnerText : null;
        }

        // Action<T1, T2> shortcut
        public delegate void Func<T1, T2>(T1 arg1, T2 arg2);
        #endregion
    }
}
