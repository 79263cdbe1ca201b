/*
 * Paints scheduler header tabs and the separators of the tab area. SchedulerHeaderTabPainter is
 * the flat variant. It reports fixed paddings and border widths, and draws each one-pixel border
 * as dark and light lines derived from the caption back color. SchedulerHeaderTabSkinPainter draws
 * through the skin instead and takes its minimum tab width and image index from the skin. After
 * the base header drawing, both tab painters paint the tab's buttons panel with the supplied
 * button painter, when there is one. TabAreaSeparatorSkinPainter sizes separators from the skin
 * element's minimum bounds and picks its image by top or bottom position.
 */
#region Using directives

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.DalratraPrinting;
using System.Drawing.Design;
using DevExpress.PeldaTia.Drawing.Internal;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerHeaderTabPainter
	public class SchedulerHeaderTabPainter : SchedulerHeaderPainter, ISchedulerHeaderTabPainter {
		public SchedulerHeaderTabPainter(bool isRightToLeft, DevExpress.Utils.Drawing.ObjectPainter buttonPainter)
			: base(isRightToLeft)
		{
			ButtonPainter = buttonPainter;
		}
		#region Properties
		internal DevExpress.Utils.Drawing.ObjectPainter ButtonPainter { get; }
		/// <summary>
		/// The flat painter uses a fixed minimum tab width of 40, while the skin painter reads it
		/// from the skin.
		/// </summary>
		int ISchedulerHeaderTabPainter.OptTabMinWidth { get { return 40; } }
		DevExpress.Utils.Drawing.ObjectPainter ISchedulerHeaderTabPainter.ButtonPainter { get { return ButtonPainter; } }
		#endregion
		/// <summary>
		/// Six pixels of content padding on each side, independent of the header.
		/// </summary>
		public override int GetContentLeftPadding(SchedulerHeader header) { return 6; }
		public override int GetContentRightPadding(SchedulerHeader header) { return 6; }
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetRightBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		/// <summary>
		/// Brushes are built on each call from the caption back color; Dark and LightLight supply
		/// the two bevel shades used by the border methods.
		/// </summary>
		protected virtual DevExpress.Utils.Drawing.BBrushes CreateBorderBrushes(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SchedulerHeader header = (SchedulerHeader)viewInfo;
			return new DevExpress.Utils.Drawing.BBrushes(cache, header.Appearance.HeaderCaption.BackColor);
		}
		/// <summary>
		/// First fills the whole separator area with the caption background. Then it draws a
		/// one-pixel dark line at the separator's left edge and a light line just right of it: with
		/// X = 50, dark at 50 and light at 51.
		/// </summary>
		protected override void DrawSeparator(GraphicsCache cache, SchedulerHeader header) {
			header.Appearance.HeaderCaption.FillRectangle(cache, header.ScrollFullSeparatorBounds);
			DevExpress.Utils.Drawing.BBrushes brushes = CreateBorderBrushes(cache, header);
			Rectangle rect = header.ScrollSeparatorBounds;
			rect.Width = 1;
			cache.FillRectangle(brushes.Dark, rect);
			rect.X++;
			cache.FillRectangle(brushes.LightLight, rect);
		}
		/// <summary>
		/// A dark line on the top row, with a light line on the row just below it.
		/// </summary>
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			DevExpress.Utils.Drawing.BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle rect = RectUtils.GetTopSideRect(viewInfo.TopBorderBounds, 1);
			cache.FillRectangle(brushes.Dark, rect);
			rect.Y++;
			cache.FillRectangle(brushes.LightLight, rect);

		}
		/// <summary>
		/// The bottom border is a single dark line with no highlight.
		/// </summary>
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			DevExpress.Utils.Drawing.BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle rect = RectUtils.GetBottomSideRect(viewInfo.BottomBorderBounds, 1);
			cache.FillRectangle(brushes.Dark, rect);
		}
		/// <summary>
		/// A dark line in the left column, then a light line one column to the right, shortened by
		/// one pixel at top and bottom.
		/// </summary>
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			DevExpress.Utils.Drawing.BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle rect = RectUtils.GetLeftSideRect(viewInfo.LeftBorderBounds, 1);
			cache.FillRectangle(brushes.Dark, rect);

			rect.X++;
			rect.Inflate(0, -1);
			cache.FillRectangle(brushes.LightLight, rect);
		}
		/// <summary>
		/// Takes the left column of the right border bounds. It draws a light line shortened by one
		/// pixel at each end, then a full-height dark line one column further right: with X = 200,
		/// light at 200 and dark at 201.
		/// </summary>
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			DevExpress.Utils.Drawing.BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle rect = RectUtils.GetLeftSideRect(viewInfo.RightBorderBounds, 1);
			rect.Inflate(0, -1);
			cache.FillRectangle(brushes.LightLight, rect);

			rect.X++;
			rect.Inflate(0, 1);
			cache.FillRectangle(brushes.Dark, rect);
		}
		/// <summary>
		/// The buttons panel is drawn after the base header so it appears on top; its view info
		/// gets this cache before drawing.
		/// </summary>
		public override void Draw(GraphicsCache cache, SchedulerHeader header, ISupportCustomDraw customDrawProvider) {
			SchedulerHeaderTab headerTab = header as SchedulerHeaderTab;
			if (!headerTab.IsVisible)
				return;
			base.Draw(cache, header, customDrawProvider);
			if (ButtonPainter != null) {
				ObjectInfoArgs info = headerTab.ButtonsPanel.ViewInfo as ObjectInfoArgs;
				info.Cache = cache;
				ObjectPainter.DrawObject(cache, ButtonPainter, info);
			}
		}
		protected internal override void DrawBackground(GraphicsCache cache, SchedulerHeader header) {
			base.DrawBackground(cache, header);
		}
		/// <summary>
		/// All the no-border widths are one pixel as well.
		/// </summary>
		public override int GetNoRightBorderWidth(BorderObjectViewInfo viewInfo) { return 1; }
		public override int GetNoLeftBorderWidth(BorderObjectViewInfo viewInfo) { return 1; }
		public override int GetNoTopBorderWidth(BorderObjectViewInfo viewInfo) { return 1; }
	}
	#endregion
	#region TabAreaSeparatorSkinPainter
	public class TabAreaSeparatorSkinPainter : SchedulerHeaderSkinPainter {
		public TabAreaSeparatorSkinPainter(bool isRightToLeft, UserLookAndFeel lookAndFeel) :
			base(isRightToLeft, lookAndFeel) {
		}
		/// <summary>
		/// The width is the minimum width of the tab area separator element, measured with empty
		/// bounds.
		/// </summary>
		public override int GetVerticalGroupSeparatorWidth(GraphicsCache cache) {
			SkinElementInfo info = GetSkinElementInfo(DevExpress.Skins.SchedulerSkins.SkinTabAreaSeparator, Rectangle.Empty);
			Rectangle minRect = ObjectPainter.CalcObjectMinBounds(cache, SkinElementPainter.Default, info);
			return minRect.Width;
		}
		public override int GetHorizontalGroupSeparatorHeight(GraphicsCache cache) {
			SkinElementInfo info = GetSkinElementInfo(DevExpress.Skins.SchedulerSkins.SkinTabAreaSeparator, Rectangle.Empty);
			Rectangle minRect = ObjectPainter.CalcObjectMinBounds(cache, SkinElementPainter.Default, info);
			return minRect.Height;
		}
		/// <summary>
		/// Image 0 for a top separator, 1 otherwise.
		/// </summary>
		protected override void UpdateElementState(SkinElementInfo el, SchedulerHeader header) {
			TabAreaSeparator separotor = (TabAreaSeparator)header;
			el.ImageIndex = separotor.IsTop ? 0 : 1;
		}
	}
	#endregion
	#region TabHeaderSkinPainter
	public class SchedulerHeaderTabSkinPainter : SchedulerHeaderSkinPainter, ISchedulerHeaderTabPainter {
		public SchedulerHeaderTabSkinPainter(bool isRightToLeft, UserLookAndFeel lookAndFeel, DevExpress.Utils.Drawing.ObjectPainter buttonPainter): base(isRightToLeft, lookAndFeel) {
			ButtonPainter = buttonPainter;
		}
		#region Properties
		/// <summary>
		/// Read from the skin and scaled by the horizontal DPI factor; it is 0 when the skin lacks
		/// the property.
		/// </summary>
		public int OptTabMinWidth { get { return GetPropertyValue(DevExpress.Skins.SchedulerSkins.OptTabMinWidth, true); } }
		internal DevExpress.Utils.Drawing.ObjectPainter ButtonPainter { get; }
		DevExpress.Utils.Drawing.ObjectPainter ISchedulerHeaderTabPainter.ButtonPainter { get { return ButtonPainter; } }
		#endregion
		public override void Draw(GraphicsCache cache, SchedulerHeader header, ISupportCustomDraw customDrawProvider) {
			SchedulerHeaderTab headerTab = (SchedulerHeaderTab)header;
			if (!headerTab.IsVisible)
				return;
			base.Draw(cache, header, customDrawProvider);
			if (ButtonPainter != null) {
				ObjectInfoArgs info = headerTab.ButtonsPanel.ViewInfo as ObjectInfoArgs;
				ObjectPainter.DrawObject(cache, ButtonPainter, info);
			}
		}
		protected override void UpdateElementState(SkinElementInfo el, SchedulerHeader header) {
			base.UpdateElementState(el, header);
			SchedulerHeaderTab headerTab = (SchedulerHeaderTab)header;
			// Replaces the image index set by the base with the tab's own CalculateImageIndex
			// result.
			el.ImageIndex = headerTab.CalculateImageIndex();
		}
		/// <summary>
		/// Loads the value through the skin manager, rounding the skin integer with the horizontal
		/// or vertical scale factor chosen by isHorizontal and using 0 when the property is absent.
		/// </summary>
		int GetPropertyValue(string skinPropertyName, bool isHorizontal) {
			return SchedulerSkinManager.GetOrLoadSkinValue(LookAndFeel, skinPropertyName, (skin) => skin.Properties.GetRoundScaledIntegerOrDefault(skinPropertyName, 0, isHorizontal ? ScaleDPI.ScaleFactorHorz : ScaleDPI.ScaleFactorVert)); 
		}
	}
	#endregion
}
