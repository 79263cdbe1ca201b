using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Printing;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Services.Internal;
using DevExpress.DalratraPrinting.BrickExporters;
using DevExpress.Utils.CommonDialogs;
using DevExpress.Utils.CommonDialogs.Internal;
using Xunit;

namespace Tests.PeldaTia {
	public class CommandServiceTests {
		static void Run(SchedulerControl scheduler, SchedulerCommandId id) {
			SchedulerCommand command = scheduler.GetService<ISchedulerCommandFactoryService>().CreateCommand(id);
			Assert.Equal(id, command.Id);
			command.Execute();
		}
		// The navigation bar's commands, made by the control's command factory by id, move the
		// work week shown forward and back a whole week (from a Friday too) and go to today.
		[Fact]
		public void FactoryCommandsNavigateTheWorkWeekAndGoToToday() {
			using (SchedulerControl scheduler = new SchedulerControl { DataStorage = SchedulerDataStorage.CreateWithoutTimers(), FirstDayOfWeek = DayOfWeek.Monday }) {
				scheduler.ActiveViewType = SchedulerViewType.WorkWeek;
				scheduler.Start = new DateTime(2026, 3, 6);
				Run(scheduler, SchedulerCommandId.NavigateViewForward);
				Assert.Equal(new TimeInterval(new DateTime(2026, 3, 9), new DateTime(2026, 3, 14)), scheduler.InnerControl.ActiveView.GetVisibleInterval());
				Run(scheduler, SchedulerCommandId.NavigateViewBackward);
				Run(scheduler, SchedulerCommandId.NavigateViewBackward);
				Assert.Equal(new TimeInterval(new DateTime(2026, 2, 23), new DateTime(2026, 2, 28)), scheduler.InnerControl.ActiveView.GetVisibleInterval());
				Run(scheduler, SchedulerCommandId.GotoToday);
				Assert.Equal(DateTime.Today, scheduler.Start);
			}
		}
		static string[] ShownResources(SchedulerControl scheduler) {
			scheduler.RefreshLayout();
			return scheduler.ActiveView.ViewInfo.ResourceHeaders.Select(h => h.Caption).ToArray();
		}
		// The resource navigator's commands page the day view, grouped by resource, through the
		// resources two at a time, stop at the last page, grow the page and go to either end.
		[Fact]
		public void FactoryCommandsPageTheResourcesTheViewShows() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			for (int i = 1; i <= 5; i++)
				storage.Resources.Add(i, "R" + i);
			using (SchedulerControl scheduler = new SchedulerControl { Bounds = new Rectangle(0, 0, 600, 400), DataStorage = storage, GroupType = SchedulerGroupType.Resource }) {
				scheduler.ActiveView.ResourcesPerPage = 2;
				Assert.Equal(new[] { "R1", "R2" }, ShownResources(scheduler));
				Run(scheduler, SchedulerCommandId.NavigateNextResource);
				Assert.Equal(new[] { "R2", "R3" }, ShownResources(scheduler));
				Run(scheduler, SchedulerCommandId.NavigateResourcePageForward);
				Assert.Equal(new[] { "R4", "R5" }, ShownResources(scheduler));
				Run(scheduler, SchedulerCommandId.NavigateResourcePageForward);
				Assert.Equal(new[] { "R4", "R5" }, ShownResources(scheduler));
				Run(scheduler, SchedulerCommandId.IncrementResourcePerPageCount);
				Assert.Equal(new[] { "R3", "R4", "R5" }, ShownResources(scheduler));
				Run(scheduler, SchedulerCommandId.NavigateFirstResource);
				Assert.Equal(new[] { "R1", "R2", "R3" }, ShownResources(scheduler));
				Run(scheduler, SchedulerCommandId.NavigateLastResource);
				Assert.Equal(new[] { "R3", "R4", "R5" }, ShownResources(scheduler));
			}
		}
		// The day view's more-button command scrolls the rows so that the hidden appointment's
		// time comes first, on the same day.
		[Fact]
		public void MoreButtonCommandScrollsTheDayViewToTheHiddenAppointment() {
			using (SchedulerControl scheduler = new SchedulerControl { Bounds = new Rectangle(0, 0, 600, 400), DataStorage = SchedulerDataStorage.CreateWithoutTimers(), Start = new DateTime(2026, 3, 2) }) {
				TimeInterval hidden = new TimeInterval(new DateTime(2026, 3, 2, 15, 0, 0), TimeSpan.FromHours(1));
				new NavigateMoreButtonDayViewWinCommand(scheduler, hidden, null, hidden.Start).Execute();
				Assert.Equal(TimeSpan.FromHours(15), scheduler.DayView.TopRowTime);
				Assert.Equal(new DateTime(2026, 3, 2), scheduler.Start);
			}
		}
		// A file dialog that answers as the user would: the file chosen, or Cancel.
		class ChosenFileDialog : ISaveFileDialog, IOpenFileDialog {
			public string Chosen;
			public string Filter { get; set; }
			public int FilterIndex { get; set; }
			public string FileName { get; set; }
			public bool RestoreDirectory { get; set; }
			public bool CheckFileExists { get; set; }
			public bool CheckPathExists { get; set; }
			public bool DereferenceLinks { get; set; }
			public bool ValidateNames { get; set; }
			public bool AddExtension { get; set; }
			public bool OverwritePrompt { get; set; }
			public DevExpress.Utils.CommonDialogs.DialogResult ShowDialog(IWin32Window owner) {
				if (Chosen == null)
					return DevExpress.Utils.CommonDialogs.DialogResult.Cancel;
				FileName = Chosen;
				return DevExpress.Utils.CommonDialogs.DialogResult.OK;
			}
		}
		class ChosenFileDialogProvider : CommonDialogProviderBase {
			public readonly ChosenFileDialog Dialog = new ChosenFileDialog();
			public override IOpenFileDialog CreateDefaultOpenFileDialog() { return Dialog; }
			public override ISaveFileDialog CreateDefaultSaveFileDialog() { return Dialog; }
		}
		// The control's file service saves a storage as iCalendar over a longer file that was
		// there (it is cut, not overwritten in place) and opens it again; a cancelled dialog opens nothing.
		[Fact]
		public void FileServiceSavesAndOpensAStorageThroughTheChosenFile() {
			string path = Path.Combine(Path.GetTempPath(), "peldatia-file-service.ics");
			File.WriteAllText(path, new string('x', 100000));
			try {
				using (SchedulerControl scheduler = new SchedulerControl { DataStorage = SchedulerDataStorage.CreateWithoutTimers() }) {
					SchedulerDataStorage storage = scheduler.DataStorage;
					storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 10, 0, 0), "Door gap audit"));
					IFileOperationService service = scheduler.GetService<IFileOperationService>();
					ChosenFileDialogProvider provider = new ChosenFileDialogProvider();
					typeof(FileOperationService).GetProperty("DialogProvider", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, provider);
					Assert.Null(service.OpenWrite("schedule.ics", "iCalendar files (*.ics)|*.ics", 1));
					provider.Dialog.Chosen = path;
					using (Stream stream = service.OpenWrite("schedule.ics", "iCalendar files (*.ics)|*.ics", 1))
						storage.ExportToICalendar(stream);
					Assert.True(provider.Dialog.OverwritePrompt);

