using System;
namespace DevExpress.PeldaTia.Drawing {
	#region CellsLayerInfoBase
	/// <summary>
	/// One layer of cells whose height follows its appointments (a resource's row of the timeline
	/// in auto-height mode): the appointments laid in it, the height their content needs, and the
	/// height it is given.
	/// </summary>
	public abstract class CellsLayerInfoBase {
		readonly AppointmentIntermediateViewInfoCollection appointmentViewInfos = new AppointmentIntermediateViewInfoCollection();
		protected CellsLayerInfoBase(int minHeight, int bottomPadding) {
			MinHeight = minHeight;
			BottomPadding = bottomPadding;
		}
		public int MinHeight { get; private set; }
		/// <summary>The room kept below the lowest appointment.</summary>
		public int BottomPadding { get; private set; }
		public AppointmentIntermediateViewInfoCollection AppointmentViewInfos { get { return appointmentViewInfos; } }
		/// <summary>The height the layer is given.</summary>
		public int ActualHeight { get; set; }
		/// <summary>Whether the layer's resource is expanded; a collapsed layer needs only its minimum height.</summary>
		internal virtual bool IsExpanded { get { return true; } }
		/// <summary>
		/// The height the layer's appointments need: down to the bottom of the lowest one, plus the
		/// bottom padding, never below the minimum height.
		/// </summary>
		public int ContentHeight {
			get {
				if (!IsExpanded)
					return MinHeight;
				int bottom = 0;
				foreach (AppointmentIntermediateViewInfo viewInfo in AppointmentViewInfos)
					bottom = Math.Max(bottom, viewInfo.RelativePosition + viewInfo.Height);
				return Math.Max(MinHeight, bottom + BottomPadding);
			}
		}
		/// <summary>The first cell of the layer, or null when it shows none.</summary>
		protected internal abstract SchedulerViewCellBase GetFirstCell();
	}
	#endregion
}
