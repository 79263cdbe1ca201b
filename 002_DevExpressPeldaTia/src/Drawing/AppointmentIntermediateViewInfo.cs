/*
 * Holds the per-layout state of appointments placed across a run of visually continuous cells.
 * Each AppointmentIntermediateViewInfo wraps an AppointmentViewInfo and adds a size, a relative
 * position and truncation data, while its Bounds reads and writes the wrapped view info directly.
 * AppointmentIntermediateViewInfoCollection groups these items for one resource and time interval.
 * It exposes them through two core collection interfaces, casting on the way in and out, so shared
 * layout code can add, remove, index and sort them.
 */
namespace DevExpress.PeldaTia.Drawing {
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Threading;
	using DevExpress.Utils;
	using DevExpress.Utils.Html;
	using DevExpress.PeldaTia.Internal;
	#region AppointmentIntermediateViewInfo
	public class AppointmentIntermediateViewInfo : AppointmentIntermediateViewInfoCore {
		#region Fields
		readonly IVisuallyContinuousCellsInfo cellsInfo;
		int relativePosition;
		/// <summary>
		/// Width and Height are stored here and are not tied to Bounds; changing one never changes
		/// the other.
		/// </summary>
		Size size;
		bool isTruncated;
		int originalLastCellIndex;
		bool originalHasEndBorder;
		#endregion
		#region Properties
		public int Height { get { return size.Height; } set { size.Height = value; } } 
		public int Width { get { return size.Width; } set { size.Width = value; } }
		/// <summary>
		/// Forwards to the wrapped AppointmentViewInfo, so setting Bounds moves that view info too;
		/// it throws if no view info is wrapped.
		/// </summary>
		public Rectangle Bounds { get { return ViewInfo.Bounds; } set { ViewInfo.Bounds = value; } }
		public int RelativePosition { get { return relativePosition; } set { relativePosition = value; } }
		public bool IsTruncated { get { return isTruncated; } set { isTruncated = value; } }
		public int OriginalLastCellIndex { get { return originalLastCellIndex; } set { originalLastCellIndex = value; } }
		public bool OriginalHasEndBorder { get { return originalHasEndBorder; } set { originalHasEndBorder = value; } }			
		public new AppointmentViewInfo ViewInfo { get { return (AppointmentViewInfo)base.ViewInfo; } internal set { base.ViewInfo = value; } }
		public IVisuallyContinuousCellsInfo CellsInfo { get { return cellsInfo; } }
		internal DxHtmlRootElement HtmlElement { get; set; }
		#endregion
		public AppointmentIntermediateViewInfo(AppointmentViewInfo viewInfo, IVisuallyContinuousCellsInfo cellsInfo) 
			: base(viewInfo) {
			// A null cells info is rejected before anything is stored.
			Guard.ArgumentNotNull(cellsInfo, "cellsInfo");
			this.cellsInfo = cellsInfo;
			// Copies the HTML element reference once; it stays null when viewInfo is null and does
			// not follow later changes to the view info's own HtmlElement.
			HtmlElement = viewInfo?.HtmlElement;
		}
	}
	#endregion
	#region AppointmentIntermediateViewInfoCollection
	public class AppointmentIntermediateViewInfoCollection : DevExpress.Utils.DXCollection<AppointmentIntermediateViewInfo>, IAppointmentIntermediateViewInfoCoreCollection, IAppointmentIntermediateLayoutViewInfoCoreCollection {
		Resource resource;
		TimeInterval interval;
		List<IAppointmentIntermediateLayoutViewInfoCoreCollection> groupedViewInfos;
		ManualResetEventSlim signal;
		/// <summary>
		/// Only this constructor creates the grouped list and the unset ManualResetEventSlim. The
		/// parameterless one leaves Resource, Interval, GroupedViewInfos and Signal null, and
		/// SetResourceAndInterval can fill in only the first two.
		/// </summary>
		public AppointmentIntermediateViewInfoCollection(Resource resource, TimeInterval interval)
			: base(DevExpress.Utils.DXCollectionUniquenessProviderType.None) {
			this.resource = resource;
			this.interval = interval;
			groupedViewInfos = new List<IAppointmentIntermediateLayoutViewInfoCoreCollection>();
			signal = new ManualResetEventSlim();
		}
		public AppointmentIntermediateViewInfoCollection() : base(DevExpress.Utils.DXCollectionUniquenessProviderType.None) { }
		/// <summary>
		/// No constructor sets this, so it is null until assigned.
		/// </summary>
		public double[] MaxIndexPositionByCells { get; set; }
		public void SetResourceAndInterval(Resource resource, TimeInterval interval) {
			this.resource = resource;
			this.interval = interval;
		}
		AppointmentIntermediateViewInfoCore IAppointmentIntermediateViewInfoCoreCollection.this[int index] {
			get { return this[index]; }
		}
		/// <summary>
		/// The interface members cast to AppointmentIntermediateViewInfo, so passing any other
		/// AppointmentIntermediateViewInfoCore throws InvalidCastException.
		/// </summary>
		bool IAppointmentIntermediateViewInfoCoreCollection.Remove(AppointmentIntermediateViewInfoCore value) {
			return Remove((AppointmentIntermediateViewInfo)value);
		}
		int IAppointmentIntermediateViewInfoCoreCollection.Add(AppointmentIntermediateViewInfoCore value) {
			return Add((AppointmentIntermediateViewInfo)value);
		}
		/// <summary>
		/// Sorting adapts the appointment comparer to intermediate items by wrapping it in
		/// AppointmentIntermediateViewInfoComparer.
		/// </summary>
		void IAppointmentIntermediateViewInfoCoreCollection.Sort(DevExpress.PeldaTia.AppointmentBaseComparer aptComparer) {
			Sort (new AppointmentIntermediateViewInfoComparer(aptComparer));
		}
		public Resource Resource { get { return resource; } }
		public TimeInterval Interval { get { return interval; } }
		public List<IAppointmentIntermediateLayoutViewInfoCoreCollection> GroupedViewInfos { get { return groupedViewInfos; } }
		public ManualResetEventSlim Signal { get { return signal; } }
		IAppointmentIntermediateLayoutViewInfo IAppointmentIntermediateLayoutViewInfoCoreCollection.this[int index] {
			get { return this[index]; }
		}
	}
	#endregion
}
