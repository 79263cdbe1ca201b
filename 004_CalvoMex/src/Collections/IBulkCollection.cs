using System.Collections.Generic;

namespace CalvoMex.Collections
{
    /// <summary>
    /// A collection that adds or removes many items with one change notification.
    /// </summary>
    public interface IBulkCollection<T>
    {
        void AddRange(IEnumerable<T> items);

        void RemoveRange(IEnumerable<T> items);
    }
}
