/*
 * Appointment skin painter for month view time cells whose paddings and spacing come from the
 * current skin, scaled for DPI. All five values are read once in the constructor and kept in
 * fields, and the overriding properties return those stored values.
 */
using DevExpress.Utils;
using DevExpress.PeldaTia.Localization;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.DPI;
namespace DevExpress.PeldaTia.Drawing {
	public class MonthViewTimeCellAppointmentSkinPainter : AppointmentSkinPainter {
		int appointmentLeftPadding;
		int appointmentRightPadding;
		int appointmentVerticalInterspacing;
		int topCellPadding;
		int bottomCellPadding;
		/// <summary>
		/// The number passed with each skin property is 2 for the left and right paddings and the
		/// interspacing, and 1 for the top and bottom cell margins. Each value is scaled through
		/// the given DPI helper.
		/// </summary>
		public MonthViewTimeCellAppointmentSkinPainter(bool isRightToLeft, UserLookAndFeel lookAndFeel, ScaleHelper scaleDPI)
			: base(isRightToLeft, lookAndFeel) {
			this.appointmentLeftPadding = SkinPainterHelper.GetSkinRoundScaledIntegerProperty(LookAndFeel, SchedulerSkins.OptMonthViewAppointmentLeftPadding, 2, scaleDPI);
			this.appointmentRightPadding = SkinPainterHelper.GetSkinRoundScaledIntegerProperty(LookAndFeel, SchedulerSkins.OptMonthViewAppointmentRightPadding, 2, scaleDPI);
			this.appointmentVerticalInterspacing = SkinPainterHelper.GetSkinRoundScaledIntegerProperty(LookAndFeel, SchedulerSkins.OptMonthViewAppointmentInterspacing, 2, scaleDPI);
			this.topCellPadding = SkinPainterHelper.GetSkinRoundScaledIntegerProperty(LookAndFeel, SchedulerSkins.OptMonthViewAppointmentTopCellMargin, 1, scaleDPI);
			this.bottomCellPadding = SkinPainterHelper.GetSkinRoundScaledIntegerProperty(LookAndFeel, SchedulerSkins.OptMonthViewAppointmentBottomCellMargin, 1, scaleDPI);
		}
		#region Properties
		/// <summary>
		/// Top and bottom padding return the skin's top and bottom cell margins, not
		/// appointment-specific paddings.
		/// </summary>
		public override int BottomPadding { get { return this.bottomCellPadding; } }	
		public override int LeftPadding { get { return this.appointmentLeftPadding; } }		
		public override int RightPadding { get { return this.appointmentRightPadding; } }		
		public override int VerticalInterspacing { get { return this.appointmentVerticalInterspacing; } }
		public override int TopPadding { get { return this.topCellPadding; } }
		#endregion
	}
}
