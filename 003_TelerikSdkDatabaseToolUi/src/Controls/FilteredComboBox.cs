using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telerik.Sdk.DatabaseToolUi.Controls
{
    /// <summary>
    /// An editable combo box whose list narrows to the items that contain the typed text, so an
    /// existing item can be picked or a new name typed.
    /// </summary>
    public class FilteredComboBox : ComboBox
    {
        public FilteredComboBox()
        {
            this.IsEditable = true;
            this.IsTextSearchEnabled = false;
            this.StaysOpenOnEdit = true;
            this.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(this.OnTextChanged));
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            string text = this.Text;

            // Picking an item writes its text into the box; the whole list stays then.
            if (this.SelectedItem != null && this.TextOf(this.SelectedItem) == text)
            {
                this.Items.Filter = null;
                return;
            }

            // The selected item stays in the list while a new name is typed over it.
            object selected = this.SelectedItem;
            this.Items.Filter = item => item == selected || string.IsNullOrEmpty(text) || this.TextOf(item).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;

            if (this.IsKeyboardFocusWithin)
            {
                this.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// The text an item shows: its DisplayMemberPath property, or the item itself.
        /// </summary>
        private string TextOf(object item)
        {
            var property = string.IsNullOrEmpty(this.DisplayMemberPath) ? null : item.GetType().GetProperty(this.DisplayMemberPath);
            return Convert.ToString(property != null ? property.GetValue(item, null) : item);
        }
    }
}
