// Stand-in for DevExpress.DalratraGrid (outside assembly): a plain grid control. Its view lists the
// rows of an IList data source grouped by one column (group rows first, in ascending value order,
// data rows keeping their source order inside a group), keeps a focused row, and paints rows and
// cells with System.Drawing, letting handlers style and draw the cells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.DalratraGrid.Columns;
using DevExpress.DalratraGrid.Registrator;
using DevExpress.DalratraGrid.Views.Base;
using DevExpress.DalratraGrid.Views.Card;
using DevExpress.DalratraGrid.Views.Grid;
using DevExpress.DalratraGrid.Views.Grid.ViewInfo;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.DalratraGrid {
	public class GridControl : Control {
		public const int NewItemRowHandle = int.MinValue + 1;
		public const int AutoFilterRowHandle = int.MinValue + 2;
		public const int InvalidRowHandle = int.MinValue;
		BaseView mainView;
		object dataSource;
		readonly InfoCollection availableViews = new InfoCollection();
		public GridControl() {
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			RegisterAvailableViewsCore(availableViews);
		}
		public InfoCollection AvailableViews { get { return availableViews; } }
		public BaseView MainView {
			get {
				if (mainView == null)
					MainView = CreateDefaultView();
				return mainView;
			}
			set {
				mainView = value;
				if (mainView != null) {
					mainView.GridControl = this;
					mainView.RefreshData();
				}
			}
		}
		public object DataSource {
			get { return dataSource; }
			set {
				dataSource = value;
				if (mainView != null)
					mainView.RefreshData();
				Invalidate();
			}
		}
		public bool IsLoaded { get; private set; }
		public event PaintExEventHandler PaintEx;
		public void ForceInitialize() {
			IsLoaded = true;
		}
		/// <summary>
		/// Only an IList source gives rows in this stub, so a DataTable or other IListSource shows
		/// none. DevExpress binds such sources through the list they supply.
		/// </summary>
		internal IList DataList { get { return dataSource as IList; } }
		protected virtual BaseView CreateDefaultView() {
			return new GridView(this);
		}
		protected virtual void RegisterAvailableViewsCore(InfoCollection collection) {
		}
		protected virtual void AddToDefaultTooltipController() {
		}
		protected virtual void RemoveFromDefaultTooltipController() {
		}
		protected virtual void OnLookAndFeelChanged(DevExpress.DalratraEditors.DXErrorProvider.LookAndFeelChangedEventArgs args) {
		}
		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			IsLoaded = true;
			AddToDefaultTooltipController();
		}
		protected override void OnHandleDestroyed(EventArgs e) {
			RemoveFromDefaultTooltipController();
			base.OnHandleDestroyed(e);
		}
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			GridView view = mainView as GridView;
			if (view != null)
				view.LayoutChanged();
		}
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			using (GraphicsCache cache = new GraphicsCache(e)) {
				cache.FillRectangle(SystemColors.Window, ClientRectangle);
				GridView view = mainView as GridView;
				if (view != null)
					view.Draw(cache, ClientRectangle);
				if (PaintEx != null)
					PaintEx(this, new PaintExEventArgs(cache, e.ClipRectangle));
			}
		}
	}
}

namespace DevExpress.DalratraGrid.Registrator {
	public abstract class BaseInfoRegistrator {
		public abstract string ViewName { get; }
		public abstract BaseView CreateView(GridControl grid);
		/// <summary>The painter that draws the views this registrator makes.</summary>
		public virtual DevExpress.DalratraGrid.Views.Grid.Drawing.GridPainter CreatePainter(BaseView view) {
			return new DevExpress.DalratraGrid.Views.Grid.Drawing.GridPainter((GridView)view);
		}
		/// <summary>The painter of the rows' parts (group rows, previews) in the look the view is drawn in.</summary>
		public virtual DevExpress.DalratraGrid.Drawing.GridElementsPainter CreateElementsPainter(BaseView view) {
			return new DevExpress.DalratraGrid.Drawing.GridElementsPainter(view);
		}
	}
	public class InfoCollection : List<BaseInfoRegistrator> {
	}
}

