using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class PaintStyleTests {
		// A plain control offers its own looks and paints its views in the first one available:
		// the ultra-flat style gives the day view its painter, and the year view's painter comes
		// from the same style.
		[Fact]
		public void PlainControlPaintsItsViewsInTheFirstRegisteredStyle() {
			using (Form form = new Form { ClientSize = new Size(600, 400) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, Start = new DateTime(2026, 3, 2) };
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				scheduler.RefreshLayout();
				Assert.Equal(new[] { "UltraFlat", "WindowsXP", "Office2003" }, Array.ConvertAll(scheduler.PaintStyles.ToArray(), x => x.Name));
				Assert.IsType<SchedulerUltraFlatPaintStyle>(scheduler.PaintStyle);
				DayViewInfo viewInfo = (DayViewInfo)scheduler.ActiveView.ViewInfo;
				Assert.IsType<DayViewPainterUltraFlat>(viewInfo.Painter);
				using (Bitmap bitmap = new Bitmap(600, 400))
				using (Graphics graphics = Graphics.FromImage(bitmap))
				using (GraphicsCache cache = new GraphicsCache(graphics)) {
					cache.FillRectangle(Color.White, new Rectangle(0, 0, 600, 400));
					viewInfo.Painter.Draw(cache, viewInfo);
					Rectangle header = viewInfo.DateHeaders[0].Bounds;
					Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(header.Left + 3, header.Top + 3).ToArgb());
				}
				Assert.IsType<YearViewPainterUltraFlat>(scheduler.PaintStyle.CreateYearViewPainter(false));
			}
		}
		// Each brush gets its own brushed copy of a skin element: the skin's element and the
		// entries of other brushes keep their own images.
		[Fact]
		public void BrushedSkinElementsAreCopiesOfTheSkinsElement() {
			using (SchedulerControl scheduler = new SchedulerControl())
			using (Brush red = new SolidBrush(Color.Red))
			using (Brush blue = new SolidBrush(Color.Blue)) {
				Type cacheType = typeof(SchedulerControl).Assembly.GetType("DevExpress.PeldaTia.Native.ColoredSkinElementCache");
				object cache = Activator.CreateInstance(cacheType, true);
				MethodInfo get = cacheType.GetMethod("GetBrushedSkinElementInfo");
				Func<Brush, SkinElementInfo> brushed = brush => (SkinElementInfo)get.Invoke(cache, new object[] { SchedulerSkins.SkinLabelCircle, brush, Color.White, scheduler.LookAndFeel, new Rectangle(0, 0, 8, 8) });
				SkinElementInfo redInfo = brushed(red);
				brushed(blue);
				Assert.Equal(Color.Red.ToArgb(), ((Bitmap)redInfo.GetActualImage()).GetPixel(4, 4).ToArgb());
				Assert.Null(Skin.Default[SchedulerSkins.SkinLabelCircle].GetActualImage());
			}
		}
	}
}
