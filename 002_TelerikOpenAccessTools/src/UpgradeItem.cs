/*
 * Base for one unit of upgrade work. Each public action (Backup, Restore, Analyze and Upgrade)
 * checks for cancellation, clears the last error and warning, and skips itself unless its flag is
 * set. It then calls the matching protected hook, shows progress (except when analyzing) and logs
 * the result, turning any exception into the Error text and a false return. Services such as
 * backup, progress, logging and the Visual Studio DTE come from the shared UpgradeContext, and a
 * missing service turns its step into a no-op. IsForUpgrade runs Analyze lazily on first read and
 * caches its answer.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EnvDTE;
using Telerik.OpenAccess.Tools.Utilities;
using Telerik.OpenAccess.Tools.Interfaces;

namespace Telerik.OpenAccess.Tools
{
	internal abstract class UpgradeItem : IUpgradeItem
    {
		#region Private fields
		private FileType fileType;
		private string fileName;
		private string filePath;
		private string itemName;
		/// <summary>
		/// Version found by analysis in the item's content; GetMapping uses it as the source
		/// release.
		/// </summary>
		private Version version;
		private string warning;
		private string error;

		private bool selected;

		private bool isForBackup;
		private bool isForRestore;
		/// <summary>
		/// Starts true so the first IsForUpgrade read triggers analysis; it is cleared after that
		/// run.
		/// </summary>
		private bool isForAnalyze;
		private bool isForUpgrade;

		private UpgradeContext context;
		#endregion

		#region Public properties
		public FileType FileType
		{
			get { return this.fileType; }
			protected set { this.fileType = value; }
		}

		public string FileName
		{
			get { return this.fileName; }
			protected set { this.fileName = value; }
		}

		public string FilePath
		{
			get { return this.filePath; }
			protected set { this.filePath = value; }
		}

		public string ItemName
		{
			get { return this.itemName; }
			protected set { this.itemName = value; }
		}

        public string FullName
		{
			// First non-empty value among file name, folder path and item name, or empty when all
			// three are unset.
			get
			{
				if (!String.IsNullOrEmpty(this.fileName))
				{
					return this.fileName;
				}
				else if (!String.IsNullOrEmpty(this.filePath))
				{
					return this.filePath;
				}
				else if (!String.IsNullOrEmpty(this.itemName))
				{
					return this.itemName;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		public string Description
		{
			get 
			{
				// Builds one labelled line per set value and trims the trailing newline, so an
				// item with only a name set yields a single Name line.
				StringBuilder buffer = new StringBuilder();

				if (!String.IsNullOrEmpty(this.itemName))
				{
					buffer.AppendFormat("Name: {0}\n", this.itemName);
				}

				if (this.fileType != FileType.Unknown)
				{
					buffer.AppendFormat("Type: {0}\n", this.fileType);
				}

				if (!String.IsNullOrEmpty(this.fileName))
				{
					buffer.AppendFormat("File: {0}\n", Path.GetFileName(this.fileName));
					buffer.AppendFormat("Path: {0}\n", this.fileName);
				}
				else if (!String.IsNullOrEmpty(this.filePath))
				{
					buffer.AppendFormat("Path: {0}\n", this.filePath);
				}

                if (null != this.version)
				{
					buffer.AppendFormat("Telerik.OpenAccess Version: {0}\n", this.version);
				}

				if (!String.IsNullOrEmpty(this.error))
				{
					buffer.AppendFormat("Error: {0}\n", this.error);
				}

				if (!String.IsNullOrEmpty(this.warning))
				{
					buffer.AppendFormat("Warning: {0}\n", this.warning);
				}

				return buffer.ToString().Trim();
			}
		}

		public Version Version
		{
			get { return this.version; }
			protected set { this.version = value; }
		}

		public string Warning
		{
			get { return this.warning; }
			protected set { this.warning = value; }
		}

		public string Error
		{
			get { return this.error; }
			protected set { this.error = value; }
		}

		public bool Selected
		{
			get { return this.selected; }
			set { this.selected = value; }
		}

		public bool IsForBackup
		{
			get { return this.isForBackup; }
			protected set { this.isForBackup = value; }
		}

		public bool IsForRestore
		{
			get { return this.isForRestore; }
			protected set { this.isForRestore = value; }
		}

		public bool IsForAnalyze
		{
			get { return this.isForAnalyze; }
			protected set { this.isForAnalyze = value; }
		}

		public bool IsForUpgrade
		{
			get 
			{
				// Reading this property can run Analyze, which may touch the disk and the editor.
				// The result is cached because the flag is cleared afterwards, so a cancelled or
				// failed analysis caches false. A direct call to Analyze does not fill this cache.
				if (this.isForAnalyze)
				{
					this.isForUpgrade = this.Analyze();
					this.isForAnalyze = false;
				}

				return this.isForUpgrade;
			}
			protected set { this.isForUpgrade = value; }
		}

		protected UpgradeContext Context
		{
			get { return this.context; }
		}

		protected Products Products
		{
			get { return this.context.Products; }
		}

		protected bool CancellationPending
		{
			get
			{
				// No worker service means no cancellation.
				IWorkerService workerService = (IWorkerService)this.context.GetService(typeof(IWorkerService));
				if ((null != workerService) && workerService.CancellationPending)
				{
					return true;
				}
				return false;
			}
		}
        #endregion

		#region Constructors
		protected UpgradeItem(UpgradeContext context)
		{
			this.context = context;

			this.selected = true;

			this.isForBackup = false;
			this.isForRestore = false;
			this.isForAnalyze = true;
			this.isForUpgrade = false;
		}
		#endregion

		#region Protected methods
		protected Mapping GetMapping()
		{
			// No target version means no mapping, and the callers' upgrades then change nothing.
			if (null == this.context.Version)
			{
				return null;
			}
			// Source is the version found by analysis, or the target itself when none was found;
			// an item at 1.5 with a 2.0 target asks for the 1.5 to 2.0 mapping.
			string sourceRelease = (null != this.version) ? this.version.ToString() : this.context.Version.ToString();
			string targetRelease = this.context.Version.ToString();

			return this.Products.GetUpgradeMapping(sourceRelease, targetRelease);
		}
        #endregion

        #region Public methods
		public virtual bool Backup()
		{
			// Cancellation returns false without clearing the previous error or warning.
			if (this.CancellationPending)
			{
				return false;
			}

			// Cleared on every action that gets past the cancellation check, so Error and Warning
			// describe that latest action.
			this.error = String.Empty;
			this.warning = String.Empty;

			// Nothing to do, or no backup service, counts as success.
			if (!this.IsForBackup)
			{
				return true;
			}

			IBackupService backupService = (IBackupService)this.context.GetService(typeof(IBackupService));
			if (null == backupService)
			{
				return true;
			}

			try
			{
				this.ShowProgress(ActionType.Backup);
				this.BackupInternal();
				this.LogAction(ActionType.Backup);
				return true;
			}
			catch (Exception exception)
			{
				// Only the message is kept for display; LogError records the full exception text,
				// including the stack trace.
				this.error = exception.Message;
				this.LogError(ActionType.Backup, exception);
				return false;
			}
		}

		public virtual bool Restore()
		{
			if (this.CancellationPending)
			{
				return false;
			}

			this.error = String.Empty;
			this.warning = String.Empty;

			if (!this.IsForRestore)
			{
				return true;
			}

			IBackupService backupService = (IBackupService)this.context.GetService(typeof(IBackupService));
			if (null == backupService)
			{
				return true;
			}

			try
			{
				this.ShowProgress(ActionType.Restore);
				this.RestoreInternal();
				this.LogAction(ActionType.Restore);
				return true;
			}
			catch (Exception exception)
			{
				this.error = exception.Message;
				this.LogError(ActionType.Restore, exception);
				return false;
			}
		}

		public virtual bool Analyze()
		{
			if (this.CancellationPending)
			{
				return false;
			}

			this.error = String.Empty;
			this.warning = String.Empty;

			// Returns true when analysis is switched off, which IsForUpgrade never hits because it
			// calls here only while the flag is set.
			if (!this.IsForAnalyze)
			{
				return true;
			}

			try
			{
				// A read-only file only adds a warning; analysis still runs, and the warning makes
				// LogAction log the event as a Warning.
				this.ValidatePrerequisites();
				bool result = this.AnalyzeInternal();
				this.LogAction(ActionType.Analyze);
				return result;
			}
			catch (Exception exception)
			{
				this.error = exception.Message;
				this.LogError(ActionType.Analyze, exception);
				return false;
			}
		}

		public virtual bool Upgrade()
		{
			if (this.CancellationPending)
			{
				return false;
			}

			this.error = String.Empty;
			this.warning = String.Empty;

			// May trigger analysis here if it has not run yet.
			if (!this.IsForUpgrade)
			{
				return true;
			}

			try
			{
				this.ShowProgress(ActionType.Upgrade);
				this.UpgradeInternal();
				this.LogAction(ActionType.Upgrade);
				return true;
			}
			catch (Exception exception)
			{
				this.error = exception.Message;
				this.LogError(ActionType.Upgrade, exception);
				return false;
			}
		}
		#endregion

		#region Private methods
		private void ShowProgress(ActionType actionType)
		{
			IProgressService progressService = (IProgressService)this.context.GetService(typeof(IProgressService));
			if (null != progressService)
			{
				string actionName;
				switch (actionType)
				{
				case ActionType.Unknown:
					actionName = "Processing: " + this.FullName;
					break;
				case ActionType.Backup:
					// Backup shows the folder path, not FullName.
					actionName = "Copying: " + this.FilePath;
					break;
				case ActionType.Restore:
					actionName = "Restoring: " + this.FullName;
					break;
				case ActionType.Analyze:
					actionName = "Analyzing: " + this.FullName;
					break;
				case ActionType.Upgrade:
					actionName = "Upgrading: " + this.FullName;
					break;
				default:
					actionName = "Processing: " + this.FullName;
					break;
				}

				progressService.ShowProgress(actionName);
			}
		}

		private void LogAction(ActionType actionType)
		{
			ILoggerService loggerService = (ILoggerService)this.context.GetService(typeof(ILoggerService));
			if (null != loggerService)
			{
				EventType eventType = EventType.Success;
				string description = string.Empty;
				// Error wins over warning; with neither set, the event is logged as Success with
				// an empty description.
				if (!String.IsNullOrEmpty(this.error))
				{
					eventType = EventType.Error;
					description = this.error;
				}
				else if (!String.IsNullOrEmpty(this.warning))
				{
					eventType = EventType.Warning;
					description = this.warning;
				}

				loggerService.LogEvent(actionType, eventType, this.itemName, this.FullName, description);
			}
		}

		private void LogError(ActionType actionType, Exception exception)
		{
			ILoggerService loggerService = (ILoggerService)this.context.GetService(typeof(ILoggerService));
			if (null != loggerService)
			{
				string description = exception.ToString();
				loggerService.LogEvent(actionType, EventType.Error, this.itemName, this.FullName, description);
			}
		}

		private void ValidatePrerequisites()
		{
			if (this.IsReadOnly())
			{
				string format = "The file is read-only: '{0}'!";
				this.warning = String.Format(format, this.fileName);
			}
		}

		private bool IsReadOnly()
		{
			// Content and Unknown items are never reported as read-only, and neither is a missing
			// file.
			if (this.fileType == FileType.Unknown || this.fileType == FileType.Content)
			{
				return false;
			}

			if (!File.Exists(this.fileName))
			{
				return false;
			}

			FileInfo info = new FileInfo(this.fileName);
			if (!info.IsReadOnly)
			{
				return false;
			}

			// Without DTE or source control, the read-only attribute alone decides.
			DTE dte = (DTE)this.context.GetService(typeof(DTE));
			if (null == dte)
			{
				return true;
			}

			SourceControl sourceControl = dte.SourceControl;
			if (null == sourceControl)
			{
				return true;
			}

			// With source control, a read-only file is reported when it is not under source
			// control or is already checked out, and is not reported when it is controlled but not
			// checked out.
			return (!sourceControl.IsItemUnderSCC(this.fileName) ||
					sourceControl.IsItemCheckedOut(this.fileName));
		}
        #endregion

        #region Protected virtual methods
        /// <summary>
        /// Default hooks do nothing, and a subclass that does not override AnalyzeInternal is never
        /// marked for upgrade.
        /// </summary>
        protected virtual void BackupInternal()
		{
		}

		protected virtual void RestoreInternal()
		{
		}

		protected virtual bool AnalyzeInternal()
		{
			return false;
		}

		protected virtual void UpgradeInternal()
		{
		}
        #endregion

        #region Overriden methods
		public override string ToString()
		{
			return this.Description;
		}
        #endregion
    }
}
