/*
 * A skin painter for year-view appointments, built on the timeline skin painter. Border widths
 * switch to the same-day skin elements only for a same-day appointment with long-appointment
 * highlighting on. Each draw method uses the appointment's CachedSkinElementInfos when present.
 * Otherwise it builds a coloured skin element from the appearance back colour and the area bounds,
 * trimming those bounds so the left, right and centre parts do not overlap. Before drawing, the
 * element's image index is set to 1 when selected and 0 otherwise, and its direction follows the
 * painter.
 */
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;
using System.Drawing;
using System.Security.Permissions;
namespace DevExpress.PeldaTia.Drawing {
	public class YearViewAppointmentSkinPainter : TimelineAppointmentSkinPainter {
		public YearViewAppointmentSkinPainter(bool isRightToLeft, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel)
			: base(isRightToLeft, lookAndFeel) {
		}
		#region GetNoRightBorderWidth
		public override int GetNoRightBorderWidth(BorderObjectViewInfo viewInfo) {
			YearViewAppointmentViewInfo appViewInfo = (YearViewAppointmentViewInfo)viewInfo;
			// Only a same-day appointment with HighlightLongAppointments set measures the same-day
			// border element; every other appointment reports the width of the gradient area
			// element.
			bool useSameDayParts = (appViewInfo.SameDay && appViewInfo.HighlightLongAppointments);
			if (!useSameDayParts)
				return CalculateObjectMinSize(SchedulerSkins.SkinAppointmentRightGradientArea).Width;
			else
				return CalculateObjectMinSize(SchedulerSkins.SkinAppointmentSameDayRightBorder).Width;
		}
		#endregion
		#region GetNoLeftBorderWidth
		public override int GetNoLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			YearViewAppointmentViewInfo appViewInfo = (YearViewAppointmentViewInfo)viewInfo;
			bool useSameDayParts = (appViewInfo.SameDay && appViewInfo.HighlightLongAppointments);
			if (!useSameDayParts)
				return CalculateObjectMinSize(SchedulerSkins.SkinAppointmentLeftGradientArea).Width;
			else
				return CalculateObjectMinSize(SchedulerSkins.SkinAppointmentSameDayLeftBorder).Width;
		}
		#endregion
		#region DrawRightBorder
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			YearViewAppointmentViewInfo appViewInfo = (YearViewAppointmentViewInfo)viewInfo;
			SkinElementInfo info;
			// With no cached infos, the element is built here; right area bounds, when set,
			// replace the plain right border bounds.
			if (appViewInfo.CachedSkinElementInfos == null) {
				Rectangle rightBordersBounds = viewInfo.RightBorderBounds;
				if (!appViewInfo.RightAreaBounds.IsEmpty) {
					rightBordersBounds = appViewInfo.RightAreaBounds;
					// If the right area overlaps the left border, the left border's width is cut
					// from the area's left side so the two parts do not paint over each other.
					if (rightBordersBounds.IntersectsWith(appViewInfo.LeftBorderBounds))
						rightBordersBounds = CoordConverter.Transform(rightBordersBounds, RectUtils.CutFromLeft(rightBordersBounds, viewInfo.LeftBorderBounds.Width));
				}
				info = SupportAppointmentsInternal.ColoredSkinElementCache.GetColoredSkinElementInfo(
					appViewInfo.EndBorderSkinElementName, appViewInfo.Appearance.GetBackColor(LookAndFeel),
					LookAndFeel.ActiveLookAndFeel, rightBordersBounds);
			}
			else {
				info = appViewInfo.CachedSkinElementInfos.RightBorder;
			}
			// These are set on cached infos too, so they follow the current selection and
			// direction on every draw.
			info.RightToLeft = IsRightToLeft; info.ImageIndex = appViewInfo.Selected ? 1 : 0;
			ObjectPainter.DrawObject(cache, DevExpress.Skins.SkinElementPainter.Default, info);
		}
		#endregion
		#region DrawLeftBorder
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			YearViewAppointmentViewInfo appViewInfo = (YearViewAppointmentViewInfo)viewInfo;
			SkinElementInfo info;
			if (appViewInfo.CachedSkinElementInfos == null) {
				Rectangle leftBordersBounds = viewInfo.LeftBorderBounds;
				// The mirror of the right border: left area bounds, when set, replace the left
				// border bounds and are cut on the right where they meet the right border.
				if (!appViewInfo.LeftAreaBounds.IsEmpty) {
					leftBordersBounds = appViewInfo.LeftAreaBounds;
					if (leftBordersBounds.IntersectsWith(appViewInfo.RightBorderBounds))
						leftBordersBounds = CoordConverter.Transform(leftBordersBounds, RectUtils.CutFromRight(leftBordersBounds, viewInfo.RightBorderBounds.Width));
				}
				info = SupportAppointmentsInternal.ColoredSkinElementCache.GetColoredSkinElementInfo(
					appViewInfo.StartBorderSkinElementName, appViewInfo.Appearance.GetBackColor(LookAndFeel),
					LookAndFeel.ActiveLookAndFeel, leftBordersBounds);
			}
			else {
				info = appViewInfo.CachedSkinElementInfos.LeftBorder;
			}
			info.RightToLeft = IsRightToLeft; info.ImageIndex = appViewInfo.Selected ? 1 : 0;
			ObjectPainter.DrawObject(cache, DevExpress.Skins.SkinElementPainter.Default, info);
		}
		#endregion
		#region DrawBackgroundContent
		protected override void DrawBackgroundContent(GraphicsCache cache, AppointmentViewInfo viewInfo) {
			YearViewAppointmentViewInfo appViewInfo = (YearViewAppointmentViewInfo)viewInfo;
			SkinElementInfo info;
			if (viewInfo.CachedSkinElementInfos == null) {
				Rectangle centerAreaBounds = appViewInfo.CenterAreaBounds;
				// With no centre area, the content bounds the view info computes for this painter
				// are used instead.
				if (centerAreaBounds.IsEmpty)
					centerAreaBounds = viewInfo.CalcContentBounds(this);
				else {
					// A side that has no separate area bounds is trimmed off the centre by that
					// side's border width, so the centre stops where that border begins.
					if (appViewInfo.LeftAreaBounds.IsEmpty)
						centerAreaBounds = CoordConverter.Transform(centerAreaBounds, RectUtils.CutFromLeft(centerAreaBounds, viewInfo.LeftBorderBounds.Width));
					if (appViewInfo.RightAreaBounds.IsEmpty)
						centerAreaBounds = CoordConverter.Transform(centerAreaBounds, RectUtils.CutFromRight(centerAreaBounds, viewInfo.RightBorderBounds.Width));
				}
				info = SupportAppointmentsInternal.ColoredSkinElementCache.GetColoredSkinElementInfo(viewInfo.ContentSkinElementName, viewInfo.Appearance.GetBackColor(LookAndFeel),
					LookAndFeel, centerAreaBounds);
				// The fore colour is adjusted only on the uncached path, only once per view info,
				// and only when the painter asks for adjustment.
				if (!viewInfo.IsAdjustedForeColor && GetAdjustForeColor()) {
					AdjustAppointmentForeColor(viewInfo, info, cache);
				}
			}
			else {
				info = appViewInfo.CachedSkinElementInfos.Content;
			}
			info.RightToLeft = IsRightToLeft; info.ImageIndex = viewInfo.Selected ? 1 : 0;
			ObjectPainter.DrawObject(cache, DevExpress.Skins.SkinElementPainter.Default, info);
			// Both border flags are set after the draw, so they affect later uses of this info
			// rather than the drawing above.
			info.UseBorderRight = info.UseBorderLeft = true;
		}
		#endregion
	}
}
