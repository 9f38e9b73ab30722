/*
 * Watches Visual Studio solution events and decides whether to auto-start an upgrade wizard when
 * an opened solution or project references an assembly of a supported product that is older than
 * an installed version of that product. OnAfterOpenProject records each project by full path.
 * Projects opened during solution load only set a pending flag, which OnAfterOpenSolution
 * consumes, while projects added to an already open solution trigger at once. Verification walks
 * project kinds: solution folders recurse, C#, VB and J# projects read references from the project
 * file, and web sites scan .config files and bin folders. The auto-start switch is kept under a
 * current-user registry key and written back, with unsubscription, on Dispose.
 */
using System;
using System.Reflection;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;

using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Tools.Utilities;

namespace Telerik.OpenAccess.Tools
{
	internal class UpgradeWizardHost : IServiceProvider, IAutoStartService, IVsSolutionEvents, IDisposable
	{
		IServiceProvider serviceProvider;
		/// <summary>
		/// Keyed by project full path, valued by project name, so a project reported twice in one
		/// solution session is verified once; emptied when the solution closes.
		/// </summary>
		StringDictionary openedProjects;
		Products supportedProducts;
		/// <summary>
		/// Cookie returned by AdviseSolutionEvents; UnadviseSolutionEvents needs the same value to
		/// detach this listener.
		/// </summary>
		uint solutionEventsCookie;
		bool autoStartEnabled;
		/// <summary>
		/// Set while a solution is still loading and a project qualified; OnAfterOpenSolution
		/// clears it and starts the wizard once, after all projects are in.
		/// </summary>
		bool autoStartPending;

		bool IAutoStartService.AutoStartEnabled
		{
			get { return autoStartEnabled; }
			set { autoStartEnabled = value; }
		}

		public UpgradeWizardHost(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
			openedProjects = new StringDictionary();
			// Auto start is on until LoadRegistrySettings finds a stored value saying otherwise.
			autoStartEnabled = true;
			autoStartPending = false;
		}

		void LoadSupportedProducts()
		{
			supportedProducts = new Products();
		}

		public void StartUpgradeWizard()
		{
			StartUpgradeWizard(null);
		}

		void AutoStartUpgradeWizard()
		{
			Version latestVersion = GetLatestVersion();
			StartUpgradeWizard(latestVersion);
		}
		
		void StartUpgradeWizard(Version version)
		{
			// do nothing
		}

		/// <summary>
		/// Returns the highest Version among installed products, or null when none is installed;
		/// with installed 2.0 and 2.5 and an uninstalled 3.0 it returns 2.5. Needs
		/// supportedProducts to have been filled by LoadSupportedProducts.
		/// </summary>
		Version GetLatestVersion()
		{
			Version latestVersion = null;
			foreach (Product product in supportedProducts)
			{
				if (!product.IsInstalled)
					continue;
				Version version = product.Version;
				if (null == latestVersion || latestVersion < version)
					latestVersion = version;
			}
			return latestVersion;
		}

		/// <summary>
		/// UpgradeWizardAutoStart wins when present; the inverted AutoStartDisabled value is read
		/// only when it is absent, and with neither value or no key the current setting stays.
		/// </summary>
		void LoadRegistrySettings()
		{
            using (RegistryKey subKey = Registry.CurrentUser.OpenSubKey(@"Software\Telerik\Reporting"))
			{
				if (null != subKey)
				{
					object data = subKey.GetValue("UpgradeWizardAutoStart");
					if (null != data)
					{
						// A stored DWORD converts as nonzero to true and zero to false.
						autoStartEnabled = Convert.ToBoolean(data);
					}
					else
					{
						data = subKey.GetValue("AutoStartDisabled");
						if (null != data)
							autoStartEnabled = !Convert.ToBoolean(data);
					}
				}
			}
		}

		void SaveRegistrySettings()
		{
            using (RegistryKey subKey = Registry.CurrentUser.CreateSubKey(@"Software\Telerik\Reporting"))
			{
				if (null != subKey)
				{
					subKey.SetValue("UpgradeWizardAutoStart"
						, autoStartEnabled, RegistryValueKind.DWord);
					// Passing false means no exception when the value is missing; removing it
					// leaves UpgradeWizardAutoStart as the only stored setting.
					subKey.DeleteValue("AutoStartDisabled", false);
				}
			}
		}

		void SubscribeSolutionEvents()
		{
			IVsSolution vsSolution = (IVsSolution)serviceProvider.GetService(typeof(SVsSolution));
			if (null != vsSolution)
				vsSolution.AdviseSolutionEvents(this, out solutionEventsCookie);
		}

		void UnsubscribeSolutionEvents()
		{
			IVsSolution vsSolution = (IVsSolution)serviceProvider.GetService(typeof(SVsSolution));
			if (null != vsSolution)
				vsSolution.UnadviseSolutionEvents(solutionEventsCookie);
		}

