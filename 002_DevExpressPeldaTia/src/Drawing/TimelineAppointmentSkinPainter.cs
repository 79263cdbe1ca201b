/*
 * Skin-aware appointment painter whose spacing comes from the current look-and-feel skin instead
 * of fixed numbers. The constructor reads five skin options once through SkinPainterHelper, which
 * scales and rounds them, and stores each in a field. The padding and interspacing properties then
 * only return those stored numbers. A skin change made after construction therefore has no effect
 * on an existing painter; a new painter must be created.
 */
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineAppointmentSkinPainter
	public class TimelineAppointmentSkinPainter : AppointmentSkinPainter {
		int appointmentLeftPadding;
		int appointmentRightPadding;
		int appointmentVerticalInterspacing;
		int topCellPadding;
		int bottomCellPadding;
		public TimelineAppointmentSkinPainter(bool isRightToLeft, UserLookAndFeel lookAndFeel)
			: base(isRightToLeft, lookAndFeel) {
			// The timeline painter reads the MonthView-named skin options rather than options of
			// its own.
			this.appointmentLeftPadding = SkinPainterHelper.GetSkinRoundScaledIntegerProperty(this.LookAndFeel, SchedulerSkins.OptMonthViewAppointmentLeftPadding, 1);
			this.appointmentRightPadding = SkinPainterHelper.GetSkinRoundScaledIntegerProperty(this.LookAndFeel, SchedulerSkins.OptMonthViewAppointmentRightPadding, 0);
			this.appointmentVerticalInterspacing = SkinPainterHelper.GetSkinRoundScaledIntegerProperty(this.LookAndFeel, SchedulerSkins.OptMonthViewAppointmentInterspacing, 2);
			// The two cell margins back TopPadding and BottomPadding, while the appointment
			// paddings above back LeftPadding and RightPadding.
			this.topCellPadding = SkinPainterHelper.GetSkinRoundScaledIntegerProperty(this.LookAndFeel, SchedulerSkins.OptMonthViewAppointmentTopCellMargin, 1);
			this.bottomCellPadding = SkinPainterHelper.GetSkinRoundScaledIntegerProperty(this.LookAndFeel, SchedulerSkins.OptMonthViewAppointmentBottomCellMargin, 1);
		}
		public override int BottomPadding { get { return bottomCellPadding; } }
		public override int LeftPadding { get { return this.appointmentLeftPadding; } }
		public override int RightPadding { get { return this.appointmentRightPadding; } }
		public override int VerticalInterspacing { get { return this.appointmentVerticalInterspacing; } }
		public override int TopPadding { get { return topCellPadding; } }
	}
	#endregion
}
