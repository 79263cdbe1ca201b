/*
 * Horizontal scroll effect limited to one slot, which is exposed as ScrollBounds.
 */
namespace DevExpress.PeldaTia.Native {
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using DevExpress.Utils.Drawing;
	using DevExpress.PeldaTia;

	#region HorizontalScrollEffect
	public class HorizontalScrollEffect : SlottedHorizontalScrollEffect {                
        public HorizontalScrollEffect(SchedulerControl control, SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo)
            : base(control, prevAnimationInfo, currentAnimationInfo) {
			// Seeds one empty slot so that ScrollBounds can read index 0 before it is ever
			// assigned.
			SlotsBounds.Add(Rectangle.Empty);
        }
		#region Properties
		/// <summary>
		/// Hides the inherited list from designers and IntelliSense while still returning the same
		/// list instance.
		/// </summary>
		[Browsable(false), 
		EditorBrowsable(EditorBrowsableState.Never), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new List<Rectangle> SlotsBounds { get { return base.SlotsBounds; } }
		public Rectangle ScrollBounds {
			// Throws ArgumentOutOfRangeException if the list was emptied through SlotsBounds.
			get { return SlotsBounds[0]; }
			set {
				// Clearing before adding keeps exactly one slot, so an assignment replaces every
				// earlier slot.
				SlotsBounds.Clear();
				SlotsBounds.Add(value);
			}
		}
		#endregion
	}
	#endregion
}
