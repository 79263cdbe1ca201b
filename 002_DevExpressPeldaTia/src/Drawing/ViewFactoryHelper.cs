using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	#region ViewFactoryHelper
	/// <summary>
	/// Makes what a view lays itself out with: a strategy per grouping (by none, date or
	/// resource) and the strategy that places its appointments.
	/// </summary>
	public abstract class ViewFactoryHelper {
		/// <summary>The strategy that places the view's appointments; none where the view info places them itself.</summary>
		public virtual AppointmentsBaseLayoutStrategy CreateAppointmentsLayoutStrategy(SchedulerViewBase view) {
			return null;
		}
		public abstract ViewGroupTypeStrategy CreateGroupByDateStrategy();
		public abstract ViewGroupTypeStrategy CreateGroupByNoneStrategy();
		public abstract ViewGroupTypeStrategy CreateGroupByResourceStrategy();
		public ViewGroupTypeStrategy CreateGroupTypeStrategy(SchedulerGroupType groupType) {
			switch (groupType) {
				case SchedulerGroupType.Date:
					return CreateGroupByDateStrategy();
				case SchedulerGroupType.Resource:
					return CreateGroupByResourceStrategy();
				default:
					return CreateGroupByNoneStrategy();
			}
		}
		/// <summary>The runs of cells appointments are laid across, as the strategy of the view's grouping finds them.</summary>
		public VisuallyContinuousCellsInfosCalculator CreateVisuallyContinuousCellsInfosCalculator(SchedulerViewInfoBase viewInfo, bool alternate) {
			return CreateGroupTypeStrategy(viewInfo.View.ActualGroupType).CreateVisuallyContinuousCellsInfosCalculator(viewInfo, alternate);
		}
	}
	#endregion
	#region AppointmentsBaseLayoutStrategy
	/// <summary>How a view places its appointments in its cells.</summary>
	public abstract class AppointmentsBaseLayoutStrategy {
		protected AppointmentsBaseLayoutStrategy(SchedulerViewBase view) {
			View = view;
		}
		public SchedulerViewBase View { get; private set; }
	}
	#endregion
	#region ViewGroupTypeStrategy
	/// <summary>The calculators a view lays out its cells, headers and navigation buttons with, for one grouping.</summary>
	public abstract class ViewGroupTypeStrategy {
		public abstract SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter);
		public abstract SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter);
		public abstract VisuallyContinuousCellsInfosCalculator CreateVisuallyContinuousCellsInfosCalculator(SchedulerViewInfoBase viewInfo, bool alternate);
		public virtual NavigationButtonsLayoutCalculator CreateNavigationButtonsLayoutCalculator(PrevNextAppointmentIntervalPairCollection data, GraphicsCache cache, SchedulerViewInfoBase viewInfo, NavigationButtonPainter painter) {
			return new NavigationButtonsLayoutCalculator(data, cache, viewInfo, painter, false);
		}
	}
	#endregion
	#region SchedulerViewHeadersLayoutCalculator
	/// <summary>Lays out a view's headers: the top level (e.g. resources) over the sub level (e.g. dates).</summary>
	public abstract class SchedulerViewHeadersLayoutCalculator : SchedulerViewLayoutCalculatorBase {
		protected SchedulerViewHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		protected abstract SchedulerHeaderCollection SubLevelHeaders { get; }
		protected abstract SchedulerHeaderCollection TopLevelHeaders { get; }
		/// <summary>Lays the headers out again in new bounds.</summary>
		protected internal virtual void ReCalcLayout(Rectangle bounds) {
			CalcLayout(bounds);
		}
	}
	#endregion
	#region VisuallyContinuousCellsInfosCalculator
	/// <summary>Finds the runs of cells that look continuous (one per container row), per resource.</summary>
	public abstract class VisuallyContinuousCellsInfosCalculator {
		protected internal abstract VisuallyContinuousCellsInfoCollection CreateContainerVisuallyContinuousCellsInfos(SchedulerViewInfoBase viewInfo, SchedulerViewCellContainer container);
		protected internal abstract SchedulerViewCellContainerCollection FilterCellContainers(SchedulerViewCellContainerCollection sourceCellContainers, int resourceCount, int resourceIndex);
		protected internal abstract ResourceVisuallyContinuousCellsInfosCollection PrepareResult(ResourceBaseCollection resources, List<ResourceCategory> groups, bool showOnlySelectedResource);
	}
	public class VisuallyContinuousCellsInfoCollection : List<VisuallyContinuousCellsInfo> {
	}
	public class ResourceVisuallyContinuousCellsInfosCollection : List<VisuallyContinuousCellsInfoCollection> {
	}
	#endregion
	#region PrevNextAppointmentIntervalPair
	/// <summary>For a resource, the intervals of its nearest appointments before and after the visible dates.</summary>
	public class PrevNextAppointmentIntervalPair {
		public PrevNextAppointmentIntervalPair(Resource resource, TimeInterval prevAppointmentInterval, TimeInterval nextAppointmentInterval) {
			Resource = resource;
			PrevAppointmentInterval = prevAppointmentInterval;
			NextAppointmentInterval = nextAppointmentInterval;
		}
		public Resource Resource { get; private set; }
		public TimeInterval PrevAppointmentInterval { get; set; }
		public TimeInterval NextAppointmentInterval { get; set; }
	}
	public class PrevNextAppointmentIntervalPairCollection : List<PrevNextAppointmentIntervalPair> {
	}
	#endregion
	#region NavigationButtonsLayoutCalculator
	/// <summary>
	/// Places the buttons that jump to a resource's previous and next appointments, at the left
	/// and right edges of the view (alternate: of each resource's containers).
	/// </summary>
	public class NavigationButtonsLayoutCalculator : SchedulerViewLayoutCalculatorBase {
		public NavigationButtonsLayoutCalculator(PrevNextAppointmentIntervalPairCollection data, GraphicsCache cache, SchedulerViewInfoBase viewInfo, NavigationButtonPainter painter, bool alternate)
			: base(cache, viewInfo, painter) {
			Data = data;
			Alternate = alternate;
		}
		public PrevNextAppointmentIntervalPairCollection Data { get; private set; }
		public bool Alternate { get; private set; }
		public override void CalcLayout(Rectangle bounds) {
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing.Internal {
	#region AgendaViewAppointmentLayoutStrategy
	/// <summary>The agenda lists appointments in its grid, so it places none in cells.</summary>
	public class AgendaViewAppointmentLayoutStrategy : AppointmentsBaseLayoutStrategy {
		public AgendaViewAppointmentLayoutStrategy(SchedulerViewBase view) : base(view) {
		}
	}
	#endregion
	#region AgendaNavigationButtonsLayoutCalculator
	public class AgendaNavigationButtonsLayoutCalculator : NavigationButtonsLayoutCalculator {
		public AgendaNavigationButtonsLayoutCalculator(PrevNextAppointmentIntervalPairCollection data, GraphicsCache cache, SchedulerViewInfoBase viewInfo, NavigationButtonPainter painter, bool alternate)
			: base(data, cache, viewInfo, painter, alternate) {
		}
	}
	#endregion
	#region AgendaViewCellContainer
	/// <summary>The agenda's one container: the whole visible interval, of no particular resource.</summary>
	public class AgendaViewCellContainer : SchedulerViewCellContainer {
		public AgendaViewCellContainer(SchedulerColorSchema colorSchema, TimeInterval interval)
			: base(interval, DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty) {
			ColorSchema = colorSchema;
		}
		public SchedulerColorSchema ColorSchema { get; private set; }
	}
	#endregion
}
