using System;

using Telerik.OpenAccess.Tools.Interfaces;

namespace Telerik.OpenAccess.Tools
{
    /// <summary>
    /// The context for the upgrade process.
    /// </summary>
    public class UpgradeContext : IServiceProvider
    {
		private IServiceProvider baseProvider;
        private ServiceContainer serviceContainer;

		private Products products;
		private Products silverlightProducts;
        private Version version;
        private string backupPath;
        private string logFileName;
        private string oaTargetsFileName;
        private bool showLogFile;
        private bool upgradeConnStrings;
        private bool upgradeProjectReferences;
        private bool forceUpgrade;

		internal Products Products
		{
			get { return products; }
			set { products = value; }
		}

		internal Products SilverlightProducts
		{
			get { return silverlightProducts; }
			set { silverlightProducts = value; }
		}
		
		/// <summary>
		/// Gets the OpenAcces product version for the upgrade wizard.
		/// </summary>
		public Version Version
		{
			get { return version; }
			set { version = value; }
		}

		/// <summary>
		/// Gets the backup path.
		/// </summary>
		public string BackupPath
		{
			get { return backupPath; }
			set { backupPath = value; }
		}

		/// <summary>
		/// Gets the name of the log file.
		/// </summary>
		public string LogFileName
		{
			get { return logFileName; }
			set { logFileName = value; }
		}

		/// <summary>
		/// Gets a value indicating whether to display the log file after the upgrade process completes.
		/// </summary>
		public bool ShowLogFile
		{
			get { return showLogFile; }
			set { showLogFile = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the connection strings upgrading is enabled.
		/// </summary>
		public bool UpgradeConnectionStrings
		{
			get { return upgradeConnStrings; }
			set { upgradeConnStrings = value; }
		}

		/// <summary>
		/// Gets a value indicating whether to upgrade the project references for .Net 4
		/// </summary>
		public bool UpgradeProjectReferences
		{
			get { return upgradeProjectReferences; }
			set { upgradeProjectReferences = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the upgrade operation is going to be forced.
		/// </summary>
		/// <remarks>A value of true will ignore the messages show in the upgrade wizard dialog.</remarks>
		public bool ForceUpgrade
		{
			// When true, the messages shown in the upgrade wizard dialog are ignored.
			get { return forceUpgrade; }
			set { forceUpgrade = value; }
		}

		/// <summary>
		/// Gets or sets the name of the OpenAccess targets file name.
		/// </summary>
		public string OpenAccessTargetsFileName
        {
            get { return oaTargetsFileName; }
            set { oaTargetsFileName = value; }
        }

		/// <summary>
		/// Initializes a new instance of the UpgradeContext class.
		/// </summary>
		public UpgradeContext(IServiceProvider baseProvider)
		{
			// The base provider may be null, and lookup then uses the local services only.
			this.baseProvider = baseProvider;
            this.serviceContainer = new ServiceContainer();
        }

		#region IServiceProvider Implementation

		public void AddService(Type serviceType, object serviceItem)
        {
            // The indexer adds or overwrites, so registering the same type twice replaces the
            // earlier service.
            this.serviceContainer[serviceType] = serviceItem;
        }

        public void RemoveService(Type serviceType)
        {
            this.serviceContainer.Remove(serviceType);
        }

        public object GetService(Type serviceType)
        {
            object serviceItem;

            // Services registered locally take precedence, and only missing types are asked of the
            // base provider.
            if (!serviceContainer.TryGetValue(serviceType, out serviceItem))
            {
                if (this.baseProvider != null)
                {
                    serviceItem = this.baseProvider.GetService(serviceType);
                }
            }

            // Returns null when the type is not registered here and there is no base provider, or
            // when the base provider lacks it.
            return serviceItem;
        }

        #endregion
	}
}
