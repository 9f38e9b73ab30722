using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using EnvDTE;

using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Tools.Utilities;

namespace Telerik.OpenAccess.Tools
{
	/// <summary>
	/// This is the class representing a Solution upgrade item.
	/// </summary>
	internal class SolutionItem : UpgradeItemContainer
	{
		private ISolution solution;
		private SolutionFile solutionFile;
		
		private Dictionary<string, string> projectReferencesToUpdate;

		/// <summary>
		/// Initializes a new instance of the SolutionItem class.
		/// </summary>
		/// <param name="context">The project upgrade context.</param>
		/// <param name="solution">The Solution reference.</param>
		public SolutionItem(UpgradeContext context, ISolution solution)
			:
			base(context)
		{
			this.solution = solution;
			this.FileType = FileType.Solution;

			// A solution that has never been saved has no full name, so a fixed display name is
			// used and no file path or name is set.
			if (String.IsNullOrEmpty(solution.FullName))
			{
				ItemName = "Solution";
			}
			else
			{
				ItemName = Path.GetFileNameWithoutExtension(solution.FullName);

				FilePath = solution.FilePath;
			
				FileName = Path.GetFullPath(solution.FullName);
			}
		}

		/// <summary>
		/// Performs the upgrade.
		/// </summary>
		public override bool Upgrade()
		{
			// fist check out all the files.
			CheckOutItems();

			// process project references (if needed)
			UpdateProjects();

			return base.Upgrade();
		}

		/// <summary>
		/// Updates the solution references to the renamed project files.
		/// </summary>
		private void UpdateProjects()
		{
			if (!Context.UpgradeProjectReferences)
				return;

			// This stays null until analysis has run, so without it no references are saved.
			if (solutionFile != null)
			{
				// This holds whatever SetProjectReferencesToUpdate last stored and may still be
				// null if that was never called.
				solutionFile.ProjectReferences = projectReferencesToUpdate;
				solutionFile.SaveProjectReferences();
			}
		}
	
		/// <summary>
		/// Performs the check out operation for all the selected projects and all the 
		/// project items within these projects.
		/// </summary>
		private void CheckOutItems()
		{
			SourceControl sourceControl = solution.SourceControl;

			// With no source control binding nothing is checked out, and Upgrade still goes on to
			// the project updates.
			if (sourceControl == null)
				return;

			ArrayList files = new ArrayList();

			foreach (IUpgradeItem item in this.SelectedItems)
			{
				if (ShouldCheckOut(item))
				{
					files.Add(item.FileName);
				}
			}

			// When no file needs a check-out, the source control call is skipped entirely.
			if (files.Count > 0)
			{
				// CheckOutItems takes its item list by reference as an object array, so the
				// ArrayList is copied into one first.
				object[] itemsToCheckOut = files.ToArray();
				sourceControl.CheckOutItems(ref itemsToCheckOut);
			}
		}
		
		/// <summary>
		/// Determines if a file should be checked out.
		/// </summary>
		/// <param name="upgradeItem">The IUpgradeItem to inspect.</param>
		/// <returns>Returns true of the item shoud be checked out.</returns>
		private bool ShouldCheckOut(IUpgradeItem upgradeItem)
		{
			// Items of unknown or content type are left out of the check-out list.
			if (upgradeItem.FileType == FileType.Unknown
				|| upgradeItem.FileType == FileType.Content)
				return false;

			// A selected item whose file is absent on disk is never collected for check-out.
			if (!File.Exists(upgradeItem.FileName))
				return false;

			SourceControl sourceControl = solution.SourceControl;
			if (sourceControl == null)
				return false;				
			
			// Only a file that is under source control and not already checked out is collected,
			// so a file that is already checked out is never requested twice.
			return (sourceControl.IsItemUnderSCC(upgradeItem.FileName)
					&& !sourceControl.IsItemCheckedOut(upgradeItem.FileName));
		}

		/// <summary>
		/// Performs the analysis for the current solution item.
		/// </summary>
		/// <returns>Returns boolean value indicating if there are data to upgrade.</returns>
		protected override bool AnalyzeInternal()
		{
			if (solution.Projects != null)
			{
				foreach (IProject project in solution.Projects)
				{
					// analyze project
					AnalyzeProject(project);
				}
			}

			// The solution file is created after the projects are analyzed, and UpdateProjects
			// writes through it only once this has run.
			solutionFile = new SolutionFile(this.FilePath);

			// The solution counts as needing an upgrade only when at least one project item was
			// added.
			return (Items.Count > 0);
		}

