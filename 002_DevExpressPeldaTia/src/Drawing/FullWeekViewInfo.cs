namespace DevExpress.PeldaTia.Drawing {
	#region FullWeekViewInfo
	/// <summary>The full-week view's layout: the day view's, over the seven days of the week.</summary>
	public class FullWeekViewInfo : DayViewInfo {
		public FullWeekViewInfo(FullWeekView view) : base(view) {
		}
		public new FullWeekView View { get { return (FullWeekView)base.View; } }
	}
	#endregion
}
