/*
 * Adds child items to an upgrade item and runs the actions over the resulting tree. SelectedItems
 * flattens the tree into the items the user selected, and the error, warning and count properties
 * scan that flattened list. Backup and Restore handle the container before its direct children,
 * while Upgrade handles the children first, so content the children change can be written by the
 * container last.
 */
using System;
using System.Collections.Generic;
using Telerik.OpenAccess.Tools.Interfaces;

namespace Telerik.OpenAccess.Tools
{
	internal abstract class UpgradeItemContainer : UpgradeItem
	{
		#region Private fields
		private UpgradeItems items;
		#endregion

		#region Public properties
		public UpgradeItems Items
		{
			get { return this.items; }
		}

		public IEnumerable<IUpgradeItem> SelectedItems
		{
			get
			{
				// Nested containers are walked even when they are not selected themselves, so
				// their selected children still appear; this container yields itself only if
				// selected.
				if (this.Selected)
				{
					yield return this;
				}
				foreach (IUpgradeItem item in this.items)
				{
					UpgradeItemContainer itemContainer = item as UpgradeItemContainer;
					if (null != itemContainer)
					{
						foreach (IUpgradeItem innerItem in itemContainer.SelectedItems)
						{
							yield return innerItem;
						}
					}
					else
					{
						if (item.Selected)
						{
							yield return item;
						}
					}
				}
			}
		}

		public bool HasErrors
		{
			get
			{
				foreach (IUpgradeItem item in this.SelectedItems)
				{
					if (!String.IsNullOrEmpty(item.Error))
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool HasWarnings
		{
			get
			{
				foreach (IUpgradeItem item in this.SelectedItems)
				{
					if (!String.IsNullOrEmpty(item.Warning))
					{
						return true;
					}
				}
				return false;
			}
		}

		public int BackupCount
		{
			get
			{
				int count = 0;
				foreach (IUpgradeItem item in this.SelectedItems)
				{
					if (item.IsForBackup)
					{
						count++;
					}
				}
				return count;
			}
		}

		public int RestoreCount
		{
			get
			{
				int count = 0;
				foreach (IUpgradeItem item in this.SelectedItems)
				{
					if (item.IsForRestore)
					{
						count++;
					}
				}
				return count;
			}
		}

		public int UpgradeCount
		{
			get
			{
				int count = 0;
				// Reading IsForUpgrade may run each item's analysis on first use.
				foreach (IUpgradeItem item in this.SelectedItems)
				{
					if (item.IsForUpgrade)
					{
						count++;
					}
				}
				return count;
			}
		}
		#endregion

		#region Constructors
		protected UpgradeItemContainer(UpgradeContext context)
			: base(context)
		{
			this.items = new UpgradeItems();
		}
		#endregion

		#region Overriden methods
        public override bool Backup()
        {
            if (this.CancellationPending)
            {
                return false;
            }

            // Runs this item's own backup regardless of its Selected flag; only the children are
            // filtered.
            bool success = base.Backup();

            foreach (IUpgradeItem item in this.Items)
            {
                if (item.Selected)
                {
                    // The &= operator does not short-circuit, so a failed child does not stop
                    // later children from running.
                    success &= item.Backup();
                }
            }

            return success;
        }

		public override bool Restore()
        {
            if (this.CancellationPending)
            {
                return false;
            }

            bool success = base.Restore();

            foreach (IUpgradeItem item in this.Items)
            {
                if (item.Selected)
                {
                    success &= item.Restore();
                }
            }

            return success;
        }

		public override bool Upgrade()
        {
            if (this.CancellationPending)
            {
                return false;
            }

            bool success = true;

            foreach (IUpgradeItem item in this.Items)
            {
                // Here, as in Backup and Restore, an unselected nested container is skipped along
                // with all its children, unlike in SelectedItems.
                if (item.Selected)
                {
                    success &= item.Upgrade();
                }
            }

            // Starts from true instead of calling base first, so the container's own result joins
            // only after its children's.
            success &= base.Upgrade();

            return success;
        }
		#endregion
	}
}
