/*
 * Holds a selected time range for a range control without any appointment data behind it. The
 * range starts as today through the same day one month later, and it is replaced whenever the
 * control reports a new selection through OnSelectedRangeChanged. SelectedRangeStart and
 * SelectedRangeEnd read that stored interval. Thumbnail requests get an empty list. The
 * options-changed, first-day-of-week and dispose hooks do nothing.
 */
using System;
using System.Collections.Generic;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	using DevExpress.Utils;
	public class DetachedRangeControlClientDataProvider : IRangeControlClientDataProvider, IDisposable {
		IScaleBasedRangeControlClientOptions options;
		IRangeControlClientSyncSupport syncSupport;
		public DetachedRangeControlClientDataProvider(IScaleBasedRangeControlClientOptions options) {
			this.options = options;
			// Default selection spans one calendar month from today, so the public getters have
			// real dates before the control reports a selection.
			SelectedInterval = new TimeInterval(DateTimeHelper.Today, DateTimeHelper.Today.AddMonths(1));
		}
		public virtual DateTime SelectedRangeStart { get { return GetSelectedRangeStart(); } }
		public virtual DateTime SelectedRangeEnd { get { return GetSelectedRangeEnd(); } }
		IRangeControlClientSyncSupport IRangeControlClientDataProvider.SyncSupport {
			get { return syncSupport; }
			set { syncSupport = value; }
		}
		protected internal TimeInterval SelectedInterval { get; private set; }
		public IScaleBasedRangeControlClientOptions GetOptions() {
			return options;
		}
		void IRangeControlClientDataProvider.OnSelectedRangeChanged(DateTime rangeMinimum, DateTime rangeMaximum) {
			// Bounds are stored exactly as the control passes them, with no ordering check or
			// clamping.
			SelectedInterval = new TimeInterval(rangeMinimum, rangeMaximum);
		}
		void IRangeControlClientDataProvider.OnOptionsChanged(string name, object oldValue, object newValue) {
		}
		List<DataItemThumbnailList> IRangeControlClientDataProvider.CreateThumbnailData(TimeIntervalCollection intervals, RangeControlDataDisplayType dataDisplayType, int maxDataItemInRowCount) {
			// A new empty list is returned on each call, so there are no data thumbnails to draw.
			return new List<DataItemThumbnailList>();
		}
		DateTime GetSelectedRangeEnd() {
			// A null interval yields the widest possible range: MaxValue here and MinValue for the
			// start.
			if (SelectedInterval == null)
				return DateTime.MaxValue;
			return SelectedInterval.End;
		}
		DateTime GetSelectedRangeStart() {
			if (SelectedInterval == null)
				return DateTime.MinValue;
			return SelectedInterval.Start;
		}
		protected virtual void Dispose(bool disposing) { }
		void IRangeControlClientDataProvider.UpdateFirstDayOfWeek(TimeScaleCollection scales) {
		}
		public void Dispose() {
			Dispose(true);
		}
	}
}
