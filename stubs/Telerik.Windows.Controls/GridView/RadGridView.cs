// Stand-in for the maker's grid view (RadGridView) where it sorts and filters on the server: a
// stock DataGrid whose column header click gives new SortDescriptors and whose filter box under
// each header gives new FilterDescriptors (Contains for text, IsEqualTo otherwise); a column the
// user cannot sort has no filter box. The rows stay in the order the items come.
namespace Telerik.Windows.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Windows.Data;

    public class RadGridView : DataGrid
    {
        public static readonly DependencyProperty FilterDescriptorsProperty = DependencyProperty.Register("FilterDescriptors",
            typeof(FilterDescriptorCollection), typeof(RadGridView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty SortDescriptorsProperty = DependencyProperty.Register("SortDescriptors",
            typeof(SortDescriptorCollection), typeof(RadGridView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly Dictionary<DataGridColumn, TextBox> filters = new Dictionary<DataGridColumn, TextBox>();

        public FilterDescriptorCollection FilterDescriptors
        {
            get { return (FilterDescriptorCollection)this.GetValue(FilterDescriptorsProperty); }
            set { this.SetValue(FilterDescriptorsProperty, value); }
        }

        public SortDescriptorCollection SortDescriptors
        {
            get { return (SortDescriptorCollection)this.GetValue(SortDescriptorsProperty); }
            set { this.SetValue(SortDescriptorsProperty, value); }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            foreach (DataGridColumn column in this.Columns.Where(c => c.CanUserSort))
            {
                TextBox filter = new TextBox();
                filter.LostFocus += (sender, args) => this.Filter();
                this.filters.Add(column, filter);
                column.Header = new StackPanel { Children = { new TextBlock { Text = Convert.ToString(column.Header) }, filter } };
            }
        }

        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            eventArgs.Handled = true;
            // The column's own SortDirection is reset whenever the items are replaced: the last
            // descriptor the grid gave tells the direction.
            SortDescriptor last = this.SortDescriptors == null ? null : this.SortDescriptors.FirstOrDefault(d => d.Member == eventArgs.Column.SortMemberPath);
            ListSortDirection direction = last != null && last.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            foreach (DataGridColumn column in this.Columns)
            {
                column.SortDirection = null;
            }
            eventArgs.Column.SortDirection = direction;
            this.SortDescriptors = new SortDescriptorCollection { new SortDescriptor { Member = eventArgs.Column.SortMemberPath, SortDirection = direction } };
        }

        private void Filter()
        {
            Type itemType = this.ItemsSource.GetType().GetInterfaces()
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GetGenericArguments()[0];
            FilterDescriptorCollection filterDescriptors = new FilterDescriptorCollection();
            foreach (KeyValuePair<DataGridColumn, TextBox> filter in this.filters.Where(f => f.Value.Text.Length > 0))
            {
                string member = filter.Key.SortMemberPath;
                Type type = itemType.GetProperty(member).PropertyType;
                type = Nullable.GetUnderlyingType(type) ?? type;
                object value;
                try
                {
                    value = type == typeof(string) ? filter.Value.Text : Convert.ChangeType(filter.Value.Text, type, CultureInfo.CurrentCulture);
                }
                catch (Exception exception) when (exception is FormatException || exception is OverflowException)
                {
                    // A value of another type filters nothing, as an empty box.
                    continue;
                }

                filterDescriptors.Add(new FilterDescriptor { Member = member, Operator = type == typeof(string) ? FilterOperator.Contains : FilterOperator.IsEqualTo, Value = value });
            }
            this.FilterDescriptors = filterDescriptors;
        }
    }
}