		/// <summary>
		/// Analyzes a single project.
		/// </summary>
		/// <param name="project">The project wrapper to analyze.</param>
		private void AnalyzeProject(IProject project)
		{
			string typeGuids = project.TypeGuids;

			// A project that reports no type GUIDs is skipped without being added.
			if (String.IsNullOrEmpty(typeGuids))
				return;

			// A solution folder, whose kind EnvDTE gives as the solution-items kind rather than its
			// type GUID, is not upgraded itself; only the sub-projects of its items are analyzed,
			// recursively.
			int index = (typeGuids.IndexOf(EnvDTE.Constants.vsProjectKindSolutionItems, StringComparison.InvariantCultureIgnoreCase));
			
			if (index > -1)
			{
				if (project.ProjectItems != null)
				{
					foreach (IProjectItem projectItem in project.ProjectItems)
					{
						if (projectItem.SubProject != null)
						{
							AnalyzeProject(projectItem.SubProject);
						}
					}
				}
			}
			else
			{
				// check whether we have an supporeted project type pattern
				IUpgradeItem projectItem = null;

				// The type GUID checks are tried in a fixed order, and the first one that matches
				// decides the item class, so a project listing several of these GUIDs becomes a
				// SilverlightProjectItem.
				index = typeGuids.IndexOf(ProjectKinds.ProjectKindSilverlight, StringComparison.InvariantCultureIgnoreCase);
				if (index > -1)
				{
					projectItem = new SilverlightProjectItem(Context, project);
				}
				else
				{
					if ((typeGuids.IndexOf(ProjectKinds.ProjectKindCSharp, StringComparison.InvariantCultureIgnoreCase) > -1) ||
						(typeGuids.IndexOf(ProjectKinds.ProjectKindVB, StringComparison.InvariantCultureIgnoreCase) > -1) ||
						(typeGuids.IndexOf(ProjectKinds.ProjectKindJSharp, StringComparison.InvariantCultureIgnoreCase) > -1))
					{
						projectItem = new ProjectItem(Context, project);									
					}
					else
					{
						index = typeGuids.IndexOf(ProjectKinds.ProjectKindWeb, StringComparison.InvariantCultureIgnoreCase);
						if (index > -1)
						{
							projectItem = new WebSiteItem(Context, project);
						}
					}
				}

				// add it only if it is an supporeted project type and its for upgrade
				if (projectItem != null && projectItem.IsForUpgrade)
				{
					this.Items.Add(projectItem);
				}
			}
		}

		/// <summary>
		/// Collects the connection strings of all items that are nested within the solution.
		/// </summary>
		/// <returns>The collected connection strings.</returns>
		public IEnumerable<string> GetConnectionStrings()
		{
			// Returns an empty sequence when connection string upgrading is off. Being an
			// iterator, nothing here runs until the result is enumerated.
			if (!Context.UpgradeConnectionStrings)
				yield break;

			bool isForUpgrade = this.IsForUpgrade;

			// Only items derived from ProjectItemBase contribute, and other item kinds are
			// skipped.
			foreach (IUpgradeItem item in this.Items)
			{
				ProjectItemBase projectItem = item as ProjectItemBase;
				if (projectItem != null)
				{
					foreach (ConnectionString connString in projectItem.GetConnectionStrings())
					{
						yield return connString.Content;
					}
				}
			}
		}

		/// <summary>
		/// Collects the project paths of the solution and all project references of all items that are nested within the solution.
		/// </summary>
		/// <returns>The project paths and the project references.</returns>
		public IEnumerable<string> GetProjectReferences()
		{
			if (!Context.UpgradeProjectReferences)
				yield break;

			bool isForUpgrade = this.IsForUpgrade;

			// The paths of every project in the solution come first, including ones that were not
			// added as upgrade items, and are followed by the references of the added items.
			foreach (IProject item in this.solution.Projects)
			{
				yield return item.ProjectPath;
			}

			foreach (IUpgradeItem item in this.Items)
			{
				ProjectItemBase projectItem = item as ProjectItemBase;
				if (projectItem != null)
				{
					foreach (ProjectReference projectRef in projectItem.GetProjectReferences())
					{
						yield return projectRef.Include;
					}
				}
			}
		}

		/// <summary>
		/// Sets the strings to update.
		/// </summary>
		/// <param name="connStringPairs">The key-value pair of course string replacements.</param>
		public void SetConnectionStringsToUpdate(Dictionary<string, string> connStringPairs)
		{
			if (!Context.UpgradeConnectionStrings)
				return;

			bool isForUpgrade = this.IsForUpgrade;

			foreach (IUpgradeItem item in this.Items)
			{
				ProjectItemBase projectItem = item as ProjectItemBase;
				if (projectItem != null)
				{
					projectItem.SetConnectionStringsToUpdate(connStringPairs);
				}
			}
		}

		/// <summary>
		/// Sets the AssemlyNames to update.
		/// </summary>
		/// <param name="projectReferencesToUpdate">The key-value pair of course string replacements.</param>
		internal void SetProjectReferencesToUpdate(Dictionary<string, string> projectReferencesToUpdate)
		{
			if (!Context.UpgradeProjectReferences)
				return;

			bool isForUpgrade = this.IsForUpgrade;

			// The same dictionary is stored for the solution file and passed to every project
			// item, so all of them share one instance.
			this.projectReferencesToUpdate = projectReferencesToUpdate;

			foreach (IUpgradeItem item in this.Items)
			{
				ProjectItemBase projectItem = item as ProjectItemBase;
				if (projectItem != null)
				{	
					projectItem.SetProjectReferencesToUpdate(projectReferencesToUpdate);
				}
			}
		}
	}
}
