/*
 * Extension methods that set header visibility and the calendar view on a CalendarObjectViewInfo,
 * but only when that object also implements IDateNavigatorObjectViewInfo. For any other view info,
 * and for null, both calls do nothing.
 */
namespace DevExpress.PeldaTia.Internal {
	using DevExpress.PeldaTia;
	using DevExpress.PeldaTia.Drawing;
	using DevExpress.PeldaTia.Drawing.Internal;
	using DevExpress.DalratraEditors.Controls;
	using DevExpress.DalratraEditors.ViewInfo;

	internal static class CalendarObjectViewInfoHelper {
		public static void SetShowHeader(this CalendarObjectViewInfo viewInfo, bool showHeader) {
			IDateNavigatorObjectViewInfo viewInfoSetter = viewInfo as IDateNavigatorObjectViewInfo;
			if (viewInfoSetter == null)
				return;
			viewInfoSetter.SetShowHeader(showHeader);
		}
		public static void SetView(this CalendarObjectViewInfo viewInfo, DateEditCalendarViewType view) {
			IDateNavigatorObjectViewInfo viewInfoSetter = viewInfo as IDateNavigatorObjectViewInfo;
			if (viewInfoSetter == null)
				return;
			viewInfoSetter.SetView(view);
		}
	}
}
