namespace Telerik.OpenAccess.Upgrade.Engine.Services.Logging
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Reflection;
	using EnvDTE;
	using Telerik.OpenAccess.Tools;

	/// <summary>
	/// Helper class for the logger services.
	/// </summary>
	class LoggerHelper
	{
		/// <summary>
		/// Deploys all needed log resources to the project
		/// </summary>
		/// <param name="baseFolder">Base folder, in which logging resources should be deployed</param>
		internal static void DeployLogResources(string baseFolder)
		{
			// Places the stylesheet, CSS and images in the folder the log's stylesheet instruction
			// points to.
			DeployResource(LoggingConstants.UpgradeReferencesLogXSLTFileName, baseFolder);
			DeployResource(LoggingConstants.UpgradeReferencesLogCSSFileName, baseFolder);
			DeployResource(LoggingConstants.UpgradeReferencesSuccessPngFileName, baseFolder);
			DeployResource(LoggingConstants.UpgradeReferencesWarningPngFileName, baseFolder);
			DeployResource(LoggingConstants.UpgradeReferencesErrorPngFileName, baseFolder);
			DeployResource(LoggingConstants.UpgradeReferencesUnknownPngFileName, baseFolder);
			DeployResource(LoggingConstants.UpgradeReferencesPlusGifFileName, baseFolder);
			DeployResource(LoggingConstants.UpgradeReferencesMinusGifFileName, baseFolder);
		}

		/// <summary>
		/// Shows the log file.
		/// </summary>
		/// <param name="context">Execution context of the current Conversion Wizard execution</param>
		public static void ShowLog(UpgradeContext context)
		{
			// Without a context or a DTE service nothing is shown.
			if (context == null)
			{
				return;
			}

			DTE dte = (DTE)context.GetService(typeof(DTE));
			if (dte == null)
			{
				return;
			}

			// Any failure to navigate inside the IDE falls back to an external browser.
			try
			{
				dte.ItemOperations.Navigate(context.LogFileName, vsNavigateOptions.vsNavigateOptionsDefault);
			}
			catch (Exception)
			{
				ShowLog(context.LogFileName);
			}
		}

		/// <summary>
		/// The resource name is ResourcesPath plus the file name. A missing resource is skipped
		/// silently, but the folder is still created.
		/// </summary>
		private static void DeployResource(string resourceName, string baseFolder)
		{
			Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(LoggingConstants.ResourcesPath + resourceName);

			string path = Path.Combine(baseFolder, LoggingConstants.UpgradeReferencesFilesDirectory);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			if (s != null)
			{
				byte[] byteData = new byte[s.Length];
				using (s) { s.Read(byteData, 0, byteData.Length); }

				string filePath = Path.Combine(path, resourceName);

				// Clears read-only so FileMode.Create can overwrite a previously deployed copy.
				if (File.Exists(filePath))
				{
					FileAttributes attributes = File.GetAttributes(filePath);
					File.SetAttributes(filePath, attributes &= ~FileAttributes.ReadOnly);
				}

				try
				{
					using (FileStream fs = new FileStream(filePath, FileMode.Create))
					{
						fs.Write(byteData, 0, byteData.Length);
					}
				}
				catch
				{
					// In case the deployment fails, the UpgradeReferences log will present only the log data in unformated xml document
				}
			}
		}

		/// <summary>
		/// Tries Internet Explorer, then the file's default handler. Errors from both are
		/// swallowed.
		/// </summary>
		private static void ShowLog(string fileName)
		{
			try
			{
				System.Diagnostics.Process.Start("iexplore.exe", fileName);
			}
			catch (Exception)
			{
				try
				{
					System.Diagnostics.Process.Start(fileName, string.Empty);
				}
				catch
				{
				}
			}
		}
	}
}
