/*
 * Lets a bindable object react to property changes inside an object held in one of its own
 * properties. Assigning such a property through SetObservableValue hands SetValue a callback. That
 * callback unsubscribes the handlers registered on the previous value, subscribes new handlers to
 * the named properties of the new value through WPF's PropertyChangedEventManager, and then runs
 * every supplied callback once. The handlers are kept per property name in a table owned by the
 * instance and split by bindable type argument, which is how the next assignment finds what to
 * unsubscribe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace CalvoMex.MVVM
{
    public class ReactiveBindableBase : BindableBase
    {
        /// <summary>
        /// Assigns an observable property whose single named inner property runs onObservedChanged
        /// with this object when it changes. The rewiring runs inside the callback given to
        /// SetValue, which receives the bindable along with the old and new values.
        /// </summary>
        protected static bool SetObservableValue<TBindable, TProperty>(ref TProperty field, TProperty value,
            TBindable @this, string observedName, Action<TBindable> onObservedChanged,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            where TBindable : ReactiveBindableBase where TProperty : INotifyPropertyChanged
        {
            return @this.SetValue(outField: ref field, newValue: value, obj:@this, onValueChanged: (bind, prev, curr) => OnObservablePropertyChanged(prev, @bind, curr, propertyName, observedName, onObservedChanged), forceCall: false, propertyName: propertyName);
        }

        /// <summary>
        /// Works like the overload above but for several inner properties at once; here
        /// propertyName has to be passed explicitly.
        /// </summary>
        protected static bool SetObservableValue<TBindable, TProperty>(ref TProperty field, TProperty value, TBindable @this, string propertyName, params (string observedName, Action<TBindable> onObservedChanged)[] observedProperties)
            where TBindable : ReactiveBindableBase where TProperty : INotifyPropertyChanged
        {
            return @this.SetValue(outField: ref field, newValue: value, obj: @this, onValueChanged: (@bind, prev, curr) => OnObservablePropertyChanged(prev, @bind, curr, propertyName, observedProperties), forceCall: false, propertyName: propertyName);
        }

        /// <summary>
        /// Packs one name and callback into a single tuple for the general overload.
        /// </summary>
        protected static void OnObservablePropertyChanged<TBindable, TProperty>(TProperty previous, TBindable @this, TProperty current, string propertyName, string observedName, Action<TBindable> onObservedChanged)
            where TBindable : ReactiveBindableBase where TProperty : INotifyPropertyChanged
        {
            OnObservablePropertyChanged(previous, @this, current, propertyName, (observedName, onObservedChanged));
        }

        protected static void OnObservablePropertyChanged<TBindable, TProperty>(TProperty previous, TBindable @this, TProperty current, string propertyName, params (string observedName, Action<TBindable> onObservedChanged)[] observedProperties)
            where TBindable : ReactiveBindableBase where TProperty : INotifyPropertyChanged
        {
            // Observers are stored per TBindable type argument, so one instance used with
            // different type arguments keeps separate tables.
            var properties = @this._bindableProperties.GetOrCreateTyped<TBindable>();

            // Removal needs the exact ObservedHandler instances that were added, which is why they
            // were stored. The entry is then cleared so that a later assignment of null finds
            // nothing left to remove.
            if (previous != null && properties.GetOrDefault(propertyName) is { } t)
            {
                foreach (var (observedName, handler) in t)
                {
                    if (handler is null) continue;
                    PropertyChangedEventManager.RemoveHandler(source: previous, handler.OnObservedChanged, observedName);
                }
                properties[propertyName] = null;
            }

            if (current != null)
            {
                // ToDictionary in the PropertyObservers constructor enumerates the lazy Select
                // exactly once, so each handler is created and subscribed once; repeating an
                // observed name makes ToDictionary throw.
                properties[propertyName] = new PropertyObservers<TBindable>(
                    observers: observedProperties.Select(observed =>
                    {
                        var handler = new ObservedHandler<TBindable>(bindable: @this, observed.onObservedChanged);
                        // The event manager filters by property name, so this handler runs when
                        // current raises PropertyChanged for this name.
                        PropertyChangedEventManager.AddHandler(source: current, handler.OnObservedChanged, observed.observedName);
                        return (observed.observedName, handler);
                    }));
            }

            // Callbacks run on every assignment, including an assignment of null, so dependent
            // state is recomputed from the new value right away rather than waiting for its next
            // change.
            foreach (var (_, onObservedChanged) in observedProperties)
            {
                onObservedChanged(@this);
            }
        }

        #region Nested Types

        /// <summary>
        /// Created per instance, so subscriptions made by different objects never share storage.
        /// </summary>
        private readonly BindableProperties _bindableProperties = new BindableProperties();

        /// <summary>
        /// Binds a callback to its owner so it fits the event manager's handler signature; the
        /// sender and event arguments are ignored.
        /// </summary>
        private class ObservedHandler<TBindable>
            where TBindable : ReactiveBindableBase
        {
            public ObservedHandler(TBindable bindable, Action<TBindable> onObservedChanged)
            {
                _bindable = bindable;
                _onObservedChanged = onObservedChanged;
            }

            public void OnObservedChanged(object sender = null, PropertyChangedEventArgs e = null) => _onObservedChanged(_bindable);

            private readonly TBindable _bindable;
            private readonly Action<TBindable> _onObservedChanged;
        }

        /// <summary>
        /// Read-only map from each observed property name to the handler subscribed for it,
        /// enumerable as name and handler pairs when unsubscribing.
        /// </summary>
        private class PropertyObservers<TBindable> : IEnumerable<(string observedName, ObservedHandler<TBindable> handler)>
            where TBindable : ReactiveBindableBase
        {
            public PropertyObservers(string observedName, ObservedHandler<TBindable> handler)
            {
                _observedProperties = new ReadOnlyDictionary<string, ObservedHandler<TBindable>>
                      (new Dictionary<string, ObservedHandler<TBindable>> { { observedName, handler} });
            }

            public PropertyObservers(IEnumerable<(string observedName, ObservedHandler<TBindable> handler)> observers)
            {
                _observedProperties = new ReadOnlyDictionary<string, ObservedHandler<TBindable>>
                      (dictionary: observers.ToDictionary(observer => observer.observedName, observer => observer.handler));
            }

            public ObservedHandler<TBindable> GetOrDefault(string observedName)
            {
                // TryGetValue leaves the out value at its default, so an absent name returns null.
                _ = _observedProperties.TryGetValue(observedName, value: out var handler);
                return handler;
            }

            public IEnumerator<(string observedName, ObservedHandler<TBindable> handler)> GetEnumerator()
                => _observedProperties.Select(kvp => (kvp.Key, kvp.Value)).GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            private readonly ReadOnlyDictionary<string, ObservedHandler<TBindable>> _observedProperties;
        }

        /// <summary>
        /// Maps each owning property name to its current observers. The set-only indexer overwrites
        /// the entry, including with null to mark that nothing is subscribed.
        /// </summary>
        private class BindableProperties<TBindable> where TBindable : ReactiveBindableBase
        {
            public PropertyObservers<TBindable> this[string propertyName] { set => _bindableProperties[propertyName] = value; }
            public PropertyObservers<TBindable> GetOrDefault(string propertyName)
            {
                _ = _bindableProperties.TryGetValue(propertyName, out var observers);
                return observers;
            }

            private readonly Dictionary<string, PropertyObservers<TBindable>> _bindableProperties = new Dictionary<string, PropertyObservers<TBindable>>();
        }

        /// <summary>
        /// Holds one typed table per TBindable in an object-valued dictionary, because the type
        /// argument differs from call to call.
        /// </summary>
        private class BindableProperties
        {
            public BindableProperties<TBindable> GetOrCreateTyped<TBindable>() where TBindable : ReactiveBindableBase
            {
                // The type check recovers the typed table; on a miss, a fresh table is created and
                // replaces the entry.
                if (_typedBindables.TryGetValue(typeof(TBindable), out object obj) && obj is BindableProperties<TBindable> props)
                {
                    return props;
                }

                var bindableProperties = new BindableProperties<TBindable>();
                _typedBindables[typeof(TBindable)] = bindableProperties;
                return bindableProperties;
            }

            private readonly Dictionary<Type, object> _typedBindables = new Dictionary<Type, object>();
        }

        #endregion
    }
}
