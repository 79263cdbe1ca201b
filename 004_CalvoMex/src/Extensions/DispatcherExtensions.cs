/*
 * Runs a callback on a WPF Dispatcher: synchronously when already on its thread, otherwise queued
 * at Send priority without waiting, so the caller may return before the callback runs.
 */
using System;
using System.Windows.Threading;

namespace CalvoMex.Extensions
{
    public static class DispatcherExtensions
    {
        public static void InvokeOrBegin(this Dispatcher dispatcher, Action callback)
        {
            if (dispatcher is null)
                throw new ArgumentNullException(nameof(dispatcher));

            if (dispatcher.Thread != System.Threading.Thread.CurrentThread)
                dispatcher.InvokeAsync(callback, DispatcherPriority.Send);
            else
                dispatcher.Invoke(callback);
        }
    }
}
