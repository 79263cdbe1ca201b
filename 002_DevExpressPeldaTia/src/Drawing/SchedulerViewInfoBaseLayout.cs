using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewInfoBase
	/// <summary>What the appointment layout calculators read of a view info.</summary>
	public abstract partial class SchedulerViewInfoBase : IViewAsyncAccessor {
		AppointmentPainter layoutAppointmentPainter;
		/// <summary>Whether boxes laid across a row of cells show their status along their left side instead of their top; views that allow it have an option.</summary>
		protected internal virtual bool ShowHorizontalAppointmentStatusVertically { get { return false; } }
		/// <summary>The graphics cache appointment content is measured with while laying out.</summary>
		internal GraphicsCache LayoutCache { get { return MeasureCache; } }
		/// <summary>The appointment painter whose borders and paddings boxes are laid out with: the view painter's.</summary>
		protected internal virtual AppointmentPainter LayoutAppointmentPainter {
			get {
				if (Painter != null)
					return Painter.AppointmentPainter;
				if (layoutAppointmentPainter == null)
					layoutAppointmentPainter = new AppointmentPainter(false);
				return layoutAppointmentPainter;
			}
		}
		/// <summary>What lays out the content of the view's appointment boxes laid across rows of cells.</summary>
		protected internal virtual AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator() {
			return new HorizontalAppointmentContentLayoutCalculator(this, LayoutAppointmentPainter);
		}
		/// <summary>The HTML element of the view's template for boxes laid down a column of time cells, or null with no template.</summary>
		protected internal virtual DevExpress.Utils.Html.DxHtmlRootElement GetVerticalAppointmentHtmlElement(Appointment appointment) {
			return null;
		}
		/// <summary>Sets PreliminaryLayoutResult.Calculated back, so that the next layout makes its preliminary pass again.</summary>
		protected internal virtual void InvalidatePreliminaryLayout() {
			if (PreliminaryLayoutResult != null)
				PreliminaryLayoutResult.Calculated = false;
		}
	}
	#endregion
	#region ViewInfoBasePreliminaryLayoutResult
	public partial class ViewInfoBasePreliminaryLayoutResult {
		readonly List<AppointmentLayoutInfoCollection> appointmentLayoutInfoCollections = new List<AppointmentLayoutInfoCollection>();
		/// <summary>The appointments of each cell container, positioned in lines, before they get bounds.</summary>
		internal List<AppointmentLayoutInfoCollection> AppointmentLayoutInfoCollections { get { return appointmentLayoutInfoCollections; } }
	}
	#endregion
	#region SchedulerViewCellContainer
	public partial class SchedulerViewCellContainer {
		readonly List<IntervalObject> intervalResources = new List<IntervalObject>();
		ScrollContainerController scrollController;
		/// <summary>What scrolls the container's resources pixel by pixel, if anything does.</summary>
		internal DevExpress.PeldaTia.Drawing.Internal.IPerPixelScrollInfo ScrollInfo { get; set; }
		/// <summary>Whether the container is laid out from right to left.</summary>
		public bool IsRightToLeft { get; set; }
		/// <summary>How far above the container's clip its appointments may still show (over the headers above it).</summary>
		public int ScrollAreaTopExtensionSize { get; set; }
		/// <summary>What scrolls the container's content up and down, where it holds more than it shows.</summary>
		public ScrollContainerController ScrollController {
			get {
				if (scrollController == null)
					scrollController = new ScrollContainerController(this);
				return scrollController;
			}
		}
		/// <summary>How far, in pixels, the container's content is scrolled up; 0 where it does not scroll.</summary>
		public int CalculateScrollOffset() {
			return scrollController != null ? scrollController.ScrollPosition : 0;
		}
		/// <summary>Where the container's appointments may be drawn, its content scrolled by the offset given.</summary>
		protected internal virtual Rectangle GetAppointmentClipBounds(int scrollOffset) {
			Rectangle result = ClipBounds;
			result.Offset(0, scrollOffset);
			return result;
		}
		/// <summary>The bounds the container's appointments were last laid out in; the next layout moves kept boxes by the difference.</summary>
		public Rectangle PrevCalculatedBounds { get; set; }
		int? lastVisibleIndex;
		/// <summary>The first of the container's cells in sight, and the one after the last; all its cells unless set.</summary>
		public int FirstVisibleIndex { get; set; }
		public int LastVisibleIndex { get { return lastVisibleIndex ?? Cells.Count; } set { lastVisibleIndex = value; } }
		/// <summary>The widest range of cells in sight the container's appointments were laid out for; a negative first index: none yet.</summary>
		public int MinFirstVisibleIndex { get; set; } = -1;
		public int MaxLastVisibleIndex { get; set; } = -1;
		double[] maxAppointmentPositionByCells;
		int[] invisibleAppointmentCountByCells;
		/// <summary>For each cell, the lowest line an appointment over it was laid out in; -1 where none is hidden.</summary>
		public double[] MaxAppointmentPositionByCells {
			get {
				if (maxAppointmentPositionByCells == null || maxAppointmentPositionByCells.Length != Cells.Count)
					maxAppointmentPositionByCells = Enumerable.Repeat(-1d, Cells.Count).ToArray();
				return maxAppointmentPositionByCells;
			}
			set { maxAppointmentPositionByCells = value; }
		}
		/// <summary>For each cell, how many of the appointments over it did not fit.</summary>
		public int[] InvisibleAppointmentCountByCells {
			get {
				if (invisibleAppointmentCountByCells == null || invisibleAppointmentCountByCells.Length != Cells.Count)
					invisibleAppointmentCountByCells = new int[Cells.Count];
				return invisibleAppointmentCountByCells;
			}
			set { invisibleAppointmentCountByCells = value; }
		}
		readonly List<TimeRegionViewInfo> timeRegions = new List<TimeRegionViewInfo>();
		/// <summary>The time regions shown over the container's cells.</summary>
		public List<TimeRegionViewInfo> TimeRegions { get { return timeRegions; } }
		/// <summary>Drops the container's cells.</summary>
		protected virtual void DisposeCells() {
			Cells.Clear();
		}
		/// <summary>
		/// The intervals of resources (or resource categories) whose appointments the container
		/// shows, one after another; the container's own interval and resource (or category) where
		/// its cells calculator set none.
		/// </summary>
		public List<IntervalObject> IntervalResources {
			get {
				if (intervalResources.Count == 0)
					intervalResources.Add(ResourceCategory != null ? new IntervalCategory(Interval, ResourceCategory) : new IntervalResource(Interval, Resource));
				return intervalResources;
			}
		}
	}
	#endregion
	#region AppointmentViewInfo
	public partial class AppointmentViewInfo {
		/// <summary>How wide the frame of a selected box is drawn; a box is never laid out narrower than it.</summary>
		public const int SelectedBorderWidth = 2;
		readonly AppointmentViewInfoVisibility visibility = new AppointmentViewInfoVisibility();
		/// <summary>What hides the box, if anything (a more button over it, a resource or interval out of sight).</summary>
		public AppointmentViewInfoVisibility Visibility { get { return visibility; } }
	}
	#endregion
}
namespace DevExpress.PeldaTia.Internal {
	#region IViewAsyncAccessor
	/// <summary>The view whose thread manager a layout calculation runs its work on.</summary>
	public interface IViewAsyncAccessor {
		SchedulerViewBase View { get; }
	}
	#endregion
}
namespace DevExpress.PeldaTia {
	using DevExpress.PeldaTia.Internal;
	#region SchedulerViewBase
	public abstract partial class SchedulerViewBase {
		readonly ViewInfoThreadManager threadManager = new ViewInfoThreadManager();
		LayoutContextBase layoutContext;
		/// <summary>The view's appointments, cached per interval and resource; views that keep no such cache have none.</summary>
		protected virtual LayoutContextBase CreateLayoutContext() {
			return null;
		}
		internal LayoutContextBase LayoutContext {
			get {
				if (layoutContext == null)
					layoutContext = CreateLayoutContext();
				return layoutContext;
			}
		}
		/// <summary>Runs the view's layout work on other threads where its view info lays out asynchronously.</summary>
		internal ViewInfoThreadManager ThreadManager { get { return threadManager; } }
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentViewInfoSkinElementInfoCache
	/// <summary>The skin elements a box is painted with (its content and its start and end borders), made once where a view keeps them between paints.</summary>
	public class AppointmentViewInfoSkinElementInfoCache {
		public DevExpress.Skins.SkinElementInfo Content { get; set; }
		public DevExpress.Skins.SkinElementInfo LeftBorder { get; set; }
		public DevExpress.Skins.SkinElementInfo RightBorder { get; set; }
	}
	#endregion
	#region AppointmentViewInfo
	public partial class AppointmentViewInfo {
		/// <summary>The skin elements the box is painted with, where the view keeps them; null where they are made at each paint.</summary>
		public AppointmentViewInfoSkinElementInfoCache CachedSkinElementInfos { get; set; }
	}
	#endregion
}
