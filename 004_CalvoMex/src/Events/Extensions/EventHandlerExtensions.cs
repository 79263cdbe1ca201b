/*
 * The witness handler is never read; it only lets the compiler infer TEventArgs from an existing
 * handler.
 */
using System;

namespace CalvoMex.Events.Extensions
{
    public static class EventHandlerExtensions
    {
        public static EventRef<TEventArgs> ByRef<TEventArgs>
            (this EventHandler<TEventArgs> witness, Action<EventHandler<TEventArgs>> add, Action<EventHandler<TEventArgs>> remove)
            => Event.ByRef<TEventArgs>(add, remove);
    }
}
