namespace Telerik.OpenAccess.Tools.Services.Logging
{
	/// <summary>
	/// Represents an instance of result log item for analyzed items.
	/// </summary>
	public class LogItem
	{
		/// <summary>
		/// One log event. SaveLog writes EventType, ActionType, SourceItem and Message as
		/// attributes of an Event element. ItemName is not written.
		/// </summary>
		private ActionType actionType;
		private EventType eventType;
		private string itemName;
		private string sourceItem;
		private string message;

		/// <summary>
		/// Gets or sets the type of the action.
		/// </summary>
		/// <value>The type of the action.</value>
		public ActionType ActionType
		{
			get
			{
				return this.actionType;
			}

			set
			{
				this.actionType = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the type of the event.
		/// </summary>
		/// <value>The type of the event.</value>
		public EventType EventType
		{
			get
			{
				return this.eventType;
			}

			set
			{
				this.eventType = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the item.
		/// </summary>
		/// <value>The name of the item.</value>
		public string ItemName
		{
			get
			{
				return this.itemName;
			}

			set
			{
				this.itemName = value;
			}
		}

		/// <summary>
		/// Gets or sets the source item.
		/// </summary>
		/// <value>The source item.</value>
		public string SourceItem
		{
			get
			{
				return this.sourceItem;
			}

			set
			{
				this.sourceItem = value;
			}
		}

		/// <summary>
		/// Gets or sets the message.
		/// </summary>
		/// <value>The message.</value>
		public string Message
		{
			get
			{
				return this.message;
			}

			set
			{
				this.message = value;
			}
		}
	}
}
