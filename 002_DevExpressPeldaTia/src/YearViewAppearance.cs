/*
 * Extends the month-view appearance set with four caption appearances: month header and week
 * header, each with an alternate variant. The objects are made in CreateAppearances through the
 * inherited CreateAppearance factory, after the base set, and are exposed read-only. Each one has
 * a ShouldSerialize and a Reset method that the WinForms designer finds by name, to decide whether
 * to persist it and to restore its defaults.
 */
using System.ComponentModel;
namespace DevExpress.PeldaTia {
	#region YearViewAppearance
	public class YearViewAppearance : MonthViewAppearance {
		#region Fields
		/// <summary>
		/// These fields stay null until CreateAppearances runs. The properties and their
		/// ShouldSerialize and Reset helpers dereference them without checking, so they depend on
		/// that call having happened.
		/// </summary>
		DevExpress.Utils.AppearanceObject monthHeaderCaption;
		DevExpress.Utils.AppearanceObject monthAlternateHeaderCaption;
		DevExpress.Utils.AppearanceObject weekHeaderCaption;
		DevExpress.Utils.AppearanceObject weekAlternateHeaderCaption;
		#endregion
		/// <summary>
		/// The constructor sets no fields itself; the caption objects are assigned only in
		/// CreateAppearances.
		/// </summary>
		public YearViewAppearance() : base() { }
		#region Properties
		[
		Description(""),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public DevExpress.Utils.AppearanceObject MonthHeaderCaption { get { return monthHeaderCaption; } }
		bool ShouldSerializeMonthHeaderCaption() { return MonthHeaderCaption.ShouldSerialize(); }
		void ResetMonthHeaderCaption() { MonthHeaderCaption.Reset(); }
		[
		Description(""),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public DevExpress.Utils.AppearanceObject MonthAlternateHeaderCaption { get { return monthAlternateHeaderCaption; } }
		bool ShouldSerializeMonthAlternateHeaderCaption() { return MonthAlternateHeaderCaption.ShouldSerialize(); }
		void ResetMonthAlternateHeaderCaption() { MonthAlternateHeaderCaption.Reset(); }
		[
		Description(""),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public DevExpress.Utils.AppearanceObject WeekHeaderCaption { get { return weekHeaderCaption; } }
		bool ShouldSerializeWeekHeaderCaption() { return WeekHeaderCaption.ShouldSerialize(); }
		void ResetWeekHeaderCaption() { WeekHeaderCaption.Reset(); }
		[
		Description(""),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public DevExpress.Utils.AppearanceObject WeekAlternateHeaderCaption { get { return weekAlternateHeaderCaption; } }
		bool ShouldSerializeWeekAlternateHeaderCaption() { return WeekAlternateHeaderCaption.ShouldSerialize(); }
		void ResetWeekAlternateHeaderCaption() { WeekAlternateHeaderCaption.Reset(); }
		#endregion
		/// <summary>
		/// The base set is created first, so the inherited month-view appearances exist before the
		/// four captions are added. The name strings match the property names.
		/// </summary>
		protected override void CreateAppearances() {
			base.CreateAppearances();
			monthHeaderCaption = CreateAppearance("MonthHeaderCaption");
			monthAlternateHeaderCaption = CreateAppearance("MonthAlternateHeaderCaption");
			weekHeaderCaption = CreateAppearance("WeekHeaderCaption");
			weekAlternateHeaderCaption = CreateAppearance("WeekAlternateHeaderCaption");
		}
	}
	#endregion
}