namespace DevExpress.DalratraGrid.Views.Card {
	public delegate void PaintExEventHandler(object sender, PaintExEventArgs e);
	public class PaintExEventArgs : EventArgs {
		public PaintExEventArgs(GraphicsCache cache, Rectangle clipRectangle) {
			Cache = cache;
			ClipRectangle = clipRectangle;
		}
		public GraphicsCache Cache { get; private set; }
		public Rectangle ClipRectangle { get; private set; }
	}
}

namespace DevExpress.DalratraGrid.Columns {
	public class OptionsColumn {
		public bool FixedWidth { get; set; }
	}
	public class GridColumn {
		int visibleIndex = -1;
		public GridColumn() {
			Width = 75;
		}
		public string Caption { get; set; }
		public string FieldName { get; set; }
		public int Width { get; set; }
		public int MinWidth { get; set; }
		public int MaxWidth { get; set; }
		public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
		public GridView View { get; internal set; }
		public int GroupIndex { get; private set; } = -1;
		public int VisibleIndex {
			get { return GroupIndex >= 0 ? -1 : visibleIndex; }
			set { visibleIndex = value; }
		}
		public bool Visible {
			get { return VisibleIndex >= 0; }
			set { visibleIndex = value ? (visibleIndex < 0 ? int.MaxValue : visibleIndex) : -1; }
		}
		public int VisibleWidth { get { return Visible ? Width : 0; } }
		public void Group() {
			// Every grouped column gets index 0, and the view groups by the first such column
			// only. DevExpress nests groups by each grouped column in turn.
			GroupIndex = 0;
			if (View != null)
				View.RefreshData();
		}
		/// <summary>The width the widest display text of the column needs, with a small margin.</summary>
		public int GetBestWidth() {
			if (View == null)
				return Width;
			int width = 0;
			Font font = View.Appearance.Row.GetFont();
			for (int i = 0; i < View.DataRowCount; i++)
				width = Math.Max(width, TextRenderer.MeasureText(View.GetRowCellDisplayText(i, this) ?? string.Empty, font).Width);
			return width + 6;
		}
	}
	public class GridColumnCollection : Collection<GridColumn> {
		readonly GridView view;
		public GridColumnCollection(GridView view) {
			this.view = view;
		}
		public GridColumn this[string fieldName] { get { return this.FirstOrDefault(c => c.FieldName == fieldName || (string.IsNullOrEmpty(c.FieldName) && c.Caption == fieldName)); } }
		protected override void InsertItem(int index, GridColumn item) {
			item.View = view;
			base.InsertItem(index, item);
		}
	}
}

namespace DevExpress.DalratraGrid.Views.Base {
	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
	public class FocusedRowChangedEventArgs : EventArgs {
		public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) {
			PrevFocusedRowHandle = prevFocusedRowHandle;
			FocusedRowHandle = focusedRowHandle;
		}
		public int PrevFocusedRowHandle { get; private set; }
		public int FocusedRowHandle { get; private set; }
	}
	public class BaseViewInfo {
		public BaseViewAppearanceCollection PaintAppearance { get; protected set; }
	}
	/// <summary>The appearances a view paints with.</summary>
	public abstract class BaseViewAppearanceCollection {
		protected abstract AppearanceObject[] GetAppearances();
		/// <summary>Sets the text direction of every appearance.</summary>
		public void UpdateRightToLeft(bool rightToLeft) {
			foreach (AppearanceObject appearance in GetAppearances())
				appearance.TextOptions.RightToLeft = rightToLeft;
		}
	}
	public class BaseHitInfo {
	}
	public abstract class BaseView : DevExpress.Skins.ISkinProvider {
		public GridControl GridControl { get; internal set; }
		/// <summary>No skins ship with the stand-in: a view names none.</summary>
		public virtual string SkinName { get { return null; } }
		/// <summary>The registrator of this view among its grid's available views (by view name), if any.</summary>
		protected internal BaseInfoRegistrator FindRegistrator() {
			return GridControl == null ? null : GridControl.AvailableViews.FirstOrDefault(r => r.ViewName == GetType().Name);
		}
		public DevExpress.DalratraEditors.Controls.BorderStyles BorderStyle { get; set; }
		public abstract object GetRow(int rowHandle);
		public abstract BaseHitInfo CalcHitInfo(Point pt);
		public abstract BaseViewInfo GetViewInfo();
		protected internal abstract void RefreshData();
	}
}

