/*
 * Represents one file or folder of a file-based project as an IProjectItem. It stores the path,
 * the last path segment as Name, and the kind constant given by the caller. It acts as a leaf:
 * SubProject and ProjectItems are null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using Telerik.OpenAccess.Tools.Interfaces;

namespace Telerik.OpenAccess.Tools.Implementations.FileBased
{
    public class ProjectItem : IProjectItem
    {
        #region Fields        
        private string filePath;
        private string itemName;
        private string itemKind;
        #endregion

        #region Constructors
        /// <summary>
        /// Both arguments must be non-empty, and an empty string throws ArgumentNullException just
        /// as null does.
        /// </summary>
        public ProjectItem(string fileName, string itemKind)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            if (string.IsNullOrEmpty(itemKind))
            {
                throw new ArgumentNullException("itemKind");
            }

            this.filePath = fileName;
            // For a folder path without a trailing separator this is the folder's own name, such
            // as bin.
            this.itemName = Path.GetFileName(fileName);
            this.itemKind = itemKind;
        }
        #endregion

        #region Members
        public void Save(string fileName)
        {
        }

        public override string ToString()
        {
            return Name;
        }

        public IProject SubProject
        {
            get { return null; }
        }

        public int FileCount
        {
            get 
            {
                // A folder counts only the files directly inside it, not those in subfolders, and
                // counts 0 if it no longer exists; any other kind counts as one file.
                if (Kind == EnvDTE.Constants.vsProjectItemKindPhysicalFolder)
                {
                    if (Directory.Exists(FilePath))
                    {
                        return Directory.GetFiles(FilePath).Length;
                    }
                    else
                    {
                        return 0;
                    }
                }

                return 1; 
            }
        }

        public string FilePath
        {
            get { return filePath; }
        }

        public string Name
        {
            get { return itemName; }
        }

        public bool Saved
        {
            get { return true; }
        }

        public string Kind
        {
            get { return itemKind; }
        }

        public IList<IProjectItem> ProjectItems
        {
            get { return null; }
        }
        #endregion
    }
}
