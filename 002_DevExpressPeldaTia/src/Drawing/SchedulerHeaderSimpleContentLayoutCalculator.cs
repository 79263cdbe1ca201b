/*
 * Works out a header's size and its text size when the image does not need separate placement.
 * CalcPreliminaryLayout fills the shared preliminary result. CalcLayout later gives both the text
 * and the image the whole content area.
 */
using System;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerHeaderSimpleContentLayoutCalculator
	public class SchedulerHeaderSimpleContentLayoutCalculator : SchedulerHeaderContentLayoutCalculator {
		public SchedulerHeaderSimpleContentLayoutCalculator(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) : base(header, preliminaryResult) {
		}
		#region CalcPreliminaryLayout
		public override void CalcPreliminaryLayout(GraphicsCache cache) {
			int preliminaryContentWidth = CalculatePreliminaryContentWidth(PreliminaryResult);
			// A FixedHeaderHeight of zero means the height is measured from the text. Any other
			// value is used as the height directly.
			if (PreliminaryResult.FixedHeaderHeight == 0) {
				// Measuring with Int32.MaxValue in both directions gives the text's unwrapped
				// size.
				Size unclippedTextSize = CalculateUnclippedOutputTextSize(cache, new Size(Int32.MaxValue, Int32.MaxValue));
				int headerHeight = CalculateHeaderHeight(unclippedTextSize.Height, PreliminaryResult.Painter, PreliminaryResult);
				int textWidth = preliminaryContentWidth;
				if (Header.AutoSizeWidth)
					textWidth = Math.Max(preliminaryContentWidth, CalculateHeaderWidth(unclippedTextSize.Width, PreliminaryResult.Painter, PreliminaryResult));
				PreliminaryResult.TextSize = new Size(textWidth, unclippedTextSize.Height);
				int headerWidth = Header.Bounds.Width;
				// With AutoSizeWidth the header can only grow; it never becomes narrower than its
				// current bounds.
				if (Header.AutoSizeWidth)
					headerWidth = Math.Max(Header.Bounds.Width, textWidth);
				PreliminaryResult.Size = new Size(headerWidth, headerHeight);
			}
			else {
				PreliminaryResult.Size = new Size(Header.Bounds.Width, PreliminaryResult.FixedHeaderHeight);
				// In fixed-height mode the width is not auto-sized, and the text height is the
				// content height that the painter leaves within the fixed height.
				PreliminaryResult.TextSize = new Size(preliminaryContentWidth, CalculateAvailableContentHeight(PreliminaryResult.FixedHeaderHeight, PreliminaryResult.Painter, PreliminaryResult));
			}
		}
		#endregion
		public override void CalcLayout(GraphicsCache cache) {
			Header.TextBounds = Header.ContentBounds;
			Header.ImageBounds = Header.ContentBounds;
			UpdateToolTipVisibility(cache);
		}
	}
	#endregion
}
