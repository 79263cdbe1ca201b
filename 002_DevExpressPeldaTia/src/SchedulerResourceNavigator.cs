/*
 * Holds two types. The first is a resource navigator button set that hides the Edit, EndEdit and
 * CancelEdit buttons from the designer, from serialization and from code completion, and supplies
 * its own button collection and view info. The second is a selection manager for the date
 * navigator calendar. It applies day clicks under the navigator's sync lock and records whether a
 * click changed the calendar view; such a click blocks the scroll on the following mouse-up.
 * Selection restrictions and the adjustment of start and end dates are handed to the DateNavigator
 * and its controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils.Extensions;
using DevExpress.Utils.Svg;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.UI;
using System.Linq;
using DevExpress.Data;
using DevExpress.DalratraEditors.ViewInfo;
namespace DevExpress.PeldaTia {
	[TypeConverter("System.ComponentModel.ExpandableObjectConverter, System")]
	public class SchedulerResourceNavigatorButtons : ControlNavigatorButtons {
		/// <summary>
		/// The base constructor runs before the null check.
		/// </summary>
		public SchedulerResourceNavigatorButtons(SchedulerResourceNavigator navigator) : base(navigator) {
			if (navigator == null)
				Exceptions.ThrowArgumentException("navigator", navigator);
		}
		protected override NavigatorButtonCollectionBase CreateNavigatorButtonCollection() {
			return new SchedulerResourceNavigatorButtonCollection(this);
		}
		protected override NavigatorButtonsViewInfo CreateViewInfo() {
			return new SchedulerResourceNavigatorButtonsViewInfo(this);
		}
		/// <summary>
		/// The attributes together with the false ShouldSerialize result keep the button out of the
		/// property grid, out of designer code and out of code completion.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override NavigatorButton Edit { get { return base.Edit; } }
		protected override bool ShouldSerializeEdit() { return false; }
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override NavigatorButton EndEdit { get { return base.EndEdit; } }
		protected override bool ShouldSerializeEndEdit() { return false; }
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override NavigatorButton CancelEdit { get { return base.CancelEdit; } }
		protected override bool ShouldSerializeCancelEdit() { return false; }
	}
	public class DateNavigatorSelectionManager : DalratraEditors.Controls.CalendarSelectionManager {
		/// <summary>
		/// The calendar must be a DateNavigator; otherwise DateNavigator is null and reading its
		/// Controller throws.
		/// </summary>
		public DateNavigatorSelectionManager(DalratraEditors.Controls.CalendarControlBase calendar) : base(calendar) {
			DateNavigator = Calendar as DateNavigator;
			Controller = DateNavigator.Controller;
		}
		private DateNavigator DateNavigator { get; }
		private DateNavigatorController Controller { get; }
		/// <summary>
		/// Set when a day click changed the calendar view, and cleared again by Clear.
		/// </summary>
		private bool ViewWasDecremented { get; set; }
		protected internal SchedulerDateRangeCollection Selection => (SchedulerDateRangeCollection)base.Selection;
		public override void Clear() {
			base.Clear();
			ViewWasDecremented = false;
		}
		protected override void ProcessDayNumberClick(DalratraEditors.Calendar.CalendarCellViewInfo cell, Action<DateTime, bool> setEditDateHandler) {
			DalratraEditors.Controls.DateEditCalendarViewType prevView = DateNavigator.View;
			// The edit date is set inside SyncSelectionLocker's locked action, and the view is
			// compared before and after the call.
			DateNavigator.SyncSelectionLocker.DoLockedAction(() => setEditDateHandler(cell.Date, false));
			ViewWasDecremented = !(prevView == DateNavigator.View);
		}
		/// <summary>
		/// Scrolling is allowed only when the last click kept the view, the hit is a cell,
		/// selection syncing is allowed and the view is MonthInfo.
		/// </summary>
		protected override bool CanScrollCalendarOnMouseUp(DalratraEditors.Calendar.CalendarHitInfoType hitInfoType) {
			if (ViewWasDecremented)
				return false;
			if (hitInfoType != DalratraEditors.Calendar.CalendarHitInfoType.Cell)
				return false;
			if (!DateNavigator.CanSyncSelection)
				return false;
			return DateNavigator.View == DalratraEditors.Controls.DateEditCalendarViewType.MonthInfo;
		}
		protected override void ApplySelectionRestrictions() {
			Controller.SyncSelection();
		}
		protected override DateTime AdjustSelectionStart(DateTime start, DateTime end) {
			// The date of the cell under the mouse-down point is used as the anchor, falling back
			// to start when there is no down info or no cell.
			return DateNavigator.AdjustSelectionStart(DownInfo?.Cell?.Date ?? start, start, end);
		}
		protected override DateTime AdjustSelectionEnd(DateTime start, DateTime end) {
			return DateNavigator.AdjustSelectionEnd(DownInfo?.Cell?.Date ?? start, start, end);
		}
	}
}
