using System;
using System.ComponentModel;
namespace DevExpress.PeldaTia.Native {
	#region SchedulerViewEventArgs
	/// <summary>The arguments of an event about a scheduler view.</summary>
	public class SchedulerViewEventArgs : EventArgs {
	}
	#endregion
	#region SchedulerViewCancelEventArgs
	/// <summary>The arguments of an event about a scheduler view that a handler can cancel.</summary>
	public class SchedulerViewCancelEventArgs : CancelEventArgs {
	}
	#endregion
	#region DateTimeScrollEventArgs
	/// <summary>The arguments of an event about the view's dates being scrolled.</summary>
	public class DateTimeScrollEventArgs : EventArgs {
	}
	#endregion
}
