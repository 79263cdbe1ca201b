/*
 * Plugs scheduler-specific layout into a state-tracking buttons panel: the panel creates
 * SchedulerBaseButtonsPanelViewInfo, which creates a SchedulerBaseButtonInfo for each button,
 * whose layout centres the image in the content area before the base layout runs.
 */
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.PeldaTia.Commands;

namespace DevExpress.PeldaTia.Buttons.Internal {
	class SchedulerBaseButtonsPanelViewInfo : BaseButtonsPanelViewInfo {
		public SchedulerBaseButtonsPanelViewInfo(IButtonsPanel panel) : base(panel) { }
		protected override BaseButtonInfo CreateButtonInfo(IBaseButton button) {
			return new SchedulerBaseButtonInfo(button);
		}
	}
	class SchedulerBaseButtonInfo : BaseButtonInfo {
		public SchedulerBaseButtonInfo(IBaseButton button, bool verticalRotated = false) : base(button, verticalRotated) { }
		public override Rectangle Bounds { get => base.Bounds; set => base.Bounds = value; }
		/// <summary>
		/// The image size is centred in content, and that narrowed rectangle and its top-left
		/// corner go on as content and offset; e.g. a 16x16 image in (0,0,24,24) gives content
		/// (4,4,16,16) and offset (4,4).
		/// </summary>
		protected override void CalcImageAndTextBounds(Point offset, Size textSize, Size imageSize, int interval, Rectangle content) {
			content = DevExpress.Utils.PlacementHelper.Arrange(imageSize, content, System.Drawing.ContentAlignment.MiddleCenter);
			offset = content.Location;
			base.CalcImageAndTextBounds(offset, textSize, imageSize, interval, content);
		}

	}
	class SchedulerBaseButtonsPanelWithState : BaseButtonsPanelWithState {
		/// <summary>
		/// The right-to-left flag is set only after the base constructor has run.
		/// </summary>
		public SchedulerBaseButtonsPanelWithState(IButtonsPanelOwner owner, bool rightToLeft) : base(owner) {
			RightToLeft = rightToLeft;
		}
		protected override IButtonsPanelViewInfo CreateViewInfo() {
			return new SchedulerBaseButtonsPanelViewInfo(this);
		}
	}
}
