/*
 * The kinds of scroll target, plus two handler signatures for scheduler view events, one with
 * plain args and one with cancel args.
 */
using System;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils;

namespace DevExpress.PeldaTia.Native {
	#region ScrollType
	/// <summary>
	/// None is declared last, with value 2, so default(ScrollType) is Resources.
	/// </summary>
	public enum ScrollType { Resources, DateTime, None }
	#endregion

	#region SchedulerViewEventHandler
	public delegate void SchedulerViewEventHandler(object sender, SchedulerViewEventArgs e);
	#endregion

	#region SchedulerViewCancelEventHandler
	public delegate void SchedulerViewCancelEventHandler(object sender, SchedulerViewCancelEventArgs e);
	#endregion
}
