/*
 * A printed "more" indicator that shows localized text instead of a button, drawn with one shared
 * appearance: black, left-aligned, vertically centred and trimmed at word boundaries.
 * CalculateMinSize measures the same text so layout can reserve space for it.
 * MoreItemsPrintPainter draws that text into the button's bounds when the button is visible.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Localization;

namespace DevExpress.PeldaTia.Printing.Native {
	public class MoreItems : MoreButton {
		/// <summary>
		/// Shared by every instance and by the static size calculation, so changing it affects all
		/// printed indicators.
		/// </summary>
		static readonly AppearanceObject staticAppearance;
		static MoreItems() {
			staticAppearance = new AppearanceObject();
			staticAppearance.ForeColor = Color.Black;
			staticAppearance.TextOptions.HAlignment = HorzAlignment.Near;
			staticAppearance.TextOptions.Trimming = Trimming.Word;
			staticAppearance.TextOptions.VAlignment = VertAlignment.Center ;
		}
		public override string Text { get { return GetLocalizedText(); } }
		public override AppearanceObject Appearance { get { return staticAppearance; } }
		public static Size CalculateMinSize(GraphicsInfo gInfo) {
			Size size = Size.Ceiling(staticAppearance.CalcTextSize(gInfo.Cache, GetLocalizedText(), Int32.MaxValue));
			// Adds 4 pixels of width to the measured text. For example, text measuring 37.2 x 13
			// becomes 38 x 13 after Ceiling, then 42 x 13.
			return new Size(size.Width + 4, size.Height);
		}
		static string GetLocalizedText() {
			return SchedulerLocalizer.GetString(SchedulerStringId.PrintPreview_More);
		}
	}
	public class MoreItemsPrintPainter : MoreButtonPainter {
		public MoreItemsPrintPainter(bool isRightToLeft) : base(isRightToLeft) { }
		public override void Draw(GraphicsCache cache, MoreButton moreButton) {
			if (moreButton.Visible) {
				// Assumes only MoreItems instances reach this painter; any other MoreButton makes
				// the cast throw InvalidCastException.
				MoreItems item = (MoreItems) moreButton;
				item.Appearance.DrawString(cache, item.Text, item.Bounds);
			}
		}
	}
}
