/*
 * Exposes the logged items as the base class's own list, not a copy, so edits show in later saves.
 */
namespace Telerik.OpenAccess.Tools.Services.Logging
{
	using System.Collections.Generic;

	public class UpgradeToolLoggerService : LoggerService
	{
		public UpgradeToolLoggerService()
		{
		}

		public List<LogItem> GetLogItems
		{
			get
			{
				return this.logItems;
			}
		}
	}
}
