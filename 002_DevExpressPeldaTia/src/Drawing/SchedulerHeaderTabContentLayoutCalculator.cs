/*
 * Places the caption and buttons panel inside a tab header in two passes. CalcPreliminaryLayout
 * measures the text in the width left after the panel's minimum width and stores TextSize, Size
 * and ButtonsSize in the tab preliminary result; SchedulerHeaderTab reads these to size the tab.
 * CalcLayout runs once the header bounds are final and positions the panel, then trims the text
 * bounds from the right by the panel width. Both passes work out the close-button offset and the
 * text-to-button distance from the panel's button painter in the same way.
 */
#region Using Directives

using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.PeldaTia.Buttons;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;
using System;
using System.Drawing;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	public class SchedulerHeaderTabContentLayoutCalculator : SchedulerHeaderContentLayoutCalculator {
		public SchedulerHeaderTabContentLayoutCalculator(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult)
			: base(header, preliminaryResult) {
			// The painter must implement ISchedulerHeaderTabPainter, or construction throws.
			TabPainter = (ISchedulerHeaderTabPainter)PreliminaryResult.Painter;
		}

		#region Properties
		SchedulerCoordConverter CoordConverter { get { return PreliminaryResult.Painter.CoordConverter; } }
		ISchedulerHeaderTabPainter TabPainter { get; }
		SchedulerHeaderTabPreliminaryLayoutResult TabPreliminaryResult { get { return (SchedulerHeaderTabPreliminaryLayoutResult)PreliminaryResult; } }
		SchedulerHeaderTab TabHeader { get { return (SchedulerHeaderTab)Header; } }
		#endregion

		public override void CalcPreliminaryLayout(GraphicsCache cache) {
			int outputTextWidth = CalculatePreliminaryContentWidth(TabPreliminaryResult);
			SchedulerHeaderTab tabHeader = Header as SchedulerHeaderTab;
			Size panelSize = tabHeader.ButtonsPanel.ViewInfo.CalcMinSize(cache);
			BaseButtonsPanelPainter buttonsPainter = tabHeader.GetPanelPainter();
			SchedulerTabHeaderButtonSkinPainter tabButtonPainter = buttonsPainter.GetButtonPainter() as SchedulerTabHeaderButtonSkinPainter;
			CloseResourceSchedulerButton closeButton = tabHeader.ButtonsPanel.Buttons.FindFirst(b => b is CloseResourceSchedulerButton) as CloseResourceSchedulerButton;
			// The offset is 0 unless the panel uses the tab skin button painter and holds a close
			// button.
			int closeButtonOffsetH = tabButtonPainter != null && closeButton != null ? tabButtonPainter.GetButtonHorizontalOffset(closeButton) : 0;
			// The distance applies only when the panel has a non-empty size and the tab button
			// painter is present; otherwise it is 0.
			int distance = !panelSize.IsEmpty ? tabButtonPainter?.GetTextButtonDistance() ?? 0 : 0;
			// Example: 120 pixels of content width minus a 20-pixel panel leaves 100 for text.
			outputTextWidth -= panelSize.Width;
			if (TabPreliminaryResult.FixedHeaderHeight == 0) {
				// The height is unbounded, so text wraps only at the given width and the measured
				// height decides the header height.
				Size outputTextSize = CalculateUnclippedOutputTextSize(cache, new Size(outputTextWidth + closeButtonOffsetH + distance, Int32.MaxValue));
				int contentHeight = outputTextSize.Height;
				int calculatedHeight = CalculateHeaderHeight(contentHeight, TabPreliminaryResult.Painter, TabPreliminaryResult);
				// Example: text width 100, offset 3, distance 4 and measured width 70 give
				// min(103, 70 - 3 + 4) = 71.
				TabPreliminaryResult.TextSize = new Size(Math.Min(outputTextWidth + closeButtonOffsetH, outputTextSize.Width - closeButtonOffsetH + distance), contentHeight);
				// The header keeps its current width; the height is whichever is larger, the panel
				// or the computed header.
				TabPreliminaryResult.Size = new Size(Header.Bounds.Width, Math.Max(panelSize.Height, calculatedHeight));
			} else {
				// With a fixed height no text is measured: the text gets the full remaining width
				// and the content height that fits inside the fixed height.
				TabPreliminaryResult.Size = new Size(Header.Bounds.Width, TabPreliminaryResult.FixedHeaderHeight);
				TabPreliminaryResult.TextSize = new Size(outputTextWidth, CalculateAvailableContentHeight(TabPreliminaryResult.FixedHeaderHeight, TabPreliminaryResult.Painter, PreliminaryResult));
			}
			// Stored in both branches, because SchedulerHeaderTab adds ButtonsSize.Width into its
			// width sums.
			TabPreliminaryResult.ButtonsSize = panelSize;
		}

		public override void CalcLayout(GraphicsCache cache) {
			Rectangle contentBounds = Header.ContentBounds;
			Rectangle textBounds = contentBounds;
			// When the buttons are taller than the content, the text band grows to their height
			// and stays centred. Example: content Y 10 H 16 with buttons 20 gives Y 8 H 20.
			if (TabPreliminaryResult.ButtonsSize.Height > contentBounds.Height) {
				int newTextY = textBounds.Y - (TabPreliminaryResult.ButtonsSize.Height - textBounds.Height) / 2;
				textBounds.Y = newTextY;
				textBounds.Height = TabPreliminaryResult.ButtonsSize.Height;
			}
			SchedulerHeaderTab tabHeader = Header as SchedulerHeaderTab;
			BaseButtonsPanelPainter buttonsPainter = tabHeader.GetPanelPainter();
			SchedulerTabHeaderButtonSkinPainter tabButtonPainter = buttonsPainter.GetButtonPainter() as SchedulerTabHeaderButtonSkinPainter;
			CloseResourceSchedulerButton closeButton = tabHeader.ButtonsPanel.Buttons.FindFirst(b => b is CloseResourceSchedulerButton) as CloseResourceSchedulerButton;
			int closeButtonOffsetH = tabButtonPainter != null && closeButton != null ? tabButtonPainter.GetButtonHorizontalOffset(closeButton) : 0;
			int distance = !TabPreliminaryResult.ButtonsSize.IsEmpty ? tabButtonPainter?.GetTextButtonDistance() ?? 0 : 0;
			textBounds.X += closeButtonOffsetH;
			textBounds = CoordConverter.Transform(contentBounds, textBounds);
			Rectangle buttonPanelBounds = CalculateButtonsPanelBounds(cache, textBounds);
			// The panel is calculated again inside the converted rectangle, so its ViewInfo.Bounds
			// holds the final position used for the text cut below.
			tabHeader.ButtonsPanel.ViewInfo.SetDirty();
			tabHeader.ButtonsPanel.ViewInfo.Calc(cache, buttonPanelBounds);
			// Example: content width 100, panel 24, offset 3, distance 4 cuts 25 from the right,
			// leaving 75.
			textBounds = CoordConverter.Transform(contentBounds, RectUtils.CutFromRight(contentBounds, tabHeader.ButtonsPanel.ViewInfo.Bounds.Width - closeButtonOffsetH + distance));
			Header.TextBounds = textBounds;
			// Image and text share one rectangle.
			Header.ImageBounds = textBounds;
			UpdateToolTipVisibility(cache);
		}

		/// <summary>
		/// Calculates the panel inside the given bounds, then maps the panel's resulting bounds
		/// back through the coordinate converter.
		/// </summary>
		Rectangle CalculateButtonsPanelBounds(GraphicsCache cache, Rectangle bounds) {
			SchedulerHeaderTab tabHeader = Header as SchedulerHeaderTab;
			tabHeader.ButtonsPanel.ViewInfo.SetDirty();
			tabHeader.ButtonsPanel.ViewInfo.Calc(cache, bounds);
			return CoordConverter.Transform(bounds, tabHeader.ButtonsPanel.ViewInfo.Bounds);
		}
	}
}
