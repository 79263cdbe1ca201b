using System;

namespace DevExpress.PeldaTia.Services.Internal {
	#region IHeaderCaptionServiceObject
	/// <summary>A header whose caption a caption service may give: it shows an interval of a resource.</summary>
	public interface IHeaderCaptionServiceObject {
		TimeInterval Interval { get; }
		Resource Resource { get; }
	}
	#endregion
	#region IDayOfWeekHeaderCaptionServiceObject
	/// <summary>A header of one day of the week.</summary>
	public interface IDayOfWeekHeaderCaptionServiceObject {
		DayOfWeek DayOfWeek { get; }
	}
	#endregion
	#region ITimeScaleHeaderCaptionServiceObject
	/// <summary>A header over one interval of a timeline's time scale.</summary>
	public interface ITimeScaleHeaderCaptionServiceObject : IHeaderCaptionServiceObject {
		TimeScale Scale { get; }
	}
	#endregion
}
