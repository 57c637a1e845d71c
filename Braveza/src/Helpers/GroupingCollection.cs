/*
 * Observable list tagged with a group key; the constructor adds items to the inner Items list
 * directly, so no change notifications are raised.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Braveza.Helpers
{
    public class GroupingCollection<K, T> : ObservableCollection<T>
    {
        public K Key { get; set; }

        public GroupingCollection(K key, IEnumerable<T> items)
        {
            Key = key;
            foreach (var item in items)
                this.Items.Add(item);
        }
    }
}
