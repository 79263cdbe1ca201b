/*
 * Delays building the event stream until the first handler subscribes, then sends every later add
 * and remove to that one shared source.
 */
using CalvoMex.EZAnything.Extensions;

using System;
using System.Reactive;
using System.Threading;

namespace CalvoMex.EZAnything.Events
{

    public abstract class LazyEvent<TEventArgs>
    {

        private IEventPatternSource<TEventArgs>? source;

        protected abstract IObservable<TEventArgs> GetEvents();

        public event EventHandler<TEventArgs> Event
        {

            // CompareExchange keeps a single source when subscribers race, and the trailing read
            // picks up whichever instance was stored.
            add
            {
                (source ?? Interlocked.CompareExchange(ref source, GetEvents().ToEventPattern(this), null) ?? source!).OnNext += value;
            }

            remove
            {
                var current = source;
                if (current != null)
                {
                    current.OnNext -= value;
                }
            }

        }

    }

}
