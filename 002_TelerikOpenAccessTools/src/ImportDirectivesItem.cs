/*
 * Retargets MSBuild Import elements in a project file that refer to OpenAccess.targets so that
 * they point at the path in Context.OpenAccessTargetsFileName. AnalyzeInternal loads the project
 * file into projectFile and reports work when some Import mentions the targets file in both its
 * Condition and its Project attribute. UpgradeInternal relies on that loaded projectFile, rewrites
 * each such Import and saves the directives. Without a configured targets path, neither method
 * does anything.
 */
using System;
using System.Linq;
using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Tools.Utilities;
using System.IO;

namespace Telerik.OpenAccess.Tools
{
    internal class ImportDirectivesItem : UpgradeItem
    {
        private const string openAccessTargetsFile = "OpenAccess.targets";

        private IProject project;
        private ProjectFile projectFile;

        public ImportDirectivesItem(UpgradeContext context, IProject project)
            : base(context)
        {
            this.project = project;
            
            FileType = FileType.Content;
            ItemName = "Import Directives";
            if (!string.IsNullOrEmpty(this.project.FullName))
            {
                FilePath = Path.GetDirectoryName(this.project.FullName);
                FileName = Path.GetFullPath(this.project.FullName);
            }
        }

        protected override bool AnalyzeInternal()
        {
            if (string.IsNullOrEmpty(Context.OpenAccessTargetsFileName))
            {
                return false;
            }

            if (!File.Exists(FileName))
            {
                return false;
            }

            // Saves an unsaved project to FileName before ProjectFile is built from that path.
            if (!project.Saved)
            {
                project.Save(FileName);
            }

            projectFile = new ProjectFile(FileName);
            foreach (ImportDirective importDirective in projectFile.ImportDirectives)
            {
                // Both attributes must contain the file name, compared case-sensitively; a match
                // on only one of them does not count.
                bool matches = true;

                string condition = importDirective.Condition;
                string projectValue = importDirective.Project;
                if (string.IsNullOrEmpty(condition) || !condition.Contains(openAccessTargetsFile))
                {
                    matches = false;
                }

                if (string.IsNullOrEmpty(projectValue) || !projectValue.Contains(openAccessTargetsFile))
                {
                    matches = false;
                }

                if (matches)
                {
                    return true;
                }
            }

            return false;
        }

        protected override void UpgradeInternal()
        {
            string openAccessTargetsPath = Context.OpenAccessTargetsFileName;
            if (string.IsNullOrEmpty(openAccessTargetsPath))
            {
                return;
            }

            // projectFile stays null unless AnalyzeInternal got past its early returns, in which
            // case nothing is changed.
            if (projectFile != null)
            {
                foreach (ImportDirective importDirective in projectFile.ImportDirectives)
                {                    
                    string condition = importDirective.Condition;
                    string projectValue = importDirective.Project;
                    if (!string.IsNullOrEmpty(condition) && !string.IsNullOrEmpty(projectValue) &&
                        condition.Contains(openAccessTargetsFile) && projectValue.Contains(openAccessTargetsFile))
                    {
                        // With a target path of tools\OpenAccess.targets, the Import gets
                        // Condition "Exists('tools\OpenAccess.targets')" and Project
                        // "tools\OpenAccess.targets".
                        importDirective.Condition = string.Format("Exists('{0}')", openAccessTargetsPath);
                        importDirective.Project = openAccessTargetsPath;
                    }
                }

                // Saved after the loop even if no directive matched.
                projectFile.SaveImportDirectives();
            }                       
        }        
    }
}
