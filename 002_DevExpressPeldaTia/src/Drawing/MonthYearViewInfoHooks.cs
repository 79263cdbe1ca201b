using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewInfoBase
	/// <summary>The steps of the final layout that the month and year view infos fill in.</summary>
	public abstract partial class SchedulerViewInfoBase : DevExpress.PeldaTia.Drawing.Internal.ISupportAppointmentsInternal {
		bool DevExpress.PeldaTia.Drawing.Internal.ISupportAppointmentsInternal.ShowHorizontalAppointmentStatusVertically { get { return ShowHorizontalAppointmentStatusVertically; } }
		DevExpress.PeldaTia.Native.ColoredSkinElementCache DevExpress.PeldaTia.Drawing.Internal.ISupportAppointmentsInternal.ColoredSkinElementCache { get { return ColoredSkinElementCache; } }
		/// <summary>The control's cache of skin elements coloured per appointment.</summary>
		internal DevExpress.PeldaTia.Native.ColoredSkinElementCache ColoredSkinElementCache { get { return View.Control.ColoredSkinElementCache; } }
		System.Collections.Generic.List<TimeRegionScheme> timeRegionSchemes;
		/// <summary>The colours and hatches time regions are drawn with: the default ones.</summary>
		public System.Collections.Generic.IList<TimeRegionScheme> TimeRegionSchemes {
			get {
				if (timeRegionSchemes == null) {
					timeRegionSchemes = new System.Collections.Generic.List<TimeRegionScheme>();
					TimeRegionScheme.LoadDefault(timeRegionSchemes);
				}
				return timeRegionSchemes;
			}
		}
		/// <summary>What raises the custom draw events: the control.</summary>
		public ISupportCustomDraw CustomDrawProvider { get { return View.Control; } }
		/// <summary>The containers whose content scrolls (each draws its appointments within its own bounds): the cell containers.</summary>
		public SchedulerViewCellContainerCollection GetScrollContainers() {
			return CellContainers;
		}
		readonly SchedulerHeaderCollection corners = new SchedulerHeaderCollection();
		/// <summary>The corners between the view's header row and header column.</summary>
		public SchedulerHeaderCollection Corners { get { return corners; } }
		/// <summary>Takes over what a former preliminary pass found; the base keeps nothing of it.</summary>
		internal virtual void CopyPreliminaryResult(ViewInfoBasePreliminaryLayoutResult oldPreliminaryResult) {
		}
		/// <summary>Gives the containers of the preliminary pass their bounds and lays out their appointments.</summary>
		protected internal virtual void CalcFinalLayoutCore(GraphicsCache cache) {
		}
		/// <summary>Lays the appointments of the containers out in lines, before they get bounds.</summary>
		protected virtual void CalculateAppointmentsPreliminaryLayout(GraphicsCache cache) {
		}
		/// <summary>Empties the more buttons of the containers, to be filled again.</summary>
		protected virtual void ClearCellContainerMoreButtons() {
		}
		/// <summary>What the container shows beside its cells (its time regions).</summary>
		protected virtual void CalculateAreaLayout(SchedulerViewCellContainer cellContainer) {
		}
		/// <summary>Makes the headers of the view's strategy for its grouping anew, in place of the former ones, and lays them out in the bounds.</summary>
		protected internal virtual void ExecuteHeadersLayoutCalculator(GraphicsCache cache, Rectangle bounds) {
			ViewFactoryHelper factoryHelper = View.FactoryHelper;
			if (factoryHelper == null || Painter == null)
				return;
			SchedulerViewHeadersLayoutCalculator calculator = factoryHelper.CreateGroupTypeStrategy(View.ActualGroupType).CreateHeadersLayoutCalculator(cache, this, Painter.HorizontalHeaderPainter);
			if (calculator is VerticalHeadersSupportedLayoutCalculator)
				((VerticalHeadersSupportedLayoutCalculator)calculator).ClearViewInfoHeadersLayout();
			calculator.CalculatePreliminaryLayout();
			calculator.CalcLayout(bounds);
		}
		/// <summary>Gives the cells of the preliminary pass their bounds.</summary>
		protected internal virtual void ExecuteCellsLayoutCalculator(GraphicsCache cache, Rectangle bounds) {
			if (cellsLayoutCalculator != null)
				cellsLayoutCalculator.CalcLayout(bounds);
		}
		/// <summary>Places the buttons to earlier and later appointments; views without them have none.</summary>
		protected internal virtual void ExecuteNavigationButtonsLayoutCalculator(GraphicsCache cache) {
			ViewFactoryHelper factoryHelper = View.FactoryHelper;
			if (Painter == null)
				return;
			if (NavigationButtonsData == null) {
				lock (NavigationButtons) {
					foreach (NavigationButton button in NavigationButtons)
						button.Dispose();
					NavigationButtons.Clear();
				}
				return;
			}
			ViewGroupTypeStrategy strategy = factoryHelper == null ? null : factoryHelper.CreateGroupTypeStrategy(View.ActualGroupType);
			NavigationButtonsLayoutCalculator calculator = strategy != null
				? strategy.CreateNavigationButtonsLayoutCalculator(NavigationButtonsData, cache, this, Painter.NavigationButtonPainter)
				: new NavigationButtonsLayoutCalculator(NavigationButtonsData, cache, this, Painter.NavigationButtonPainter, false);
			calculator.CalcLayout(Bounds);
		}
		protected internal void ExecuteAppointmentLayoutCalculator(GraphicsCache cache) {
			ExecuteAppointmentLayoutCalculatorCore(cache);
		}
		/// <summary>What each container shows beside its cells, once they have their bounds.</summary>
		protected internal void ExecuteAreasFinalLayout() {
			foreach (SchedulerViewCellContainer container in CellContainers)
				CalculateAreaLayout(container);
		}
		/// <summary>What the point hits among the headers.</summary>
		protected internal SchedulerHitInfo CalculateHeaderCollectionHitInfo(Point pt, SchedulerHeaderCollection headers) {
			SchedulerHitInfo result = SchedulerHitInfo.None;
			foreach (SchedulerHeader header in headers)
				result = header.CalculateHitInfo(pt, result);
			return result;
		}
		/// <summary>Whether more buttons show how many appointments they hide; they do not here.</summary>
		public virtual bool ShowNumbersInMoreButtons { get { return false; } }
		/// <summary>The height of a more button that stretches along a cell.</summary>
		public virtual int LongMoreButtonHeight { get { return CalculateMoreButtonMinSize().Height; } }
	}
	#endregion
	#region ViewInfoBasePreliminaryLayoutResult
	public partial class ViewInfoBasePreliminaryLayoutResult : IDisposable {
		readonly SchedulerHeaderCollection corners = new SchedulerHeaderCollection();
		/// <summary>The corners made by the headers calculator.</summary>
		public SchedulerHeaderCollection Corners { get { return corners; } }
		public void Dispose() {
			Dispose(true);
		}
		protected virtual void Dispose(bool disposing) {
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia {
	#region SchedulerViewBase
	public abstract partial class SchedulerViewBase {
		/// <summary>Whether appointments are scrolled by moving their painted image.</summary>
		public virtual bool UseOptimizedScrolling { get; set; }
		/// <summary>The interval the view works on: the span of its visible intervals.</summary>
		internal virtual TimeInterval GetActiveInterval() {
			return GetVisibleIntervals().Interval;
		}
		/// <summary>Sets the view's options back; views with options of their own add to it.</summary>
		protected internal virtual void Reset() {
		}
		/// <summary>Whether only the appointments are drawn (while they are scrolled), not the cells under them.</summary>
		public bool DrawOnlyAppointments { get; set; }
		/// <summary>Whether today's cell headers are drawn in the alternate (today) appearance.</summary>
		public bool HeaderAlternateEnabled { get; set; } = true;
		protected internal AppointmentDisplayOptions GetAppointmentDisplayOptionsBase() {
			return AppointmentDisplayOptions;
		}
		/// <summary>Marks the cell containers kept from a former layout to be laid out again; views that keep none do nothing.</summary>
		protected internal virtual void RecalcCalculatedContainers() {
		}
	}
	#endregion
}
