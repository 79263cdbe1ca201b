/*
 * Small enums for updating designer list boxes and for drawing appointments: the layout mode, the
 * painting state and the indexes of shadow images.
 */
#region Using Directives

#endregion

namespace DevExpress.PeldaTia.Design {
	#region ListBoxUpdateType
	public enum ListBoxUpdateType { None, KeepSelectedIndices, KeepSelectedResources }
	#endregion
}

namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentLayoutMode
	/// <summary>
	/// Unlike the public enums next to it, this enum is internal, so only this assembly can see it.
	/// </summary>
	enum AppointmentLayoutMode { Absolute, Relative }
	#endregion

	#region AppointmentPaintingState
	public enum AppointmentPaintingState { Unpainted, Painting, Painted }
	#endregion

	#region ShadowImageIndexes
	/// <summary>
	/// The implicit values run from BottomLeftCorner = 0 to TopRightCorner = 4, in the order the
	/// members are declared.
	/// </summary>
	public enum ShadowImageIndexes { BottomLeftCorner, BottomSide, BottomRightCorner, RightSide, TopRightCorner }
	#endregion
}
