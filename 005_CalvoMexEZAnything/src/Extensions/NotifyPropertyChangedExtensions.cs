/*
 * Turns INotifyPropertyChanged notifications into observables, either for every change or only for
 * changes that match one property name.
 */
using CalvoMex.Extensions;

using System;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Linq;

namespace CalvoMex.EZAnything.Extensions
{

    public static class NotifyPropertyChangedExtensions
    {

        public static IObservable<PropertyChangedEventArgs> WhenPropertyChanged(this INotifyPropertyChanged source)
        {
            // The conversion drops the sender and passes on only the event args. Each subscription
            // attaches its own handler and detaches it when disposed.
            return Observable.FromEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>((handler) => (sender, e) => handler(e),
                                                                                                (handler) => source.PropertyChanged += handler,
                                                                                                (handler) => source.PropertyChanged -= handler);
        }

        public static IObservable<Unit> WhenPropertyChanged(this INotifyPropertyChanged source, string propertyName)
        {
            // Matching is left to HasChanged. Each match is reduced to Unit, so subscribers learn
            // only that a change happened.
            return source.WhenPropertyChanged()
                         .Where((e) => e.HasChanged(propertyName))
                         .Select((_) => Unit.Default);
        }

    }

}
