using System.Collections;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;

namespace Telerik.OpenAccess.Tools.Interfaces
{
    /// <summary>
    /// Represents a Visual Studio solution.
    /// </summary>
    public interface ISolution
    {
        /// <summary>
        /// Gets the full path of the solution file.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Gets the name of the solution file.
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// Gets the solution's SourceControl object.
        /// </summary>
        SourceControl SourceControl { get; }

        /// <summary>
        /// Gets all projects in the solution.
        /// </summary>
        IList<IProject> Projects { get; }
    }

    /// <summary>
    /// Represents a Visual Studio project.
    /// </summary>
    public interface IProject
    {
        /// <summary>
        /// Gets all items in the project.
        /// </summary>
        IList<IProjectItem> ProjectItems { get; }

        /// <summary>
        /// Gets the string list of type GUIDs.
        /// </summary>
        string TypeGuids { get; }

        /// <summary>
        /// Gets the name of the project.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the full path and name of the project.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Gets the path of the project.
        /// </summary>
        string ProjectPath { get; }

        /// <summary>
        /// Gets whether the project's CodeModel object has been saved.
        /// </summary>
        bool Saved { get; }

        /// <summary>
        /// Triggers the Save method of the project.
        /// </summary>
        void Save(string fileName);

    }

    /// <summary>
    /// Represents an item in a Visual Studio project.
    /// </summary>
    public interface IProjectItem
    {
        /// <summary>
        /// Gets the project item's sub project.
        /// </summary>
        IProject SubProject { get; }

        /// <summary>
        /// Gets the count of the project item's files.
        /// </summary>
        int FileCount { get; }

        /// <summary>
        /// Gets the file path of the project item.
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// Gets the name of the project item.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the kind of the project item.
        /// </summary>
        string Kind { get; }

        /// <summary>
        /// Gets whether the project item's CodeModel object has been saved.
        /// </summary>
        bool Saved { get; }

        /// <summary>
        /// Gets all items in the project.
        /// </summary>
        IList<IProjectItem> ProjectItems { get; }

        /// <summary>
        /// Triggers the Save method of the project item.
        /// </summary>
        void Save(string fileName);
    }
}
