using System;
using System.Drawing;
using System.Linq;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class ControlJoinsTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		// Grouped by resource, the day view paints each resource's cells in the schema the
		// control's ResourceColorSchemas (the inner control's collection) gives it: a schema put
		// into the collection reaches the cells at the next layout, and a resource with a colour of
		// its own gets a schema of that colour.
		[Fact]
		public void ResourceColumnsTakeTheSchemasOfTheControlsResourceColorSchemas() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Resources.Add(1, "Gauge bench");
			storage.Resources.Add(2, "Seal line", Color.SteelBlue);
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = Day, GroupType = SchedulerGroupType.Resource }) {
				SchedulerColorSchema schema = new SchedulerColorSchema(Color.Teal, Color.PaleTurquoise);
				scheduler.RefreshLayout();
				Assert.NotSame(schema, scheduler.DayView.ViewInfo.CellContainers[0].Cells[0].ColorSchema);
				scheduler.ResourceColorSchemas.Clear();
				scheduler.ResourceColorSchemas.Add(schema);
				scheduler.RefreshLayout();
				Assert.All(scheduler.DayView.ViewInfo.CellContainers[0].Cells, cell => Assert.Same(schema, cell.ColorSchema));
				Assert.Equal(Color.SteelBlue.ToArgb(), scheduler.DayView.ViewInfo.CellContainers[1].Cells[0].ColorSchema.Cell.ToArgb());
			}
		}
	}
}
