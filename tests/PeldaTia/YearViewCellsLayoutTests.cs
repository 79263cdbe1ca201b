using System;
using System.Drawing;
using System.Reflection;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class YearViewCellsLayoutTests {
		// The year view's cells calculators get its month painter; moving a month's top by the
		// header overlap (as a month under a resource header is) reads the overlap from the month
		// painter's header painter (0 here, so the bounds stay as they are).
		[Fact]
		public void YearViewCellsCalculatorReadsTheOverlapFromTheMonthsHeaderPainter() {
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(900, 600), DataStorage = SchedulerDataStorage.CreateWithoutTimers(), ActiveViewType = SchedulerViewType.Year })
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (GraphicsCache cache = new GraphicsCache(graphics)) {
				SchedulerViewInfoBase viewInfo = scheduler.YearView.ViewInfo;
				object painter = typeof(SchedulerViewInfoBase).GetProperty("CellsLayoutPainter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewInfo);
				SchedulerViewCellsLayoutCalculator calculator = new YearViewGroupByResourceStrategy().CreateCellsLayoutCalculator(cache, viewInfo, (ViewPainterBase)painter);
				object bounds = typeof(SchedulerViewCellsLayoutCalculator).GetMethod("AdjustWeekVerticallyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(calculator, new object[] { 0, 20, 100, 200 });
				Assert.Equal(Rectangle.FromLTRB(0, 20, 100, 200), bounds);
			}
		}
	}
}
