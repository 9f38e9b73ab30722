/*
 * Applies text substitutions to a solution file: each key of ProjectReferences is replaced by its
 * value throughout the file, and the file is written back. Nothing happens when the file does not
 * exist.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Telerik.OpenAccess.Tools.Utilities
{
    internal class SolutionFile
    {
        #region Fields
        private string fileName;
        #endregion

        #region Properties
        public string FileName
        {
            get { return fileName; }
        }

        public Dictionary<string, string> ProjectReferences { get; set; }
        #endregion

        #region Constructor(s)
        public SolutionFile(string fileName)
        {
            this.fileName = fileName;
        }
        #endregion

        #region Member(s)
        internal void SaveProjectReferences()
        {
            if (File.Exists(FileName))
            {
                string content = File.ReadAllText(FileName);
                // ProjectReferences must be set before this call. Replacements run in dictionary
                // order, and each one sees the result of the previous ones, so {"A" to "B", "B" to
                // "C"} can turn A into C.
                foreach (var entry in this.ProjectReferences)
                {
                    content = content.Replace(entry.Key, entry.Value);
                }
                File.WriteAllText(FileName, content);
            }
        }
        #endregion
    }
}
