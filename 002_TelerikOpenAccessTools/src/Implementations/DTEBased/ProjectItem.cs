/*
 * Wraps a Visual Studio automation project item behind IProjectItem and forwards its name, kind,
 * file count, saved state and save calls. Child items and any nested project are wrapped on first
 * access and then cached. Walking ProjectItems recursively therefore builds wrappers only as deep
 * as callers read.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using Telerik.OpenAccess.Tools.Interfaces;

namespace Telerik.OpenAccess.Tools.Implementations.DTEBased
{
    internal class ProjectItem : IProjectItem
    {
        #region Fields

        private EnvDTE.ProjectItem item;
        private IProject subProject;
        private List<IProjectItem> projectItems;

        #endregion

        #region Initialization

        public ProjectItem(EnvDTE.ProjectItem dteItem)
        {
            if (dteItem == null)
            {
                throw new ArgumentNullException("dteItem");
            }

            this.item = dteItem;
        }

        /// <summary>
        /// Leaves an empty list when the DTE item has no child collection, so callers get zero
        /// children rather than null, and the list is not rebuilt on later reads.
        /// </summary>
        private void InitializeProjectItems()
        {
            projectItems = new List<IProjectItem>();

            if (item.ProjectItems == null)
            {
                return;
            }

            foreach (EnvDTE.ProjectItem projectItem in item.ProjectItems)
            {
                projectItems.Add(new ProjectItem(projectItem));
            }
        }

        /// <summary>
        /// When the item has no nested project, subProject stays null and every read of SubProject
        /// repeats this check against DTE.
        /// </summary>
        private void InitializeSubProject()
        {
            if (item.SubProject != null)
            {
                subProject = new Project(item.SubProject);
            }
        }

        #endregion

        #region IProjectItem Members

        /// <summary>
        /// Once a nested project exists it is wrapped a single time and the same Project instance
        /// is returned afterwards.
        /// </summary>
        public IProject SubProject
        {
            get
            {
                if (subProject == null)
                {
                    InitializeSubProject();
                }
                return subProject;
            }
        }

        public int FileCount
        {
            get { return item.FileCount; }
        }

        public string Name
        {
            get { return item.Name; }
        }

        public bool Saved
        {
            get { return item.Saved; }
        }

        public string Kind
        {
            get { return item.Kind; }
        }

        public IList<IProjectItem> ProjectItems
        {
            get
            {
                if (projectItems == null)
                {
                    InitializeProjectItems();
                }
                return projectItems;
            }
        }

        public void Save(string fileName)
        {
            item.Save(fileName);
        }

        public string FilePath
        {
            // Only the first file name is returned. EnvDTE indexes FileNames from 1, and callers
            // check FileCount before reading it.
            get { return item.FileNames[1]; }
        }

        #endregion
    }
}
