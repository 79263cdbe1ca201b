// Stand-in for the animator of DevExpress.Utils (outside assembly): one WinForms timer steps the
// running animations; a float animation moves its value from Start to End over its time, tells its
// object's listener of each frame and, when it reaches End, of its end.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Utils.Drawing.Animation {
	/// <summary>An object that is animated: the control its frames are painted on.</summary>
	public interface ISupportDalratraAnimation {
		bool CanAnimate { get; }
		Control OwnerControl { get; }
	}
	/// <summary>Told of each frame of an animation of its object, and of its end.</summary>
	public interface IDalratraAnimationListener {
		void OnAnimation(BaseAnimationInfo info);
		void OnEndAnimation(BaseAnimationInfo info);
	}
	/// <summary>An animation of an object: its id among the object's animations and its time.</summary>
	public abstract class BaseAnimationInfo {
		readonly Stopwatch clock = Stopwatch.StartNew();
		protected BaseAnimationInfo(ISupportDalratraAnimation obj, object animationId, int ms) {
			AnimatedObject = obj;
			AnimationId = animationId;
			Ticks = TimeSpan.FromMilliseconds(Math.Max(1, ms)).Ticks;
		}
		public ISupportDalratraAnimation AnimatedObject { get; private set; }
		public object AnimationId { get; private set; }
		/// <summary>The length of the animation, in 100 ns ticks.</summary>
		public long Ticks { get; protected set; }
		/// <summary>The time since the animation started, in 100 ns ticks, as of the last frame.</summary>
		public long CurrentTick { get; private set; }
		public bool IsFinalFrame { get { return CurrentTick >= Ticks; } }
		/// <summary>Moves to the frame of the time passed.</summary>
		internal void FrameStep() {
			CurrentTick = Math.Min(Ticks, clock.Elapsed.Ticks);
			FrameStepCore();
		}
		protected abstract void FrameStepCore();
		protected virtual void Invalidate() {
		}
	}
	/// <summary>Moves Value from Start to End over its time.</summary>
	public class FloatAnimationInfo : BaseAnimationInfo {
		public FloatAnimationInfo(ISupportDalratraAnimation obj, object animationId, int ms, float start, float end)
			: this(obj, animationId, ms, start, end, false) {
		}
		public FloatAnimationInfo(ISupportDalratraAnimation obj, object animationId, int ms, float start, float end, bool useSpline)
			: base(obj, animationId, ms) {
			Start = start;
			End = end;
			Value = start;
		}
		public float Start { get; private set; }
		public float End { get; private set; }
		public float Value { get; private set; }
		protected override void FrameStepCore() {
			FrameStepCore(Start + (End - Start) * CurrentTick / Ticks);
			Invalidate();
		}
		protected virtual void FrameStepCore(float k) {
			Value = k;
		}
	}
	/// <summary>The running animations; each timer tick steps them all and drops those that ended.</summary>
	public class DalratraAnimator {
		static readonly DalratraAnimator current = new DalratraAnimator();
		readonly List<BaseAnimationInfo> animations = new List<BaseAnimationInfo>();
		readonly Timer timer = new Timer { Interval = 15 };
		System.Threading.Thread timerThread;
		DalratraAnimator() {
			timer.Tick += (sender, e) => OnTimer();
		}
		public static DalratraAnimator Current { get { return current; } }
		/// <summary>Starts the animation (in place of a running one of the same object and id).</summary>
		public void AddAnimation(BaseAnimationInfo info) {
			RemoveAnimation(info.AnimatedObject, info.AnimationId);
			animations.Add(info);
			// A WinForms timer ticks on the thread that started it: one still running from an
			// earlier animation on another thread is started again here.
			if (timerThread != System.Threading.Thread.CurrentThread)
				timer.Enabled = false;
			timerThread = System.Threading.Thread.CurrentThread;
			timer.Enabled = true;
		}
		public BaseAnimationInfo Get(ISupportDalratraAnimation obj, object animationId) {
			return animations.FirstOrDefault(a => a.AnimatedObject == obj && Equals(a.AnimationId, animationId));
		}
		public void RemoveAnimation(ISupportDalratraAnimation obj, object animationId) {
			animations.RemoveAll(a => a.AnimatedObject == obj && Equals(a.AnimationId, animationId));
		}
		void OnTimer() {
			foreach (BaseAnimationInfo info in animations.ToList()) {
				if (!animations.Contains(info))
					continue;
				info.FrameStep();
				IDalratraAnimationListener listener = info.AnimatedObject as IDalratraAnimationListener;
				if (listener != null)
					listener.OnAnimation(info);
				if (info.IsFinalFrame) {
					animations.Remove(info);
					if (listener != null)
						listener.OnEndAnimation(info);
				}
			}
			timer.Enabled = animations.Count > 0;
		}
	}
}
