using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.DalratraGrid;
using DevExpress.DalratraGrid.Registrator;
using DevExpress.DalratraGrid.Views.Base;
using DevExpress.DalratraGrid.Views.Grid;
using DevExpress.DalratraGrid.Views.Grid.ViewInfo;
using DevExpress.DalratraGrid.Drawing;
using DevExpress.DalratraGrid.Views.Grid.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.PeldaTia.Internal.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal.Implementations;
namespace DevExpress.PeldaTia.Internal {
	#region SchedulerGridView
	/// <summary>
	/// The grid view of the agenda: its rows are the agenda's appointment view infos, grouped
	/// under day rows, painted in the scheduler's fonts with room for a status line at the
	/// leading edge of each row.
	/// </summary>
	public class SchedulerGridView : GridView {
		public SchedulerGridView(SchedulerControl scheduler) {
			Scheduler = scheduler;
		}
		public SchedulerGridView(GridControl grid, SchedulerControl scheduler) : base(grid) {
			Scheduler = scheduler;
		}
		public SchedulerControl Scheduler { get; private set; }
		public int StatusLineWidth { get { return 4; } }
		/// <summary>The space the status line takes at the row's leading edge, itself inside.</summary>
		public Padding StatusLinePadding { get { return new Padding(2, 2, StatusLineWidth + 4, 2); } }
		public Padding UserCellPadding { get; set; } = new Padding(2);
		/// <summary>Rows and day rows in the scheduler's font, day rows in bold.</summary>
		public void UpdateSkinProperties() {
			if (Scheduler == null)
				return;
			Appearance.Row.Font = Scheduler.Font;
			Appearance.GroupRow.Font = new Font(Scheduler.Font, FontStyle.Bold);
		}
		/// <summary>Rows take the active view's appointment appearance where it sets colours or a font.</summary>
		public void AssignAppearance() {
			if (Scheduler == null)
				return;
			DevExpress.Utils.AppearanceObject appointment = Scheduler.ActiveView.Appearance.Appointment;
			if (appointment.Options.UseForeColor)
				Appearance.Row.ForeColor = appointment.ForeColor;
			if (appointment.Options.UseBackColor)
				Appearance.Row.BackColor = appointment.BackColor;
			if (appointment.Options.UseFont)
				Appearance.Row.Font = appointment.Font;
		}
		protected override GridDataRowInfo CreateDataRowInfo(GridViewInfo viewInfo, int rowHandle, int level) {
			return new SchedulerGridDataRowInfo(viewInfo, rowHandle, level);
		}
		protected override GridGroupRowInfo CreateGroupRowInfo(GridViewInfo viewInfo, int rowHandle, int level) {
			return new SchedulerGridGroupRowInfo(viewInfo, rowHandle, level);
		}
	}
	#endregion
	#region SchedulerGridInfoRegistrator
	/// <summary>Lets the agenda's grid create scheduler grid views.</summary>
	public class SchedulerGridInfoRegistrator : BaseInfoRegistrator {
		readonly SchedulerControl scheduler;
		public SchedulerGridInfoRegistrator(SchedulerControl scheduler) {
			this.scheduler = scheduler;
		}
		public override string ViewName { get { return "SchedulerGridView"; } }
		public override BaseView CreateView(GridControl grid) {
			return new SchedulerGridView(grid, scheduler);
		}
		/// <summary>Rows are drawn by the agenda's grid painter (status line, label, custom draw events).</summary>
		public override GridPainter CreatePainter(BaseView view) {
			return new AgendaGridViewPainter((SchedulerGridView)view);
		}
		/// <summary>Day rows are drawn as scheduler headers, by the elements painter of the control's look.</summary>
		public override GridElementsPainter CreateElementsPainter(BaseView view) {
			if (scheduler.LookAndFeel.ActiveStyle == ActiveLookAndFeelStyle.Skin)
				return new SchedulerGridSkinElementsPainter(view);
			switch (scheduler.PaintStyle == null ? null : scheduler.PaintStyle.Name) {
				case "UltraFlat":
					return new SchedulerGridUltraFlatElementsPainter(view);
				case "WindowsXP":
					return new SchedulerGridWindowsXPElementsPainter(view);
				case "Office2003":
					return new SchedulerGridOffice2003ElementsPainter(view);
			}
			return new SchedulerGridElementsPainter(view);
		}
	}
	#endregion
	#region SchedulerGridGroupRowInfo
	/// <summary>
	/// A day row of the agenda; its header is what a hit on it reports, and what the group row
	/// painters draw, laid out in the row by the active view's horizontal header painter.
	/// </summary>
	public class SchedulerGridGroupRowInfo : GridGroupRowInfo {
		SchedulerHeader header;
		public SchedulerGridGroupRowInfo(GridViewInfo viewInfo, int rowHandle, int level) : base(viewInfo, rowHandle, level) {
		}
		public SchedulerHeader Header {
			get {
				if (header == null && EditValue is DateTime) {
					DateTime date = (DateTime)EditValue;
					header = new SchedulerHeader(new TimeInterval(date, TimeSpan.FromDays(1)), ResourceBase.Empty, date.ToLongDateString());
					header.Bounds = TotalBounds;
					CalcHeaderLayout(((SchedulerGridView)View).Scheduler);
				}
				return header;
			}
		}
		void CalcHeaderLayout(SchedulerControl scheduler) {
			if (scheduler == null || scheduler.ActiveView.ViewInfo == null)
				return;
			SchedulerHeaderPainter painter = scheduler.ActiveView.ViewInfo.Painter.CreateHorizontalHeaderPainter();
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (DevExpress.Utils.Drawing.GraphicsCache cache = new DevExpress.Utils.Drawing.GraphicsCache(graphics))
				header.CalcLayout(cache, header.CalculateHeaderPreliminaryLayout(cache, painter));
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Internal.Drawing {
	#region SchedulerToGridSelectionSynchronizer
	/// <summary>
	/// Keeps the agenda grid's focused row and the control's appointment selection in step: a row
	/// focused in the grid selects its appointment, and SynchronizeWithGrid focuses the row of the
	/// selected appointment.
	/// </summary>
	public class SchedulerToGridSelectionSynchronizer : IDisposable {
		readonly AppointmentSelectionController selectionController;
		readonly GridControl grid;
		bool synchronizing;
		public SchedulerToGridSelectionSynchronizer(AppointmentSelectionController selectionController, GridControl grid) {
			this.selectionController = selectionController;
			this.grid = grid;
			GridView view = grid.MainView as GridView;
			if (view != null)
				view.FocusedRowChanged += OnFocusedRowChanged;
		}
		public void SynchronizeWithGrid() {
			GridView view = grid.MainView as GridView;
			if (view == null || selectionController.SelectedAppointments.Count == 0)
				return;
			Appointment selected = selectionController.SelectedAppointments[0];
			for (int rowHandle = 0; rowHandle < view.DataRowCount; rowHandle++) {
				AgendaAppointmentViewInfo viewInfo = view.GetRow(rowHandle) as AgendaAppointmentViewInfo;
				if (viewInfo != null && viewInfo.Appointment == selected) {
					SetFocusedRow(view, rowHandle);
					return;
				}
			}
		}
		void SetFocusedRow(GridView view, int rowHandle) {
			synchronizing = true;
			try {
				view.FocusedRowHandle = rowHandle;
			}
			finally {
				synchronizing = false;
			}
		}
		void OnFocusedRowChanged(object sender, FocusedRowChangedEventArgs e) {
			if (synchronizing)
				return;
			AgendaAppointmentViewInfo viewInfo = ((GridView)sender).GetRow(e.FocusedRowHandle) as AgendaAppointmentViewInfo;
			if (viewInfo != null)
				selectionController.SelectSingleAppointment(viewInfo.Appointment);
		}
		public void Dispose() {
			GridView view = grid.MainView as GridView;
			if (view != null)
				view.FocusedRowChanged -= OnFocusedRowChanged;
		}
	}
	#endregion
}
