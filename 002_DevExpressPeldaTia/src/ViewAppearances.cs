using System.ComponentModel;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	#region WeekViewAppearance
	/// <summary>The week view's appearances: besides the view's own, the day cells' header captions (and today's).</summary>
	public class WeekViewAppearance : BaseViewAppearance {
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject CellHeaderCaption { get; private set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject CellHeaderCaptionLine { get; private set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject TodayCellHeaderCaption { get; private set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject TodayCellHeaderCaptionLine { get; private set; }
		DevExpress.PeldaTia.Drawing.BaseHeaderAppearanceContainer singleWeekCellHeaderAppearance;
		/// <summary>The header appearance of the day cells: their header captions, and today's as the alternate.</summary>
		internal DevExpress.PeldaTia.Drawing.BaseHeaderAppearanceContainer SingleWeekCellHeaderAppearance {
			get {
				if (singleWeekCellHeaderAppearance == null)
					singleWeekCellHeaderAppearance = new DevExpress.PeldaTia.Drawing.BaseHeaderAppearanceContainer(this);
				return singleWeekCellHeaderAppearance;
			}
		}
		protected override void CreateAppearances() {
			base.CreateAppearances();
			CellHeaderCaption = CreateAppearance("CellHeaderCaption");
			CellHeaderCaptionLine = CreateAppearance("CellHeaderCaptionLine");
			TodayCellHeaderCaption = CreateAppearance("TodayCellHeaderCaption");
			TodayCellHeaderCaptionLine = CreateAppearance("TodayCellHeaderCaptionLine");
		}
	}
	#endregion
	/// <summary>The day view's appearances.</summary>
	public class DayViewAppearance : BaseViewAppearance {
	}
	/// <summary>The work-week view's appearances, as the day view's.</summary>
	public class WorkWeekViewAppearance : DayViewAppearance {
	}
}
