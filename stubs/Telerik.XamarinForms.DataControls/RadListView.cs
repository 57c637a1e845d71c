// Replacement for Telerik UI for Xamarin's list view, which no registry here serves: only the
// members Braveza uses. It keeps the rows, groups, sorts and filters them when ShownGroups is
// read, and raises ItemTapped for a tapped row; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls
{
    public enum SelectionMode
    {
        None,
        Single
    }

    public class RadListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadListView));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate { get; set; }
        public DataTemplate ItemSwipeContentTemplate { get; set; }
        public ListViewLinearLayout LayoutDefinition { get; set; }
        public SelectionMode SelectionMode { get; set; }

        public ObservableCollection<PropertyGroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<PropertyGroupDescriptor>();
        public ObservableCollection<PropertySortDescriptor> SortDescriptors { get; } = new ObservableCollection<PropertySortDescriptor>();
        public ObservableCollection<DelegateFilterDescriptor> FilterDescriptors { get; } = new ObservableCollection<DelegateFilterDescriptor>();

        public event EventHandler<ItemTapEventArgs> ItemTapped;

        /// <summary>
        /// What the list shows now: the rows that every filter keeps, in groups by the group
        /// descriptor's property (one group with a null key when there is none), groups in
        /// ascending key order, rows in the order of the sort descriptors.
        /// </summary>
        public IList<IGrouping<object, object>> ShownGroups
        {
            get
            {
                var rows = (ItemsSource ?? new object[0]).Cast<object>()
                    .Where(row => FilterDescriptors.All(filter => filter.Filter(row)))
                    .OrderBy(row => 0);
                foreach (var sort in SortDescriptors)
                {
                    rows = sort.SortOrder == SortOrder.Ascending
                        ? rows.ThenBy(row => ValueOf(row, sort.PropertyName))
                        : rows.ThenByDescending(row => ValueOf(row, sort.PropertyName));
                }

                var group = GroupDescriptors.FirstOrDefault();
                return rows.GroupBy(row => group == null ? null : ValueOf(row, group.PropertyName))
                    .OrderBy(x => x.Key)
                    .ToList();
            }
        }

        /// <summary>
        /// A tap on the row that shows this item.
        /// </summary>
        public void TapItem(object item)
        {
            ItemTapped?.Invoke(this, new ItemTapEventArgs(item));
        }

        /// <summary>
        /// Closes an open swipe; nothing is drawn, so there is nothing to close.
        /// </summary>
        public void EndItemSwipe(bool animate)
        {
        }

        private static object ValueOf(object row, string propertyName)
        {
            return row.GetType().GetProperty(propertyName)?.GetValue(row);
        }
    }
}

namespace Telerik.XamarinForms.DataControls.ListView
{
    public enum SortOrder
    {
        Ascending,
        Descending
    }

    public class PropertyGroupDescriptor
    {
        public string PropertyName { get; set; }
    }

    public class PropertySortDescriptor
    {
        public string PropertyName { get; set; }
        public SortOrder SortOrder { get; set; }
    }

    public class DelegateFilterDescriptor
    {
        public Func<object, bool> Filter { get; set; }
    }

    public class ItemTapEventArgs : EventArgs
    {
        public ItemTapEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }

    public class ListViewTemplateCell : ViewCell
    {
    }

    public class ListViewLinearLayout
    {
        public double ItemLength { get; set; }
    }
}
