/*
 * A disposable date navigation bar. It has settable switches for its visibility and for the today,
 * view selector and navigation buttons, and calendar button options. It can update its paint
 * style, attach to its owner, calculate its best size, build an accessible button caption and
 * apply a layout computed in a DateNavigationBarViewInfo.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Internal;
#region Using Directives

using System;
using DevExpress.PeldaTia.Native;

#endregion

namespace DevExpress.PeldaTia.Internal {
	public interface ISchedulerDateNavigationBar : IDisposable {
		bool Visible { get; set; }
		bool ShowTodayButton { get; set; }
		bool ShowViewSelectorButton { get; set; }
		bool ShowNavigationButtons { get; set; }
		CalendarButtonOptions CalendarButton { get; }
		void UpdatePaintStyle();
		void AttachToOwner();
		System.Drawing.Size CalcBestSize();
		string CalculateAccessibleButtonCaption();
		void ApplyLayout(DateNavigationBarViewInfo viewInfo);
	}
}
