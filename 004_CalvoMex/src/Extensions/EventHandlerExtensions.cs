using System;

namespace CalvoMex.Extensions
{
    public static class EventHandlerExtensions
    {
        /// <summary>
        /// Raises the event when it has subscribers; an event with none is skipped.
        /// </summary>
        public static void SafeInvoke<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs e)
        {
            handler?.Invoke(sender, e);
        }
    }
}
