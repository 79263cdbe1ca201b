using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services.Internal;

namespace DevExpress.PeldaTia.Animation.Internal {
	#region SchedulerAnimationManager
	/// <summary>
	/// Animates the control's changes. Every paint pictures the control (its state and a bitmap);
	/// when the new picture differs from the last one in a way an effect calculator takes (a date
	/// scrolled in the week, month or timeline views, the resources scrolled, the grouping changed),
	/// the control paints the effect's frames from the last picture to the new one, stepped by the
	/// animator, and then the new picture. Nothing is animated while suspended, locked, restricted
	/// or while the animation service is locked.
	/// </summary>
	public class SchedulerAnimationManager : ISchedulerAnimationManager, ISupportDalratraAnimation, IDalratraAnimationListener {
		internal const int AnimationTime = 300;
		readonly object animationId = new object();
		readonly SchedulerControl control;
		readonly List<AnimationEffectCalculator> calculators = new List<AnimationEffectCalculator> {
			new AnimationEffectSwitchResourceCalculator(),
			new AnimationEffectGanttCalculator(),
			new AnimationEffectTimelineCalculator(),
			new AnimationEffectMonthCalculator(),
			new AnimationEffectWeekViewCalculator()
		};
		readonly HashSet<object> suspenders = new HashSet<object>();
		List<SchedulerControlChangeType> restrictions;
		int lockCount;
		SchedulerAnimationInfo lastInfo;
		SchedulerAnimationEffect effect;
		public SchedulerAnimationManager(SchedulerControl control) {
			this.control = control;
		}
		/// <summary>The effect whose frames are painted now; null when none runs.</summary>
		public SchedulerAnimationEffect Effect { get { return effect; } }
		bool CanStartAnimation {
			get {
				IAnimationService animationService = control.GetService<IAnimationService>();
				return suspenders.Count == 0 && lockCount == 0 && restrictions == null && (animationService == null || animationService.CanRun());
			}
		}
		#region ISupportDalratraAnimation
		public bool CanAnimate { get { return true; } }
		public Control OwnerControl { get { return control; } }
		#endregion
		/// <summary>Paints the running effect's frame, or pictures the control and starts an effect from the last picture.</summary>
		public bool Paint(GraphicsCache cache) {
			FloatAnimationInfo info = (FloatAnimationInfo)DalratraAnimator.Current.Get(this, animationId);
			if (effect != null && info != null) {
				effect.OnPaint(cache, info.Value);
				return true;
			}
			EndEffect();
			SchedulerAnimationInfo current = TakeSnapshot();
			SchedulerAnimationEffect next = CanStartAnimation ? CalculateEffect(lastInfo, current) : null;
			if (next != null) {
				effect = next;
				DalratraAnimator.Current.AddAnimation(new FloatAnimationInfo(this, animationId, AnimationTime, 0, 1));
				effect.OnPaint(cache, 0);
			}
			else {
				ReleaseInfo(lastInfo);
				cache.Graphics.DrawImage(current.BitmapInfo.Bitmap, Point.Empty);
			}
			lastInfo = current;
			return true;
		}
		SchedulerAnimationEffect CalculateEffect(SchedulerAnimationInfo prevInfo, SchedulerAnimationInfo currentInfo) {
			if (prevInfo == null || prevInfo.BitmapInfo.Size != currentInfo.BitmapInfo.Size)
				return null;
			foreach (AnimationEffectCalculator calculator in calculators)
				if (calculator.CanCalculate(prevInfo, currentInfo))
					return calculator.CalculateEffect(control, prevInfo, currentInfo) as SchedulerAnimationEffect;
			return null;
		}
		/// <summary>The control as it looks now, painted into a bitmap, with the state of its active view.</summary>
		SchedulerAnimationInfo TakeSnapshot() {
			Size size = control.ClientSize;
			Bitmap bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
			using (Graphics graphics = Graphics.FromImage(bitmap))
				control.PaintCore(new PaintEventArgs(graphics, new Rectangle(Point.Empty, bitmap.Size)));
			return control.ActiveView.CreateAnimationInfo(new SchedulerControlBitmapInfo { Bitmap = bitmap, Size = bitmap.Size });
		}
		void ReleaseInfo(SchedulerAnimationInfo info) {
			if (info != null && (effect == null || info != effect.CurrentAnimationInfo))
				info.BitmapInfo.Dispose();
		}
		#region IDalratraAnimationListener
		public void OnAnimation(BaseAnimationInfo info) {
			control.Invalidate();
		}
		public void OnEndAnimation(BaseAnimationInfo info) {
			EndEffect();
			control.Invalidate();
		}
		#endregion
		void EndEffect() {
			if (effect == null)
				return;
			SchedulerAnimationInfo prevInfo = effect.PrevAnimationInfo;
			effect = null;
			ReleaseInfo(prevInfo);
		}
		#region ISchedulerAnimationManager
		public void Suspend(object id) {
			suspenders.Add(id ?? this);
			CompleteAnimation();
		}
		public void Resume(object id, bool takeSnapshot) {
			if (id == null)
				suspenders.Clear();
			else
				suspenders.Remove(id);
			if (takeSnapshot)
				ForgetLastPicture();
		}
		public void SetRestrictions(List<SchedulerControlChangeType> changeTypes) {
			restrictions = changeTypes;
			CompleteAnimation();
		}
		public void SetRestrictions() {
			SetRestrictions(new List<SchedulerControlChangeType> { SchedulerControlChangeType.All });
		}
		/// <summary>Animations may run again; reset: the next picture starts afresh (what changed meanwhile is not animated).</summary>
		public void RemoveRestrictions(bool reset) {
			restrictions = null;
			if (reset)
				ForgetLastPicture();
		}
		public void Lock() {
			lockCount++;
		}
		public void Unlock() {
			if (lockCount > 0)
				lockCount--;
		}
		public void HardReset() {
			CompleteAnimation();
			ForgetLastPicture();
		}
		/// <summary>Stops the running effect; the control shows its current picture.</summary>
		public void CompleteAnimation() {
			if (effect == null)
				return;
			DalratraAnimator.Current.RemoveAnimation(this, animationId);
			EndEffect();
			control.Invalidate();
		}
		#endregion
		void ForgetLastPicture() {
			ReleaseInfo(lastInfo);
			lastInfo = null;
		}
		public void Dispose() {
			HardReset();
		}
	}
	#endregion
}
