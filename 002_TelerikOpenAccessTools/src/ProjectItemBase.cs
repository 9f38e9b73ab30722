/*
 * Base for project-level upgrade items. It keeps the project, names the item after it, and exposes
 * the connection strings and project references gathered from its child ConfigItem and
 * ProjectReferencesItem entries. It also pushes replacement values back down to those same
 * children. The getters are iterators, so they read Items only when enumerated and return nothing
 * before the children are built.
 */
namespace Telerik.OpenAccess.Tools
{
    using System.Collections.Generic;
    using Telerik.OpenAccess.Tools.Interfaces;
    using Telerik.OpenAccess.Tools.Utilities;

    internal class ProjectItemBase : UpgradeItemContainer
    {
        /// <summary>
        /// Shared with subclasses, which read the project's path, type GUIDs and items from it.
        /// </summary>
        protected IProject project;

        public ProjectItemBase(UpgradeContext context, IProject project) : base(context) 
        {
            this.project = project;
            this.ItemName = this.project.Name;
        }

        internal IEnumerable<ConnectionString> GetConnectionStrings()
        {
            // Connection strings from all config children are concatenated in child order;
            // duplicates across files are not merged.
            foreach (IUpgradeItem subitem in Items)
            {
                ConfigItem configItem = subitem as ConfigItem;
                if (configItem != null)
                {
                    ConnectionStrings connStrings = configItem.GetConnectionStrings();
                    foreach (ConnectionString connString in connStrings)
                    {
                        yield return connString;
                    }
                }
            }
        }

        internal IEnumerable<ProjectReference> GetProjectReferences()
        {
            foreach (IUpgradeItem subitem in Items)
            {
                ProjectReferencesItem projRefItem = subitem as ProjectReferencesItem;
                if (projRefItem != null)
                {
                    ProjectReferences projRefs = projRefItem.ProjectReferences;
                    foreach (ProjectReference projRef in projRefs)
                    {
                        yield return projRef;
                    }
                }
            }
        }

        internal void SetConnectionStringsToUpdate(Dictionary<string, string> connStringPairs)
        {
            // Every config child receives the same dictionary; what each child does with it is up
            // to ConfigItem.
            foreach (IUpgradeItem item in Items)
            {
                ConfigItem configItem = item as ConfigItem;
                if (configItem != null)
                {
                    configItem.SetConnectionStrings(connStringPairs);
                }
            }
        }

        internal void SetProjectReferencesToUpdate(Dictionary<string, string> projectReferencesToUpdate)
        {
            foreach (IUpgradeItem item in Items)
            {
                ProjectReferencesItem projRefItem = item as ProjectReferencesItem;
                if (projRefItem != null)
                {
                    // The same dictionary is passed to each project-reference child.
                    projRefItem.SetProjectReferencesToUpdate(projectReferencesToUpdate);
                }
            }
        }
    }
}
