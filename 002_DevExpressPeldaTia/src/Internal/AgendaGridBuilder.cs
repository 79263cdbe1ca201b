/*
 * Turns a GridControl into the agenda list. Execute sets the SchedulerGridView options, then
 * CreateGridColumns adds four columns and groups the rows by date. Each row's Description field is
 * shown as a preview line under the row.
 */
using DevExpress.Utils;
using DevExpress.DalratraGrid.Views.Grid.ViewInfo;
using DevExpress.DalratraGrid;
using DevExpress.DalratraGrid.Views.Base;
using DevExpress.DalratraGrid.Views.Grid;
using DevExpress.Data;
using DevExpress.DalratraGrid.Columns;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Internal {
	internal class AgendaGridBuilder {
		public const string ResourceColumnCaption = "Resource";
		public const string ResourceFieldName = "ResourceText";
		public const string DateFieldName = "Date";
		public const string TimeFieldName = "Time";
		public const string SubjectFieldName = "Subject";
		public const string DescriptionFieldName = "Description";
		public const int DateColumnVisibleIndex = -1;
		public const int TimeColumnVisibleIndex = 0;
		public const int SubjectColumnVisibleIndex = 1;
		public const int ResourceColumnVisibleIndex = 2;
		/// <summary>
		/// The border is set on whatever main view the grid has, before the type check. A view that
		/// is not a SchedulerGridView gets only that change.
		/// </summary>
		public void Execute(GridControl grid) {
			grid.MainView.BorderStyle = DevExpress.DalratraEditors.Controls.BorderStyles.NoBorder;
			SchedulerGridView mainView = grid.MainView as SchedulerGridView;
			if (mainView == null)
				return;
			mainView.FocusRectStyle = DrawFocusRectStyle.RowFullFocus;
			mainView.OptionsView.ShowGroupPanel = false;
			mainView.OptionsView.ShowColumnHeaders = false;
			mainView.OptionsView.ShowDetailButtons = false;
			mainView.OptionsView.ShowGroupExpandCollapseButtons = false;
			mainView.OptionsView.ShowIndicator = false;
			mainView.OptionsView.ShowPreviewRowLines = DefaultBoolean.True;
			mainView.OptionsView.ShowPreview = true;
			mainView.OptionsView.ShowHorizontalLines = DefaultBoolean.False;
			mainView.OptionsBehavior.AutoExpandAllGroups = true;
			mainView.OptionsBehavior.AllowFixedGroups = DefaultBoolean.True;
			// Columns are not generated from the data source, so only the columns added in
			// CreateGridColumns appear.
			mainView.OptionsBehavior.AutoPopulateColumns = false;
			mainView.OptionsBehavior.Editable = false;
			mainView.OptionsView.ColumnAutoWidth = true;
			mainView.OptionsDetail.EnableMasterViewMode = false;
			mainView.OptionsView.GroupDrawMode = GroupDrawMode.Office;
			mainView.OptionsSelection.EnableAppearanceFocusedCell = false;
			mainView.OptionsSelection.MultiSelect = true;
			mainView.OptionsView.ShowVerticalLines = DefaultBoolean.False;
			// The preview under each row gets as many lines as its Description needs, not a fixed
			// count.
			mainView.OptionsView.AutoCalcPreviewLineCount = true;
			mainView.UpdateSkinProperties();
			CreateGridColumns(mainView);
			// The preview reads the Description field, which has no column of its own. This is set
			// after the columns are added.
			mainView.PreviewFieldName = DescriptionFieldName;
		}
		/// <summary>
		/// Adds the time, subject, date and resource columns. Time and Resource keep fixed widths,
		/// so with ColumnAutoWidth the remaining row width goes to the other columns.
		/// </summary>
		void CreateGridColumns(SchedulerGridView gridView) {
			GridColumn dateColumn = new GridColumn();
			dateColumn.Caption = DateFieldName;
			dateColumn.FieldName = DateFieldName;
			dateColumn.VisibleIndex = TimeColumnVisibleIndex;
			GridColumn resourceColumn = new GridColumn();
			resourceColumn.Caption = ResourceColumnCaption;
			resourceColumn.FieldName = ResourceFieldName;
			resourceColumn.VisibleIndex = ResourceColumnVisibleIndex;
			resourceColumn.OptionsColumn.FixedWidth = true;
			GridColumn timeColumn = new GridColumn();
			timeColumn.Caption = TimeFieldName;
			timeColumn.FieldName = TimeFieldName;
			timeColumn.VisibleIndex = TimeColumnVisibleIndex;
			timeColumn.OptionsColumn.FixedWidth = true;
			GridColumn subjectColumn = new GridColumn();
			subjectColumn.Caption = SubjectFieldName;
			// When an appointment HTML template is set, the subject column gets no field name and
			// is not bound to the Subject field.
			if (gridView.Scheduler.AgendaView.HtmlTemplates.Appointment.IsEmpty)
				subjectColumn.FieldName = SubjectFieldName;
			subjectColumn.VisibleIndex = SubjectColumnVisibleIndex;
			gridView.Columns.Add(timeColumn);
			gridView.Columns.Add(subjectColumn);
			gridView.Columns.Add(dateColumn);
			gridView.Columns.Add(resourceColumn);
			// Grouping by Date makes each date a group row. AutoExpandAllGroups keeps these rows
			// open, and AllowFixedGroups lets them stay pinned while the list scrolls.
			dateColumn.Group();
		}
	}
}
