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
        public double ActualWidth => double.IsNaN(Width) ? 0 : Width;
        public bool FixedWidth { get; set; }
        public bool AllowEditing { get; set; } = true;
        public BaseEditSettings EditSettings { get; set; }
        public string UnboundType { get; set; }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        public GridColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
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

        public object GetRow(int rowHandle) => ItemsSource?.Cast<object>().ElementAtOrDefault(rowHandle);
        public int GetListIndexByRowHandle(int rowHandle) => rowHandle;
        public int[] GetSelectedRowHandles()
        {
            var rows = ItemsSource?.Cast<object>().ToList();
            if (rows == null) return new int[0];
            var selected = SelectedItems.Count > 0 ? SelectedItems.Cast<object>() : SelectedItem != null ? new[] { SelectedItem } : Enumerable.Empty<object>();
            return selected.Select(row => rows.IndexOf(row)).Where(i => i >= 0).ToArray();
        }
        public object GetCellValue(int rowHandle, string fieldName) => GetRow(rowHandle)?.GetType().GetProperty(fieldName)?.GetValue(GetRow(rowHandle));
        public void RefreshData() { }
        public void ClearGrouping() { }
    }
}
