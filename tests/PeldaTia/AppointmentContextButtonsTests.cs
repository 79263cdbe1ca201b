/*
 * Checks one appointment box's context buttons by driving SupportContextItemObject directly
 * instead of through mouse input. The test lays out a day view, takes the Review box, adds a
 * button to the control's collection and creates the support object for the box. It then checks
 * registration, the items and display bounds, click routing, the layout from
 * ContextItemCollectionViewInfo and the drawing by ContextItemCollectionPainter.
 */
using System;
using System.Drawing;
using System.Linq;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.UI;
using DevExpress.Utils;
using DevExpress.Utils.ContextItems;
using DevExpress.Utils.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class AppointmentContextButtonsTests {
		// The control's context buttons are shown over an appointment box: the object that shows
		// them registers on the box, shows the control's buttons within the box, hands a click on to
		// the control's ContextButtonClick with the box as its data item, and the button is laid
		// out and drawn at the box's top right.
		[Fact]
		public void ContextButtonsOfAnAppointmentBoxAreLaidOutDrawnAndClicked() {
			DateTime day = new DateTime(2026, 3, 2);
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, day.AddHours(9), day.AddHours(11), "Review"));
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = day }) {
				// From 8:00 on, the 9:00 to 11:00 appointment is in sight; RefreshLayout builds
				// the view info read next.
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.RefreshLayout();
				AppointmentViewInfo box = scheduler.DayView.ViewInfo.CellContainers[0].AppointmentViewInfos.Single(a => a.DisplayText == "Review");
				SchedulerContextButton button = new SchedulerContextButton { Caption = "X" };
				scheduler.AppointmentContextButtons.Add(button);
				SupportContextItemObject support = SupportContextItemObject.CreateSupportContextButtonObject(scheduler, box);
				Assert.Same(support, ((ISchedulerSupportContextItems)box).SupportContextItemObject);
				ISupportContextItems items = support;
				Assert.Same(scheduler.AppointmentContextButtons, items.ContextItems);
				Assert.Equal(box.Bounds, items.DisplayBounds);
				ContextItemClickEventArgs clicked = null;
				scheduler.ContextButtonClick += (sender, e) => clicked = e;
				// The event args carry no data item; the control's event receives the box instead.
				items.RaiseContextItemClick(new ContextItemClickEventArgs(button, null));
				Assert.Same(button, clicked.Item);
				Assert.Same(box, clicked.DataItem);
				ContextItemCollectionViewInfo viewInfo = new ContextItemCollectionViewInfo(items.ContextItems, items.Options, items);
				Rectangle buttonBounds = viewInfo.Items.Single().Value;
				// The button sits ItemIndent in from the box's right and top edges.
				Assert.Equal(box.Bounds.Right - ContextItemCollectionViewInfo.ItemIndent, buttonBounds.Right);
				Assert.Equal(box.Bounds.Top + ContextItemCollectionViewInfo.ItemIndent, buttonBounds.Top);
				using (Bitmap bitmap = new Bitmap(700, 900))
				using (Graphics graphics = Graphics.FromImage(bitmap))
				using (GraphicsCache cache = new GraphicsCache(graphics)) {
					// A black background, so pixels the painter does not touch stay black.
					graphics.Clear(Color.Black);
					new ContextItemCollectionPainter().Draw(new ContextItemCollectionInfoArgs(viewInfo, cache, box.Bounds));
					// WhiteSmoke just inside the button's corner; two pixels left of the button
					// the background stays black.
					Assert.Equal(Color.WhiteSmoke.ToArgb(), bitmap.GetPixel(buttonBounds.Left + 1, buttonBounds.Top + 1).ToArgb());
					Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(buttonBounds.Left - 2, buttonBounds.Top + 1).ToArgb());
				}
			}
		}
	}
}
