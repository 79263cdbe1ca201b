/*
 * Hit-test result for a range control based on a scale. Unknown is 0, so it is the default.
 */
#region Using Directives
#endregion

namespace DevExpress.PeldaTia.Drawing {
	public enum ScaleBasedRangeControlHitTest { Unknown, Content, RulerHeader }
}
