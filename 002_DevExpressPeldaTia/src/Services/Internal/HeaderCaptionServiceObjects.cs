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
	#region HeaderCaptionFormatProviderBase
	/// <summary>
	/// Gives the format string of each kind of header caption (a composite format whose arguments
	/// the header fills in, such as the date); null or empty leaves the header its own caption.
	/// </summary>
	public abstract class HeaderCaptionFormatProviderBase {
		public abstract string GetDayColumnHeaderCaption(IHeaderCaptionServiceObject header);
		public abstract string GetDayOfWeekHeaderCaption(IDayOfWeekHeaderCaptionServiceObject header);
		public abstract string GetDayOfWeekAbbreviatedHeaderCaption(IDayOfWeekHeaderCaptionServiceObject header);
		public abstract string GetHorizontalWeekCellHeaderCaption(IHeaderCaptionServiceObject header);
		public abstract string GetHorizontalWeekCellAdditionalHeaderCaption(IHeaderCaptionServiceObject header);
		public abstract string GetVerticalWeekCellHeaderCaption(IHeaderCaptionServiceObject header);
		public abstract string GetTimeScaleHeaderCaption(ITimeScaleHeaderCaptionServiceObject header);
		public abstract string GetMonthHeaderCaption(IHeaderCaptionServiceObject header);
		public abstract string GetMonthAbbreviatedHeaderCaption(IHeaderCaptionServiceObject header);
	}
	#endregion
}
