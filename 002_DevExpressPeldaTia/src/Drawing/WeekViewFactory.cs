/*
 * Supplies the week-view pieces of the scheduler's drawing and layout setup. A skinned painter
 * reads separator sizes, view overlap and a border flag from its look-and-feel, and passes that
 * look-and-feel to every sub-painter and default appearance it creates. Three grouping strategies
 * (by date, by none, by resource) each create the cells, headers and visually continuous cell
 * calculators for their mode. For date and resource grouping, the calculator also depends on
 * whether the view can show resource tabs or group by category. A factory helper returns a new
 * strategy for each grouping mode and picks an appointment layout strategy from the view's actual
 * group type.
 */
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors.ButtonPanel;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Utils.Design;
namespace DevExpress.PeldaTia.Drawing {
	#region WeekViewPainterSkin
	/// <summary>
	/// Week-view painter whose sizes, flags, sub-painters and appearances all come from the skin of
	/// the supplied look-and-feel rather than from fixed values in the base painter.
	/// </summary>
	public class WeekViewPainterSkin : WeekViewPainter {
		public WeekViewPainterSkin(bool isRightToLeft, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel)
			: base(isRightToLeft) {
			// Checked up front because every override below reads LookAndFeel, so a null here
			// would only fail later, at first layout or paint.
			if (lookAndFeel == null)
				DevExpress.PeldaTia.Native.Exceptions.ThrowArgumentException("lookAndFeel", lookAndFeel);
			this.LookAndFeel = lookAndFeel;
		}
		/// <summary>
		/// Read through the skin on every access rather than cached, so a skin change on the same
		/// look-and-feel object is reflected in the next layout pass.
		/// </summary>
		public override int ViewAndScrollbarVerticalSeparatorWidth { get { return SkinPainterHelper.GetViewAndScrollbarVerticalSeparatorWidth(LookAndFeel); } }
		public override int ViewAndScrollbarHorizontalSeparatorHeight { get { return SkinPainterHelper.GetViewAndScrollbarHorizontalSeparatorHeight(LookAndFeel); } }
		/// <summary>
		/// Overlap in pixels between the view area and its surroundings, taken as an integer
		/// property of the scheduler skin.
		/// </summary>
		public override int ViewAreaOverlap { get { return SkinPainterHelper.GetSkinIntegerProperty(LookAndFeel, DevExpress.Skins.SchedulerSkins.OptViewAreaOverlap); } }
		/// <summary>
		/// Also passed to the cell header appearances in GetDefaultAppearances, so the header
		/// captions and the border calculation follow the same skin option.
		/// </summary>
		public override bool EnhancedBorderCalculation { get { return SkinPainterHelper.GetSkinBooleanProperty(LookAndFeel, DevExpress.Skins.SchedulerSkins.OptEnhancedBorderCalculation); } }
		public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; set; }
		public override void DrawViewAndScrollBarSeparator(GraphicsCache cache, Rectangle bounds) {
			SkinPainterHelper.DrawViewAndDateTimeSeparator(cache, LookAndFeel, bounds);
		}
		/// <summary>
		/// Wraps the incoming tab painter instead of replacing it, so the skin painter can build on
		/// the painter it is given.
		/// </summary>
		protected internal override SchedulerHeaderPainter CreateTabAreaPainter(SchedulerHeaderPainter tabPainter) {
			return new TabAreaSkinPainter(IsRightToLeft, LookAndFeel, tabPainter);
		}
		protected internal override SchedulerHeaderPainter CreateHeaderTabPainter(ObjectPainter buttonPainter) {
			return new SchedulerHeaderTabSkinPainter(IsRightToLeft, LookAndFeel, buttonPainter);
		}
		protected internal override BaseButtonsPanelPainter CreateHeaderTabButtonsPanelPainter() {
			return new SchedulerTabHeaderButtonPanelSkinPainter(IsRightToLeft, LookAndFeel);
		}
		protected internal override BaseButtonsPanelPainter CreateTabAreaButtonsPanelPainter() {
			return new SchedulerTabAreaButtonPanelSkinPainter(IsRightToLeft, LookAndFeel);
		}
		protected internal override SchedulerHeaderPainter CreateTabAreaSeparatorPainter() {
			return new TabAreaSeparatorSkinPainter(IsRightToLeft, LookAndFeel);
		}
		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderSkinPainter(IsRightToLeft, LookAndFeel);
		}
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalSkinPainter(IsRightToLeft, LookAndFeel);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonSkinPainter(IsRightToLeft, LookAndFeel);
		}
		protected internal override AppointmentPainter CreateAppointmentPainter() {
			// The week view reuses the month view's time-cell appointment skin painter and is the
			// only creator here that also passes ScaleDPI.
			return new MonthViewTimeCellAppointmentSkinPainter(IsRightToLeft, LookAndFeel, ScaleDPI);
		}
		/// <summary>
		/// Builds a new array on each call with 18 entries. Column and resource headers are
		/// centered. Day cell headers and selections are aligned to the far side. The first
		/// selection entry passes true and the two month-view header selections pass false.
		/// </summary>
		protected internal override DevExpress.Utils.AppearanceDefaultInfo[] GetDefaultAppearances() {
			return new DevExpress.Utils.AppearanceDefaultInfo[] { 
				HeaderAppearanceSkinHelper.CreateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center, LookAndFeel),
				HeaderAppearanceSkinHelper.CreateHeaderCaptionLineAppearance(),
				HeaderAppearanceSkinHelper.CreateAlternateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center, LookAndFeel),
				HeaderAppearanceSkinHelper.CreateAlternateHeaderCaptionLineAppearance(),
				HeaderAppearanceSkinHelper.CreateResourceHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center, LookAndFeel),
				HeaderAppearanceSkinHelper.CreateResourceHeaderCaptionLineAppearance(),
				HeaderAppearanceSkinHelper.CreateSelectionAppearance(LookAndFeel, DevExpress.Utils.HorzAlignment.Far, true),
				HeaderAppearanceSkinHelper.CreateMonthViewHeaderSelectionAppearance(LookAndFeel, DevExpress.Utils.HorzAlignment.Far, false),
				HeaderAppearanceSkinHelper.CreateMonthViewHeaderAlternateSelectionAppearance(LookAndFeel, DevExpress.Utils.HorzAlignment.Far, false),

				CellHeaderAppearanceSkinHelper.CreateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Far, LookAndFeel, EnhancedBorderCalculation),
				CellHeaderAppearanceSkinHelper.CreateHeaderCaptionLineAppearance(),
				CellHeaderAppearanceSkinHelper.CreateAlternateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Far, LookAndFeel, EnhancedBorderCalculation),
				CellHeaderAppearanceSkinHelper.CreateAlternateHeaderCaptionLineAppearance(),

				AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(DevExpress.Utils.VertAlignment.Default),

				NavigationButtonSkinAppearancesHelper.CreateNavigationButtonAppearance(DevExpress.Utils.HorzAlignment.Center, LookAndFeel),
				NavigationButtonSkinAppearancesHelper.CreateNavigationButtonDisabledAppearance(DevExpress.Utils.HorzAlignment.Center, LookAndFeel),
				MoreButtonAppearanceHelper.CreateSkinAppearance(LookAndFeel),
				MoreButtonAppearanceHelper.CreateSkinAppearanceHovered(LookAndFeel)
			};
		}
		/// <summary>
		/// Unlike the other creators, this override is protected rather than protected internal,
		/// matching the accessibility of the base member it overrides.
		/// </summary>
		protected override MoreButtonPainter CreateMoreButtonPainter() {
			return new MoreButtonSkinPainter(IsRightToLeft, LookAndFeel);
		}
	}
	#endregion
	#region Main Strategy Classes
	#region WeekViewGroupByDateStrategy
	/// <summary>
	/// Strategy for grouping by date; category grouping swaps in the category-aware cells and
	/// headers calculators.
	/// </summary>
	public class WeekViewGroupByDateStrategy : ViewGroupTypeStrategy {
		public override SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
			// The same CanGroupByCategory test is used in CreateHeadersLayoutCalculator, so cells
			// and headers always come from the same category or non-category family.
			if (viewInfo.View.CanGroupByCategory())
				return new WeekViewGroupByDateResourceCategoryCellsLayoutCalculator(cache, viewInfo, painter);
			else
				return new WeekViewGroupByDateCellsLayoutCalculator(cache, viewInfo, painter);
		}
		public override SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter) {
			if (viewInfo.View.CanGroupByCategory())
				return new WeekViewGroupByDateCategoryHeadersLayoutCalculator(cache, viewInfo, painter);
			else
				return new WeekViewGroupByDateHeadersLayoutCalculator(cache, viewInfo, painter);
		}
		/// <summary>
		/// Of the three strategies shown, only this one overrides navigation button layout; it adds
		/// true as the final argument to the base calculator constructor.
		/// </summary>
		public override NavigationButtonsLayoutCalculator CreateNavigationButtonsLayoutCalculator(PrevNextAppointmentIntervalPairCollection data, GraphicsCache cache, SchedulerViewInfoBase viewInfo, NavigationButtonPainter painter) {
			return new NavigationButtonsLayoutCalculator(data, cache, viewInfo, painter, true);
		}
		/// <summary>
		/// Both viewInfo and alternate are ignored; a new calculator is returned on each call
		/// regardless of view state.
		/// </summary>
		public override VisuallyContinuousCellsInfosCalculator CreateVisuallyContinuousCellsInfosCalculator(SchedulerViewInfoBase viewInfo, bool alternate) {
			return new WeekViewGroupByDateVisuallyContinuousCellsInfosCalculator();
		}
	}
	#endregion
	#region WeekViewGroupByNoneStrategy
	/// <summary>
	/// Strategy for ungrouped week views; it does not check tabs or categories and returns one
	/// calculator type per method.
	/// </summary>
	public class WeekViewGroupByNoneStrategy : ViewGroupTypeStrategy {
		public override SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
			return new WeekViewGroupByNoneCellsLayoutCalculator(cache, viewInfo, painter);
		}
		public override SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter) {
			return new WeekViewGroupByNoneHeadersLayoutCalculator(cache, viewInfo, painter);
		}
		public override VisuallyContinuousCellsInfosCalculator CreateVisuallyContinuousCellsInfosCalculator(SchedulerViewInfoBase viewInfo, bool alternate) {
			return new WeekViewGroupByNoneVisuallyContinuousCellsInfosCalculator();
		}
	}
	#endregion
	#region WeekViewGroupByResourceStrategy
	/// <summary>
	/// Strategy for grouping by resource, with three variants chosen by view capability.
	/// </summary>
	public class WeekViewGroupByResourceStrategy : ViewGroupTypeStrategy {
		public override SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
			// Order matters: when a view can show resource tabs and also group by category, the
			// tab-area calculator wins and the category check is never reached.
			if (viewInfo.View.CanShowResourceTab())
				return new WeekViewGroupByResourceTabAreaCellsLayoutCalculator(cache, viewInfo, painter);
			else if (viewInfo.View.CanGroupByCategory())
				return new WeekViewGroupByResourceCategoryHeadersCellsLayoutCalculator(cache, viewInfo, painter);
			else
				return new WeekViewGroupByResourceCellsLayoutCalculator(cache, viewInfo, painter);
		}
		public override SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter) {
			// Same precedence as the cells calculator, so both calculators follow the same branch.
			// The tab-area variant also takes the tab area painter from viewInfo.Painter, in
			// addition to the header painter argument.
			if (viewInfo.View.CanShowResourceTab())
				return new WeekViewGroupByResourceTabAreasLayoutCalculator(cache, viewInfo, painter, viewInfo.Painter.TabAreaPainter);
			else if (viewInfo.View.CanGroupByCategory())
				return new WeekViewGroupByResourceCategoryHeadersLayoutCalculator(cache, viewInfo, painter);
			else
				return new WeekViewGroupByResourceHeadersLayoutCalculator(cache, viewInfo, painter);
		}
		public override VisuallyContinuousCellsInfosCalculator CreateVisuallyContinuousCellsInfosCalculator(SchedulerViewInfoBase viewInfo, bool alternate) {
			return new WeekViewGroupByResourceVisuallyContinuousCellsInfosCalculator();
		}
	}
	#endregion
	#endregion
	#region WeekViewFactoryHelper
	public class WeekViewFactoryHelper : ViewFactoryHelper {
		/// <summary>
		/// Decided by ActualGroupType. Only Date gets its own appointment layout; None and Resource
		/// both fall through to the general week strategy.
		/// </summary>
		public override AppointmentsBaseLayoutStrategy CreateAppointmentsLayoutStrategy(SchedulerViewBase view) {
			if (view.ActualGroupType == SchedulerGroupType.Date)
				return new WeekViewGroupByDateAppointmentsLayoutStrategy(view);
			else
				return new WeekViewAppointmentsLayoutStrategy(view);
		}
		/// <summary>
		/// Each factory method returns a new strategy instance; the strategies hold no fields, so
		/// instances do not share state.
		/// </summary>
		public override ViewGroupTypeStrategy CreateGroupByDateStrategy() {
			return new WeekViewGroupByDateStrategy();
		}
		public override ViewGroupTypeStrategy CreateGroupByNoneStrategy() {
			return new WeekViewGroupByNoneStrategy();
		}
		public override ViewGroupTypeStrategy CreateGroupByResourceStrategy() {
			return new WeekViewGroupByResourceStrategy();
		}
	}
	#endregion
}
