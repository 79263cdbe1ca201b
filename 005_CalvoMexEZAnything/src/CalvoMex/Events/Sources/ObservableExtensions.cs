/*
 * Turns observable streams of change notifications into the event sources in this namespace, which
 * raise ordinary .NET events.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Linq;

namespace CalvoMex.Events.Sources
{
    public static class ObservableExtensions
    {
        public static CollectionChangedSource ToCollectionChangedSource(
            this IObservable<EventPattern<object, NotifyCollectionChangedEventArgs>> source) =>
            new CollectionChangedSource(source);

        /// <summary>
        /// Each incoming args is paired with the fixed sender; EventPattern&lt;T&gt; derives from
        /// EventPattern&lt;object, T&gt;, so covariance lets the result flow into the overload
        /// above.
        /// </summary>
        public static CollectionChangedSource ToCollectionChangedSource(
                this IObservable<NotifyCollectionChangedEventArgs> source, object sender) =>
            source.Select(e => new EventPattern<NotifyCollectionChangedEventArgs>(sender, e))
                .ToCollectionChangedSource();

        public static PropertyChangedSource ToPropertyChangedSource(
            this IObservable<EventPattern<object, PropertyChangedEventArgs>> source) =>
            new PropertyChangedSource(source);

        /// <summary>
        /// This is the same pairing as the collection overload: every subscriber receives the given
        /// sender rather than the stream's own origin.
        /// </summary>
        public static PropertyChangedSource ToPropertyChangedSource(
                this IObservable<PropertyChangedEventArgs> source, object sender) =>
            source.Select(e => new EventPattern<PropertyChangedEventArgs>(sender, e))
                .ToPropertyChangedSource();
    }
}
