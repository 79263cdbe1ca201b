/*
 * Blocks the calling thread until an EventRef raises an event whose args pass an optional
 * predicate, optionally running an action first, and returns those args. Every overload funnels
 * into the token-based CallThenWaitForNext. Timeouts become a timer token linked with the caller's
 * token, TimeSpans are converted to milliseconds, and WaitForNext passes a null action.
 * Cancellation surfaces as OperationCanceledException, and an elapsed timeout surfaces as
 * TimeoutException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalvoMex.Events.Extensions
{
    public static class EventRefExtensions
    {
        /// <summary>
        /// These are the messages for the ArgumentOutOfRangeException thrown by the int and
        /// TimeSpan timeout overloads.
        /// </summary>
        public const string MILLISECOND_TIMEOUT_OUTOFRANGE_MESSAGE = "Must be greater-than zero; or \"-1\" for infinite timeout";
        public const string TIMESPAN_TIMEOUT_OUTOFRANGE_MESSAGE = "TimeSpan.TotalMilliseconds must be greater-than zero and less-than int.MaxValue; or \"-1\" for infinite timeout";

        public static TEventArgs CallThenWaitForNext<TEventArgs>
            (this EventRef<TEventArgs> eventRef, Action action, CancellationToken cancellationToken, Predicate<TEventArgs> predicate = null)
        {
            var eventTCS = new TaskCompletionSource<TEventArgs>();
            void eventHandler(object a, TEventArgs args)
            {
                // A null predicate accepts the first raise. The Try calls let the first completion
                // win, so later raises and a late cancellation are ignored.
                if (predicate?.Invoke(args) ?? true)
                    eventTCS.TrySetResult(args);
            }

            try
            {
                // If the token is already cancelled, Register runs the callback at once; the
                // handler is still attached and the action still runs before the wait throws.
                using (cancellationToken.Register(() => eventTCS.TrySetCanceled(cancellationToken)))
                {
                    // Subscribing before invoking the action catches an event that the action
                    // raises synchronously on this thread.
                    eventRef.Handler += eventHandler;
                    action?.Invoke();
                    // Task.Wait() could throw TaskCanceledException (instead of OperationCanceledException) because we call eventTCS.SetCanceled() above.
                    eventTCS.Task.GetAwaiter().GetResult();
                    // Result no longer blocks here, because GetResult above returned only after
                    // the task completed.
                    return eventTCS.Task.Result;
                }
            }
            catch (TaskCanceledException ex)
            {
                // Cancellation becomes an OperationCanceledException carrying the token;
                // exceptions thrown by the action pass through unchanged.
                throw new OperationCanceledException($"Event did not raise with {typeof(TEventArgs)} as determined by {nameof(predicate)} before cancellation.", ex, cancellationToken);
            }
            finally
            {
                // Runs on every exit path, so the handler does not stay attached after the call.
                eventRef.Handler -= eventHandler;
            }
        }

        public static TEventArgs CallThenWaitForNext<TEventArgs>
            (this EventRef<TEventArgs> eventRef, Action action, int millisecondTimeout, CancellationToken cancellationToken, Predicate<TEventArgs> predicate = null)
        {
            // -1 means infinite and is passed to CancellationTokenSource as such; any value below
            // -1 is rejected.
            if (millisecondTimeout < -1)
                throw new ArgumentOutOfRangeException(nameof(millisecondTimeout), MILLISECOND_TIMEOUT_OUTOFRANGE_MESSAGE);

            using (var tts = new CancellationTokenSource(millisecondTimeout))
            {
                // Only cancellation by the timer becomes TimeoutException below; when the caller's
                // token alone fires, its OperationCanceledException propagates.
                try
                {
                    // The linked token cancels when either the timer token or the caller's token
                    // does.
                    using (var lts = CancellationTokenSource.CreateLinkedTokenSource(tts.Token, cancellationToken))
                    {
                        return eventRef.CallThenWaitForNext(action, lts.Token, predicate);
                    }
                }
                catch (OperationCanceledException oce) when (tts.IsCancellationRequested) {
                    throw new TimeoutException($"Event did not raise with {typeof(TEventArgs)} as determined by {nameof(predicate)} before timeout.", oce);
                }
            }
        }

        public static TEventArgs CallThenWaitForNext<TEventArgs>
            (this EventRef<TEventArgs> eventRef, Action action, int millisecondTimeout, Predicate<TEventArgs> predicate = null)
        {
            return eventRef.CallThenWaitForNext(action, millisecondTimeout, CancellationToken.None, predicate);
        }

        public static TEventArgs CallThenWaitForNext<TEventArgs>
            (this EventRef<TEventArgs> eventRef, Action action, TimeSpan timeout, CancellationToken cancellationToken, Predicate<TEventArgs> predicate = null)
        {
            // The bounds are checked on the fractional value and the cast truncates: 1.9 ms waits
            // 1 ms, -0.5 ms passes and becomes 0, and -1 ms means infinite.
            if (timeout.TotalMilliseconds < -1 || timeout.TotalMilliseconds > int.MaxValue)
                throw new ArgumentOutOfRangeException(nameof(timeout), TIMESPAN_TIMEOUT_OUTOFRANGE_MESSAGE);
            return eventRef.CallThenWaitForNext(action, (int)timeout.TotalMilliseconds, cancellationToken, predicate);
        }

        public static TEventArgs CallThenWaitForNext<TEventArgs>
            (this EventRef<TEventArgs> eventRef, Action action, TimeSpan timeout, Predicate<TEventArgs> predicate = null)
        {
            return eventRef.CallThenWaitForNext(action, timeout, CancellationToken.None, predicate);
        }

        public static TEventArgs CallThenWaitForNext<TEventArgs>
            (this EventRef<TEventArgs> eventRef, Action action, Predicate<TEventArgs> predicate = null)
        {
            return eventRef.CallThenWaitForNext(action, CancellationToken.None, predicate);
        }

        public static TEventArgs WaitForNext<TEventArgs>
            (this EventRef<TEventArgs> eventRef, CancellationToken cancellationToken, Predicate<TEventArgs> predicate = null)
        {
            // A null action makes this a plain wait, because the core overload skips invoking it.
            return eventRef.CallThenWaitForNext(null, cancellationToken, predicate);
        }

        public static TEventArgs WaitForNext<TEventArgs>
            (this EventRef<TEventArgs> eventRef, int millisecondTimeout, CancellationToken cancellationToken, Predicate<TEventArgs> predicate = null)
        {
            return eventRef.CallThenWaitForNext(null, millisecondTimeout, cancellationToken, predicate);
        }

        public static TEventArgs WaitForNext<TEventArgs>
            (this EventRef<TEventArgs> eventRef, int millisecondTimeout, Predicate<TEventArgs> predicate = null)
        {
            return eventRef.CallThenWaitForNext(null, millisecondTimeout, predicate);
        }

        public static TEventArgs WaitForNext<TEventArgs>
            (this EventRef<TEventArgs> eventRef, TimeSpan timeout, CancellationToken cancellationToken, Predicate<TEventArgs> predicate = null)
        {
            return eventRef.CallThenWaitForNext(null, timeout, cancellationToken, predicate);
        }

        public static TEventArgs WaitForNext<TEventArgs>
            (this EventRef<TEventArgs> eventRef, TimeSpan timeout, Predicate<TEventArgs> predicate = null)
        {
            return eventRef.CallThenWaitForNext(null, timeout, predicate);
        }

        public static TEventArgs WaitForNext<TEventArgs>
            (this EventRef<TEventArgs> eventRef, Predicate<TEventArgs> predicate = null)
        {
            return eventRef.CallThenWaitForNext(null, predicate);
        }
    }
}
