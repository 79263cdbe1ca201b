// Stand-in for DevExpress.Garsator.Grid.v14.2's grid (GridControl, its columns and its table view) as Audit uses it:
// a WPF control holding its rows (ItemsSource) and its column layout; it draws nothing of its own.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Garsator.Editors.Settings;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Garsator.Grid")]

namespace DevExpress.Garsator.Grid
{
    public class GridColumn : FrameworkContentElement
    {
        public string FieldName { get; set; }
        public object Header { get; set; }
        public int VisibleIndex { get; set; }
        public bool Visible { get; set; } = true;
        public double Width { get; set; } = double.NaN;
        /// <summary>
        /// A width that was never set gives 0 in this stub. The public column reports the width it
        /// is laid out at.
        /// </summary>
        public double ActualWidth => double.IsNaN(Width) ? 0 : Width;
        public bool FixedWidth { get; set; }
        public DevExpress.Utils.DefaultBoolean AllowEditing { get; set; } = DevExpress.Utils.DefaultBoolean.Default;
        public DevExpress.Utils.DefaultBoolean AllowGrouping { get; set; } = DevExpress.Utils.DefaultBoolean.Default;
        public DevExpress.Utils.DefaultBoolean AllowSorting { get; set; } = DevExpress.Utils.DefaultBoolean.Default;
        public DevExpress.Utils.DefaultBoolean AllowResizing { get; set; } = DevExpress.Utils.DefaultBoolean.Default;
        public bool AllowPrinting { get; set; } = true;
        public bool ReadOnly { get; set; }
        public DataTemplate CellTemplate { get; set; }
        public BaseEditSettings EditSettings { get; set; }
        public DevExpress.Data.UnboundColumnType UnboundType { get; set; }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        public GridColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
        public GridColumn GetColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);
    }

    public class CellValueChangedEventArgs : RoutedEventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value, object oldValue) { RowHandle = rowHandle; Column = column; Value = value; OldValue = oldValue; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
        public object OldValue { get; }
        public object Row { get; set; }
    }

    public class RowHandle
    {
        public RowHandle(int value) { Value = value; }
        public int Value { get; }
    }

    /// <summary>The row a cell element shows, as the grid attaches it to the element.</summary>
    public class RowData
    {
        public static readonly DependencyProperty RowDataProperty = DependencyProperty.RegisterAttached("RowData", typeof(RowData), typeof(RowData));

        public RowData(object row, int rowHandle) { Row = row; RowHandle = new RowHandle(rowHandle); }
        public object Row { get; }
        public RowHandle RowHandle { get; }

        public static RowData GetRowData(DependencyObject element) => (RowData)element?.GetValue(RowDataProperty);
        public static void SetRowData(DependencyObject element, RowData value) => element.SetValue(RowDataProperty, value);
    }

    public class CustomColumnDisplayTextEventArgs : RoutedEventArgs
    {
        public object Row { get; set; }
        public GridColumn Column { get; set; }
        public int ListSourceIndex { get; set; }
        public object Value { get; set; }
        public string DisplayText { get; set; }
    }

    public class GridColumnDataEventArgs : RoutedEventArgs
    {
        public GridColumn Column { get; set; }
        public int ListSourceRowIndex { get; set; }
        public bool IsGetData { get; set; }
        public object Value { get; set; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class TableView : FrameworkContentElement
    {
        public event CellValueChangedEventHandler CellValueChanged;
        public event CellValueChangedEventHandler CellValueChanging;

        public GridControl Grid { get; internal set; }
        public object FocusedRow { get => Grid?.SelectedItem; set { if (Grid != null) Grid.SelectedItem = value; } }
        public int FocusedRowHandle { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool AutoWidth { get; set; }

        /// <summary>Commits the active cell editor; the stand-in edits rows in place, so there is nothing pending.</summary>
        public void PostEditor() { }

        /// <summary>
        /// Does nothing in this stub, while the public view resizes columns to fit their content.
        /// </summary>
        public void BestFitColumns() { }

        /// <summary>Writes the grid's visible columns and rows as CSV, a header line first.</summary>
        public void ExportToCsv(string filePath, DevExpress.DalratraPrinting.CsvExportOptions options)
        {
            var separator = options?.Separator ?? ",";
            var columns = VisibleColumns();
            var lines = new System.Collections.Generic.List<string> { string.Join(separator, columns.Select(c => Quote((c.Header ?? c.FieldName)?.ToString(), separator))) };
            for (int row = 0; row < Grid.VisibleRowCount; row++)
                lines.Add(string.Join(separator, columns.Select(c => Quote(Grid.GetCellValue(row, c.FieldName)?.ToString(), separator))));
            System.IO.File.WriteAllLines(filePath, lines);
        }

        /// <summary>Writes the grid's visible columns and rows to the first sheet of an XLSX workbook.</summary>
        public void ExportToXlsx(string filePath, DevExpress.DalratraPrinting.XlsxExportOptions options)
        {
            var columns = VisibleColumns();
            using (var package = new OfficeOpenXml.ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("Sheet1");
                for (int c = 0; c < columns.Count; c++)
                {
                    sheet.Cells[1, c + 1].Value = (columns[c].Header ?? columns[c].FieldName)?.ToString();
                    for (int row = 0; row < Grid.VisibleRowCount; row++)
                        sheet.Cells[row + 2, c + 1].Value = Grid.GetCellValue(row, columns[c].FieldName);
                }
                package.SaveAs(new System.IO.FileInfo(filePath));
            }
        }

        private System.Collections.Generic.List<GridColumn> VisibleColumns() => Grid.Columns.Where(c => c.Visible && c.AllowPrinting && c.FieldName != null).OrderBy(c => c.VisibleIndex).ToList();

        private static string Quote(string text, string separator)
            => text != null && (text.Contains(separator) || text.Contains("\"") || text.Contains("\n")) ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;

        public void MoveFocusedRow(int rowHandle) { FocusedRowHandle = rowHandle; FocusedRow = Grid?.GetRow(rowHandle); }

        internal void RaiseCellValueChanging(CellValueChangedEventArgs e) => CellValueChanging?.Invoke(this, e);
        internal void RaiseCellValueChanged(CellValueChangedEventArgs e) => CellValueChanged?.Invoke(this, e);
    }

    /// <summary>The grid: rows are the items of ItemsSource, in order; a row handle is the row's index.</summary>
    public class GridControl : Control
    {
        private TableView view;

        public GridControl() { View = new TableView(); }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public IEnumerable ItemsSource { get; set; }
        public object SelectedItem { get; set; }
        public IList SelectedItems { get; } = new ArrayList();
        public bool ShowLoadingPanel { get; set; }
        public TableView View { get => view; set { view = value; if (view != null) view.Grid = this; } }
        public int VisibleRowCount => ItemsSource?.Cast<object>().Count() ?? 0;

        /// <summary>The stand-in does not group rows: every visible row is a data row, its handle its index.</summary>
        public int GetRowHandleByVisibleIndex(int visibleIndex) => visibleIndex;
        public bool IsGroupRowHandle(int rowHandle) => rowHandle < 0;
        /// <summary>
        /// A row here is always reported expanded and never has children, since this stub never
        /// groups rows.
        /// </summary>
        public bool IsGroupRowExpanded(int rowHandle) => true;
        public int GetChildRowCount(int groupRowHandle) => 0;
        public int GetChildRowHandle(int groupRowHandle, int childIndex) => childIndex;
        public object GetCellValue(int rowHandle, GridColumn column) => GetCellValue(rowHandle, column.FieldName);

        public object GetRow(int rowHandle) => ItemsSource?.Cast<object>().ElementAtOrDefault(rowHandle);
        /// <summary>
        /// The handle is the list index in this stub. In the public grid they differ once rows are
        /// sorted or filtered.
        /// </summary>
        public int GetListIndexByRowHandle(int rowHandle) => rowHandle;
        public int[] GetSelectedRowHandles()
        {
            var rows = ItemsSource?.Cast<object>().ToList();
            if (rows == null) return new int[0];
            var selected = SelectedItems.Count > 0 ? SelectedItems.Cast<object>() : SelectedItem != null ? new[] { SelectedItem } : Enumerable.Empty<object>();
            return selected.Select(row => rows.IndexOf(row)).Where(i => i >= 0).ToArray();
        }
        /// <summary>
        /// Reads only a top-level public property of the row by reflection, so a nested path such
        /// as A.B or an unbound column gives null here. The public grid resolves both.
        /// </summary>
        public object GetCellValue(int rowHandle, string fieldName) => GetRow(rowHandle)?.GetType().GetProperty(fieldName)?.GetValue(GetRow(rowHandle));
        public event System.EventHandler<CustomColumnDisplayTextEventArgs> CustomColumnDisplayText;
        public event System.EventHandler<GridColumnDataEventArgs> CustomUnboundColumnData;

        /// <summary>
        /// Both do nothing in this stub, while the public grid reloads its rows and removes
        /// grouping.
        /// </summary>
        public void RefreshData() { }
        public void ClearGrouping() { }
    }
}
