using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Localization;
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
		/// <summary>The runs of cells appointments are laid across; none where the view's appointment calculators find their cells themselves (the year view's).</summary>
		public virtual VisuallyContinuousCellsInfosCalculator CreateVisuallyContinuousCellsInfosCalculator(SchedulerViewInfoBase viewInfo, bool alternate) {
			return null;
		}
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
		/// <summary>The resources given headers: those the view shows.</summary>
		protected virtual IList<Resource> HeaderResources { get { return View.GetVisibleResources(); } }
		/// <summary>The most resource headers shown: one per resource the view shows.</summary>
		protected virtual int MaxResourceHeadersCount { get { return HeaderResources.Count; } }
		/// <summary>Whether colour indexes pass over the children collapsed resources hide; they do not here.</summary>
		protected bool IgnoreCollapsedVisibleResources { get { return false; } }
		/// <summary>A header per resource shown (up to MaxResourceHeadersCount) over the interval, in a row.</summary>
		protected internal virtual SchedulerHeaderCollection CreateHorizontalResourceHeaders(TimeInterval interval, bool isLastLevelHeader) {
			SchedulerHeaderCollection result = new SchedulerHeaderCollection();
			IList<Resource> resources = HeaderResources;
			int count = Math.Min(MaxResourceHeadersCount, resources.Count);
			for (int i = 0; i < count; i++) {
				SchedulerHeader header = new HorizontalResourceHeader(ViewInfo.GetHorizontalResourceHeaderAppearance(), View.Control.OptionsView.ResourceHeaders);
				InitializeResourceHeader(header, resources[i], interval);
				header.IsLastLevel = isLastLevelHeader;
				result.Add(header);
			}
			return result;
		}
		/// <summary>A header per resource shown (up to MaxResourceHeadersCount) over the visible interval, standing beside its cells; the last closes the column.</summary>
		protected internal virtual SchedulerHeaderCollection CreateVerticalResourceHeaders() {
			SchedulerHeaderCollection result = new SchedulerHeaderCollection();
			IList<Resource> resources = HeaderResources;
			TimeInterval interval = ViewInfo.VisibleIntervals.Interval;
			int count = Math.Min(MaxResourceHeadersCount, resources.Count);
			for (int i = 0; i < count; i++) {
				SchedulerHeader header = new VerticalResourceHeader(ViewInfo.GetVerticalResourceHeaderAppearance(), View.Control.OptionsView.ResourceHeaders);
				InitializeResourceHeader(header, resources[i], interval);
				header.HasBottomBorder = true;
				result.Add(header);
			}
			return result;
		}
		protected internal virtual void InitializeResourceHeader(SchedulerHeader header, Resource resource, TimeInterval interval) {
			header.Resource = resource;
			header.Interval = interval;
			header.Caption = resource.Caption;
			header.ToolTipText = resource.Caption;
		}
		/// <summary>The separators between rows of groups (count of them).</summary>
		protected internal virtual SchedulerHeaderCollection CreateHorizontalGroupSeparators(int count) {
			SchedulerHeaderCollection result = new SchedulerHeaderCollection();
			for (int i = 0; i < count; i++)
				result.Add(CreateHorizontalGroupSeparator());
			return result;
		}
		/// <summary>The separators between columns of groups (count of them).</summary>
		protected internal virtual SchedulerHeaderCollection CreateVerticalGroupSeparators(int count) {
			SchedulerHeaderCollection result = new SchedulerHeaderCollection();
			for (int i = 0; i < count; i++)
				result.Add(CreateVerticalGroupSeparator());
			return result;
		}
		protected virtual GroupSeparator CreateHorizontalGroupSeparator() {
			return new GroupSeparatorHorizontal(ViewInfo.PaintAppearance);
		}
		protected virtual GroupSeparator CreateVerticalGroupSeparator() {
			return new GroupSeparatorVertical(ViewInfo.PaintAppearance);
		}
		/// <summary>The index, among the resources shown, of the resource of the header at the index.</summary>
		protected internal virtual int CalcVisibleResourceIndexByResourceHeaderIndex(int headerIndex) {
			return headerIndex;
		}
		/// <summary>How many children the collapsed resources before the visible index hide.</summary>
		protected virtual int GetCountOfInnerChildResourcesInCollapsedVisibleResources(int visibleResourceIndex) {
			if (IgnoreCollapsedVisibleResources)
				return 0;
			int result = 0;
			IList<Resource> resources = HeaderResources;
			for (int i = 0; i < visibleResourceIndex && i < resources.Count; i++) {
				DevExpress.PeldaTia.Internal.IInternalResource resource = resources[i] as DevExpress.PeldaTia.Internal.IInternalResource;
				if (resource != null && !resource.IsExpanded)
					result += resource.AllChildResourcesCount;
			}
			return result;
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
		/// <summary>Whether the button to the previous appointment shows.</summary>
		public bool PrevVisible { get; set; }
		/// <summary>Whether the button to the next appointment shows.</summary>
		public bool NextVisible { get; set; }
	}
	public class PrevNextAppointmentIntervalPairCollection : List<PrevNextAppointmentIntervalPair> {
	}
	#endregion
	#region NavigationButtonsLayoutCalculator
	/// <summary>
	/// Places the buttons that jump to a resource's previous and next appointments, at the left
	/// and right edges of each resource's containers (alternate: across the width of all
	/// containers, at the height of the resource's, for views whose resources' cells lie apart).
	/// </summary>
	public class NavigationButtonsLayoutCalculator : SchedulerViewLayoutCalculatorBase {
		public NavigationButtonsLayoutCalculator(PrevNextAppointmentIntervalPairCollection data, GraphicsCache cache, SchedulerViewInfoBase viewInfo, NavigationButtonPainter painter, bool alternate)
			: base(cache, viewInfo, painter) {
			Data = data;
			Alternate = alternate;
		}
		public PrevNextAppointmentIntervalPairCollection Data { get; private set; }
		public bool Alternate { get; private set; }
		protected NavigationButtonPainter ButtonPainter { get { return (NavigationButtonPainter)Painter; } }
		/// <summary>
		/// Makes the visible buttons of each resource in Data, the previous one at the leading edge of
		/// the resource's area and the next one at the trailing edge, centred on it; they become the
		/// view info's buttons. A button with no interval to go to is disabled.
		/// </summary>
		public override void CalcLayout(Rectangle bounds) {
			NavigationButtonCollection buttons = new NavigationButtonCollection();
			if (Data != null) {
				foreach (PrevNextAppointmentIntervalPair pair in Data) {
					if (!pair.PrevVisible && !pair.NextVisible)
						continue;
					Rectangle area = CalcResourceArea(pair.Resource, bounds);
					if (area.Width <= 0 || area.Height <= 0)
						continue;
					if (pair.PrevVisible)
						buttons.Add(CreateButton(new NavigationButtonPrev(CreateButtonAppearance(ViewInfo.PaintAppearance.NavigationButton), CreateButtonAppearance(ViewInfo.PaintAppearance.NavigationButtonDisabled)), pair.Resource, pair.PrevAppointmentInterval, SchedulerStringId.Caption_PrevAppointment, area, IsRightToLeft));
					if (pair.NextVisible)
						buttons.Add(CreateButton(new NavigationButtonNext(CreateButtonAppearance(ViewInfo.PaintAppearance.NavigationButton), CreateButtonAppearance(ViewInfo.PaintAppearance.NavigationButtonDisabled)), pair.Resource, pair.NextAppointmentInterval, SchedulerStringId.Caption_NextAppointment, area, !IsRightToLeft));
				}
			}
			NavigationButtonCollection viewInfoButtons = ViewInfo.NavigationButtons;
			lock (viewInfoButtons) {
				foreach (NavigationButton button in viewInfoButtons)
					button.Dispose();
				viewInfoButtons.Clear();
				viewInfoButtons.AddRange(buttons);
			}
		}
		/// <summary>The view's appearance of the name, taking what it leaves unset from the view painter's default of that name.</summary>
		protected internal virtual AppearanceObject CreateButtonAppearance(AppearanceObject appearance) {
			AppearanceDefaultInfo defaultInfo = ViewInfo.Painter == null ? null : ViewInfo.Painter.GetDefaultAppearances().FirstOrDefault(x => x.Name == appearance.Name);
			return AppearanceObject.Combine(new[] { appearance }, defaultInfo == null ? null : defaultInfo.DefaultAppearance);
		}
		/// <summary>
		/// Where the resource's buttons stand: around its cell containers (all of them where none is
		/// the resource's); alternate, at the height of its containers across the width of all.
		/// </summary>
		protected internal virtual Rectangle CalcResourceArea(Resource resource, Rectangle bounds) {
			SchedulerViewCellContainerCollection containers = ViewInfo.CellContainers;
			Rectangle all = Rectangle.Empty;
			Rectangle own = Rectangle.Empty;
			foreach (SchedulerViewCellContainer container in containers) {
				all = all.IsEmpty ? container.Bounds : Rectangle.Union(all, container.Bounds);
				if (container.Resource != null && Object.Equals(container.Resource.Id, resource.Id))
					own = own.IsEmpty ? container.Bounds : Rectangle.Union(own, container.Bounds);
			}
			if (all.IsEmpty)
				return bounds;
			if (own.IsEmpty)
				return all;
			return Alternate ? Rectangle.FromLTRB(all.Left, own.Top, all.Right, own.Bottom) : own;
		}
		protected internal virtual NavigationButton CreateButton(NavigationButton button, Resource resource, TimeInterval interval, SchedulerStringId captionId, Rectangle area, bool atRight) {
			NavigationButtonPainter painter = ButtonPainter;
			button.Resource = resource;
			button.HasLeftBorder = button.HasRightBorder = button.HasTopBorder = button.HasBottomBorder = true;
			button.Enabled = interval != null;
			button.Interval = interval ?? ViewInfo.VisibleIntervals.Interval;
			button.DisplayText = SchedulerLocalizer.GetString(captionId);
			button.ToolTipText = button.DisplayText;
			Image image = painter.GetButtonImage(button);
			Size imageSize = image.Size;
			int imageCount = painter.GetButtonImageCount(button);
			if (imageCount > 1)
				imageSize.Height /= imageCount;
			button.ImageItem = new ViewInfoImageItem(image);
			button.DisplayTextItem = new ViewInfoVerticalTextItem { Text = button.DisplayText };
			button.Items.Add(button.ImageItem);
			button.Items.Add(button.DisplayTextItem);
			Rectangle available = Rectangle.FromLTRB(0, 0, area.Width, area.Height);
			Size textSize = button.DisplayTextItem.CalcContentSize(Cache, available);
			int left = painter.GetLeftBorderWidth(button) + painter.GetContentLeftPadding(button);
			int top = painter.GetTopBorderWidth(button) + painter.GetContentTopPadding(button);
			int gap = painter.GetContentVerticalGap(button);
			Size size = new Size(
				left + Math.Max(imageSize.Width, textSize.Width) + painter.GetContentRightPadding(button) + painter.GetRightBorderWidth(button),
				top + imageSize.Height + gap + textSize.Height + painter.GetContentBottomPadding(button) + painter.GetBottomBorderWidth(button));
			size = DevExpress.Utils.Text.MathUtils.Max(size, painter.CalculateObjectMinSize(Cache, button, new NavigationButtonPreliminaryLayoutResult { ImageSize = imageSize }));
			size = new Size(Math.Min(size.Width, area.Width / 2), Math.Min(size.Height, area.Height));
			int x = atRight ? area.Right - size.Width : area.Left;
			button.Bounds = new Rectangle(x, area.Top + (area.Height - size.Height) / 2, size.Width, size.Height);
			button.CalcBorderBounds(painter);
			int contentWidth = size.Width - left - painter.GetContentRightPadding(button) - painter.GetRightBorderWidth(button);
			button.ImageItem.Bounds = new Rectangle(button.Bounds.Left + left + (contentWidth - imageSize.Width) / 2, button.Bounds.Top + top, imageSize.Width, imageSize.Height);
			int textTop = button.ImageItem.Bounds.Bottom + gap;
			button.DisplayTextItem.Bounds = Rectangle.FromLTRB(button.Bounds.Left + left, textTop, button.Bounds.Left + left + contentWidth, Math.Max(textTop, button.Bounds.Bottom - painter.GetContentBottomPadding(button) - painter.GetBottomBorderWidth(button)));
			return button;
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
