/*
 * Cell layout for a week view without resource grouping. It treats ResourceBase.Empty as the one
 * visible resource, so the base layout builds a single week. That week fills the whole bounds,
 * uses color index 0, covers the first visible interval and takes the view's resource headers for
 * any week number.
 */
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal.Implementations;
using DevExpress.PeldaTia.Drawing.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region WeekViewGroupByNoneCellsLayoutCalculator
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class WeekViewGroupByNoneCellsLayoutCalculator : WeekViewGroupCellsLayoutCalculator {
		ResourceBaseCollection visibleResources;
		public WeekViewGroupByNoneCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		#region Properties
		/// <summary>
		/// Built on first access and then reused; the single empty entry makes the base layout
		/// produce exactly one week.
		/// </summary>
		protected override ResourceBaseCollection VisibleResources {
			get {
				if (visibleResources == null) {
					visibleResources = new ResourceBaseCollection();
					visibleResources.Add(ResourceBase.Empty);
				}
				return visibleResources;
			}
		}
		#endregion
		protected internal override int CalculateResourceColorIndex(int visibleIndex) {
			return 0;
		}
		protected override SingleWeekViewInfo CreateWeek(Resource resource, SchedulerColorSchema colorSchema) {
			return CreateVerticalResourceWeek(resource, View.GetVisibleIntervals()[0], colorSchema);
		}
		/// <summary>
		/// Only one week exists, so it receives the bounds unchanged whatever weekNumber is.
		/// </summary>
		protected override Rectangle CalcWeekBounds(Rectangle bounds, int weekNumber) {
			return bounds;
		}
		protected override SchedulerHeaderCollection GetHeadersByWeekNumber(int weekNumber) {
			return ViewInfo.ResourceHeaders;
		}
		protected internal override void InitializeContainerBorders(SchedulerViewCellContainer container) {
			// With enhanced borders the week keeps only its top border.
			if (ViewInfo.EnhancedBorderCalculation) {
				ResetContainerBorders(container);
				container.HasTopBorder = true;
				container.HasBottomBorder = false;
				container.HasRightBorder = false;
				container.HasLeftBorder = false;
			}
			else
				base.InitializeContainerBorders(container);
		}
	}
	#endregion
}
