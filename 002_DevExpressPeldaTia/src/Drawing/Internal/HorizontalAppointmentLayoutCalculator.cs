using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing.Internal.Layout {
	#region HorizontalAppointmentLayoutCalculator
	/// <summary>
	/// Lays appointments out across rows of cells (weeks, months, timeline rows) for a view info,
	/// with its content calculator, graphics cache and appointment painter.
	/// </summary>
	public abstract class HorizontalAppointmentLayoutCalculator {
		protected HorizontalAppointmentLayoutCalculator(ISupportAppointments viewInfo, AppointmentContentLayoutCalculator contentCalculator, GraphicsCache cache, AppointmentPainter painter) {
			ViewInfo = viewInfo;
			ContentCalculator = contentCalculator;
			Cache = cache;
			Painter = painter;
		}
		public ISupportAppointments ViewInfo { get; private set; }
		public AppointmentContentLayoutCalculator ContentCalculator { get; private set; }
		public GraphicsCache Cache { get; private set; }
		public AppointmentPainter Painter { get; private set; }
		/// <summary>The least size of a more button, which cells keep room for.</summary>
		public Size MoreButtonSize { get { return ViewInfo.CalculateMoreButtonMinSize(); } }
	}
	#endregion
	#region HorizontalAppointmentLayoutAutoHeightCellsHelper
	/// <summary>Makes the layers of cells that grow to their appointments, for a layout calculator.</summary>
	public class HorizontalAppointmentLayoutAutoHeightCellsHelper {
		public HorizontalAppointmentLayoutAutoHeightCellsHelper(HorizontalAppointmentLayoutCalculator layoutCalculator) {
			LayoutCalculator = layoutCalculator;
		}
		public HorizontalAppointmentLayoutCalculator LayoutCalculator { get; private set; }
		/// <summary>A layer of the cells at least a more button high, keeping the painter's bottom padding under its appointments.</summary>
		protected internal virtual CellsLayerInfo CreateLayerInfo(VisuallyContinuousCellsInfo cells) {
			return new CellsLayerInfo(LayoutCalculator.MoreButtonSize.Height, LayoutCalculator.Painter.BottomPadding, cells);
		}
	}
	#endregion
}
