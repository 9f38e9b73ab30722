/*
 * Keeps an in-memory list of log entries and moves it to and from an XML file. LogEvent appends
 * entries. SaveLog writes the whole list as a log root of event elements, then deploys log
 * resources beside the file. OpenLog reads such a file back and appends what it finds. All three
 * work on the protected logItems list, which a subclass also exposes.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Telerik.OpenAccess.Tools.Interfaces;
using Telerik.OpenAccess.Tools.Utilities;


namespace Telerik.OpenAccess.Tools.Services
{
    public class LoggerService : ILoggerService 
    {
        /// <summary>
        /// Both LogEvent and OpenLog append to this list and nothing here clears it, so opening a
        /// file twice duplicates its entries.
        /// </summary>
        protected LogItems logItems;

        public LoggerService()
        {
            logItems = new LogItems();
        }

        public void OpenLog(string fileName)
        {
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(fileName))
            {
              // A file without a log element, or a log without event children, yields no entries
              // and no error.
              if (reader.ReadToDescendant("log"))
              {
                if (reader.ReadToDescendant("event"))
                {
                  do
                  {
                    LogItem item = new LogItem();
                    if (reader.MoveToAttribute("action"))
                    {
                      // Enum.Parse throws if the attribute text is not an ActionType member name;
                      // an absent attribute leaves the property at its default.
                      item.ActionType = (ActionType)Enum.Parse(typeof(ActionType), reader.Value); 
                    }

                    if (reader.MoveToAttribute("type"))
                    {
                      item.EventType = (EventType)Enum.Parse(typeof(EventType), reader.Value);
                    }

                    if (reader.MoveToAttribute("name"))
                    {
                      item.ItemName = reader.Value;
                    }

                    if (reader.MoveToAttribute("path"))
                    {
                      item.FilePath = reader.Value;
                    }

                    // Moves the reader from the last visited attribute back to the event element
                    // so its text can be read as the message.
                    if (reader.MoveToElement())
                    {
                      item.Message = reader.ReadElementContentAsString();
                    }

                    logItems.Add(item);
                  } while (reader.ReadToNextSibling("event"));
                }
              }
            }
        }

        public void SaveLog(string fileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            // Create the XmlWriter object and write some content.
            using (XmlWriter writer = XmlWriter.Create(fileName, settings))
            {
              if (writer != null)
              {
                writer.WriteStartDocument();
                writer.WriteStartElement("log");
              
                foreach (var item in logItems)
                {
                  writer.WriteStartElement("event");
                  // Unknown kinds and empty strings are left out as attributes, so OpenLog leaves
                  // those properties unset when reading the file back.
                  if (item.ActionType != ActionType.Unknown)
                  {
                    writer.WriteAttributeString("action", item.ActionType.ToString());
                  }
                  if(item.EventType != EventType.Unknown)
                  {
                    writer.WriteAttributeString("type", item.EventType.ToString());
                  }
                  if (!String.IsNullOrEmpty(item.ItemName))
                  {
                    writer.WriteAttributeString("name", item.ItemName);
                  }
                  if (!string.IsNullOrEmpty(item.FilePath))
                  {
                    writer.WriteAttributeString("path",item.FilePath);
                  }
                  if (!String.IsNullOrEmpty(item.Message))
                  {
                    // The message becomes the element's text content, which is where OpenLog reads
                    // it from.
                    writer.WriteString(item.Message);
                  }
                  writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
              }
            }

            //Deploy resource file 
            string fileDir = Path.GetDirectoryName(fileName);
            // Runs after the using block has closed the file, with the directory that contains the
            // log file.
            Telerik.OpenAccess.Upgrade.Engine.Services.Logging.LoggerHelper.DeployLogResources(fileDir);           
        }

        /// <summary>
        /// Only records the entry in memory; nothing reaches disk until SaveLog is called.
        /// </summary>
        public void LogEvent(ActionType actionType, EventType eventType, string itemName, string filePath, string message)
        {
            LogItem logEvent = new LogItem();
            logEvent.ActionType = actionType;
            logEvent.EventType = eventType;
            logEvent.ItemName = itemName;
            logEvent.FilePath = filePath;
            logEvent.Message = message;
            logItems.Add(logEvent);
        }
    }
}
