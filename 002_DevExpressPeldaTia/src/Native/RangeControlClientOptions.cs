using System;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.Utils.Controls;

namespace DevExpress.PeldaTia.Native {
	/// <summary>What a range control asks of the scheduler's client: the range selected, the options, the thumbnails of the intervals shown.</summary>
	public interface IRangeControlClientDataProvider {
		IRangeControlClientSyncSupport SyncSupport { get; set; }
		void OnSelectedRangeChanged(DateTime rangeMinimum, DateTime rangeMaximum);
		void OnOptionsChanged(string name, object oldValue, object newValue);
		List<DataItemThumbnailList> CreateThumbnailData(TimeIntervalCollection intervals, RangeControlDataDisplayType dataDisplayType, int maxDataItemInRowCount);
		void UpdateFirstDayOfWeek(TimeScaleCollection scales);
	}
	/// <summary>The range control's side of keeping its range and the scheduler in step.</summary>
	public interface IRangeControlClientSyncSupport {
	}
	/// <summary>The options of a range control client whose ruler is made of time scales.</summary>
	public interface IScaleBasedRangeControlClientOptions {
	}
	/// <summary>The thumbnails of the appointments of one interval of the range control.</summary>
	public class DataItemThumbnailList : List<IDataItemThumbnail> {
	}
}
namespace DevExpress.PeldaTia {
	using DevExpress.PeldaTia.Native;
	/// <summary>The options of a range control client on time scales; they report each change.</summary>
	public class ScaleBasedRangeControlClientOptions : BaseOptions, IScaleBasedRangeControlClientOptions {
		/// <summary>Sets the options back to their defaults.</summary>
		protected internal virtual void ResetCore() {
		}
	}
	/// <summary>The scheduler's range control options.</summary>
	public interface ISchedulerOptionsRangeControl {
		bool AllowChangeActiveView { get; set; }
		bool AutoAdjustMode { get; set; }
	}
}
