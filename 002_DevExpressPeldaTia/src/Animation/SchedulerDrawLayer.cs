/*
 * Bit flags for drawing layers. Both combines Background and Foreground, so it equals 0b0011,
 * which is 3. No member has the value 0.
 */
using System;

namespace DevExpress.PeldaTia.Animation {
	[Flags]
	public enum SchedulerDrawLayer {
		Background = 0b0001,
		Foreground = 0b0010,
		Both = Background | Foreground
	}
}
