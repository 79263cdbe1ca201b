using System;
using System.ComponentModel;
using DevExpress.Utils.Controls;

namespace DevExpress.PeldaTia {
	#region SchedulerNotificationOptions
	/// <summary>
	/// Options that report their changes; changes made between BeginUpdate and EndUpdate are
	/// reported once, when the last EndUpdate runs. Reset puts every option back to its default.
	/// </summary>
	public class SchedulerNotificationOptions : BaseOptions {
		int updateCount;
		bool changedWhileLocked;
		[Browsable(false)]
		public bool IsUpdateLocked { get { return updateCount > 0; } }
		public void BeginUpdate() {
			updateCount++;
		}
		public void EndUpdate() {
			if (updateCount == 0)
				return;
			updateCount--;
			if (updateCount == 0 && changedWhileLocked) {
				changedWhileLocked = false;
				base.OnChanged(new BaseOptionChangedEventArgs());
			}
		}
		protected override void OnChanged(BaseOptionChangedEventArgs e) {
			if (IsUpdateLocked) {
				changedWhileLocked = true;
				return;
			}
			base.OnChanged(e);
		}
		public void Reset() {
			BeginUpdate();
			try {
				ResetCore();
			}
			finally {
				EndUpdate();
			}
		}
		protected internal virtual void ResetCore() {
		}
	}
	#endregion
	#region SchedulerOptionsBehaviorBase
	/// <summary>The behaviour options every scheduler control has: touch input and what the mouse wheel does.</summary>
	public class SchedulerOptionsBehaviorBase : SchedulerNotificationOptions {
		bool touchAllowed = true;
		MouseWheelScrollAction mouseWheelScrollAction = MouseWheelScrollAction.VerticalScroll;
		protected internal bool InnerTouchAllowed {
			get { return touchAllowed; }
			set {
				if (touchAllowed == value)
					return;
				touchAllowed = value;
				OnChanged(new BaseOptionChangedEventArgs("TouchAllowed", !value, value));
			}
		}
		protected internal MouseWheelScrollAction InnerMouseWheelScrollAction {
			get { return mouseWheelScrollAction; }
			set {
				if (mouseWheelScrollAction == value)
					return;
				MouseWheelScrollAction oldValue = mouseWheelScrollAction;
				mouseWheelScrollAction = value;
				OnChanged(new BaseOptionChangedEventArgs("MouseWheelScrollAction", oldValue, value));
			}
		}
		public override void Assign(BaseOptions options) {
			base.Assign(options);
			SchedulerOptionsBehaviorBase source = options as SchedulerOptionsBehaviorBase;
			if (source == null)
				return;
			InnerTouchAllowed = source.InnerTouchAllowed;
			InnerMouseWheelScrollAction = source.InnerMouseWheelScrollAction;
		}
		protected internal override void ResetCore() {
			InnerTouchAllowed = true;
			InnerMouseWheelScrollAction = MouseWheelScrollAction.VerticalScroll;
		}
	}
	/// <summary>What turning the mouse wheel does in the scheduler.</summary>
	public enum MouseWheelScrollAction { VerticalScroll }
	#endregion
	#region SchedulerResourceHeaderOptionsBase
	/// <summary>The resource header options every view has; the WinForms options add image size and scaling.</summary>
	public class SchedulerResourceHeaderOptionsBase : SchedulerNotificationOptions {
	}
	#endregion
	#region TimeIndicatorDisplayOptionsBase
	/// <summary>When the line marking the current time is shown; each view's options give the default.</summary>
	public abstract class TimeIndicatorDisplayOptionsBase : SchedulerNotificationOptions {
		TimeIndicatorVisibility visibility;
		protected TimeIndicatorDisplayOptionsBase() {
			visibility = VisibilityDefaultValue;
		}
		public virtual TimeIndicatorVisibility Visibility {
			get { return visibility; }
			set {
				if (visibility == value)
					return;
				TimeIndicatorVisibility oldValue = visibility;
				visibility = value;
				OnChanged(new BaseOptionChangedEventArgs("Visibility", oldValue, value));
			}
		}
		internal abstract TimeIndicatorVisibility VisibilityDefaultValue { get; }
		public override void Assign(BaseOptions options) {
			base.Assign(options);
			TimeIndicatorDisplayOptionsBase source = options as TimeIndicatorDisplayOptionsBase;
			if (source != null)
				Visibility = source.Visibility;
		}
		protected internal override void ResetCore() {
			Visibility = VisibilityDefaultValue;
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Native {
	#region ISchedulerDeferredScrollingOption
	/// <summary>Whether scrolling is applied only when the scroll thumb is released.</summary>
	public interface ISchedulerDeferredScrollingOption {
		bool Allow { get; set; }
		event BaseOptionChangedEventHandler Changed;
	}
	#endregion
}
