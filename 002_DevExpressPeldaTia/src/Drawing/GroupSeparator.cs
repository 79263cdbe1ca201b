/*
 * Separator elements drawn between scheduler groups. The abstract base turns on all four borders,
 * reports hits as a group separator and passes custom drawing to the group separator event. The
 * horizontal and vertical subclasses differ only in the skin element they name, and clones share
 * the original's appearance.
 */
using DevExpress.Utils;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	public abstract class GroupSeparator : SchedulerHeader {
		protected GroupSeparator(BaseHeaderAppearance appearance)
			: base(appearance) {
			// All four borders are on for both orientations; the subclasses do not change them.
			HasLeftBorder = true;
			HasRightBorder = true;
			HasTopBorder = true;
			HasBottomBorder = true;
		}
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.GroupSeparator; } }
		/// <summary>
		/// customDrawProvider must not be null. Cache is set for the handler and cleared in finally
		/// even when it throws.
		/// </summary>
		protected internal override bool RaiseCustomDrawEvent(GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) {
			Cache = cache;
			try {
				CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(this, this.Bounds, defaultDrawDelegate);
				customDrawProvider.RaiseCustomDrawGroupSeparator(e);
				return e.Handled;
			}
			finally {
				Cache = null;
			}
		}
	}
	#region GroupSeparatorHorizontal
	public class GroupSeparatorHorizontal : GroupSeparator {
		public GroupSeparatorHorizontal(BaseHeaderAppearance appearance)
			: base(appearance) {
		}
		/// <summary>
		/// The horizontal skin element is returned whether or not hideSelection is set.
		/// </summary>
		protected internal override string CalcActualSkinElementName(bool hideSelection) {
			return SchedulerSkins.SkinGroupSeparatorHorizontal;
		}
		protected override SchedulerHeader CreateCloneInstance() {
			return new GroupSeparatorHorizontal(Appearance);
		}
	}
	#endregion
	#region GroupSeparatorVertical
	public class GroupSeparatorVertical : GroupSeparator {
		public GroupSeparatorVertical(BaseHeaderAppearance appearance)
			: base(appearance) {
		}
		/// <summary>
		/// The vertical skin element is returned for both values of hideSelection.
		/// </summary>
		protected internal override string CalcActualSkinElementName(bool hideSelection) {
			return SchedulerSkins.SkinGroupSeparatorVertical;
		}
		protected override SchedulerHeader CreateCloneInstance() {
			return new GroupSeparatorVertical(Appearance);
		}
	}
	#endregion
}
