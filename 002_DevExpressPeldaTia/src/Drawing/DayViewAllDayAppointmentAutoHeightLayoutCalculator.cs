using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Services.Implementation;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Internal.Commands;
using DevExpress.Utils.Extensions;
using DevExpress.Utils.Text.Internal;
using DevExpress.PeldaTia.Design;
#if WPF
using DevExpress.Garsator.Scheduler;
using DevExpress.Garsator.Scheduler.UI;
using DevExpress.Garsator.Scheduler.Reporting;
#else
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Serializing;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraPrinting.Native.LayoutAdjustment;
#endif
namespace DevExpress.PeldaTia.Drawing {
	#region DayViewAllDayAppointmentAutoHeightLayoutCalculator
	public class DayViewAllDayAppointmentAutoHeightLayoutCalculator : HorizontalAppointmentAutoHeightLayoutCalculator {
		private SchedulerHeaderCollection Headers {
			get {
				if (!(ViewInfo is DayViewInfo))
					return new SchedulerHeaderCollection();
				DayViewInfo viewInfo = (DayViewInfo)ViewInfo;
				if (viewInfo.View.ActualGroupType == SchedulerGroupType.Date)
					return viewInfo.PreliminaryLayoutResult.ResourceHeaders;
				return viewInfo.PreliminaryLayoutResult.DateHeaders;
			}
		}
		public DayViewAllDayAppointmentAutoHeightLayoutCalculator(ISupportAppointments viewInfo, AppointmentContentLayoutCalculator contentCalculator, DevExpress.Utils.Drawing.GraphicsCache cache, AppointmentPainter painter)
			: base(viewInfo, contentCalculator, cache, painter) {
			this.ColorizeUnlabeledAppointments = CanColorizeUnlabeledAppointments();
		}
		#region IAppointmentLayoutCalculator Members
		protected internal override AppointmentSnapToCellsMode AppointmentsSnapToCells { get { return AppointmentSnapToCellsMode.Always; } }
		protected internal override DevExpress.PeldaTia.TimeScale CreateScale() {
			TimeScale timeScale = new TimeScaleDay();
			return timeScale;
		}
		#endregion
		#region CalculateIntermediate
		protected override int CalculateTop(Rectangle firstCellBounds, AppointmentIntermediateViewInfo intermediateResult) {
			return Painter.TopPadding + intermediateResult.RelativePosition;
		}
		#endregion
		private bool ColorizeUnlabeledAppointments { get; }
		public override PreparedAppointmentsCollection PrepareAppointments(LayoutContextBase layoutContext, List<EditedAppointmentTuple> editedAppointments, ResourceVisuallyContinuousCellsInfosCollection cellsInfos) {
			TimeInterval interval = new TimeInterval(cellsInfos[0].CellsInfoCollection.Min(ci => ci.Interval.Start), cellsInfos[0].CellsInfoCollection.Max(ci => ci.Interval.End));
			AppointmentBaseCollection retrievedAppointments = layoutContext.GetAppointments(interval, ResourceAllDay.Resource, CancellationToken.None);
			IncludeEditedAppointments(editedAppointments, retrievedAppointments, ResourceAllDay.Resource, interval);
			PreparedAppointmentsCollection result = new PreparedAppointmentsCollection();
			for (int i = 0, cellsInfosCount = cellsInfos.Count; i < cellsInfosCount; i++) {
				ResourceVisuallyContinuousCellsInfos currResourceInfos = cellsInfos[i];
				AppointmentBaseCollection appointments = FilterAppointmentsByResource(retrievedAppointments, currResourceInfos);
				result.AddRange(PrepareAppointmentsForSingleResource(appointments, currResourceInfos.CellsInfoCollection));
			}
			return result;
		}
		private AppointmentBaseCollection FilterAppointmentsByResource(AppointmentBaseCollection appointments, ResourceVisuallyContinuousCellsInfos resourceCellsInfos) {
			if (resourceCellsInfos.ResourceCategory == null)
				return FilterAppointmentsByResource(appointments, resourceCellsInfos.Resource);
			AppointmentBaseCollection result = new AppointmentBaseCollection();
			result.UniquenessProviderType = DXCollectionUniquenessProviderType.None;
			IResourceCategory rc = resourceCellsInfos.ResourceCategory;
			if (rc.Resources.Count == 1)
				return FilterAppointmentsByResource(appointments, resourceCellsInfos.Resource);
			for (int i = 0; i < appointments.Count; i++) {
				Appointment apt = appointments[i];
				if (rc.Intersect(apt.ResourceIds))
					result.Add(apt);
			}
			return result;
		}
		protected override AppointmentBaseCollection FilterEditedAppointmetns(AppointmentBaseCollection editedApts, Resource resource) {
			AppointmentBaseCollection result  = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
			foreach(Appointment apt in editedApts)
				if(apt.LongerThanADay)
					result.Add(apt);
			return result;
		}
		protected override Rectangle CalculateFirstCellBounds(AppointmentIntermediateViewInfo intermediateResult, IVisuallyContinuousCellsInfo cellsInfo) {
			var firstCellHeaders = Headers.GetHeadersByIntervalResource(cellsInfo.GetIntervalByIndex(intermediateResult.FirstCellIndex), cellsInfo.Resource);
			if (firstCellHeaders == null || firstCellHeaders.Count == 0) return base.CalculateFirstCellBounds(intermediateResult, cellsInfo);
			return firstCellHeaders[0].AnchorBounds;
		}
		protected override Rectangle CalculateLastCellBounds(AppointmentIntermediateViewInfo intermediateResult, IVisuallyContinuousCellsInfo cellsInfo) {
			var lastCellHeaders = Headers.GetHeadersByIntervalResource(cellsInfo.GetIntervalByIndex(intermediateResult.LastCellIndex), cellsInfo.Resource);
			if (lastCellHeaders == null || lastCellHeaders.Count == 0) return base.CalculateLastCellBounds(intermediateResult, cellsInfo);
			return lastCellHeaders[0].AnchorBounds;
		}
		protected internal override void CalculateViewInfoProperties(AppointmentIntermediateViewInfoCore intermediateResult, IVisuallyContinuousCellsInfo cellsInfo) {
			AppointmentViewInfo vi = (AppointmentViewInfo)intermediateResult.ViewInfo;
			vi.Resource = GetActualResource(intermediateResult.Appointment, cellsInfo);
			if (this.ColorizeUnlabeledAppointments) {
				SchedulerViewInfoBase viewInfoBase = (SchedulerViewInfoBase)ViewInfo;
				var label = (AppointmentLabel)viewInfoBase.View.Control.DataStorage.Appointments.Labels.GetById(vi.Appointment.LabelKey);
				if (label.ColorId == DevExpress.PeldaTia.SchedulerColorId.NoneLabel)
					vi.ResourceColor = viewInfoBase.View.GetResourceColor(vi.Resource.Id);
			}
			CalculateViewInfoBorders(intermediateResult);
		}
		private bool CanColorizeUnlabeledAppointments() {
			SchedulerViewInfoBase viewInfoBase = ViewInfo as SchedulerViewInfoBase;
			if (viewInfoBase == null || !viewInfoBase.ColorizeUnlabeledAppointments || viewInfoBase.View.Control == null)
				return false;
			if (!SkinPainterHelper.GetSkinBooleanProperty(viewInfoBase.View.Control.LookAndFeel, SchedulerSkins.OptUseAppointmentColorization))
				return false;
			ISchedulerStorage storage = viewInfoBase.View.Control.DataStorage;
			if (storage == null)
				return false;
			if (storage.Appointments.Labels.FirstOrDefault(l => ((AppointmentLabel)l).ColorId == DevExpress.PeldaTia.SchedulerColorId.NoneLabel) == null)
				return false;
			return true;
		}
		private Resource GetActualResource(Appointment appointment, IVisuallyContinuousCellsInfo cellsInfos) {
			Resource resource = cellsInfos.Resource;
			var visibleCells = cellsInfos?.VisibleCells;
			if (visibleCells == null || visibleCells.Count == 0)
				return resource;
			var resourceCategory = visibleCells[0].ResourceCategory;
			if (resourceCategory == null || resource == ResourceEmpty.Resource)
				return resource;
			if (resource.Id.Equals(appointment.ResourceId))
				return resource;
			var result = resourceCategory.GetResourceById(appointment.ResourceId);
			if (result != null)
				return result;
			result = resourceCategory.Resources.FirstOrDefault(r => appointment.ResourceIds.Contains(r.Id));
			return result ?? resource;
		}
	}
	#endregion
}