namespace DevExpress.DalratraGrid.Views.Grid {
	public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
	public enum GroupDrawMode { Default, Standard, Office }
	public delegate void RowAllowEventHandler(object sender, RowAllowEventArgs e);
	public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);
	public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
	public delegate void RowHeightEventHandler(object sender, RowHeightEventArgs e);
	public class RowAllowEventArgs : EventArgs {
		public RowAllowEventArgs(int rowHandle, bool allow) {
			RowHandle = rowHandle;
			Allow = allow;
		}
		public int RowHandle { get; private set; }
		public bool Allow { get; set; }
	}
	public class RowCellStyleEventArgs : EventArgs {
		public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance) {
			RowHandle = rowHandle;
			Column = column;
			Appearance = appearance;
		}
		public int RowHandle { get; private set; }
		public GridColumn Column { get; private set; }
		public AppearanceObject Appearance { get; private set; }
	}
	public class RowCellCustomDrawEventArgs : EventArgs {
		public RowCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, string displayText) {
			Cache = cache;
			Bounds = bounds;
			Appearance = appearance;
			RowHandle = rowHandle;
			Column = column;
			DisplayText = displayText;
		}
		public GraphicsCache Cache { get; private set; }
		public Rectangle Bounds { get; private set; }
		public AppearanceObject Appearance { get; private set; }
		public int RowHandle { get; private set; }
		public GridColumn Column { get; private set; }
		public string DisplayText { get; set; }
		public bool Handled { get; set; }
	}
	public class RowHeightEventArgs : EventArgs {
		public RowHeightEventArgs(int rowHandle, int rowHeight) {
			RowHandle = rowHandle;
			RowHeight = rowHeight;
		}
		public int RowHandle { get; private set; }
		public int RowHeight { get; set; }
	}
	public class GridOptionsView {
		public bool ShowGroupPanel { get; set; } = true;
		/// <summary>
		/// This stub lays out no column headers or group panel whatever these flags say: rows start
		/// at the top of the client area. DevExpress shows them when set.
		/// </summary>
		public bool ShowColumnHeaders { get; set; } = true;
		public bool ShowDetailButtons { get; set; } = true;
		public bool ShowGroupExpandCollapseButtons { get; set; } = true;
		public bool ShowIndicator { get; set; } = true;
		public DefaultBoolean ShowPreviewRowLines { get; set; }
		public bool ShowPreview { get; set; }
		public DefaultBoolean ShowHorizontalLines { get; set; }
		public DefaultBoolean ShowVerticalLines { get; set; }
		public bool ColumnAutoWidth { get; set; } = true;
		public GroupDrawMode GroupDrawMode { get; set; }
		public bool AutoCalcPreviewLineCount { get; set; }
	}
	public class GridOptionsBehavior {
		public bool AutoExpandAllGroups { get; set; }
		public DefaultBoolean AllowFixedGroups { get; set; }
		/// <summary>
		/// This stub never creates columns from the data source, whatever this flag says.
		/// DevExpress populates columns for the source's fields when the view has none.
		/// </summary>
		public bool AutoPopulateColumns { get; set; } = true;
		public bool Editable { get; set; } = true;
	}
	public class GridOptionsDetail {
		public bool EnableMasterViewMode { get; set; } = true;
	}
	public class GridOptionsSelection {
		public bool EnableAppearanceFocusedCell { get; set; } = true;
		public bool MultiSelect { get; set; }
	}
	public class GridViewAppearances : BaseViewAppearanceCollection {
		protected override AppearanceObject[] GetAppearances() {
			return new[] { Row, GroupRow, FocusedRow, Preview };
		}
		public AppearanceObject Row { get; } = new AppearanceObject { ForeColor = SystemColors.WindowText };
		public AppearanceObject GroupRow { get; } = new AppearanceObject { ForeColor = SystemColors.ControlText };
		public AppearanceObject FocusedRow { get; } = new AppearanceObject();
		public AppearanceObject Preview { get; } = new AppearanceObject();
	}
	/// <summary>
	/// Row handles: data rows are numbered 0..DataRowCount-1 in display order (grouped, then in
	/// source order); group rows are -1, -2, ... in display order.
	/// </summary>
	public class GridView : BaseView {
		readonly GridColumnCollection columns;
		readonly List<int> dataIndexes = new List<int>();
		readonly List<object> groupValues = new List<object>();
		readonly List<int> visibleRows = new List<int>();
		int focusedRowHandle = GridControl.InvalidRowHandle;
		int topRowIndex;
		int updateCount;
		GridViewInfo viewInfo;
		DevExpress.DalratraGrid.Views.Grid.Drawing.GridPainter painter;
		public GridView() {
			columns = new GridColumnCollection(this);
		}
		public GridView(GridControl grid) : this() {
			GridControl = grid;
		}
		public GridColumnCollection Columns { get { return columns; } }
		public GridOptionsView OptionsView { get; } = new GridOptionsView();
		public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
		public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
		public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
		public GridViewAppearances Appearance { get; } = new GridViewAppearances();
		/// <summary>The painter of the view: the one its registrator makes, else a plain grid painter.</summary>
		public DevExpress.DalratraGrid.Views.Grid.Drawing.GridPainter Painter {
			get {
				if (painter == null) {
					BaseInfoRegistrator registrator = FindRegistrator();
					painter = registrator != null ? registrator.CreatePainter(this) : new DevExpress.DalratraGrid.Views.Grid.Drawing.GridPainter(this);
				}
				return painter;
			}
		}
		public DrawFocusRectStyle FocusRectStyle { get; set; }
		public string PreviewFieldName { get; set; }
		public int PreviewIndent { get; set; }
		public int RowHeight { get; set; }
		public int DataRowCount { get { return dataIndexes.Count; } }
		public int RowCount { get { return visibleRows.Count; } }
		public bool IsFirstRow { get { return focusedRowHandle == 0; } }
		public bool IsLastRow { get { return focusedRowHandle == DataRowCount - 1; } }
		public int TopRowIndex {
			get { return topRowIndex; }
			set {
				topRowIndex = Math.Max(0, Math.Min(value, Math.Max(0, visibleRows.Count - 1)));
				Invalidate();
			}
		}
		public int FocusedRowHandle {
			get { return focusedRowHandle; }
			set {
				if (focusedRowHandle == value)
					return;
				int prev = focusedRowHandle;
				focusedRowHandle = value;
				if (FocusedRowChanged != null)
					FocusedRowChanged(this, new FocusedRowChangedEventArgs(prev, value));
				Invalidate();
			}
		}
		public event FocusedRowChangedEventHandler FocusedRowChanged;
		public event RowAllowEventHandler GroupRowCollapsing;
		public event RowCellStyleEventHandler RowCellStyle;
		public event RowCellCustomDrawEventHandler CustomDrawCell;
		public event RowHeightEventHandler CalcRowHeight;
		public void BeginUpdate() {
			updateCount++;
		}
		public void EndUpdate() {
			if (updateCount > 0 && --updateCount == 0)
				Invalidate();
		}
		public bool IsGroupRow(int rowHandle) {
			return rowHandle < 0 && -rowHandle - 1 < groupValues.Count;
		}
		public object GetGroupRowValue(int rowHandle) {
			return IsGroupRow(rowHandle) ? groupValues[-rowHandle - 1] : null;
		}
		public override object GetRow(int rowHandle) {
			IList list = GridControl == null ? null : GridControl.DataList;
			if (list == null || rowHandle < 0 || rowHandle >= dataIndexes.Count)
				return null;
			return list[dataIndexes[rowHandle]];
		}
		public int GetVisibleRowHandle(int visibleIndex) {
			return visibleIndex >= 0 && visibleIndex < visibleRows.Count ? visibleRows[visibleIndex] : GridControl.InvalidRowHandle;
		}
		public int GetVisibleIndex(int rowHandle) {
			return visibleRows.IndexOf(rowHandle);
		}
		public object GetRowCellValue(int rowHandle, GridColumn column) {
			object row = GetRow(rowHandle);
			if (row == null || column == null || string.IsNullOrEmpty(column.FieldName))
				return null;
			PropertyDescriptor property = TypeDescriptor.GetProperties(row)[column.FieldName];
			return property == null ? null : property.GetValue(row);
		}
		/// <summary>
		/// The display text here is the value's ToString, or empty for null. DevExpress formats it
		/// through the column's display format and editor.
		/// </summary>
		public string GetRowCellDisplayText(int rowHandle, GridColumn column) {
			object value = GetRowCellValue(rowHandle, column);
			return value == null ? string.Empty : value.ToString();
		}
		/// <summary>Widens each visible column, not of a fixed width, to its best width.</summary>
		public void BestFitColumns() {
			foreach (GridColumn column in columns)
				if (column.Visible && !column.OptionsColumn.FixedWidth)
					column.Width = column.GetBestWidth();
		}
		public override BaseHitInfo CalcHitInfo(Point pt) {
			GridHitInfo hit = new GridHitInfo();
			GridRowInfo row = CalcViewInfo().RowsInfo.Find(r => r.TotalBounds.Contains(pt));
			if (row != null) {
				hit.RowInfo = row;
				hit.InGroupRow = row is GridGroupRowInfo;
				hit.HitTest = hit.InGroupRow ? GridHitTest.Row : GridHitTest.Cell;
			}
			else if (GridControl != null && GridControl.ClientRectangle.Contains(pt))
				hit.HitTest = GridHitTest.EmptyRow;
			return hit;
		}
		public override BaseViewInfo GetViewInfo() {
			return CalcViewInfo();
		}
		protected internal override void RefreshData() {
			dataIndexes.Clear();
			groupValues.Clear();
			visibleRows.Clear();
			IList list = GridControl == null ? null : GridControl.DataList;
			if (list == null)
				return;
			GridColumn groupColumn = columns.FirstOrDefault(c => c.GroupIndex >= 0);
			List<int> indexes = Enumerable.Range(0, list.Count).ToList();
			if (groupColumn == null) {
				dataIndexes.AddRange(indexes);
				visibleRows.AddRange(Enumerable.Range(0, list.Count));
			}
			else {
				PropertyDescriptor property = list.Count > 0 ? TypeDescriptor.GetProperties(list[0])[groupColumn.FieldName] : null;
				foreach (var group in indexes.GroupBy(i => property == null ? null : property.GetValue(list[i])).OrderBy(g => g.Key, Comparer<object>.Default)) {
					groupValues.Add(group.Key);
					visibleRows.Add(-groupValues.Count);
					foreach (int index in group) {
						visibleRows.Add(dataIndexes.Count);
						dataIndexes.Add(index);
					}
				}
			}
			if (focusedRowHandle >= dataIndexes.Count)
				focusedRowHandle = dataIndexes.Count - 1;
			Invalidate();
		}
		internal void LayoutChanged() {
			Invalidate();
		}
		void Invalidate() {
			viewInfo = null;
			if (updateCount == 0 && GridControl != null)
				GridControl.Invalidate();
		}
		int GetRowHeight(int rowHandle, Font font) {
			int height = RowHeight > 0 ? RowHeight : font.Height + 6;
			if (rowHandle >= 0 && CalcRowHeight != null) {
				RowHeightEventArgs e = new RowHeightEventArgs(rowHandle, height);
				CalcRowHeight(this, e);
				height = e.RowHeight;
			}
			return height;
		}
		GridViewInfo CalcViewInfo() {
			if (viewInfo != null)
				return viewInfo;
			viewInfo = new GridViewInfo(this);
			Rectangle client = GridControl == null ? Rectangle.Empty : GridControl.ClientRectangle;
			Font font = Appearance.Row.GetFont();
			int left = client.Left;
			List<GridColumn> visible = columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
			int fixedWidth = visible.Where(c => c.OptionsColumn.FixedWidth).Sum(c => c.Width);
			int autoCount = visible.Count(c => !c.OptionsColumn.FixedWidth);
			foreach (GridColumn column in visible) {
				int width = column.Width;
				if (OptionsView.ColumnAutoWidth && !column.OptionsColumn.FixedWidth && autoCount > 0)
					width = Math.Max(0, (client.Width - fixedWidth) / autoCount);
				if (column.MaxWidth > 0)
					width = Math.Min(width, column.MaxWidth);
				width = Math.Max(width, column.MinWidth);
				viewInfo.ColumnsInfo.Add(new DevExpress.DalratraGrid.Drawing.GridColumnInfoArgs(column, new Rectangle(left, client.Top, width, client.Height)));
				left += width;
			}
			int groupRowHeight = CalcGroupRowHeight();
			int top = client.Top;
			for (int i = topRowIndex; i < visibleRows.Count && top < client.Bottom; i++) {
				int handle = visibleRows[i];
				bool group = handle < 0;
				int height = group ? groupRowHeight : GetRowHeight(handle, font);
				GridRowInfo row = group ? (GridRowInfo)CreateGroupRowInfo(viewInfo, handle, 0) : CreateDataRowInfo(viewInfo, handle, 1);
				row.TotalBounds = new Rectangle(client.Left, top, client.Width, height);
				row.Bounds = row.TotalBounds;
				row.Appearance = group ? Appearance.GroupRow : Appearance.Row;
				GridDataRowInfo dataRow = row as GridDataRowInfo;
				if (dataRow != null)
					foreach (DevExpress.DalratraGrid.Drawing.GridColumnInfoArgs column in viewInfo.ColumnsInfo) {
						Rectangle cell = new Rectangle(column.Bounds.Left, top, column.Bounds.Width, height);
						dataRow.Cells.Add(new GridCellInfo(column.Column, cell, viewInfo.CellPadding));
					}
				viewInfo.RowsInfo.Add(row);
				top += height;
			}
			return viewInfo;
		}
		/// <summary>The height of a group row, as the group row painter of the view's look measures it.</summary>
		int CalcGroupRowHeight() {
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (GraphicsCache cache = new GraphicsCache(graphics)) {
				DevExpress.DalratraGrid.Drawing.GridGroupRowPainter groupRowPainter = Painter.ElementsPainter.GroupRow;
				return groupRowPainter.CalcObjectDefaultBounds(new ObjectInfoArgs(cache)).Height;
			}
		}
		protected virtual GridDataRowInfo CreateDataRowInfo(GridViewInfo viewInfo, int rowHandle, int level) {
			return new GridDataRowInfo(viewInfo, rowHandle, level);
		}
		protected virtual GridGroupRowInfo CreateGroupRowInfo(GridViewInfo viewInfo, int rowHandle, int level) {
			return new GridGroupRowInfo(viewInfo, rowHandle, level);
		}
		internal void Draw(GraphicsCache cache, Rectangle bounds) {
			Painter.Draw(new DevExpress.DalratraGrid.Views.Grid.Drawing.GridViewDrawArgs(cache, CalcViewInfo(), bounds));
		}
		/// <summary>The appearance a cell is drawn in: the row's, focused or not, as the RowCellStyle handlers change it.</summary>
		internal AppearanceObject GetCellAppearance(int rowHandle, GridColumn column) {
			AppearanceObject appearance = (AppearanceObject)Appearance.Row.Clone();
			if (rowHandle == focusedRowHandle)
				appearance.ForeColor = SystemColors.HighlightText;
			if (RowCellStyle != null)
				RowCellStyle(this, new RowCellStyleEventArgs(rowHandle, column, appearance));
			return appearance;
		}
		internal void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e) {
			if (CustomDrawCell != null)
				CustomDrawCell(this, e);
		}
		/// <summary>Asks the handlers whether a group row may collapse; rows stay expanded either way here.</summary>
		public bool CanCollapseGroupRow(int rowHandle) {
			RowAllowEventArgs e = new RowAllowEventArgs(rowHandle, true);
			if (GroupRowCollapsing != null)
				GroupRowCollapsing(this, e);
			return e.Allow;
		}
	}
}

