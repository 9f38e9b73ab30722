/*
 * Wraps a Visual Studio automation project behind IProject and forwards name, path, saved state
 * and save calls to the EnvDTE object. The constructor works out the project type GUIDs once. It
 * asks the solution service, reached through GetService, for the aggregate GUID list in
 * GetProjectTypeGuids, and uses the DTE Kind when that gives nothing. Child items are wrapped as
 * ProjectItem objects on the first read of ProjectItems and then cached.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using Telerik.OpenAccess.Tools.Interfaces;

namespace Telerik.OpenAccess.Tools.Implementations.DTEBased
{
    internal class Project : IProject
    {
        #region Fields

        private EnvDTE.Project project;
        private List<IProjectItem> projectItems;
        /// <summary>
        /// Set once in the constructor to either the aggregate type GUID string or, when that is
        /// null or empty, the project's Kind.
        /// </summary>
        private string projectTypeGuids;

        #endregion

        #region Initialization

        public Project(EnvDTE.Project dteProject)
        {
            if (dteProject == null)
            {
                throw new ArgumentNullException("dteProject");
            }

            this.project = dteProject;

            string typeGuids = GetProjectTypeGuids(project);
            // An empty result covers a missing solution service, a failed lookup and a project
            // that is not aggregatable, so all three end with project.Kind.
            projectTypeGuids = string.IsNullOrEmpty(typeGuids) ? project.Kind : typeGuids;
        }

        /// <summary>
        /// Builds the wrapper list one level deep, and each ProjectItem builds its own children
        /// lazily. The list is left empty rather than null when DTE reports no item collection, so
        /// the getter does not rebuild it on the next read.
        /// </summary>
        private void InitializeProjectItems()
        {
            projectItems = new List<IProjectItem>();

            if (project.ProjectItems == null)
            {
                return;
            }

            foreach (EnvDTE.ProjectItem projectItem in project.ProjectItems)
            {
                projectItems.Add(new ProjectItem(projectItem));
            }
        }

        #endregion

        #region IProject Members

        public void Save(string fileName)
        {
            project.Save(fileName);
        }

        public string GetProjectTypeGuids(EnvDTE.Project proj)
        {
            string projectTypeGuids = string.Empty;
            Microsoft.VisualStudio.Shell.Interop.IVsHierarchy hierarchy = null;

            // get the service provider
            object service = GetService(proj.DTE, typeof(Microsoft.VisualStudio.Shell.Interop.IVsSolution).GUID);
            if (service == null)
            {
                return string.Empty;
            }

            // get the solution service and get the hierarchy based on the project's unique name
            Microsoft.VisualStudio.Shell.Interop.IVsSolution solution = (Microsoft.VisualStudio.Shell.Interop.IVsSolution)service;
            // 0 is S_OK. Any other HRESULT skips the aggregate lookup, and the method returns the
            // initial empty string.
            int result = solution.GetProjectOfUniqueName(proj.UniqueName, out hierarchy);

            // if a hierarchy was found, then get the extenedability interface for the  IVsAggregatableProject
            if (result == 0)
            {
                // This local shadows the project field, so inside this block project means the
                // hierarchy's aggregatable interface, not the wrapped DTE project.
                Microsoft.VisualStudio.Shell.Interop.IVsAggregatableProject project = hierarchy as Microsoft.VisualStudio.Shell.Interop.IVsAggregatableProject; //VS originated project
                if (project != null)
                {
                    // get the project type guids
                    result = project.GetAggregateProjectTypeGuids(out projectTypeGuids);
                }
            }

            // return the project type guid string
            return projectTypeGuids;
        }

        /// <summary>
        /// Treats the argument, here the DTE object, as an OLE service provider and passes the same
        /// GUID as both service ID and interface ID. A failed cast throws, while a failed query or
        /// a zero pointer gives null.
        /// </summary>
        public object GetService(object serviceProviderObject, Guid guid)
        {
            object service = null;
            Guid SIDGuid = guid;
            Guid IIDGuid = guid;
            Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider = (Microsoft.VisualStudio.OLE.Interop.IServiceProvider)serviceProviderObject;

            IntPtr servicePointer = IntPtr.Zero;
            int returnVal = serviceProvider.QueryService(ref SIDGuid, ref IIDGuid, out servicePointer);
            if (returnVal != Microsoft.VisualStudio.VSConstants.S_OK)
            {
                // VSConstants.S_FALSE could also be returned from QueryService, but this
                // would only be in error situations.
                return null;
            }

            // now see if we got the service
            if (!servicePointer.Equals(IntPtr.Zero))
            {
                // QueryService hands back a referenced pointer and the runtime wrapper takes its
                // own reference, so the raw pointer is released to keep the COM count balanced.
                service = System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(servicePointer);
                System.Runtime.InteropServices.Marshal.Release(servicePointer);
            }

            return service;
        }

        /// <summary>
        /// Cached after the first read, so items added to or removed from the DTE project later do
        /// not show up here.
        /// </summary>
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

        public string TypeGuids
        {
            get { return projectTypeGuids; }
        }

        public string Name
        {
            get { return project.Name; }
        }

        public string FullName
        {
            get { return project.FullName; }
        }

        public bool Saved
        {
            get { return project.Saved; }
        }

        public string ProjectPath
        {
            get { return FullName; }
        }

        #endregion
    }
}
