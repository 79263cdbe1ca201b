/*
 * Wraps an event's add and remove accessors as two delegates, so the event can be passed around as
 * a value and subscribed to by other code; Event.ByRef and EventRef.Create both just call the
 * constructor.
 */
using System;

namespace CalvoMex.Events
{
    public static class Event
    {
        public static EventRef<TEventArgs> ByRef<TEventArgs>
            (Action<EventHandler<TEventArgs>> add, Action<EventHandler<TEventArgs>> remove)
            => EventRef.Create(add, remove);
    }

    public readonly struct EventRef<TEventArgs>
    {
        private readonly Action<EventHandler<TEventArgs>> _add;
        private readonly Action<EventHandler<TEventArgs>> _remove;

        public EventRef(Action<EventHandler<TEventArgs>> add, Action<EventHandler<TEventArgs>> remove)
        {
            // Null accessors are rejected here, but default(EventRef) skips this constructor and
            // throws NullReferenceException on its first Add or Remove.
            _add = add ?? throw new ArgumentNullException(nameof(add));
            _remove = remove ?? throw new ArgumentNullException(nameof(remove));
        }

        public event EventHandler<TEventArgs> Handler {
            add => Add(value);
            remove => Remove(value);
        }

        public void Add(EventHandler<TEventArgs> value) => _add(value);
        public void Remove(EventHandler<TEventArgs> value) => _remove(value);
    }

    public static class EventRef
    {
        public static EventRef<TEventArgs> Create<TEventArgs>(Action<EventHandler<TEventArgs>> add, Action<EventHandler<TEventArgs>> remove)
            => new EventRef<TEventArgs>(add, remove);
    }
}
