/*
 * Exposes the base logger's live entry list to callers, not a copy.
 */
namespace Telerik.OpenAccess.Tools.Services
{
  public class UpgradeToolLoggerService : LoggerService
  {
    public LogItems GetLogItems
    {
      get { return this.logItems; }
    }
  }
}
