/*
 * A resource header that takes its appearance from the header caption style and skin, without any
 * highlight-today background.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	#region HorizontalResourceHeader
	public class HorizontalResourceHeader : ResourceHeader {
		public HorizontalResourceHeader(BaseHeaderAppearance appearance, SchedulerResourceHeaderOptions options) 
			: base(appearance, options) {
		}
		protected override void CalculateHeaderAppearances(SchedulerHeaderPainter painter) {
			// The skin element name is computed with hideSelection false, so selection is always
			// considered.
			SetAppearanceParameters(painter, Appearance.HeaderCaption, CalcActualSkinElementName(false));
		}
		protected override SchedulerHeader CreateCloneInstance() {
			return new HorizontalResourceHeader(Appearance, Options);
		}
		/// <summary>
		/// False here means no highlight-today background is drawn behind this header.
		/// </summary>
		protected internal override bool AllowDrawHighlightTodayBackground { get { return false; } }
	}
	#endregion
}
