/*
 * Fits a day header's caption into a given width by picking among year-less date formats, measured
 * with the header's own font. When the chosen text is abbreviated, the header is flagged so its
 * tooltip, set separately to the long date, can show the full text.
 */
using System.Collections.Specialized;
using System.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
    #region DayViewHeaderCaptionCalculator
    public abstract class DayViewHeaderCaptionCalculator {
        public abstract void CalculateFixedHeaderCaption(DayHeader header);
        public abstract void CalculateOptimalHeaderCaption(DayHeader header, Graphics gr, Size textSize);
        public abstract void CalculateHeaderToolTip(DayHeader header);
    }
    #endregion
	#region DayViewOptimalHeaderCaptionCalculator
	public class DayViewOptimalHeaderCaptionCalculator : DayViewHeaderCaptionCalculator {
		private StringCollection formats;
		public DayViewOptimalHeaderCaptionCalculator() {
			// Built once per instance and reused for every header; Formats returns this same
			// collection, so changes to it affect later captions.
			this.formats = DateTimeFormatHelper.GenerateFormatsWithoutYear();
		}
		public StringCollection Formats { get { return formats; } }
		public override void CalculateFixedHeaderCaption(DayHeader header) {
		}
		public override void CalculateOptimalHeaderCaption(DayHeader header, Graphics gr, Size textSize) {
			// Only the interval's start date and the width of textSize are used; the height plays
			// no part.
			StringOptimalMeasurement result = DateTimeFormatHelperWin.DateToStringOptimalMeasurement(
				gr, header.CaptionAppearance.Font, header.Interval.Start, textSize.Width, formats);
			header.Caption = result.Text;
			header.ShouldShowToolTip = result.Abbreviated;
		}
		public override void CalculateHeaderToolTip(DayHeader header) {
			header.ToolTipText = DateTimeFormatHelper.DateToLongDateString(header.Interval.Start);
		}
	}
#endregion 
}
