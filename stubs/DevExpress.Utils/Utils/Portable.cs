// Stand-in for DevExpress.Utils (outside assembly): the portable UI-thread timer, handed on to a
// WinForms Timer.
using System;
namespace DevExpress.Portable {
	public interface ITimerTickHandler {
		void OnTimerTick(object sender, EventArgs e);
	}
	public class PortableDispatchedTimer : IDisposable {
		readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		public event EventHandler Tick {
			add { timer.Tick += value; }
			remove { timer.Tick -= value; }
		}
		public int Interval { get { return timer.Interval; } set { timer.Interval = value; } }
		public bool Enabled { get { return timer.Enabled; } set { timer.Enabled = value; } }
		public void Dispose() {
			timer.Dispose();
		}
	}
	/// <summary>Forwards a timer's ticks to a handler it holds weakly, so the timer does not keep the handler alive.</summary>
	public class LeakSafeTimerTickEventRouter {
		readonly WeakReference handler;
		PortableDispatchedTimer timer;
		public LeakSafeTimerTickEventRouter(ITimerTickHandler handler, PortableDispatchedTimer timer) {
			this.handler = new WeakReference(handler);
			this.timer = timer;
			timer.Tick += OnTick;
		}
		void OnTick(object sender, EventArgs e) {
			ITimerTickHandler target = handler.Target as ITimerTickHandler;
			if (target != null)
				target.OnTimerTick(sender, e);
			else
				CleanUp();
		}
		public void CleanUp() {
			if (timer != null)
				timer.Tick -= OnTick;
			timer = null;
		}
	}
}
