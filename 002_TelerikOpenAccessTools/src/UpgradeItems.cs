/*
 * A named list of IUpgradeItem entries that adds no behaviour beyond List.
 */
using System.Collections.Generic;

using Telerik.OpenAccess.Tools.Interfaces;

namespace Telerik.OpenAccess.Tools
{
	internal class UpgradeItems : List<IUpgradeItem>
	{
		public UpgradeItems()
		{
		}
	}
}
