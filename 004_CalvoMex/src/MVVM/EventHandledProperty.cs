using System;

namespace CalvoMex.MVVM
{
    /// <summary>
    /// A read-through value with the change event of whatever holds it: Value is read from the
    /// getter on every access, and Changed subscribes to the holder's event.
    /// </summary>
    public abstract class EventHandledProperty<TValue, TEventArgs>
    {
        private readonly Func<TValue> _getter;

        protected EventHandledProperty(Func<TValue> getter)
        {
            _getter = getter ?? throw new ArgumentNullException(nameof(getter));
        }

        public TValue Value => _getter();

        public event EventHandler<TEventArgs> Changed
        {
            add => AddEventHandler(value);
            remove => RemoveEventHandler(value);
        }

        protected abstract void AddEventHandler(EventHandler<TEventArgs> eventHandler);
        protected abstract void RemoveEventHandler(EventHandler<TEventArgs> eventHandler);

        public static implicit operator TValue(EventHandledProperty<TValue, TEventArgs> property) => property.Value;

        public override string ToString() => Value?.ToString();
    }
}
