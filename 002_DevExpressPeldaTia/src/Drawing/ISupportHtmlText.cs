/*
 * An internal interface. It exposes HTML images and tells whether HTML text is allowed and whether
 * partly visible text rows are allowed.
 */
#region Using Directives

#endregion

namespace DevExpress.PeldaTia.Drawing {
	interface ISupportHtmlText {
		object HtmlImages { get; }
		bool AllowHtmlText { get; }
		bool AllowPartiallyVisibleTextRows { get; }
	}
}
