/*
 * The styles an appointment can use when it appears. Fade is explicitly 0, so it is the default
 * value. The other members follow in order, from ShiftLeft = 1 to Random = 4.
 */
using System;

namespace DevExpress.PeldaTia.Animation {
	#region AppointmentAppearAnimationMode
	public enum AppointmentAppearAnimationMode {
		Fade = 0,
		ShiftLeft,
		ShiftTop,
		AppearRadial,
		Random
	}
	#endregion
}