		/// <summary>
		/// Asks the hierarchy root for its automation object; the result is null when that object
		/// is not an EnvDTE Project.
		/// </summary>
		static Project GetProject(IVsHierarchy hierarchy)
		{
			object projectObject;
			hierarchy.GetProperty(VSConstants.VSITEMID_ROOT
				, (int)__VSHPROPID.VSHPROPID_ExtObject, out projectObject);
			return (projectObject as Project);
		}

		/// <summary>
		/// Stops at the first top-level project that qualifies, so later projects are not opened or
		/// parsed.
		/// </summary>
		bool VerifySolution(Solution solution)
		{
			if (null != solution.Projects)
			{
				foreach (Project project in solution.Projects)
				{
					if (VerifyProject(project))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Routes by project kind; any kind not listed, such as an unknown project type, counts as
		/// not qualifying.
		/// </summary>
		bool VerifyProject(Project project)
		{
			// Project kind GUIDs
			// {F184B08F-C81C-45F6-A57F-5ABD9991F28F} : Visual Basic.NET
			// {E24C65DC-7377-472b-9ABA-BC803B73C61A} : Web Site Project
			// {FAE04EC0-301F-11D3-BF4B-00C04F79EFBC} : Visual C#
			// {66A26720-8FB5-11D2-AA7E-00C04F688DDE} : Solution Folder
			// {E6FDF86B-F3D1-11D4-8576-0002A516ECE8} : Visual J#
			switch (project.Kind)
			{
				case EnvDTE.Constants.vsProjectKindSolutionItems:
					return VerifyProjectFolder(project);
				case ProjectKinds.ProjectKindCSharp:
				case ProjectKinds.ProjectKindVB:
				case ProjectKinds.ProjectKindJSharp:
					return VerifyProjectReferences(project);
				case ProjectKinds.ProjectKindWeb:
					return VerifyWebSite(project);
			}
			return false;
		}

		/// <summary>
		/// Only items that carry a SubProject are followed, so plain files placed in a solution
		/// folder are ignored.
		/// </summary>
		bool VerifyProjectFolder(Project project)
		{
			if (null != project.ProjectItems)
			{
				foreach (EnvDTE.ProjectItem projectItem in project.ProjectItems)
				{
					Project subProject = projectItem.SubProject;
					if (null != subProject)
					{
						if (VerifyProject(subProject))
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Include is preferred and Exclude used as a fallback; a reference with neither is
		/// skipped. A reference given by a simple name only parses with a null Version and so fails
		/// VerifyAssemblyName.
		/// </summary>
		bool VerifyProjectReferences(Project project)
		{
			ProjectFile projectFile = new ProjectFile(project.FullName);
			foreach (AssemblyReference assemblyReference in projectFile.AssemblyReferences)
			{
				AssemblyName assemblyName = null;
				if (!string.IsNullOrEmpty(assemblyReference.Include))
				{
					assemblyName = new AssemblyName(assemblyReference.Include);
				}
				else if (!string.IsNullOrEmpty(assemblyReference.Exclude))
				{
					assemblyName = new AssemblyName(assemblyReference.Exclude);
				}
				if (null != assemblyName)
				{
					if (VerifyAssemblyName(assemblyName))
						return true;
				}
			}
			return false;
		}

		bool VerifyWebSite(Project project)
		{
			if (null != project.ProjectItems)
			{
				foreach (EnvDTE.ProjectItem projectItem in project.ProjectItems)
				{
					if (VerifyWebSiteItem(projectItem))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A .config file or a folder named bin returns its own check result directly, so a bin
		/// folder's children are never walked here; every other item recurses into its children.
		/// </summary>
		bool VerifyWebSiteItem(EnvDTE.ProjectItem projectItem)
		{
			// Physical File
			// {6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}

			// Physical Folder
			// {6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}
			switch (projectItem.Kind)
			{
				case EnvDTE.Constants.vsProjectItemKindPhysicalFile:
					if (projectItem.Name.EndsWith(".config", StringComparison.OrdinalIgnoreCase))
						return VerifyConfigFile(projectItem);
					break;
				case EnvDTE.Constants.vsProjectItemKindPhysicalFolder:
					if (projectItem.Name.Equals("bin", StringComparison.OrdinalIgnoreCase))
						return VerifyBinaryFolder(projectItem);
					break;
			}
			if (null != projectItem.ProjectItems)
			{
				foreach (EnvDTE.ProjectItem subItem in projectItem.ProjectItems)
				{
					if (VerifyWebSiteItem(subItem))
						return true;
				}
			}
			return false;
		}

		bool VerifyBinaryFolder(EnvDTE.ProjectItem projectItem)
		{
			// The item's first file name serves as the folder path scanned for .dll files.
			BinaryFolder binaryFolder = new BinaryFolder(projectItem.FileNames[0]);
			foreach (AssemblyName assemblyName in binaryFolder.AssemblyNames)
			{
				if (VerifyAssemblyName(assemblyName))
					return true;
			}
			return false;
		}

		bool VerifyConfigFile(EnvDTE.ProjectItem projectItem)
		{
			ConfigFile configFile = new ConfigFile(projectItem.FileNames[0]);
			foreach (ConfigReference configReference in configFile.ConfigReferences)
			{
				if (!string.IsNullOrEmpty(configReference.Assembly))
				{
					AssemblyName assemblyName
						= new AssemblyName(configReference.Assembly);
					if (VerifyAssemblyName(assemblyName))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True only when the name has a version, belongs to a supported product, and some
		/// installed product has a higher version; a 1.0 reference with 2.0 installed gives true,
		/// with 1.0 installed false.
		/// </summary>
		bool VerifyAssemblyName(AssemblyName assemblyName)
		{
			if (null == assemblyName.Version)
				return false;
			if (!supportedProducts.ContainsAssembly(assemblyName))
				return false;
			foreach (Product product in supportedProducts)
			{
				if (!product.IsInstalled)
					continue;
				if (product.Version > assemblyName.Version)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Nulling serviceProvider makes a second Dispose a no-op and makes GetService return null
		/// for everything but IAutoStartService.
		/// </summary>
		public void Dispose()
		{
			if (null != serviceProvider)
			{
				try
				{
					UnsubscribeSolutionEvents();
					SaveRegistrySettings();
				}
				catch (Exception exception)
				{
					// Do not propagate exceptions here
					Trace.WriteLine(exception);
				}
				serviceProvider = null;
			}
		}

		#region IServiceProvider Members

		/// <summary>
		/// IAutoStartService is answered by this object even after Dispose; other requests go to
		/// the wrapped provider.
		/// </summary>
		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == typeof(IAutoStartService))
				return this;
			if (null == serviceProvider)
				return null;
			return serviceProvider.GetService(serviceType);
		}

		#endregion

		#region IVsSolutionEvents Members

		/// <summary>
		/// Emptying the map lets projects of the next solution be verified afresh, even if their
		/// paths repeat.
		/// </summary>
		int IVsSolutionEvents.OnAfterCloseSolution(object reserved)
		{
			if (openedProjects.Count > 0)
				openedProjects.Clear();
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnAfterLoadProject(IVsHierarchy stubHierarchy, IVsHierarchy realHierarchy)
		{
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnAfterOpenProject(IVsHierarchy hierarchy, int added)
		{
			if (autoStartEnabled)
			{
				try
				{
					Project project = GetProject(hierarchy);
					if (null != project && !openedProjects.ContainsKey(project.FullName))
					{
						openedProjects.Add(project.FullName, project.Name);
						if (!autoStartPending)
						{
							// Zero means the project opened as part of solution load, so the
							// decision is deferred; nonzero means it was added to an open solution
							// and the wizard starts at once. Once pending is set, later projects
							// are recorded but not verified.
							if (0 == added)
								autoStartPending = VerifyProject(project);
							else if (VerifyProject(project))
								AutoStartUpgradeWizard();
						}
					}
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
				}
			}
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnAfterOpenSolution(object reserved, int newSolution)
		{
			if (autoStartEnabled)
			{
				try
				{
					// No project event arrived, so the solution's projects are walked directly
					// through the DTE object.
					if (openedProjects.Count == 0)
					{
						// This solution was loaded without any projects
						DTE dte = (DTE)serviceProvider.GetService(typeof(DTE));
						if (null != dte)
						{
							Solution solution = dte.Solution;
							if (null != solution && solution.IsOpen)
							{
								// Verify whether this solution should auto start
								// the Upgrade Wizard
								autoStartPending = VerifySolution(solution);
							}
						}
					}
					if (autoStartPending)
					{
						// Cleared before starting so a wizard failure traced below does not leave
						// it set for the next solution.
						autoStartPending = false;
						AutoStartUpgradeWizard();
					}
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
				}
			}
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnBeforeCloseProject(IVsHierarchy hierarchy, int removed)
		{
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnBeforeCloseSolution(object reserved)
		{
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnBeforeUnloadProject(IVsHierarchy realHierarchy, IVsHierarchy stubHierarchy)
		{
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnQueryCloseProject(IVsHierarchy hierarchy, int removing, ref int cancel)
		{
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnQueryCloseSolution(object reserved, ref int cancel)
		{
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnQueryUnloadProject(IVsHierarchy realHierarchy, ref int cancel)
		{
			return VSConstants.S_OK;
		}

		#endregion
	}
}
