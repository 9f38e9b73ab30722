/*
 * Holds one log entry per event: its action and event kinds, the affected item's name and file
 * path, and a message. LogItems is the list that LoggerService fills, saves to XML and reloads.
 */
using System.Collections.Generic;

namespace Telerik.OpenAccess.Tools.Services
{ 
    public class LogItem
    {
        private ActionType actionType;
        private EventType eventType;
        private string itemName;
        private string filePath;
        private string message;

        public ActionType ActionType
        {
            get{return this.actionType;}
            set{this.actionType = value;}
        }

        public EventType EventType
        {
            get{return this.eventType;}
            set{this.eventType = value;}
        }

        public string ItemName
        {
            get{return this.itemName;}
            set{this.itemName = value;}
        }

        public string FilePath
        {
            get{return this.filePath;}
            set{this.filePath = value;}
        }

        public string Message
        {
            get { return this.message; }
            set { this.message = value; }
        }
    }

    /// <summary>
    /// Adds nothing to List&lt;LogItem&gt;; it only gives the shared collection a named type.
    /// </summary>
    public class LogItems : List<LogItem>
    {

    }
}
