// Stand-in for the maker's data descriptors (Telerik.Windows.Data): the filter and sort
// descriptor collections a grid fills and 005's MainViewModel turns into query expressions.
// Stands on no WPF type.
namespace Telerik.Windows.Data
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    public enum FilterOperator
    {
        IsEqualTo,
        IsNotEqualTo,
        IsLessThan,
        IsLessThanOrEqualTo,
        IsGreaterThan,
        IsGreaterThanOrEqualTo,
        Contains,
        StartsWith
    }

    public class FilterDescriptor
    {
        public string Member { get; set; }

        public FilterOperator Operator { get; set; }

        public object Value { get; set; }
    }

    public class SortDescriptor
    {
        public string Member { get; set; }

        public ListSortDirection SortDirection { get; set; }
    }

    public class FilterDescriptorCollection : ObservableCollection<FilterDescriptor>
    {
    }

    public class SortDescriptorCollection : ObservableCollection<SortDescriptor>
    {
    }
}
