/*
 * Implements IProject from files on disk, with no IDE behind it. The constructor checks its
 * arguments and reads the ProjectTypeGuids element, so TypeGuids can differ from the kind passed
 * in. The item list is built lazily on first ProjectItems access. When TypeGuids matches the web
 * site kind, the path is treated as a folder and walked on disk; otherwise the project XML is
 * read, and the Include of every None, Content and EmbeddedResource item becomes a file item. A
 * missing file or folder raises its exception at that first access, not in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Tools.Utilities;

namespace Telerik.OpenAccess.Tools.Implementations.FileBased
{
    public class Project : IProject
    {
        #region Fields
        /// <summary>
        /// Uses the prj prefix because the namespace manager maps it to the project's root
        /// namespace; in XPath 1.0, unprefixed names match only elements in no namespace.
        /// </summary>
        private const string itemGroupPath = "prj:Project/prj:ItemGroup/prj:";
        private const string projectTypeGuidsPath = "prj:Project/prj:PropertyGroup/prj:ProjectTypeGuids";

        private string fileName;
        private string projectPath;
        private string projectDir;
        private string projectName;
        private string projectKindGuids;

        private List<IProjectItem> projectItems;
        #endregion

        #region Constructors
        /// <summary>
        /// projName and projectPath may be empty; only the file name and kind are required, and an
        /// empty string is rejected just as null is.
        /// </summary>
        public Project(string projFileName, string projName, string projKind, string projectPath)
        {
            if (string.IsNullOrEmpty(projFileName))
            { 
                throw new ArgumentNullException("projFileName");
            }

            if (string.IsNullOrEmpty(projKind))
            {
                throw new ArgumentNullException("projKind");
            }

            this.fileName = projFileName;
            projectDir = Path.GetDirectoryName(fileName);

            this.projectName = projName;
            this.projectKindGuids = projKind;
            this.projectPath = projectPath;

            // For a web site the path is a folder, so File.Exists is false and the kind passed by
            // the caller stays in place.
            FindSpecificProjectTypeGuids();
        }
        #endregion

        #region Methods
        private void InitializeItems()
        {
            projectItems = new List<IProjectItem>();
            if (ProjectKinds.ProjectKindWeb.Equals(TypeGuids, StringComparison.OrdinalIgnoreCase))
            {
                InitializeWebSiteItems();
            }
            else
            {
                InitializeProjectItems();
            }
        }

        private void InitializeProjectItems()
        {
            if (!File.Exists(fileName))
            { 
                throw new FileNotFoundException(fileName);
            }
            
            XmlDocument document = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities the file refers
            // to.
            document.XmlResolver = null;
            document.Load(fileName);            

            XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
            if (document.DocumentElement != null)
            {
                manager.AddNamespace("prj", document.DocumentElement.NamespaceURI);
            }

            ReadProjectItems("None", document, manager);
            ReadProjectItems("Content", document, manager);
            ReadProjectItems("EmbeddedResource", document, manager);
        }

        private void InitializeWebSiteItems()
        {
            if (!Directory.Exists(fileName))
            {
                throw new DirectoryNotFoundException(fileName);
            }
           
            // This local shadows the projectDir field and wraps the site folder itself.
            DirectoryInfo projectDir = new DirectoryInfo(fileName);
            DirectoryInfo[] dirs = projectDir.GetDirectories();
            // Only top-level folders named bin, in any letter case, become folder items.
            foreach (DirectoryInfo dir in dirs)
            {
                if ("bin".Equals(dir.Name, StringComparison.OrdinalIgnoreCase))
                {
                    ProjectItem projectItem = new ProjectItem(dir.FullName, EnvDTE.Constants.vsProjectItemKindPhysicalFolder);
                    projectItems.Add(projectItem);
                }
            }

            // Every file below the site becomes an item, files inside bin included.
            FileInfo[] files = projectDir.GetFiles("*", SearchOption.AllDirectories);
            foreach (FileInfo file in files)
            {
                ProjectItem projectItem = new ProjectItem(file.FullName, EnvDTE.Constants.vsProjectItemKindPhysicalFile);
                projectItems.Add(projectItem);
            }
        }

        private void ReadProjectItems(string itemType, XmlDocument document, XmlNamespaceManager manager)
        {
            string xPath = itemGroupPath + itemType;
            XmlNodeList nodes = document.SelectNodes(xPath, manager);
            if (nodes == null)
            { 
                return;
            }

            foreach (XmlElement node in nodes)
            {
                string include = node.GetAttribute("Include");
                if (string.IsNullOrEmpty(include))
                {
                    continue;
                }

                // Include values are relative to the project file's folder: with projectDir
                // "src\App" and Include "Config\web.config" the item path is
                // "src\App\Config\web.config", while a rooted Include is returned unchanged by
                // Path.Combine.
                string absPath = Path.Combine(projectDir, include);

                ProjectItem projectItem = new ProjectItem(absPath, EnvDTE.Constants.vsProjectItemKindPhysicalFile);
                projectItems.Add(projectItem);
            }
        }

        private void FindSpecificProjectTypeGuids()
        { 
            if (!File.Exists(fileName))
            { 
                return;
            }

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(fileName);            

            XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
            if (document.DocumentElement != null)
            {
                manager.AddNamespace("prj", document.DocumentElement.NamespaceURI);
            }

            XmlNode node = document.SelectSingleNode(projectTypeGuidsPath, manager);
            // Only a non-empty element overrides the kind, and its inner XML is stored as it
            // stands.
            if (node != null && !string.IsNullOrEmpty(node.InnerXml))
            { 
                this.projectKindGuids = node.InnerXml;
            }
        }
        #endregion

        #region Members
        public void Save(string fileName)
        {
        }

        public override string ToString()
        {
            return Name;
        }

        public IList<IProjectItem> ProjectItems
        {
            get 
            {
                // The list is built once and then cached, so later calls get the same list.
                if (projectItems != null)
                {
                    return projectItems;
                }

                InitializeItems();

                return projectItems; 
            }
        }        

        public string TypeGuids
        {
            get { return projectKindGuids; }
        }

        public string Name
        {
            get
            {
                 if (!string.IsNullOrEmpty(projectName))
                 { 
                      return projectName;
                 }

                 // Falls back to the file name without its extension and caches it.
                 projectName = Path.GetFileNameWithoutExtension(fileName);

                 return projectName;
            }
        }
        
        public string FullName
        {
            get { return fileName; }
        }

        public string ProjectPath
        {
            get { return projectPath; }
        }

        /// <summary>
        /// Always true, so ImportDirectivesItem never calls Save on a file-based project.
        /// </summary>
        public bool Saved
        {
            get { return true; }
        }
        #endregion
    }
}
