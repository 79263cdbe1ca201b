/*
 * Paints selection-bar cells with skin elements. A selected cell always uses the selected
 * all-day-area skin. An unselected cell uses its cached element if one exists, and otherwise the
 * plain all-day-area skin. PrepareCachedSkinElementInfo fills that per-cell cache with a
 * color-tinted element, but only when the skin option is on. It has to run before drawing for the
 * color to appear.
 */
#region Using Directives

using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using System.Drawing;
#endregion
namespace DevExpress.PeldaTia.Drawing
{
	public class SelectionBarSkinPainter : SelectionBarPainter
	{
		public SelectionBarSkinPainter(bool isRightToLeft, UserLookAndFeel lookAndFeel) : base(isRightToLeft)
		{
			LookAndFeel = lookAndFeel;
		}
		public UserLookAndFeel LookAndFeel { get; set; }
		bool ShouldPaintAllDayAreaWithResourceColor
		{
			get
			{
				// Looks the option up through SchedulerSkinManager for the current LookAndFeel,
				// and the lambda reads the boolean from the skin's properties.
				return SchedulerSkinManager.GetOrLoadSkinValue<bool>(LookAndFeel, SchedulerSkins.OptPaintResourceHeaderWithResourceColor,
					skin => { return skin.Properties.GetBoolean(SchedulerSkins.OptPaintResourceHeaderWithResourceColor); });
			}
		}
		protected override void DrawCellCore(GraphicsCache cache, SchedulerViewCellBase cell, ISupportCustomDraw customDrawProvider)
		{
			SkinElementInfo selectionInfo;
			SelectionBarCell selectionBarCell = (SelectionBarCell)cell;
			// Selection is checked first, so a selected cell ignores any cached color.
			if (selectionBarCell.Selected)
				selectionInfo = GetSkinElementInfo(LookAndFeel, SchedulerSkins.SkinAllDayAreaSelected, selectionBarCell.Bounds);
			else if (selectionBarCell.CachedSkinElementInfo != null)
				selectionInfo = selectionBarCell.CachedSkinElementInfo;
			else
				selectionInfo = GetSkinElementInfo(LookAndFeel, SchedulerSkins.SkinAllDayArea, selectionBarCell.Bounds); 
			// Border state is applied to whichever element was chosen, including a cached one,
			// before drawing.
			SkinPainterHelper.UpdateBorderState(selectionInfo, cell);
			ObjectPainter.DrawObject(cache, SkinElementPainter.Default, selectionInfo);
		}
		protected internal override void PrepareCachedSkinElementInfo(DevExpress.PeldaTia.Drawing.SelectionBar selectionBar, System.Drawing.Color color)
		{
			// When the option is off, the method returns without clearing, so earlier cached infos
			// stay on the cells.
			if (!ShouldPaintAllDayAreaWithResourceColor)
				return;
			foreach (SelectionBarCell selectionBarCell in selectionBar.Cells)
				selectionBarCell.CachedSkinElementInfo = GetSkinElementInfo(LookAndFeel, SchedulerSkins.SkinAllDayArea, selectionBarCell.Bounds, color);
		}
	}
}
