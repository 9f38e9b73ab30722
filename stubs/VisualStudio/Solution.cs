// Stands in for the solution open in Visual Studio, read from its .sln file: the automation objects
// Solution, Projects, Project, ProjectItems and ProjectItem, and the shell's solution service
// (IVsSolution) with each project's hierarchy (IVsHierarchy). Kinds are as EnvDTE.Constants and the
// project-type GUIDs give them: a solution folder has the kind vsProjectKindSolutionItems and holds
// its projects as sub-project items; a web site (a folder) and a project file have their type GUID
// as kind and hold physical files and folders. Only a project file's hierarchy is aggregatable
// (IVsAggregatableProject), giving the file's ProjectTypeGuids, or else its type GUID.
namespace VisualStudio
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using EnvDTE;
    using Microsoft.VisualStudio.Shell.Interop;
    using Constants = EnvDTE.Constants;

    public class Solution : Automation
    {
        private const int E_FAIL = unchecked((int)0x80004005);
        private readonly Dictionary<string, Project> projects = new Dictionary<string, Project>();

        internal Solution(Ide ide, string fileName)
            : base(typeof(EnvDTE.Solution), typeof(IVsSolution))
        {
            DTE = ide.DTE;
            FullName = Path.GetFullPath(fileName);
            string text = File.ReadAllText(FullName);
            foreach (Match match in Regex.Matches(text, "^Project\\(\"(?<type>[^\"]+)\"\\)\\s*=\\s*\"(?<name>[^\"]*)\",\\s*\"(?<path>[^\"]*)\",\\s*\"(?<guid>[^\"]+)\"", RegexOptions.Multiline))
            {
                projects[match.Groups["guid"].Value] = new Project(DTE, Path.GetDirectoryName(FullName),
                    match.Groups["type"].Value, match.Groups["name"].Value, match.Groups["path"].Value);
            }

            List<Project> topLevel = projects.Values.ToList();
            string nested = Regex.Match(text, @"GlobalSection\(NestedProjects\)(.*?)EndGlobalSection", RegexOptions.Singleline).Groups[1].Value;
            foreach (Match pair in Regex.Matches(nested, @"(?<child>\{[^}]+\})\s*=\s*(?<parent>\{[^}]+\})"))
            {
                Project child = projects[pair.Groups["child"].Value];
                projects[pair.Groups["parent"].Value].Items.Add(new ProjectItem(child.Name, Constants.vsProjectItemKindSubProject, child.FullName, child));
                topLevel.Remove(child);
            }
            Projects = new Collection(typeof(Projects), topLevel);
        }

        public DTE DTE { get; }

        public string FullName { get; }

        public Collection Projects { get; }

        public int GetProjectOfUniqueName(string pszUniqueName, out IVsHierarchy ppHierarchy)
        {
            Project project = projects.Values.FirstOrDefault(candidate => candidate.UniqueName == pszUniqueName);
            ppHierarchy = (IVsHierarchy)project?.Hierarchy.Interop;
            return project == null ? E_FAIL : 0;
        }
    }

    public class Project : Automation
    {
        private const string SolutionFolder = "{2150E333-8FDC-42A3-9474-1A3956D46DE8}";
        private const string WebSite = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";

        internal Project(DTE dte, string solutionDirectory, string type, string name, string path)
            : base(typeof(EnvDTE.Project))
        {
            DTE = dte;
            Name = name;
            UniqueName = path;
            Kind = type;
            FullName = Path.Combine(solutionDirectory, path.Replace('\\', Path.DirectorySeparatorChar));
            string typeGuids = null;
            if (type.Equals(SolutionFolder, StringComparison.OrdinalIgnoreCase))
            {
                Kind = Constants.vsProjectKindSolutionItems;
                FullName = string.Empty;
            }
            else if (type.Equals(WebSite, StringComparison.OrdinalIgnoreCase))
            {
                Items.AddRange(ProjectItem.InFolder(FullName));
            }
            else
            {
                XDocument file = XDocument.Load(FullName);
                typeGuids = file.Descendants().FirstOrDefault(element => element.Name.LocalName == "ProjectTypeGuids")?.Value ?? type;
                Items.AddRange(ProjectItem.InProjectFile(file, Path.GetDirectoryName(FullName)));
            }
            Hierarchy = new Hierarchy(typeGuids);
            ProjectItems = new Collection(typeof(ProjectItems), Items);
        }

        public DTE DTE { get; }

        public string Name { get; }

        public string UniqueName { get; }

        public string Kind { get; }

        public string FullName { get; }

        public Collection ProjectItems { get; }

        /// <summary>
        /// Nothing of the solution is open in an editor, so nothing is left unsaved.
        /// </summary>
        public bool Saved
        {
            get { return true; }
        }

        internal List<ProjectItem> Items { get; } = new List<ProjectItem>();

        internal Hierarchy Hierarchy { get; }
    }

    public class Hierarchy : Automation
    {
        private readonly string typeGuids;

        internal Hierarchy(string typeGuids)
            : base(typeof(IVsHierarchy), typeGuids == null ? new Type[0] : new[] { typeof(IVsAggregatableProject) })
        {
            this.typeGuids = typeGuids;
        }

        public int GetAggregateProjectTypeGuids(out string pbstrProjTypeGuids)
        {
            pbstrProjTypeGuids = typeGuids;
            return 0;
        }
    }

    public class ProjectItem : Automation
    {
        private readonly string fileName;

        internal ProjectItem(string name, string kind, string fileName, Project subProject = null)
            : base(typeof(EnvDTE.ProjectItem))
        {
            Name = name;
            Kind = kind;
            this.fileName = fileName;
            SubProject = subProject;
            ProjectItems = new Collection(typeof(ProjectItems), Items);
        }

        public string Name { get; }

        public string Kind { get; }

        public Project SubProject { get; }

        public Collection ProjectItems { get; }

        public short FileCount
        {
            get { return 1; }
        }

        /// <summary>
        /// EnvDTE counts an item's files from 1.
        /// </summary>
        public string get_FileNames(short index)
        {
            if (index < 1 || index > FileCount)
            {
                throw new ArgumentException("Value does not fall within the expected range.", "index");
            }
            return fileName;
        }

        public bool Saved
        {
            // A fixed true in this stub, unlike Visual Studio, where an item with changes not yet
            // saved gives false.
            get { return true; }
        }

        internal List<ProjectItem> Items { get; } = new List<ProjectItem>();

        /// <summary>
        /// A folder's files and folders; a folder's file name ends with a separator.
        /// </summary>
        internal static IEnumerable<ProjectItem> InFolder(string folder)
        {
            foreach (string directory in Directory.GetDirectories(folder))
            {
                ProjectItem item = new ProjectItem(Path.GetFileName(directory), Constants.vsProjectItemKindPhysicalFolder, directory + Path.DirectorySeparatorChar);
                item.Items.AddRange(InFolder(directory));
                yield return item;
            }
            foreach (string file in Directory.GetFiles(folder))
            {
                yield return new ProjectItem(Path.GetFileName(file), Constants.vsProjectItemKindPhysicalFile, file);
            }
        }

        /// <summary>
        /// The items a project file includes (references aside), each under the folders of its path.
        /// </summary>
        internal static List<ProjectItem> InProjectFile(XDocument file, string directory)
        {
            List<ProjectItem> items = new List<ProjectItem>();
            foreach (XElement element in file.Descendants().Where(element => element.Parent?.Name.LocalName == "ItemGroup"))
            {
                string include = (string)element.Attribute("Include");
                if (include == null || element.Name.LocalName.EndsWith("Reference"))
                {
                    continue;
                }

                List<ProjectItem> level = items;
                string path = directory;
                string[] names = include.Split('\\');
                foreach (string name in names.Take(names.Length - 1))
                {
                    path = Path.Combine(path, name);
                    ProjectItem folder = level.FirstOrDefault(item => item.Name == name);
                    if (folder == null)
                    {
                        folder = new ProjectItem(name, Constants.vsProjectItemKindPhysicalFolder, path + Path.DirectorySeparatorChar);
                        level.Add(folder);
                    }
                    level = folder.Items;
                }
                level.Add(new ProjectItem(names.Last(), Constants.vsProjectItemKindPhysicalFile, Path.Combine(path, names.Last())));
            }
            return items;
        }
    }

    public class Collection : Automation
    {
        private readonly IEnumerable<Automation> items;

        internal Collection(Type type, IEnumerable<Automation> items)
            : base(type)
        {
            this.items = items;
        }

        /// <summary>
        /// Only enumeration is served, unlike the EnvDTE collections, which also have Count and
        /// Item; here those throw NotImplementedException as any unwritten member does.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return items.Select(item => item.Interop).GetEnumerator();
        }
    }
}
