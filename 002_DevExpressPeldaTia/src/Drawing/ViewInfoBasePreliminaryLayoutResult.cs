using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Html;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Internal.Implementations;
namespace DevExpress.PeldaTia.Drawing {
	#region ViewInfoBasePreliminaryLayoutResult
	/// <summary>
	/// What the preliminary pass of a layout found: the cell containers and the appointments in
	/// them, before anything is given bounds. Calculated is set once the pass is complete.
	/// </summary>
	public partial class ViewInfoBasePreliminaryLayoutResult {
		readonly SchedulerViewCellContainerCollection cellContainers = new SchedulerViewCellContainerCollection();
		public SchedulerViewCellContainerCollection CellContainers { get { return cellContainers; } }
		public bool Calculated { get; set; }
		/// <summary>How many cells of its base scale a timeline found room for.</summary>
		public int VisibleIntervalsCount { get; set; }
	}
	#endregion
	#region SchedulerViewInfoBase
	/// <summary>
	/// The two-pass layout (see CalcLayoutCore): the preliminary pass makes the cell containers and
	/// the appointment view infos, the final pass gives them bounds. It also holds what a view's
	/// layout is computed with: the visible intervals, its painter, appearances and scale.
	/// </summary>
	public abstract partial class SchedulerViewInfoBase : IDisposable {
		ViewInfoBasePreliminaryLayoutResult preliminaryLayoutResult;
		readonly CancellationTokenSource cancellationToken = new CancellationTokenSource();
		readonly List<ResourceCategory> visibleResourceCategories = new List<ResourceCategory>();
		SchedulerViewCellsLayoutCalculator cellsLayoutCalculator;
		GraphicsInfo measureGraphics;
		protected internal ViewInfoBasePreliminaryLayoutResult PreliminaryLayoutResult { get { return preliminaryLayoutResult; } protected set { preliminaryLayoutResult = value; } }
		/// <summary>The client-time days the view shows (the year view: its months).</summary>
		public TimeIntervalCollection VisibleIntervals { get { return View.GetVisibleIntervals(); } }
		public BaseViewAppearance PaintAppearance { get { return View.Appearance; } }
		public AppointmentDisplayOptions AppointmentDisplayOptions { get { return View.AppointmentDisplayOptions; } }
		public DevExpress.Utils.DPI.ScaleHelper ScaleDPI { get { return DevExpress.Utils.DPI.ScaleHelper.DefaultDpiScale; } }
		/// <summary>Whether appointments grow to fit their content; the view's option.</summary>
		public bool AppointmentAutoHeight { get { return AppointmentDisplayOptions.AppointmentAutoHeight; } }
		/// <summary>Cancelled when the view info is disposed, so layout work still running stops.</summary>
		protected internal CancellationTokenSource CancellationToken { get { return cancellationToken; } }
		/// <summary>The resource categories shown, when resources are grouped by category; none unless the view info takes them (the month view's).</summary>
		public List<ResourceCategory> VisibleResourceCategories { get { return visibleResourceCategories; } }
		internal virtual bool HasVerticalSeparator { get { return true; } }
		/// <summary>The appearance of the resource headers that stand beside their cells: the view's.</summary>
		protected internal virtual BaseHeaderAppearance GetVerticalResourceHeaderAppearance() {
			return View.Appearance;
		}
		/// <summary>The appearance of the resource headers over their cells: the view's.</summary>
		protected internal virtual BaseHeaderAppearance GetHorizontalResourceHeaderAppearance() {
			return View.Appearance;
		}
		protected internal virtual ViewInfoBasePreliminaryLayoutResult CreatePreliminaryLayoutResult() {
			return new ViewInfoBasePreliminaryLayoutResult();
		}
		/// <summary>What to redo before the final pass; the preliminary pass only when none was made.</summary>
		protected virtual ChangeActions PrepareChangeActionsCore(GraphicsCache cache, Rectangle bounds) {
			return preliminaryLayoutResult == null || !preliminaryLayoutResult.Calculated ? ChangeActions.RecalcPreliminaryLayout : ChangeActions.None;
		}
		/// <summary>
		/// The cell containers, from the cells calculator of the view's strategy for its grouping;
		/// a view with no strategies gets one container over the visible interval, of no resource.
		/// </summary>
		protected internal virtual void CalcPreliminaryLayout() {
			cellsLayoutCalculator = null;
			PreliminaryLayoutResult.CellContainers.Clear();
			ViewFactoryHelper factoryHelper = View.FactoryHelper;
			if (factoryHelper == null) {
				PreliminaryLayoutResult.CellContainers.Add(new SchedulerViewCellContainer(VisibleIntervals.Interval, ResourceBase.Empty));
				return;
			}
			cellsLayoutCalculator = factoryHelper.CreateGroupTypeStrategy(View.ActualGroupType).CreateCellsLayoutCalculator(MeasureCache, this, CellsLayoutPainter);
			cellsLayoutCalculator.CalculatePreliminaryLayout();
		}
		/// <summary>The painter whose sizes the cells are laid out with: the one the view's painter selects (none while the control has no paint style).</summary>
		protected internal virtual ViewPainterBase CellsLayoutPainter { get { return Painter == null ? null : Painter.SelectCellsLayoutPainter(); } }
		/// <summary>A graphics cache to measure with while laying out.</summary>
		protected GraphicsCache MeasureCache {
			get {
				if (measureGraphics == null) {
					measureGraphics = new GraphicsInfo();
					measureGraphics.AddGraphics(null, ScaleDPI);
				}
				return measureGraphics.Cache;
			}
		}
		/// <summary>Empties the containers' appointments, to be filled again, and lays the appointments out in lines where the view does.</summary>
		public virtual void CalcPreliminaryAppointments() {
			ClearCellContainerAppointments();
			CalculateAppointmentsPreliminaryLayout(MeasureCache);
		}
		protected virtual void ClearCellContainerAppointments() {
			foreach (SchedulerViewCellContainer container in PreliminaryLayoutResult.CellContainers)
				container.AppointmentViewInfos.Clear();
		}
		/// <summary>The containers of the preliminary pass get their bounds (from the cells calculator, or the view's) and become the view's.</summary>
		public virtual void CalcFinalLayout() {
			if (cellsLayoutCalculator != null)
				cellsLayoutCalculator.CalcLayout(Bounds);
			else {
				foreach (SchedulerViewCellContainer container in PreliminaryLayoutResult.CellContainers) {
					container.Bounds = Bounds;
					CellContainers.Add(container);
				}
			}
			ExecuteAppointmentLayoutCalculatorCore(MeasureCache);
		}
		protected internal virtual void ExecuteAppointmentLayoutCalculatorCore(GraphicsCache cache) {
		}
		/// <summary>Marks the appointments selected in the control as selected in the container.</summary>
		protected internal void UpdateAppointmentsSelection(SchedulerViewCellContainer container) {
			foreach (AppointmentViewInfo viewInfo in container.AppointmentViewInfos)
				viewInfo.Selected = View.Control.SelectedAppointments.Contains(viewInfo.Appointment);
		}
		/// <summary>For each resource shown, the intervals its navigation buttons go to and whether they show (null where no button can show).</summary>
		protected internal PrevNextAppointmentIntervalPairCollection NavigationButtonsData { get; private set; }
		/// <summary>
		/// The navigation buttons' data before the appointments are examined: a pair per resource
		/// shown, keeping what the last pass found for it (views with no appointment cache have none).
		/// </summary>
		protected internal virtual void CalcPreliminaryNavigationButtons(CancellationToken token) {
			NavigationButtonsData = View.LayoutContext == null ? null : new WinNavigationButtonCalculator(View.Control, this).CalculatePreliminary(NavigationButtonsData);
		}
		/// <summary>Finds the appointments the navigation buttons go to, once the appointments are laid out, and places the buttons anew.</summary>
		protected internal virtual void ExecuteNavigationButtonsIntervalCalculation(CancellationToken token) {
			PrevNextAppointmentIntervalPairCollection data = NavigationButtonsData;
			if (data != null)
				new WinNavigationButtonCalculator(View.Control, this).Calculate(data, token);
			if (!token.IsCancellationRequested)
				ExecuteNavigationButtonsLayoutCalculator(MeasureCache);
		}
		public virtual bool MakeAppointmentVisibleInScrollContainers(Appointment appointment) {
			return false;
		}
		protected internal virtual bool RaiseLayoutViewInfoCustomizing(LayoutElementKind kind, GraphicsCache cache) {
			return false;
		}
		protected internal virtual IList<IAppointmentView> GetVisibleAppointmentViewInfos() {
			return AppointmentViewInfos.Cast<IAppointmentView>().ToList();
		}
		/// <summary>The HTML element of the appointment template of the view, or null with no template.</summary>
		protected internal virtual DxHtmlRootElement GetHorizontalAppointmentHtmlElement(Appointment appointment) {
			return null;
		}
		ViewPainter painter;
		bool isDisposed;
		/// <summary>The painter of the view in the control's paint style, made on first use; null while the control has no style.</summary>
		public ViewPainter Painter {
			get {
				if (painter == null && View.Control.PaintStyle != null)
					painter = View.CreatePainter(View.Control.PaintStyle);
				return painter;
			}
		}
		/// <summary>Drops the painter, so that the next use makes it in the control's paint style of then.</summary>
		internal void ResetPainter() {
			painter = null;
		}
		public bool IsDisposed { get { return isDisposed; } }
		public void Dispose() {
			Dispose(true);
		}
		protected virtual void Dispose(bool disposing) {
			if (!disposing)
				return;
			isDisposed = true;
			cancellationToken.Cancel();
			if (measureGraphics != null)
				measureGraphics.ReleaseGraphics();
		}
	}
	#endregion
}
