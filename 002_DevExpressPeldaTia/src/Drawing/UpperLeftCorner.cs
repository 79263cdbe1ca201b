/*
 * Defines the scheduler's upper-left corner header. It has all four borders, uses the
 * upper-left-corner skin element, reports the UpperLeftCorner hit-test type and lets handlers
 * custom draw it.
 */
using DevExpress.Utils.Drawing;
using DevExpress.Skins;
namespace DevExpress.PeldaTia.Drawing {
	#region UpperLeftCorner
	public class UpperLeftCorner : SchedulerHeader {
		public UpperLeftCorner(BaseHeaderAppearance appearance)
			: base(appearance) {
			HasLeftBorder = true;
			HasRightBorder = true;
			HasTopBorder = true;
			HasBottomBorder = true; 
		}
		#region Properties
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.UpperLeftCorner; } }
		#endregion
		protected internal override string CalcActualSkinElementName(bool hideSelection) {
			return SchedulerSkins.SkinUpperLeftCorner; 
		}
		protected internal override bool RaiseCustomDrawEvent(GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) {
			// The cache is set only while the event runs, and the finally block clears it even if
			// a handler throws.
			this.Cache = cache;
			try {
				CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(this, Bounds, defaultDrawDelegate);
				// The corner is raised as the week view's top-left corner event. Handled tells the
				// caller whether a handler drew it instead of the default drawing.
				customDrawProvider.RaiseCustomDrawWeekViewTopLeftCorner(e);
				return e.Handled;
			}
			finally {
				this.Cache = null;
			}
		}
		protected override SchedulerHeader CreateCloneInstance() {
			// A clone is built from this header's Appearance.
			return new UpperLeftCorner(Appearance);
		}
	}
	#endregion 
}
