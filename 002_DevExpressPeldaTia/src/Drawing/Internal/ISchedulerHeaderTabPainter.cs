/*
 * Provides the ObjectPainter for header tab buttons and the minimum width of a tab.
 */
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing.Internal {
	#region ISchedulerHeaderTabPainter
	interface ISchedulerHeaderTabPainter {
		ObjectPainter ButtonPainter { get; }
		int OptTabMinWidth { get; }
	}
	#endregion
}
