/*
 * Paints a selection bar's cells as one horizontal strip. Draw sets up paint arguments that span
 * every cell and hand them to the inherited DrawCells. Each cell gets a one-pixel left border and
 * no bottom border. PrepareCachedSkinElementInfo does nothing here and is a hook for the skin
 * subclass.
 */
#region Using Directives

using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using System.Drawing;
using System.Windows.Forms;
#endregion
namespace DevExpress.PeldaTia.Drawing {
    public class SelectionBarPainter : TimeCellPainter {
        public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
            return 1;
        }
        public override int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) {
            return 0;
        }
        public SelectionBarPainter(bool isRightToLeft) : base(isRightToLeft) {
        }
        public virtual void Draw(GraphicsCache cache, DevExpress.PeldaTia.Drawing.SelectionBar viewInfo, SchedulerControl control) {
            DayViewColumnsPaintArgs args = new DayViewColumnsPaintArgs();
            args.FirstVisibleIndex = 0;
            // With no cells this yields -1, so the visible range starts at 0 and ends before it.
            args.LastVisibleIndex = viewInfo.Cells.Count - 1;
            args.ViewPort = viewInfo.Bounds;
            args.Orientation = Orientation.Horizontal;
            DrawCells(cache, viewInfo.Cells, args, control);
        }
        /// <summary>
        /// Does nothing in this class, so cells keep whatever cached skin info they already have.
        /// SelectionBarSkinPainter overrides it.
        /// </summary>
        protected internal virtual void PrepareCachedSkinElementInfo(DevExpress.PeldaTia.Drawing.SelectionBar selectionBar, Color color) {
        }
    }
}
