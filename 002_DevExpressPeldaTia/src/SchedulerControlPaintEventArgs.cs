/*
 * Scheduler control paint data that adds nothing to BasePaintEventArgs and passes the graphics
 * cache and PaintEventArgs straight through.
 */
#region Using Directives
using DevExpress.Utils.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
#endregion
namespace DevExpress.PeldaTia
{
    #region SchedulerControlPaintEventArgs
    public class SchedulerControlPaintEventArgs : BasePaintEventArgs
    {
        public SchedulerControlPaintEventArgs(GraphicsCache cache, PaintEventArgs e)
            : base(cache, e)
        {
        }
    }
	#endregion
}
