/*
 * Describes a separator drawn between tab areas: it keeps only its left and right borders,
 * hit-tests as a tab-area separator and takes its look from the tab-area-separator skin element.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region TabAreaSeparator
	public class TabAreaSeparator : GroupSeparator {
		public TabAreaSeparator(BaseHeaderAppearance appearance)
			: base(appearance) {
			// Only the vertical edges get borders; the top and bottom ones are turned off.
			HasLeftBorder = true;
			HasRightBorder = true;
			HasTopBorder = false;
			HasBottomBorder = false;
		}
		internal bool IsTop { get; set; }
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.TabAreaSeparator; } }
		protected override SchedulerHeader CreateCloneInstance() {
			return new TabAreaSeparator(Appearance);
		}
		protected internal override bool RaiseCustomDrawEvent(DevExpress.Utils.Drawing.GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) {
			return false;
		}
		/// <summary>
		/// The same skin element is returned whether or not selection is hidden.
		/// </summary>
		protected internal override string CalcActualSkinElementName(bool hideSelection) {
			return DevExpress.Skins.SchedulerSkins.SkinTabAreaSeparator;
		}
	}
	#endregion
}
