/*
 * Switches a SchedulerControl to one of its views, finding that view each time by matching the
 * stored inner view against the control's Views. The menu id, caption and description come from
 * the view itself rather than from string ids. The UI state reports the view's Enabled flag and is
 * checked while the control's active view type equals the view's type. Executing sets that type as
 * the active one.
 */
using System.Linq;
using DevExpress.Utils.Commands;
using DevExpress.Utils.Svg;
using DevExpress.PeldaTia.Localization;

namespace DevExpress.PeldaTia.Commands {
	/// <summary>
	/// Makes the given view the control's active one; checked while it is, enabled while the view is.
	/// Its caption is the view's menu caption.
	/// </summary>
	public class SwitchViewCommand : SchedulerCommand {
		readonly SchedulerControl control;
		readonly InnerSchedulerViewBase view;
		public SwitchViewCommand(SchedulerControl control, InnerSchedulerViewBase view) : base(control) {
			this.control = control;
			this.view = view;
		}
		/// <summary>
		/// First throws when no view in control.Views wraps the inner view, so every member that
		/// reads View fails that way.
		/// </summary>
		SchedulerViewBase View { get { return control.Views.First(v => v.InnerView == view); } }
		public override SchedulerMenuItemId MenuId { get { return View.MenuItemId; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override string MenuCaption { get { return View.MenuCaption; } }
		public override string Description { get { return View.MenuCaption; } }
		public override SvgImage SvgImage { get { return null; } }
		protected override void UpdateUIStateCore(ICommandUIState state) {
			state.Enabled = View.Enabled;
			state.Checked = control.ActiveViewType == View.Type;
		}
		public override void ForceExecute(ICommandUIState state) {
			control.ActiveViewType = View.Type;
		}
	}
}
