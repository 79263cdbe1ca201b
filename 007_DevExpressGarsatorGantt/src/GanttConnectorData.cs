/*
 * Holds the display and editing state of one predecessor link, a Gantt connector, wrapped around
 * the source object passed in as Content. Setting the begin or end point discards the cached route
 * Points. Changing the LogicalToDisplay mapping discards them too, but only when the old mapping
 * no longer applies. The link fields Task, PredecessorTask, LinkType and Lag are refreshed from
 * the view's four mapping objects through Update, which reports what changed as combined Changes
 * flags. CreateCloneForPrinting copies that state and recomputes the row indexes of both end
 * points for another display mapping.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Gantt;

namespace DevExpress.Garsator.Gantt {
	public sealed class GanttConnectorData : BindableBase, IItemData {
		bool isLoaded;
		GanttAttachmentPoint beginPoint, endPoint;
		ReadOnlyCollection<GanttPointF> points;
		bool isInvalid, isEditing, isCritical;
		/// <summary>
		/// Bit flags so Update can OR the results of the four mappings together; for example, a
		/// change to both Task and Lag gives 1 | 8 = 9.
		/// </summary>
		[Flags]
		internal enum Changes {
			None = 0,
			Task = 1,
			PredecessorTask = 2,
			LinkType = 4,
			Lag = 8
		}
		public GanttConnectorData(object content) {
			Content = content;
		}
		public object Content { get; }
		public bool IsLoaded { get => isLoaded; internal set => SetValue(ref isLoaded, value); }
		/// <summary>
		/// SetValue runs ClearPoints only when the value actually changes, so a moved end never
		/// keeps a route computed for the old ends.
		/// </summary>
		public GanttAttachmentPoint BeginPoint { get => beginPoint; internal set => SetValue(ref beginPoint, value, ClearPoints); }
		public GanttAttachmentPoint EndPoint { get => endPoint; internal set => SetValue(ref endPoint, value, ClearPoints); }
		public LogicalToDisplay LogicalToDisplay { 
			get => GetValue<LogicalToDisplay>(); 
			// The callback receives the previous mapping, which OnLogicalToDisplayChaged compares
			// with the new one.
			internal set => SetValue(value, 
				x => OnLogicalToDisplayChaged(x)); 
		}
		public ReadOnlyCollection<GanttPointF> Points { get => points; internal set => SetValue(ref points, value); }
		public bool IsInvalid { get => isInvalid; internal set => SetValue(ref isInvalid, value); }
		public bool IsEditing { get => isEditing; internal set => SetValue(ref isEditing, value); }
		public bool IsCritical { get => isCritical; internal set => SetValue(ref isCritical, value); }
		/// <summary>
		/// Points are kept only when both the old and new mappings exist, their Scale is equal, and
		/// neither end point has just come into view. For example, a scroll that brings BeginPoint
		/// into view clears Points, while a scroll where both ends stay visible or stay hidden
		/// keeps them.
		/// </summary>
		void OnLogicalToDisplayChaged(LogicalToDisplay oldValue) {
			if (oldValue == null || LogicalToDisplay == null
					|| !oldValue.Scale.Equals(LogicalToDisplay.Scale) 
					|| PointBecomeVisible(oldValue, BeginPoint)
					|| PointBecomeVisible(oldValue, EndPoint)) {
				ClearPoints();
			}
		}
		bool PointBecomeVisible(LogicalToDisplay oldLogicalToDisplay, GanttPoint point) {
			return !oldLogicalToDisplay.ContainsPoint(point) && LogicalToDisplay.ContainsPoint(point);
		}
		internal void ClearPoints() {
			Points = null;
		}
		/// <summary>
		/// Dates and target kinds are copied, but each end's row is looked up again through
		/// GetNodeVisibleIndex of the given mapping. Points are not copied. Assigning
		/// LogicalToDisplay from a null previous value goes through OnLogicalToDisplayChaged, which
		/// clears Points on the clone.
		/// </summary>
		internal GanttConnectorData CreateCloneForPrinting(LogicalToDisplay logicalToDisplay) {
			return new GanttConnectorData(Content) {
				BeginNode = BeginNode,
				EndNode = EndNode,
				BeginPointIsLoaded = BeginPointIsLoaded,
				EndPointIsLoaded = EndPointIsLoaded,
				IsLoaded = IsLoaded,
				IsInvalid = IsInvalid,
				IsCritical = IsCritical,
				BeginPoint = new GanttAttachmentPoint(beginPoint.DateTime, logicalToDisplay.GetNodeVisibleIndex(BeginNode.ToRight()), beginPoint.TargetKind),
				EndPoint = new GanttAttachmentPoint(endPoint.DateTime, logicalToDisplay.GetNodeVisibleIndex(EndNode.ToRight()), endPoint.TargetKind),
				Task = Task,
				PredecessorTask = PredecessorTask,
				LinkType = LinkType,
				Lag = Lag,
				LogicalToDisplay = logicalToDisplay,
			};
		}
		/// <summary>
		/// Both ends start as Left(null).
		/// </summary>
		internal Either<object, GanttNode> BeginNode = Either<object, GanttNode>.Left(null), EndNode = Either<object, GanttNode>.Left(null);
		internal bool BeginPointIsLoaded, EndPointIsLoaded;
		bool IItemData.IsEditingInProgress { get; set; }
		bool IItemData.DataInvalidated { get => DataInvalidated; set => DataInvalidated = value; }
		internal bool DataInvalidated;
		internal Rect? BeginTaskBounds, EndTaskBounds;
		internal bool AllowDelete = true, AllowEdit = true;
		object _Task;
		public object Task {
			get => _Task;
			internal set {
				// For object values, == compares references, so only a different instance raises
				// PropertyChanged.
				if(value == _Task) return;
				_Task = value;
				RaisePropertyChanged(nameof(Task));
			}
		}
		object _PredecessorTask;
		public object PredecessorTask {
			get => _PredecessorTask;
			internal set {
				if(value == _PredecessorTask) return;
				_PredecessorTask = value;
				RaisePropertyChanged(nameof(PredecessorTask));
			}
		}
		PredecessorLinkType _LinkType = PredecessorLinkType.FinishToStart;
		public PredecessorLinkType LinkType {
			get => _LinkType;
			internal set {
				if(value == _LinkType) return;
				_LinkType = value;
				RaisePropertyChanged(nameof(LinkType));
			}
		}
		TimeSpan _Lag;
		public TimeSpan Lag {
			get => _Lag;
			internal set {
				// Lag uses Equals, so an equal TimeSpan raises no notification.
				if(value.Equals(_Lag)) return;
				_Lag = value;
				RaisePropertyChanged(nameof(Lag));
			}
		}
		/// <summary>
		/// A null or empty propertyName asks every mapping to update all of its fields. Otherwise
		/// each mapping gets the single property name. The returned flags show which link fields
		/// changed.
		/// </summary>
		internal Changes Update(string propertyName, GanttView view) {
			Changes changes = Changes.None;
			var isAll = string.IsNullOrEmpty(propertyName);
			changes |= view.PredecessorLinkTaskMappingData.UpdateItem(this, isAll, propertyName);
			changes |= view.PredecessorLinkPredecessorTaskMappingData.UpdateItem(this, isAll, propertyName);
			changes |= view.PredecessorLinkLinkTypeMappingData.UpdateItem(this, isAll, propertyName);
			changes |= view.PredecessorLinkLagMappingData.UpdateItem(this, isAll, propertyName);
			return changes;
		}
	}
}
