/*
 * Blocks the calling thread until a delegate field, passed by ref, is raised with arguments that
 * pass an optional predicate. An optional action can run first and an optional timeout can end the
 * wait. Every overload funnels into the TimeSpan form of DoThenWaitForNext, and WaitForNext simply
 * passes a null action.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace CalvoMex.Utils
{
	public static class EventUtilities {
		// If "do" action is null then we're only waiting for next event...
		public static TEventArgs DoThenWaitForNext<TEventArgs>(
			Action @do,
			ref EventHandler<TEventArgs> @event,
			Predicate<TEventArgs> predicate = null) {
			return EventUtilities.DoThenWaitForNext(@do, ref @event, -1, predicate);
		}
		public static TEventArgs DoThenWaitForNext<TEventArgs>(
			Action @do,
			ref EventHandler<TEventArgs> @event,
			int millisecondTimeout,
			Predicate<TEventArgs> predicate = null) {
			return EventUtilities.DoThenWaitForNext(@do, ref @event, TimeSpan.FromMilliseconds(millisecondTimeout), predicate);
		}
		// If "do" action is null then we're only waiting for next event...
		public static TEventArgs DoThenWaitForNext<TEventArgs>(
			Action @do,
			ref EventHandler<TEventArgs> @event,
			TimeSpan timeout,
			Predicate<TEventArgs> predicate = null) {
			// Only positive spans or exactly -1 ms, meaning wait forever, are accepted; zero or -5
			// ms throws.
			if (timeout.TotalMilliseconds <= 0 && timeout.TotalMilliseconds != -1) throw new ArgumentOutOfRangeException("timeout", @"Must be greater-than zero; or ""-1"" for infinite timeout");

			var eventTCS = new TaskCompletionSource<TEventArgs>();
			// The TrySet calls let only the first outcome win: a matching event or the timer,
			// whichever comes first.
			ElapsedEventHandler timedOut = (sender, e) => { eventTCS.TrySetCanceled(); };
			EventHandler<TEventArgs> evaluate =
				(sender, args) => {
					// A null predicate accepts any event.
					if (predicate?.Invoke(args) ?? true) {
						eventTCS.TrySetResult(args);
					}
				};
			var timer = timeout.TotalMilliseconds == -1
				? null
				: new Timer(timeout.TotalMilliseconds);
			if (timer != null) timer.Elapsed += timedOut;
			try {
				// Subscribing before the action runs catches an event that the action raises
				// synchronously.
				@event += evaluate;
				@do?.Invoke();
				timer?.Start();
				// A timed-out wait surfaces here as an AggregateException wrapping a cancellation.
				eventTCS.Task.Wait();
				timer?.Stop();
				return eventTCS.Task.Result;
			} catch (AggregateException ex) {
				// That cancellation is turned into a TimeoutException that keeps the original as
				// its inner exception.
				if (ex.InnerExceptions.Any(iex => iex is TaskCanceledException)) {
					throw new TimeoutException($"Event did not raise with {typeof(TEventArgs)} as determined by {nameof(predicate)} before {nameof(timeout)}.", ex);
				}
				// Otherwise, throw since it's some other exception.
				throw ex;
			} finally {
				// Because the delegate is passed by ref, this removal updates the caller's field
				// on success, timeout or error.
				@event -= evaluate;
				if (timer != null) timer.Elapsed -= timedOut;
			}
		}
		public static TEventArgs WaitForNext<TEventArgs>(
			ref EventHandler<TEventArgs> @event,
			Predicate<TEventArgs> predicate = null) {
			return EventUtilities.WaitForNext<TEventArgs>(ref @event, -1, predicate);
		}
		public static TEventArgs WaitForNext<TEventArgs>(
			ref EventHandler<TEventArgs> @event,
			int millisecondTimeout,
			Predicate<TEventArgs> predicate = null) {
			return EventUtilities.WaitForNext(ref @event, TimeSpan.FromMilliseconds(millisecondTimeout), predicate);
		}
		public static TEventArgs WaitForNext<TEventArgs>(
			ref EventHandler<TEventArgs> @event,
			TimeSpan timeout,
			Predicate<TEventArgs> predicate = null) {
			// If we pass this null it just waits for the event.
			return EventUtilities.DoThenWaitForNext(@do: null, @event: ref @event, timeout: timeout, predicate: predicate);
		}
	}
}
