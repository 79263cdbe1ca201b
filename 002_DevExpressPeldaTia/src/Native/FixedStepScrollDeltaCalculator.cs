/*
 * Converts a physical scroll offset into whole logical steps, where one step spans the screen's
 * horizontal DPI times the configured step.
 */
using System;
using System.Drawing;

namespace DevExpress.PeldaTia.Native {
	public class FixedStepScrollDeltaCalculator {
		int physicalOffsetStep;
		public FixedStepScrollDeltaCalculator(int physicalOffsetStep) {
			this.physicalOffsetStep = physicalOffsetStep;
		}
		int PhysicalOffsetStep { get { return physicalOffsetStep; } }
		public ScrollDeltaInfo CalculateDelta(int physicalOffset) {
			ScrollDeltaInfo result = new ScrollDeltaInfo();
			SizeF dpi = GetDpi();
			int scaledPhysicalOffsetStep = (int)dpi.Width * PhysicalOffsetStep;
			// Integer division truncates toward zero and flips the sign: at 96 DPI with step 1, an
			// offset of 250 gives LogicalDelta -2 and PhysicalDelta -192.
			result.LogicalDelta = -physicalOffset / scaledPhysicalOffsetStep;
			result.PhysicalDelta += result.LogicalDelta * scaledPhysicalOffsetStep;
			return result;
		}
		protected SizeF GetDpi() {
			using(Graphics g = Graphics.FromHwnd(IntPtr.Zero))
				return new SizeF(g.DpiX, g.DpiY);
		}
	}
	public class ScrollDeltaInfo {
		public int LogicalDelta { get; set; }
		public int PhysicalDelta { get; set; }
	}
}
