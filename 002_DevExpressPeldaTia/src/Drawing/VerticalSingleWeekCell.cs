/*
 * A vertically stacked week cell that fills in its header caption and picks its header type. When
 * the provider gives a non-empty format string, the caption is that string applied to the cell
 * date in the preferred culture. Otherwise a year-less date string is chosen to fit the header's
 * text width.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services.Internal;
namespace DevExpress.PeldaTia.Drawing {
	public class VerticalSingleWeekCell : SingleWeekCellBase {
		public VerticalSingleWeekCell(BaseHeaderAppearanceContainer headerAppearance, bool enhancedBorderCalculation) : base(headerAppearance, enhancedBorderCalculation) {
		}
		protected internal override void SetHeaderCaption(HeaderCaptionFormatProviderBase provider, GraphicsCache cache) {
			if (provider != null) {
				string caption = provider.GetVerticalWeekCellHeaderCaption(Header);
				if (!string.IsNullOrEmpty(caption)) {
					Header.Caption = string.Format(DateTimeFormatHelper.PreferredDateTimeCulture, caption, Date);
					return;
				}
			}
			// This fallback also runs when the provider is null, and it measures with
			// cache.Graphics, so the cache must be non-null.
			Header.Caption = DateTimeFormatHelperWin.DateToStringWithoutYearOptimal(cache.Graphics, Header.CaptionAppearance.Font, Date, Header.TextBounds.Width);
		}
		protected internal override DayHeader CreateHeaderInstance(BaseHeaderAppearance appearance, bool enhancedBorderCalculation) { 
			// The enhanced border flag selects a MonthViewTimeCellHeader; otherwise a plain
			// DayHeader is used.
			return enhancedBorderCalculation ? new MonthViewTimeCellHeader(appearance, enhancedBorderCalculation) : new DayHeader(appearance);
		}
		/// <summary>
		/// The right border of the today highlight spans the whole cell bounds.
		/// </summary>
		protected internal override Rectangle GetHighlightTodayRightBorderBounds(BorderObjectPainter painter) {
			return Bounds;
		}
	}
}