namespace DevExpress.DalratraGrid.Views.Grid.ViewInfo {
	public enum GridHitTest { None, Cell, Row, RowIndicator, EmptyRow, GroupRowSelector, Column, GroupPanel }
	public class GridHitInfo : BaseHitInfo {
		public GridHitTest HitTest { get; set; }
		public bool InGroupRow { get; set; }
		public GridRowInfo RowInfo { get; set; }
		public int RowHandle { get { return RowInfo == null ? GridControl.InvalidRowHandle : RowInfo.RowHandle; } }
	}
	public class GridRowInfo : ObjectInfoArgs {
		public GridRowInfo(GridViewInfo viewInfo, int rowHandle, int level) {
			ViewInfo = viewInfo;
			RowHandle = rowHandle;
			Level = level;
		}
		public GridViewInfo ViewInfo { get; private set; }
		public GridView View { get { return ViewInfo.View; } }
		public int RowHandle { get; private set; }
		public int Level { get; private set; }
		public Rectangle TotalBounds { get; set; }
		public AppearanceObject Appearance { get; set; }
	}
	public class GridDataRowInfo : GridRowInfo {
		public GridDataRowInfo(GridViewInfo viewInfo, int rowHandle, int level) : base(viewInfo, rowHandle, level) {
		}
		public List<GridCellInfo> Cells { get; } = new List<GridCellInfo>();
		/// <summary>The preview area under the row's cells (the stand-in shows no previews: empty).</summary>
		public Rectangle PreviewBounds { get; set; }
	}
	/// <summary>A cell of a data row: its bounds, and inside the cell padding the bounds of its value.</summary>
	public class GridCellInfo {
		public GridCellInfo(GridColumn column, Rectangle bounds, Padding padding) {
			Column = column;
			Bounds = bounds;
			CellValueRect = new Rectangle(bounds.Left + padding.Left, bounds.Top + padding.Top, Math.Max(0, bounds.Width - padding.Horizontal), Math.Max(0, bounds.Height - padding.Vertical));
		}
		public GridColumn Column { get; private set; }
		public Rectangle Bounds { get; private set; }
		public Rectangle CellValueRect { get; private set; }
	}
	public class GridGroupRowInfo : GridRowInfo {
		public GridGroupRowInfo(GridViewInfo viewInfo, int rowHandle, int level) : base(viewInfo, rowHandle, level) {
		}
		public object EditValue { get { return View.GetGroupRowValue(RowHandle); } }
	}
	public class GridViewInfo : BaseViewInfo {
		public GridViewInfo(GridView view) {
			View = view;
			base.PaintAppearance = view.Appearance;
		}
		public GridView View { get; private set; }
		public Padding CellPadding { get; set; } = new Padding(2);
		public new GridViewAppearances PaintAppearance { get { return (GridViewAppearances)base.PaintAppearance; } }
		public DevExpress.DalratraGrid.Views.Grid.Drawing.GridPainter Painter { get { return View.Painter; } }
		public List<GridRowInfo> RowsInfo { get; } = new List<GridRowInfo>();
		public List<DevExpress.DalratraGrid.Drawing.GridColumnInfoArgs> ColumnsInfo { get; } = new List<DevExpress.DalratraGrid.Drawing.GridColumnInfoArgs>();
	}
}

namespace DevExpress.DalratraGrid.Drawing {
	public class GridColumnInfoArgs {
		public GridColumnInfoArgs(GridColumn column, Rectangle bounds) {
			Column = column;
			Bounds = bounds;
		}
		public GridColumn Column { get; private set; }
		public string Caption { get { return Column.Caption; } }
		public Rectangle Bounds { get; private set; }
	}
}

namespace DevExpress.Skins {
	/// <summary>Names of the grid's skin elements; no skins ship, so lookups find none.</summary>
	public static class GridSkins {
		public const string SkinGridPreview = "GridPreview";
		public static Skin GetSkin(BaseView view) {
			return Skin.Default;
		}
	}
}

namespace DevExpress.DalratraEditors.DXErrorProvider {
	public class LookAndFeelChangedEventArgs : EventArgs {
	}
}
