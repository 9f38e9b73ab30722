/*
 * Rewrites the Include paths of project references in a project file, using a table set through
 * SetProjectReferencesToUpdate. AnalyzeInternal loads the file into projectFile, which
 * UpgradeInternal and the ProjectReferences property then use, so analysis has to run first.
 * UpgradeInternal replaces every Include found as a key in the table and saves the references.
 */
using System.Collections.Generic;
using System.IO;
using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Tools.Utilities;

namespace Telerik.OpenAccess.Tools
{
    internal class ProjectReferencesItem : UpgradeItem
    {
        private IProject project;
        private ProjectFile projectFile;
        private Dictionary<string, string> projectReferencesToUpdate;

        public ProjectReferencesItem(UpgradeContext context, IProject project)
            : base(context)
        {
            this.project = project;

            FileType = FileType.Content;
            ItemName = "Project References";
            if (!string.IsNullOrEmpty(this.project.FullName))
            {
                FilePath = Path.GetDirectoryName(this.project.FullName);
                FileName = Path.GetFullPath(this.project.FullName);
            }
        }

        protected override bool AnalyzeInternal()
        {
            if (!File.Exists(FileName))
            {
                return false;
            }

            projectFile = new ProjectFile(FileName);

            // Reports work whenever project references are upgraded and the project has any, so
            // they can be listed before a map is set.
            return (Context.UpgradeProjectReferences && projectFile.ProjectReferences.Count > 0);
        }

        protected override void UpgradeInternal()
        {
            // Returns without saving when analysis has not loaded the file or no table has been
            // set.
            if (projectFile == null || projectReferencesToUpdate == null)
            {
                return;
            }

            foreach (ProjectReference projectReference in projectFile.ProjectReferences)
            {
                // The exact Include text is the key, so an entry "..\Lib\Lib.csproj" with value
                // "..\Lib2\Lib2.csproj" retargets only a reference written exactly that way.
                if (projectReferencesToUpdate.ContainsKey(projectReference.Include))
                {
                    projectReference.Include = projectReferencesToUpdate[projectReference.Include];
                }
            }

            projectFile.SaveProjectReferences();
        }

        public ProjectReferences ProjectReferences
        {
            // Reads projectFile without a null check, so this property can be used only after
            // AnalyzeInternal has loaded the file.
            get { return projectFile.ProjectReferences; }
        }

        internal void SetProjectReferencesToUpdate(Dictionary<string, string> projectReferencesToUpdate)
        {
            this.projectReferencesToUpdate = projectReferencesToUpdate;
        }
    }
}
