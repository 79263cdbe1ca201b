/*
 * Caption data for the date navigation bar: Caption starts as the view info's caption and may be
 * replaced, while Interval cannot be set by handlers.
 */
using System;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia {
	public class CustomizeDateNavigationBarCaptionEventArgs : EventArgs {
		internal CustomizeDateNavigationBarCaptionEventArgs(DateNavigationBarViewInfo viewInfo, TimeInterval viewInterval) {
			Interval = viewInterval;
			Caption = viewInfo.Caption;
		}
		public string Caption { get; set; }
		public TimeInterval Interval { get; private set; }
	}
}
