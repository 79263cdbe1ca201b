using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.UI;
using DevExpress.DalratraEditors;
using DevExpress.Utils;
using Xunit;

namespace Tests.PeldaTia {
	public class CommandFactoryTests {
		// Raises a mouse event on the control as WinForms would (OnMouseDown and the like).
		static void Mouse(SchedulerControl scheduler, string method, MouseButtons button, Point pt) {
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
				.Invoke(scheduler, new object[] { new MouseEventArgs(button, 1, pt.X, pt.Y, 0) });
		}
		static Point Center(Rectangle bounds) {
			return new Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
		}
		// Through the control's mouse handler: pressing on a time cell and dragging down two rows
		// selects the three cells; pressing on an appointment selects it alone.
		[Fact]
		public void MousePressSelectsCellsAndDragExtendsThemAndPressOnAnAppointmentSelectsIt() {
			DateTime day = new DateTime(2026, 3, 2);
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment review = storage.CreateAppointment(AppointmentType.Normal, day.AddHours(14), day.AddHours(15), "Review");
			storage.Appointments.Add(review);
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = day }) {
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.RefreshLayout();
				SchedulerViewCellBaseCollection cells = scheduler.DayView.ViewInfo.CellContainers[0].Cells;
				SchedulerViewCellBase ten = cells.First(c => c.Interval.Start == day.AddHours(10));
				SchedulerViewCellBase eleven = cells.First(c => c.Interval.Start == day.AddHours(11));
				Mouse(scheduler, "OnMouseDown", MouseButtons.Left, Center(ten.Bounds));
				Assert.Equal(new TimeInterval(day.AddHours(10), day.AddHours(10.5)), scheduler.Selection.Interval);
				Mouse(scheduler, "OnMouseMove", MouseButtons.Left, Center(eleven.Bounds));
				Mouse(scheduler, "OnMouseUp", MouseButtons.Left, Center(eleven.Bounds));
				Assert.Equal(new TimeInterval(day.AddHours(10), day.AddHours(11.5)), scheduler.Selection.Interval);
				AppointmentViewInfo box = scheduler.DayView.ViewInfo.CellContainers[0].AppointmentViewInfos.Single(a => a.DisplayText == "Review");
				Mouse(scheduler, "OnMouseDown", MouseButtons.Left, Center(box.Bounds));
				Assert.Same(review, Assert.Single(scheduler.SelectedAppointments));
			}
		}
		// A click on the more button of a day column whose appointment lies below the rows in
		// sight scrolls the day view to that appointment's time; moving over the button hot-tracks it.
		[Fact]
		public void MouseClickOnAMoreButtonScrollsTheDayViewToTheHiddenAppointment() {
			DateTime day = new DateTime(2026, 3, 2);
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, day.AddHours(20), day.AddHours(21), "Late"));
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 300), DataStorage = storage, Start = day }) {
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.RefreshLayout();
				MoreButton button = scheduler.DayView.ViewInfo.MoreButtons.Single(b => !b.IsUp);
				Mouse(scheduler, "OnMouseMove", MouseButtons.None, Center(button.Bounds));
				Assert.True(button.HotTracked);
				Mouse(scheduler, "OnMouseDown", MouseButtons.Left, Center(button.Bounds));
				Mouse(scheduler, "OnMouseUp", MouseButtons.Left, Center(button.Bounds));
				Assert.Equal(TimeSpan.FromHours(20), scheduler.DayView.TopRowTime);
			}
		}
		// Moving the mouse over an appointment that has context buttons and clicking one of them
		// raises the control's ContextButtonClick and selects nothing.
		[Fact]
		public void MouseClickOnAnAppointmentContextButtonRaisesItsClick() {
			DateTime day = new DateTime(2026, 3, 2);
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, day.AddHours(9), day.AddHours(11), "Review"));
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = day }) {
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.RefreshLayout();
				AppointmentViewInfo box = scheduler.DayView.ViewInfo.CellContainers[0].AppointmentViewInfos.Single(a => a.DisplayText == "Review");
				SchedulerContextButton button = new SchedulerContextButton { Caption = "X" };
				scheduler.AppointmentContextButtons.Add(button);
				SupportContextItemObject.CreateSupportContextButtonObject(scheduler, box);
				ContextItemClickEventArgs clicked = null;
				scheduler.ContextButtonClick += (sender, e) => clicked = e;
				Point onButton = new Point(box.Bounds.Right - 8, box.Bounds.Top + 8);
				Mouse(scheduler, "OnMouseMove", MouseButtons.None, onButton);
				Mouse(scheduler, "OnMouseDown", MouseButtons.Left, onButton);
				Mouse(scheduler, "OnMouseUp", MouseButtons.Left, onButton);
				Assert.Same(button, clicked.Item);
				Assert.Same(box, clicked.DataItem);
				Assert.Empty(scheduler.SelectedAppointments);
			}
		}
		// The split command waits for a click: a left press on the selected appointment, in the
		// 10:30 cell, makes it end at 10:30 and adds a copy from 10:30 to its old end; the
		// handler is back in its default state after it.
		[Fact]
		public void SplitCommandSplitsTheSelectedAppointmentAtTheCellClicked() {
			DateTime day = new DateTime(2026, 3, 2);
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment review = storage.CreateAppointment(AppointmentType.Normal, day.AddHours(9), day.AddHours(12), "Review");
			storage.Appointments.Add(review);
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = day }) {
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.RefreshLayout();
				SplitAppointmentOperationCommand command = new SplitAppointmentOperationCommand(scheduler);
				Assert.False(command.CanExecute());
				scheduler.AppointmentSelectionController.SelectSingleAppointment(review);
				command.Execute();
				SchedulerViewCellBase cell = scheduler.DayView.ViewInfo.CellContainers[0].Cells.First(c => c.Interval.Start == day.AddHours(10.5));
				Mouse(scheduler, "OnMouseDown", MouseButtons.Left, Center(cell.Bounds));
				Assert.Equal(day.AddHours(10.5), review.End);
				Appointment second = storage.Appointments.Items.Single(a => a != review);
				Assert.Equal(new TimeInterval(day.AddHours(10.5), day.AddHours(12)), new TimeInterval(second.Start, second.End));
				Assert.Equal("Review", second.Subject);
				Assert.IsType<SchedulerDefaultMouseHandlerState>(scheduler.MouseHandler.State);
			}
		}
		// The control's restrictions take its time regions into account: an appointment in a
		// region that is not editable cannot be split; an editable region lets it be.
		[Fact]
		public void SplitCommandIsDisabledForAnAppointmentInAReadOnlyTimeRegion() {
			DateTime day = new DateTime(2026, 3, 2);
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment review = storage.CreateAppointment(AppointmentType.Normal, day.AddHours(9), day.AddHours(12), "Review");
			storage.Appointments.Add(review);
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = day }) {
				TimeRegion region = new TimeRegion { Start = day.AddHours(8), End = day.AddHours(10), Editable = false };
				scheduler.TimeRegions.Add(region);
				scheduler.AppointmentSelectionController.SelectSingleAppointment(review);
				Assert.False(new SplitAppointmentOperationCommand(scheduler).CanExecute());
				region.Editable = true;
				Assert.True(new SplitAppointmentOperationCommand(scheduler).CanExecute());
			}
		}
		// The factory's collapse command collapses the selected resource of a tree and has the
		// control laid out again, the expand command expands it; neither is enabled for a
		// resource without children, nor for one already in the state it gives.
		[Fact]
		public void FactoryCommandsCollapseAndExpandTheSelectedResource() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Resources.Add(1, "Team");
			storage.Resources.Add(2, "Ann");
			storage.Resources.Add(3, "Bob");
			Resource team = storage.Resources.Items.Single(r => Equals(r.Id, 1));
			storage.Resources.Items.Single(r => Equals(r.Id, 2)).ParentId = 1;
			using (SchedulerControl scheduler = new SchedulerControl { Bounds = new Rectangle(0, 0, 600, 400), DataStorage = storage, GroupType = SchedulerGroupType.Resource }) {
				int changes = 0;
				scheduler.InnerControl.Changed += (sender, e) => changes++;
				ISchedulerCommandFactoryService factory = scheduler.GetService<ISchedulerCommandFactoryService>();
				scheduler.Selection.Resource = storage.Resources.Items.Single(r => Equals(r.Id, 3));
				Assert.False(factory.CreateCommand(SchedulerCommandId.CollapseResource).CanExecute());
				scheduler.Selection.Resource = team;
				Assert.False(factory.CreateCommand(SchedulerCommandId.ExpandResource).CanExecute());
				factory.CreateCommand(SchedulerCommandId.CollapseResource).Execute();
				Assert.False(team.IsExpanded);
				Assert.Equal(1, changes);
				Assert.False(factory.CreateCommand(SchedulerCommandId.CollapseResource).CanExecute());
				factory.CreateCommand(SchedulerCommandId.ExpandResource).Execute();
				Assert.True(team.IsExpanded);
				Assert.Equal(2, changes);
			}
		}
		static T Find<T>(Control parent, Func<T, bool> match) where T : Control {
			foreach (Control child in parent.Controls) {
				T found = child as T;
				if (found != null && match(found))
					return found;
				found = Find(child, match);
				if (found != null)
					return found;
			}
			return null;
		}
		static SchedulerDataStorage ThreeResources() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			for (int i = 1; i <= 3; i++)
				storage.Resources.Add(i, "R" + i);
			return storage;
		}
		// The tab commands: switching makes the tab's resource the category's selected one and the
		// control's; closing a tab takes its resource out of the category and selects the one left;
		// closing the last one drops the category.
		[Fact]
		public void TabCommandsSwitchAndCloseTheTabsOfAResourceCategory() {
			SchedulerDataStorage storage = ThreeResources();
			Resource[] r = storage.Resources.Items.ToArray();
			using (SchedulerControl scheduler = new SchedulerControl { Bounds = new Rectangle(0, 0, 600, 400), DataStorage = storage }) {
				ResourceCategory category = new ResourceCategory(new[] { r[0], r[1] });
				scheduler.ResourceCategories.Add(category);
				object id = ((IResourceCategory)category).Id;
				new SwitchActiveTabCommand(scheduler).ForceExecute(new TabCommandUIState { ResourceCategoryId = id, Resource = r[1] });
				Assert.Same(r[1], category.SelectedResource);
				Assert.Same(r[1], scheduler.Selection.Resource);
				new CloseResourceTabCommand(scheduler).ForceExecute(new TabCommandUIState { ResourceCategoryId = id, Resource = r[1] });
				Assert.Equal(new[] { r[0] }, category.Resources);
				Assert.Same(r[0], scheduler.Selection.Resource);
				new CloseResourceTabCommand(scheduler).ForceExecute(new TabCommandUIState { ResourceCategoryId = id, Resource = r[0] });
				Assert.Empty(scheduler.ResourceCategories);
			}
		}
		// The category's resource selector drops down under the control, lists the view's
		// resources checked as the category holds them, and OK puts the checked ones in the
		// category and takes the others out, then closes.
		[Fact]
		public void CategoryResourceSelectorListsTheResourcesAndOkAppliesTheChecks() {
			SchedulerDataStorage storage = ThreeResources();
			Resource[] r = storage.Resources.Items.ToArray();
			using (Form form = new Form { ClientSize = new Size(700, 600) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage };
				form.Controls.Add(scheduler);
				form.Show();
				ResourceCategory category = new ResourceCategory(new[] { r[0] });
				scheduler.ResourceCategories.Add(category);
				new ShowCategoryResourceSelectorCommand(scheduler).ForceExecute(new ResourceCategoryCommandUIState { ResourceCategoryId = ((IResourceCategory)category).Id });
				PopupContainerEdit edit = scheduler.Controls.OfType<PopupContainerEdit>().Single();
				Assert.True(edit.IsPopupOpen);
				CheckedListBoxControl list = Find<CheckedListBoxControl>(edit.Properties.PopupControl, c => true);
				Assert.Equal(new[] { "R1", "R2", "R3" }, list.Items.Cast<CheckedListBoxItem>().Select(x => x.ToString()).ToArray());
				Assert.Equal(new[] { CheckState.Checked, CheckState.Unchecked, CheckState.Unchecked }, list.Items.Cast<CheckedListBoxItem>().Select(x => x.CheckState).ToArray());
				list.Items[0].CheckState = CheckState.Unchecked;
				list.Items[2].CheckState = CheckState.Checked;
				Find<SimpleButton>(edit.Properties.PopupControl, b => b.Text == "OK").PerformClick();
				Assert.Equal(new[] { r[2] }, category.Resources);
				Assert.False(edit.IsPopupOpen);
			}
		}
	}
}
