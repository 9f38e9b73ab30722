/*
 * Reads a solution file as text and builds file-based Project objects from its Project blocks. The
 * encoding is detected when the object is built and is used later to read the file; parsing runs
 * once, on first access to Projects. Each block is matched by a regular expression that captures
 * the type GUID, name, path and project GUID. Solution folders are skipped, and an entry whose
 * path does not end in proj is taken as a web site whose folder comes from its PhysicalPath
 * setting.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using EnvDTE;
using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Tools.Utilities;

namespace Telerik.OpenAccess.Tools.Implementations.FileBased
{
    public class Solution : ISolution
    {
        #region Fields
        /// <summary>
        /// The GUID groups accept only braces around 36 characters of upper-case hex digits and
        /// hyphens.
        /// </summary>
        private const string projectTypePattern = "\"(?<ProjectType>{[0-9A-F-]{36}})\"";
        private const string projectNamePattern = "\"(?<ProjectName>[^\"]*)\"";
        private const string projectPathPattern = "\"(?<ProjectPath>[^\"]*)\"";
        private const string projectGuidPattern = "\"(?<ProjectGuid>{[0-9A-F-]{36}})\"";
        /// <summary>
        /// The lazy (.|\s)*? stops at the first EndProject followed by white space or the end of
        /// the text, so each match covers one block: Project("{T}") = "App", "App\App.csproj",
        /// "{G}" ... EndProject.
        /// </summary>
        private const string projectFilePattern = "Project\\(" + projectTypePattern + "\\)\\s*=\\s*" +
                                                  projectNamePattern + ",\\s*" + projectPathPattern + ",\\s*" +
                                                  projectGuidPattern + "(.|\\s)*?EndProject(\\s|$)";
        private const string physicalPathPattern = @"PhysicalPath\s*=\s*""(?<PhysicalPath>[^""]+)""";
        
        private string fileName;
        private Encoding fileEncoding;
        private string solutionName;

        private List<IProject> projects;
        #endregion

        #region Constructors
        public Solution(string slnFileName)
        {
            if (string.IsNullOrEmpty(slnFileName))
            { 
                throw new ArgumentNullException("slnFileName");
            }

            fileName = slnFileName;
            fileEncoding = EncodingHelper.GetEncoding(fileName);
        }
        #endregion

        #region Methods
        private void InitializeProjects()
        {
            if (!File.Exists(fileName))
            { 
                throw new FileNotFoundException(fileName);
            }
            
            projects = new List<IProject>();

            string file = File.ReadAllText(fileName, fileEncoding);
            // Line breaks become spaces, so a block and its PhysicalPath line sit in one line of
            // text.
            file = file.Replace(Environment.NewLine, " ");

            Regex re = new Regex(projectFilePattern);
            foreach (Match match in re.Matches(file))
            { 
                AddNewProjectFromMatch(match);
            }
        }

        private void AddNewProjectFromMatch(Match match)
        {
            string dir = Path.GetDirectoryName(fileName);

            string projectPath = match.Groups["ProjectPath"].ToString();
            string projectName = match.Groups["ProjectName"].ToString();
            string projectType = match.Groups["ProjectType"].ToString();
            // Entries whose type is the solution folder kind produce no Project.
            if (projectType == ProjectKinds.SolutionFolder)
            { 
                return;
            }

            // Paths such as App\App.csproj end in proj and are used as they are; any other entry
            // must have a PhysicalPath in its block, or it is ignored.
            if (!projectPath.EndsWith("proj"))
            {
                Regex re = new Regex(physicalPathPattern);
                if (re.IsMatch(match.Value))
                {
                    var projMatch = re.Match(match.Value);
                    projectPath = projMatch.Groups["PhysicalPath"].ToString();
                }
                else
                {
                    return;
                }
            }

            // The combined path locates the project file or site folder relative to the solution's
            // folder, and the raw path is also passed on as ProjectPath.
            Project project = new Project(Path.Combine(dir, projectPath), projectName, projectType, projectPath);
            projects.Add(project);
        }
        #endregion

        #region Members
        public override string ToString()
        {
            return FullName;
        }

        public string FullName
        {
            get
            {
                if (!string.IsNullOrEmpty(solutionName))
                {
                    return solutionName;
                }

                // Despite the property name, this is the solution file name without its folder or
                // extension, cached after first use.
                solutionName = Path.GetFileNameWithoutExtension(fileName);

                return solutionName;
            }
        }

        public string FilePath
        {
            get { return fileName; }
        }

        public SourceControl SourceControl
        {
            get
            {
                return null;
            }
        }

        public IList<IProject> Projects
        {
            get { 
                if (projects != null)
                {
                    return projects;
                }

                InitializeProjects();

                return projects; 
            }
        }
        #endregion
    }
}
