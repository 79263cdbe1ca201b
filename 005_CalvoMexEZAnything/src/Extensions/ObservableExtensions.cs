/*
 * Wraps each observed value with a fixed sender into an EventPattern, producing a source that can
 * be used like a standard .NET event.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;

namespace CalvoMex.EZAnything.Extensions
{

    public static class ObservableExtensions
    {

        public static IEventPatternSource<TEventArgs> ToEventPattern<TEventArgs>(this IObservable<TEventArgs> source, object sender)
        {
            return source.Select((e) => new EventPattern<TEventArgs>(sender, e)).ToEventPattern();
        }

    }

}