					SchedulerDataStorage opened = SchedulerDataStorage.CreateWithoutTimers();
					using (Stream stream = service.OpenRead("schedule.ics", "iCalendar files (*.ics)|*.ics", 1))
						opened.ImportFromICalendar(stream);
					Assert.Equal(1, opened.Appointments.Count);
					Assert.Equal("Door gap audit", opened.Appointments[0].Subject);
					Assert.DoesNotContain("xxx", File.ReadAllText(path));
				}
			}
			finally {
				File.Delete(path);
			}
		}
		// A printed polygon brick is stretched from its own points to the brick's rectangle on the
		// page, filled, and the page's transform is as it was afterwards.
		[Fact]
		public void PolygonBrickIsDrawnStretchedIntoItsRectangle() {
			using (Bitmap page = new Bitmap(100, 100))
			using (Graphics graphics = Graphics.FromImage(page))
			using (PolygonBrick brick = new PolygonBrick(Brushes.Black, new[] { new Point(0, 0), new Point(10, 0), new Point(0, 10) })) {
				graphics.Clear(Color.White);
				new PolygonBrickExporter { BrickObject = brick }.Draw(new GdiGraphics(graphics), new RectangleF(10, 10, 80, 80));
				Assert.True(graphics.Transform.IsIdentity);
				Assert.Equal(Color.Black.ToArgb(), page.GetPixel(30, 30).ToArgb());
				Assert.Equal(Color.Black.ToArgb(), page.GetPixel(80, 12).ToArgb());
				Assert.Equal(Color.White.ToArgb(), page.GetPixel(70, 70).ToArgb());
				Assert.Equal(Color.White.ToArgb(), page.GetPixel(5, 5).ToArgb());
			}
		}
		// The document the control (hosted by a form) prints (and previews) holds one page with the
		// active view, laid out and painted inside the page's margins and clipped to them.
		[Fact]
		public void PrintedPageShowsTheActiveViewInTheMargins() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Resources.Add(1, "Gauge bench");
			storage.Resources.Add(2, "Seal line");
			using (Form form = new Form { ClientSize = new Size(400, 300) })
			using (SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, GroupType = SchedulerGroupType.Resource })
			using (PrintDocument document = scheduler.CreatePrintDocument())
			using (Bitmap page = new Bitmap(850, 1100))
			using (Graphics graphics = Graphics.FromImage(page)) {
				form.Controls.Add(scheduler);
				form.Show();
				// Mono refuses PrintDocument.Print without an installed printer, so the page is
				// printed as the print loop prints it: through the document's OnPrintPage.
				graphics.Clear(Color.White);
				PrintPageEventArgs args = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), document.DefaultPageSettings);
				typeof(PrintDocument).GetMethod("OnPrintPage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(document, new object[] { args });
				Assert.False(args.HasMorePages);
				Assert.Equal(Color.White.ToArgb(), page.GetPixel(50, 550).ToArgb());
				Assert.Equal(Color.White.ToArgb(), page.GetPixel(800, 550).ToArgb());
				Assert.Equal(Color.White.ToArgb(), page.GetPixel(400, 1050).ToArgb());
				Assert.Contains(Enumerable.Range(100, 650), x => page.GetPixel(x, 550).ToArgb() != Color.White.ToArgb());
			}
		}
		// Monochrome printing turns a colour black or white by its brightness, and an image into
		// opaque black where it is dark and transparent where it is light; a copy stays monochrome.
		[Fact]
		public void BlackAndWhiteConverterPrintsMonochrome() {
			PrintColorConverter converter = new BlackAndWhitePrintColorConverter().Clone();
			Assert.IsType<BlackAndWhitePrintColorConverter>(converter);
			Assert.Equal(Color.FromArgb(0, 0, 0), converter.ConvertColor(Color.FromArgb(126, 126, 126)));
			Assert.Equal(Color.FromArgb(255, 255, 255), converter.ConvertColor(Color.FromArgb(127, 127, 127)));
			using (Bitmap image = new Bitmap(2, 1)) {
				image.SetPixel(0, 0, Color.DarkBlue);
				image.SetPixel(1, 0, Color.LightYellow);
				using (Bitmap printed = (Bitmap)converter.GetConvertedImage(image)) {
					Assert.Equal(Color.FromArgb(255, 0, 0, 0), printed.GetPixel(0, 0));
					Assert.Equal(0, printed.GetPixel(1, 0).A);
				}
			}
		}
	}
}
