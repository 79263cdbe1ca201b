/*
 * A month view cell header, built on the day header, that never draws a top border. It picks
 * selection appearance and text colors by whether the cell is alternate. When enhanced border
 * calculation is on, it picks one of four week cell skin elements.
 */
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewTimeCellHeader
	public class MonthViewTimeCellHeader : DayHeader {
		public MonthViewTimeCellHeader(BaseHeaderAppearance appearance, bool enhancedBorderCalculation)
			: base(appearance) {
			this.enhancedBorderCalculation = enhancedBorderCalculation;
		}
		/// <summary>
		/// Always false; values assigned through the setter are ignored.
		/// </summary>
		protected internal override bool ShouldHaveTopBorder {
			get {
				return false;
			}
			set {
			}
		}
		protected bool EnhancedBorderCalculation { get { return enhancedBorderCalculation; } }
		protected internal void SetCellHeaderForeColor(SchedulerHeaderPainter painter, AppearanceObject appearanceObject, string skinElementName) {
			// The painter resolves the color from the named skin option, with the current
			// ForeColor passed as the fallback.
			appearanceObject.ForeColor = painter.GetCellHeaderForeColor(skinElementName, appearanceObject.ForeColor);
		}
		private bool enhancedBorderCalculation;
		protected override void CalculateHeaderAppearances(SchedulerHeaderPainter painter) {
			// Selection copies the alternate or the normal header selection appearance, according
			// to Alternate.
			Appearance.Selection.Assign(Alternate ? Appearance.HeaderAlternateSelection : Appearance.HeaderSelection);
			// Alternate cells keep their colors; only normal cells take fore colors from the month
			// view skin options.
			if (!Alternate) {
				SetCellHeaderForeColor(painter, Appearance.HeaderCaption, SchedulerSkins.OptMonthViewCellHeaderForeColor);
				SetCellHeaderForeColor(painter, Appearance.Selection, SchedulerSkins.OptMonthViewSelectedCellHeaderForeColor);
			}
		} 
		protected internal override string CalcActualSkinElementName(bool hideSelection) {
			if (!EnhancedBorderCalculation)
				return base.CalcActualSkinElementName(hideSelection);
			// hideSelection cancels selection. Example: Selected true, hideSelection true and
			// Alternate false give SkinWeekCellHeader.
			bool isSelected = Selected && !hideSelection;
			if (isSelected) {
				if (!Alternate)
					return SchedulerSkins.SkinWeekCellHeaderSelected;
				else
					return SchedulerSkins.SkinWeekCellHeaderAlternateSelected;
			}
			if (!Alternate)
				return SchedulerSkins.SkinWeekCellHeader;
			else
				return SchedulerSkins.SkinWeekCellHeaderAlternate;
		}
		/// <summary>
		/// False keeps the background under the highlight-today mark from being drawn.
		/// </summary>
		protected internal override bool AllowDrawBackgroundBelowHighlightToday { get { return false; } }
	}
	#endregion
}
