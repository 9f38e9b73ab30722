/*
 * Collects upgrade log events in memory and writes them out as an XML report styled by an XSLT
 * sheet. LogEvent appends one LogItem per call to the logItems list, which subclasses can read.
 * SaveLog turns that list, in call order, into UpgradeLog/Events/Event elements and then deploys
 * the stylesheet and images next to the file. ShowLog opens the saved log through LoggerHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Upgrade.Engine.Services.Logging;

namespace Telerik.OpenAccess.Tools.Services.Logging
{
	public class LoggerService : ILoggerService
	{
		#region Private readonly constants

		private const string EventTypeAttribute = "EventType";
		private const string SourceTypeAttribute = "SourceType";
		private const string SourceItemAttribute = "SourceItem";
		private const string MessageAttribute = "Message";

		private const string UpgradeLogAttribute = "UpgradeLog";
		private const string EventsAttribute = "Events";
		private const string EventAttribute = "Event";
		private const string ActionAttribute = "Action";

		#endregion

		#region Protected constants

		protected const string ProcessingInstructionTarget = "xml-stylesheet";
		/// <summary>
		/// The href is relative, so it resolves against the log file's own folder; SaveLog deploys
		/// the XSLT into that subfolder.
		/// </summary>
		protected const string ProcessingInstructionValueFormat = "type=\"text/xsl\" href=\"_ConvertModelWizard_Files\\UpgradeReferences.xslt\"";

		#endregion

		#region Protected fields

		/// <summary>
		/// UpgradeToolLoggerService returns this same list to its callers.
		/// </summary>
		protected List<LogItem> logItems;

		#endregion

		#region Constructors

		public LoggerService()
		{
			this.logItems = new List<LogItem>();
		}

		#endregion

		#region ILoggerService Members

		public void OpenLog(string fileName)
		{
		}

		public void SaveLog(string fileName)
		{
			XmlDocument xmlLogDocument = new XmlDocument();
			XmlNode docNode = xmlLogDocument.CreateXmlDeclaration("1.0", "utf-8", null);
			xmlLogDocument.AppendChild(docNode);
			// Appended before the root element, as an xml-stylesheet instruction must be, so the
			// report is transformed when opened.
			XmlProcessingInstruction pi = xmlLogDocument.CreateProcessingInstruction(ProcessingInstructionTarget, ProcessingInstructionValueFormat);
			xmlLogDocument.AppendChild(pi);

			XmlElement upgradeLog = xmlLogDocument.CreateElement(UpgradeLogAttribute);
			xmlLogDocument.AppendChild(upgradeLog);

			XmlElement events = xmlLogDocument.CreateElement(EventsAttribute);
			upgradeLog.AppendChild(events);

			foreach (LogItem logItem in this.logItems)
			{
				// Each item becomes one Event with EventType, Action, SourceItem and Message
				// attributes; ItemName is kept in the LogItem but not written.
				XmlElement eventElement = xmlLogDocument.CreateElement(EventAttribute);

				XmlAttribute eventTypeAttr = xmlLogDocument.CreateAttribute(EventTypeAttribute);
				eventTypeAttr.Value = logItem.EventType.ToString();
				eventElement.Attributes.Append(eventTypeAttr);

				XmlAttribute actionAttr = xmlLogDocument.CreateAttribute(ActionAttribute);
				actionAttr.Value = logItem.ActionType.ToString();
				eventElement.Attributes.Append(actionAttr);

				XmlAttribute sourceItemAttr = xmlLogDocument.CreateAttribute(SourceItemAttribute);
				sourceItemAttr.Value = logItem.SourceItem;
				eventElement.Attributes.Append(sourceItemAttr);

				XmlAttribute messageAttr = xmlLogDocument.CreateAttribute(MessageAttribute);
				messageAttr.Value = logItem.Message;
				eventElement.Attributes.Append(messageAttr);

				events.AppendChild(eventElement);
			}

			xmlLogDocument.Save(fileName);

			string baseFolder = Path.GetDirectoryName(fileName);
			// Resources are placed in the log's own directory, which matches the relative
			// stylesheet reference written above.
			LoggerHelper.DeployLogResources(baseFolder);
		}

		public void ShowLog(UpgradeContext upgradeContext)
		{
			LoggerHelper.ShowLog(upgradeContext);
		}

		public void LogEvent(ActionType actionType, EventType eventType, string itemName, string filePath, string message)
		{
			LogItem item = new LogItem();
			item.ActionType = actionType;
			item.EventType = eventType;
			item.ItemName = itemName;
			// The file path is stored as SourceItem, which is the value written to the SourceItem
			// attribute.
			item.SourceItem = filePath;
			item.Message = message;

			this.logItems.Add(item);
		}

		#endregion
	}
}
