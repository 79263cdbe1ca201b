using DevExpress.Skins;
using DevExpress.DalratraEditors;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.DalratraEditors.Drawing;
using DevExpress.PeldaTia.Buttons;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.PeldaTia.Buttons.Internal;
namespace DevExpress.PeldaTia.Drawing {
	/// <summary>
	/// Fluent calendar that swaps in the date-navigator object painter so day cells get hot-track
	/// drawing.
	/// </summary>
	public class FluentDateNavigatorPainter : FluentCalendarPainter {
		protected override CalendarObjectPainterBase GetCalendarPainter() {
			return new FluentDateNavigatorObjectPainter();
		}
	}
	public class FluentDateNavigatorObjectPainter : DateNavigatorObjectPainter {
		/// <summary>
		/// Hot-track is drawn after the base cell so it lies on top; cells whose view info is not
		/// the fluent date-navigator kind get the base drawing only.
		/// </summary>
		protected override void DrawDayCell(CalendarCellObjectInfoArgs e) {
			base.DrawDayCell(e);
			DateNavigatorFluentCalendarCellViewInfo viewInfo = e.ViewInfo as DateNavigatorFluentCalendarCellViewInfo;
			if(viewInfo != null && viewInfo.HotTrack) {
				DrawCellHotTrack(e.Cache, viewInfo);
			}
		}
	}
	/// <summary>
	/// Classic (Vista) calendar look, using the same date-navigator object painter as the fluent
	/// look.
	/// </summary>
	public class VistaDateNavigatorPainter : VistaDateEditCalendarObjectPainter {
		protected override CalendarObjectPainterBase GetCalendarPainter() {
			return new DateNavigatorObjectPainter();
		}
	}
	/// <summary>
	/// Painter for add and more-resources buttons on the tab area; falls back to the editors
	/// navigator button skin when the scheduler skin has no tab area element.
	/// </summary>
	public class SchedulerTabAreaButtonSkinPainter : SchedulerButtonSkinPainterBase {
		public SchedulerTabAreaButtonSkinPainter(bool isRightToLeft, UserLookAndFeel provider)
			: base(isRightToLeft, provider) {
		}
		protected override SkinElement GetDefaultButtonSkinElement() {
			return EditorsSkins.GetSkin(SkinProvider)[EditorsSkins.SkinNavigatorButton];
		}
		protected override SkinElement GetButtonSkinElement() {
			return SkinPainterHelper.GetSkinElement(LookAndFeel, SchedulerSkins.SkinTabAreaButton);
		}
		protected override SkinElement GetButtonSkinElement(IBaseButton button) {
			if(button is MoreResourcesSchedulerButton)
				return SkinPainterHelper.GetSkinElement(LookAndFeel, SchedulerSkins.SkinMoreResourcesButton);
			return SkinPainterHelper.GetSkinElement(LookAndFeel, SchedulerSkins.SkinTabAreaButton);
		}
		/// <summary>
		/// Only add and more buttons take the first four skin images; any other button gets an
		/// empty collection. Images must hold at least four entries for these buttons.
		/// </summary>
		protected override ImageCollection GetSkinnedGlyphs(ImageCollection images, IBaseButton button) {
			ImageCollection res = new ImageCollection();
			res.ImageSize = images.ImageSize;
			if(button is AddResourceSchedulerButton || button is MoreResourcesSchedulerButton) {
				res.Images.Add(images.Images[0]);
				res.Images.Add(images.Images[1]);
				res.Images.Add(images.Images[2]);
				res.Images.Add(images.Images[3]);
			}
			return res;
		}
	}
}
