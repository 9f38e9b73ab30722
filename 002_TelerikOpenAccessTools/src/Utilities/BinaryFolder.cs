/*
 * Holds the assembly names of a folder's .dll files read at construction and, on Save, syncs the
 * folder to that list. A .dll that is not a managed assembly makes GetAssemblyName throw, both
 * here and in Save.
 */
using System;
using System.Reflection;
using System.IO;

namespace Telerik.OpenAccess.Tools.Utilities
{
	internal class BinaryFolder
	{
		string filePath;
		AssemblyNames assemblyNames;

		public string FilePath
		{
			get { return filePath; }
		}
		public AssemblyNames AssemblyNames
		{
			get { return assemblyNames; }
		}

		public BinaryFolder(string filePath)
		{
			this.filePath = filePath;
			assemblyNames = new AssemblyNames();
			string[] fileNames = Directory.GetFiles(this.filePath, "*.dll");
			foreach (string fileName in fileNames)
			{
				AssemblyName assemblyName
					= AssemblyName.GetAssemblyName(fileName);
				assemblyNames.Add(assemblyName);
			}
		}

		/// <summary>
		/// Deletes first, then copies: a .dll whose name is not in the list is removed, then each
		/// listed name with a CodeBase is copied in from its local path. An existing file of the
		/// same name is never overwritten, even when its version differs.
		/// </summary>
		public void Save()
		{
			string[] fileNames = Directory.GetFiles(filePath, "*.dll");
			foreach (string fileName in fileNames)
			{
				AssemblyName assemblyName
					= AssemblyName.GetAssemblyName(fileName);
				if (!assemblyNames.Contains(assemblyName))
				{
					File.Delete(fileName);
				}
			}
			foreach (AssemblyName assemblyName in assemblyNames)
			{
				if (!string.IsNullOrEmpty(assemblyName.CodeBase))
				{
					Uri codeBase = new Uri(assemblyName.CodeBase);
					string sourceFileName = codeBase.LocalPath;
					string fileName = Path.GetFileName(sourceFileName);
					string destinationFileName = Path.Combine(filePath, fileName);
					if (!File.Exists(destinationFileName))
					{
						File.Copy(sourceFileName, destinationFileName);
					}
				}
			}
		}
	}
}
