/*
 * The handler signature for date-time scroll events, which carry DateTimeScrollEventArgs.
 */
#region Using Directives

#endregion

namespace DevExpress.PeldaTia.Native {
	#region DateTimeScrollEventHandler
	public delegate void DateTimeScrollEventHandler(object sender, DateTimeScrollEventArgs e);
	#endregion
}
