using System.Collections;
using System.Collections.Specialized;
using System.Linq;

namespace CalvoMex.Collections.EventArgs
{
    /// <summary>
    /// A Reset that also hands on the items the collection held before it was cleared (a plain
    /// Reset carries no items).
    /// </summary>
    public class NotifyCollectionClearedEventArgs : NotifyCollectionChangedEventArgs
    {
        public IList ClearedItems { get; }

        public NotifyCollectionClearedEventArgs(IEnumerable clearedItems)
            : base(NotifyCollectionChangedAction.Reset)
        {
            ClearedItems = clearedItems.Cast<object>().ToList();
        }
    }
}
