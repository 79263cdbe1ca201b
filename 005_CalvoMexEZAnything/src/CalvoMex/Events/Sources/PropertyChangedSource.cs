/*
 * Adapts an observable of property-change patterns into a PropertyChangedEventHandler event; each
 * added handler subscribes to the source, and removing it ends that subscription.
 */
using System;
using System.ComponentModel;
using System.Reactive;

namespace CalvoMex.Events.Sources
{
    public class PropertyChangedSource : EventPatternSourceBase<object, PropertyChangedEventArgs>
    {
        public PropertyChangedSource(IObservable<EventPattern<object, PropertyChangedEventArgs>> source)
            : base(source, (h, evt) => h(evt.Sender, evt.EventArgs))
        {
        }

        public event PropertyChangedEventHandler Event
        {
            add => Add(value, (s, e) => value(s, e));
            remove => Remove(value);
        }
    }
}
