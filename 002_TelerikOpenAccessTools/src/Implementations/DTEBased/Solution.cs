/*
 * Wraps a live EnvDTE solution behind ISolution. Name and source-control queries go straight to
 * the DTE solution and its DTE object. The project list is built lazily: the first read of
 * Projects wraps each DTE project in a DTE-based Project, and later reads rebuild it if it is
 * still empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Tools.Implementations.DTEBased;
using EnvDTE;

namespace Telerik.OpenAccess.Tools.Implementations.DTEBased
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses",
        Justification = "This class is instantiated through the UpgradeItemFactory.")]
    internal class Solution : ISolution
    {
        #region Fields

        EnvDTE.Solution solution;
        List<IProject> projects;

        #endregion
        
        #region Constructors

        /// <summary>
        /// Rejects null here so that every other member can read solution without checking it.
        /// </summary>
        public Solution(EnvDTE.Solution dteSolution)
        {
            if(dteSolution == null)
            {
                throw new ArgumentNullException("dteSolution");
            }

            this.solution = dteSolution;
        }

        #endregion
        
        /// <summary>
        /// Replaces projects with a new list on each call. If the DTE Projects collection is null
        /// the list stays empty, so Projects returns an empty list rather than null.
        /// </summary>
        private void InitializeProjects()
        {
            projects = new List<IProject>();
            if(this.solution.Projects == null)
            {
                return;
            } 
            
            foreach(EnvDTE.Project item in this.solution.Projects)
            {
                projects.Add(new Telerik.OpenAccess.Tools.Implementations.DTEBased.Project(item));
            }
        }


        #region ISolution Members

        public string FullName
        {
            get 
            {
                return solution.FullName;
            }
        }

        /// <summary>
        /// Gives the same value as FullName.
        /// </summary>
        public string FilePath
        {
            get
            {
                return this.FullName;
            }
        }

        public EnvDTE.SourceControl SourceControl
        {
            get 
            {
                return this.solution.DTE.SourceControl;
            }
        }

        public IList<IProject> Projects
        {
            get 
            {
                // An empty list counts as not loaded. A solution with no projects is enumerated
                // again on every read, while a list that was filled once is cached and never
                // refreshed.
                if (projects == null || projects.Count == 0)
                {
                    InitializeProjects();
                }
                return projects;
            }
        }

        #endregion
    }
}
