using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using CalvoMex.Collections.EventArgs;

namespace CalvoMex.Extensions
{
    public static class CollectionSubscriptionExtensions
    {
        /// <summary>
        /// Keeps per-item subscriptions in step with a collection change: items that left are
        /// unsubscribed (the cleared items of a clear too) and items that came are subscribed.
        /// </summary>
        public static void HandleSubscriptionsOnCollectionChanged<T>(this IEnumerable<T> collection, Action<T> subscribe, Action<T> unsubscribe, NotifyCollectionChangedEventArgs e)
        {
            var removed = e is NotifyCollectionClearedEventArgs cleared ? cleared.ClearedItems : e.OldItems;
            foreach (var item in removed?.OfType<T>() ?? Enumerable.Empty<T>())
                unsubscribe(item);
            foreach (var item in e.NewItems?.OfType<T>() ?? Enumerable.Empty<T>())
                subscribe(item);
        }
    }
}
