/*
 * Marks a more button that belongs to a scrollable cell container. Hit testing reports it as a
 * scroll container more button, and the container stays reachable from the button.
 */
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Native {
	public class ScrollMoreButton : MoreButton {
		public ScrollMoreButton(SchedulerViewCellContainer scrollContainer) : this(scrollContainer, new AppearanceObject(), new AppearanceObject()) { }
		public ScrollMoreButton(SchedulerViewCellContainer scrollContainer, AppearanceObject appearance, AppearanceObject appearanceHovered) : base(appearance, appearanceHovered) {
			// A null container is rejected; the short constructor supplies fresh appearance
			// objects.
			Guard.ArgumentNotNull(scrollContainer, "scrollContainer");
			ScrollContainer = scrollContainer;
		}
		public SchedulerViewCellContainer ScrollContainer { get; private set; }
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.ScrollContainerMoreButton; } }
	}
}
