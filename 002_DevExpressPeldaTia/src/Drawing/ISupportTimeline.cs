/*
 * Exposes the work days and the paint appearance that a timeline draws with.
 */
#region Using Directives


#endregion

namespace DevExpress.PeldaTia.Drawing {
	public interface ISupportTimeline {
		WorkDaysCollection WorkDays { get; }
		BaseViewAppearance TimelinePaintAppearance { get; }
	}
}
