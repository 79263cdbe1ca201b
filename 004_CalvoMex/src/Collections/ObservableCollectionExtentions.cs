/*
 * Replaces a collection's items with another's by clearing it and adding each item in order,
 * raising one Add event per item.
 */
using System.Collections.ObjectModel;
using MoreLinq;

namespace CalvoMex.Collections
{
    public static class ObservableCollectionExtentions
    {
        public static void Reset<T>(this ObservableCollection<T> list, ObservableCollection<T> newList)
        {
            list.Clear();
            newList.ForEach(list.Add);
        }
    }
}
