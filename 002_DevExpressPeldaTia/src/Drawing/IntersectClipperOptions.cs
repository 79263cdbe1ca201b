/*
 * Chooses whether clipping skips or applies the current clip. Applying it also has a variant tuned
 * for performance.
 */
#region Using Directives
using DevExpress.PeldaTia.Native;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	public enum IntersectClipperOptions { SkipCurrentClip, ApplyCurrentClip, ApplyCurrentClipOptimizePerformance }
}
