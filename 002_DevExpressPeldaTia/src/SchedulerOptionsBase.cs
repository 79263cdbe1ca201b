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
		int height;
		HeaderImageAlign imageAlign = HeaderImageAlign.Left;
		HeaderImageSizeMode imageSizeMode = HeaderImageSizeMode.ZoomImage;
		bool rotateCaption;
		/// <summary>A fixed height of the headers; 0 lets each header take the height its content needs.</summary>
		[DefaultValue(0)]
		public int Height {
			get { return height; }
			set {
				if (height == value)
					return;
				int oldValue = height;
				height = value;
				OnChanged(new BaseOptionChangedEventArgs("Height", oldValue, value));
			}
		}
		/// <summary>Where a header's image stands beside its caption.</summary>
		[DefaultValue(HeaderImageAlign.Left)]
		public HeaderImageAlign ImageAlign {
			get { return imageAlign; }
			set {
				if (imageAlign == value)
					return;
				HeaderImageAlign oldValue = imageAlign;
				imageAlign = value;
				OnChanged(new BaseOptionChangedEventArgs("ImageAlign", oldValue, value));
			}
		}
		/// <summary>How a header's image is fitted into the space it is given.</summary>
		[DefaultValue(HeaderImageSizeMode.ZoomImage)]
		public HeaderImageSizeMode ImageSizeMode {
			get { return imageSizeMode; }
			set {
				if (imageSizeMode == value)
					return;
				HeaderImageSizeMode oldValue = imageSizeMode;
				imageSizeMode = value;
				OnChanged(new BaseOptionChangedEventArgs("ImageSizeMode", oldValue, value));
			}
		}
		/// <summary>Whether the caption of a header is turned to run along it (for headers standing upright).</summary>
		[DefaultValue(false)]
		public bool RotateCaption {
			get { return rotateCaption; }
			set {
				if (rotateCaption == value)
					return;
				rotateCaption = value;
				OnChanged(new BaseOptionChangedEventArgs("RotateCaption", !value, value));
			}
		}
		public override void Assign(BaseOptions options) {
			base.Assign(options);
			SchedulerResourceHeaderOptionsBase source = options as SchedulerResourceHeaderOptionsBase;
			if (source == null)
				return;
			Height = source.Height;
			ImageAlign = source.ImageAlign;
			ImageSizeMode = source.ImageSizeMode;
			RotateCaption = source.RotateCaption;
		}
		protected internal override void ResetCore() {
			Height = 0;
			ImageAlign = HeaderImageAlign.Left;
			ImageSizeMode = HeaderImageSizeMode.ZoomImage;
			RotateCaption = false;
		}
	}
	/// <summary>Where a header's image stands beside its caption.</summary>
	public enum HeaderImageAlign { Left, Top, Right, Bottom }
	/// <summary>How a header's image is fitted: at its own size, or scaled (keeping its proportions) to the space it is given.</summary>
	public enum HeaderImageSizeMode { UseImageSize, ZoomImage }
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
