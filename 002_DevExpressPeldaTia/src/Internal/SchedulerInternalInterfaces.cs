/*
 * Internal interfaces across two namespaces. They cover tab header metrics, per-pixel resource
 * scrolling, date navigator views and cells with their view-change callbacks, and extra
 * appointment drawing settings.
 */
#region Using Directives

using System;
using System.Drawing;

using DevExpress.DalratraEditors.Filtering;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services.Internal;
using DevExpress.PeldaTia.Internal;

using System.Windows.Forms;
using DevExpress.DalratraEditors.Controls;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.Utils.Menu;
using System.Diagnostics.CodeAnalysis;
#endregion

namespace DevExpress.PeldaTia.Internal {
	#region ITabPainterContainer
	/// <summary>
	/// Supplies the header painter and integer metrics for tab rows: the near and far row indents,
	/// how far selected headers grow down, up and sideways, how far normal headers grow down and
	/// sideways, and the interval between area buttons.
	/// </summary>
	interface ITabPainterContainer {
		SchedulerHeaderPainter TabPainter { get; }
		int OptTabRowIndentNear { get; }
		int OptTabRowIndentFar { get; }
		int OptTabSelectedHeaderDownGrow { get; }
		int OptTabSelectedHeaderUpGrow { get; }
		int OptTabSelectedHeaderHGrow { get; }
		int OptTabHeaderDownGrow { get; }
		int OptTabHeaderHGrow { get; }
		int OptTabAreaButtonInterval { get; }
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing.Internal {
	#region IResourceScrollManager
	/// <summary>
	/// FirstVisibleIndex is a double, while SetFirstVisibleResourceIndex takes an int and
	/// CalcExactlyFirstVisibleIndex returns a float. ResourceScrollOffset can be both read and
	/// written, and UpdateState also takes an offset.
	/// </summary>
	interface IResourceScrollManager {
		double FirstVisibleIndex { get;  }
		void SetFirstVisibleResourceIndex(int firstVisibleResourceIndex);
		int VisibleResourceCount { get; }
		/// <summary>
		/// LargeChange, SmallChange and Maximum are int scroll values that callers read from the
		/// manager.
		/// </summary>
		int LargeChange { get; }
		int SmallChange { get; }
		int Maximum { get; }
		int ResourceScrollOffset { get; set; }
		void Initialize();
		void UpdateState(int scrollOffset);
		/// <summary>
		/// DoPixelFirstOperation receives its work as an Action. UpdateVisibleResourceIndices
		/// receives a setter callback that takes the new first index.
		/// </summary>
		void DoPixelFirstOperation(Action action);
		void UpdateVisibleResourceIndices(Action<int> setFirstVisibleResourceIndex);
		float CalcExactlyFirstVisibleIndex();
		int CalcExactlyMaxResourceScrollOffset();
		ScrollContainerModifier ApplyScrollModifier(Utils.Drawing.GraphicsCache cache);
		/// <summary>
		/// BeginResourceScroll takes the GraphicsCache and EndResourceScroll takes nothing.
		/// ApplyScrollModifier also takes the cache and returns a ScrollContainerModifier.
		/// </summary>
		void BeginResourceScroll(Utils.Drawing.GraphicsCache cache);
		void EndResourceScroll();
		bool EnsureBoundsVisible(System.Drawing.Rectangle bounds);
		void EnsureScrollBarValid(DevExpress.DalratraEditors.ScrollBarBase scrollBar);
	}
	#endregion
}

namespace DevExpress.PeldaTia.Drawing.Internal {
	/// <summary>
	/// Lets a date navigator create day cells for a date, read its minimum date and the first-day
	/// offset of a date, and change the calendar view or whether the header is shown.
	/// </summary>
	interface IDateNavigatorObjectViewInfo {
		DateNavigatorBase DateNavigator { get; }
		DalratraEditors.Calendar.CalendarCellViewInfo CreateDayCell(DateTime date);
		DateTime MinValue { get; }
		int GetFirstDayOffset(DateTime date);
		void SetView(DalratraEditors.Controls.DateEditCalendarViewType view);
		void SetShowHeader(bool showHeader);
	}
}

namespace DevExpress.PeldaTia.Drawing.Internal {
	internal interface IDateNavigatorCellInfo {
		bool HotTrack { get; set; }
	}
}

namespace DevExpress.PeldaTia.Drawing.Internal {
	/// <summary>
	/// Called before and after the calendar view changes. Both calls receive the previous view and
	/// the current view.
	/// </summary>
	internal interface IDateNavigatorViewInfo {
		void OnStateChanging(DalratraEditors.Controls.DateEditCalendarViewType prevView, DalratraEditors.Controls.DateEditCalendarViewType currView);
		void OnStateChanged(DalratraEditors.Controls.DateEditCalendarViewType prevView, DalratraEditors.Controls.DateEditCalendarViewType currView);
	}
}

namespace DevExpress.PeldaTia.Drawing.Internal {
	/// <summary>
	/// Internal appointment drawing settings: whether horizontal appointments show their status
	/// vertically, and a cache of colored skin elements.
	/// </summary>
	interface ISupportAppointmentsInternal {
		bool ShowHorizontalAppointmentStatusVertically { get; }
		ColoredSkinElementCache ColoredSkinElementCache { get; }
	}
}
