using System;
using System.Windows.Threading;
namespace DevExpress.Garsator.Gantt.Native {
	/// <summary>
	/// Repeats the current action every 10 ms while started; once destroyed, every call is ignored.
	/// </summary>
	class ScrollTimer {
		bool isDestroyed;
		readonly DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(10) };
		Action timerTickAction;
		public ScrollTimer() {
			timer.Tick += TimerTick;
		}
		void TimerTick(object sender, EventArgs e) {
			if (timerTickAction != null)
				timerTickAction();
		}
		void ExecuteAction(Action action) {
			if (!isDestroyed)
				action();
		}
		public void SetAction(Action timerTickAction) {
			ExecuteAction(() => this.timerTickAction = timerTickAction);
		}
		public void Destroy() {
			// The flag is set first, so the timer is stopped directly rather than through the
			// guarded Stop call.
			isDestroyed = true;
			timerTickAction = null;
			timer.Stop();
			timer.Tick -= TimerTick;
		}
		public void Start() {
			ExecuteAction(() => timer.Start());
		}
		public void Stop() {
			ExecuteAction(() => timer.Stop());
		}
	}
}
