/*
 * Wraps an observable stream of collection-change patterns so that it can be consumed as an
 * ordinary NotifyCollectionChangedEventHandler event.
 */
using System;
using System.Collections.Specialized;
using System.Reactive;

namespace CalvoMex.Events.Sources
{
    public class CollectionChangedSource : EventPatternSourceBase<object, NotifyCollectionChangedEventArgs>
    {
        public CollectionChangedSource(IObservable<EventPattern<object, NotifyCollectionChangedEventArgs>> source)
            : base(source, (h, evt) => h(evt.Sender, evt.EventArgs))
        {
        }

        public event NotifyCollectionChangedEventHandler Event
        {
            // The handler itself is the key that Remove later looks up, while the lambda adapts it
            // to the plain action the base class invokes with sender and args.
            add => Add(value, (s, e) => value(s, e));
            remove => Remove(value);
        }
    }
}
