/*
 * Constant appearance keys for painting headers and year view headers. The value of each key is
 * spelled the same as its identifier.
 */
#region Using Directives

#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region BaseHeaderAppearanceNames (abstract class)
	/// <summary>
	/// The header caption, the additional caption and the caption line each have an Alternate twin.
	/// Selection has a plain form, a header form and an alternate header form, so nine keys in all
	/// come from these variants.
	/// </summary>
	public static class BaseHeaderAppearanceNames {
		public const string HeaderCaption = "HeaderCaption";
		public const string AdditionalHeaderCaption = "AdditionalHeaderCaption";
		public const string HeaderCaptionLine = "HeaderCaptionLine";
		public const string AlternateHeaderCaption = "AlternateHeaderCaption";
		public const string AlternateAdditionalHeaderCaption = "AlternateAdditionalHeaderCaption";
		public const string AlternateHeaderCaptionLine = "AlternateHeaderCaptionLine";
		public const string Selection = "Selection";
		public const string HeaderSelection = "HeaderSelection";
		public const string HeaderAlternateSelection = "HeaderAlternateSelection";

	}
	#endregion

	#region YearViewAppearanceNames (abstract class)
	/// <summary>
	/// The month caption key and the week caption key each come in a plain form and an alternate
	/// form.
	/// </summary>
	public static class YearViewAppearanceNames {
		public const string MonthHeaderCaption = "MonthHeaderCaption";
		public const string MonthAlternateHeaderCaption = "MonthAlternateHeaderCaption";
		public const string WeekHeaderCaption = "WeekHeaderCaption";
		public const string WeekAlternateHeaderCaption = "WeekAlternateHeaderCaption";
	}
	#endregion
}
