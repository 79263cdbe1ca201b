// Stand-in for DevExpress.Garsator.Grid and DevExpress.Garsator.Printing (outside assembly, not served): printing,
// export and text helpers the Gantt control calls. Plain: rows and headers come from what the builder holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.DalratraPrinting.DataNodes;

namespace DevExpress.Garsator.Printing {
    public enum TargetType { None, Panel, Text, Image }
    public static class ExportSettings {
        public static readonly DependencyProperty TargetTypeProperty = DependencyProperty.RegisterAttached("TargetType", typeof(TargetType), typeof(ExportSettings), new PropertyMetadata(TargetType.None));
        public static TargetType GetTargetType(DependencyObject element) => (TargetType)element.GetValue(TargetTypeProperty);
        public static void SetTargetType(DependencyObject element, TargetType value) => element.SetValue(TargetTypeProperty, value);
    }
}
namespace DevExpress.Garsator.Grid {
    public static class FadeSelectionHelper {
        /// <summary>
        /// The selection fades when the option is on and the grid has lost the keyboard focus.
        /// </summary>
        public static bool IsFadeNeeded(bool fadeSelectionOnLostFocus, bool isKeyboardFocusWithin) => fadeSelectionOnLostFocus && !isKeyboardFocusWithin;
    }
    /// <summary>
    /// Formatted texts for an element, made once per string with the element's font until invalidated.
    /// </summary>
    public class FormattedTextCache {
        readonly FrameworkElement owner;
        readonly Dictionary<string, FormattedText> cache = new Dictionary<string, FormattedText>();
        public FormattedTextCache(FrameworkElement owner) { this.owner = owner; }
        public FormattedText Get(string text) {
            FormattedText result;
            if(!cache.TryGetValue(text ?? string.Empty, out result))
                cache[text ?? string.Empty] = result = new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, owner.FlowDirection,
                    new Typeface(TextElement.GetFontFamily(owner), TextElement.GetFontStyle(owner), TextElement.GetFontWeight(owner), TextElement.GetFontStretch(owner)),
                    TextElement.GetFontSize(owner), TextElement.GetForeground(owner));
            return result;
        }
        public void Invalidate() => cache.Clear();
        /// <summary>
        /// Runs the callback on an element of the type whenever the property changes on it.
        /// </summary>
        public static void Register<T>(DevExpress.Mvvm.UI.Native.DependencyPropertyRegistrator<T> registrator, Action<T> invalidate) where T : FrameworkElement {
            foreach(var property in new DependencyProperty[] { TextElement.FontFamilyProperty, TextElement.FontStyleProperty, TextElement.FontWeightProperty, TextElement.FontStretchProperty, TextElement.FontSizeProperty, TextElement.ForegroundProperty, FrameworkElement.FlowDirectionProperty })
                property.OverrideMetadata(typeof(T), new FrameworkPropertyMetadata(property.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender, (d, e) => invalidate((T)d)));
        }
    }
    public static class PrintingNodeHelper {
        public static RowViewInfo GetHeader(TreeListPrintingDataTreeBuilder treeBuilder) => treeBuilder.HeaderTemplate != null ? new RowViewInfo(treeBuilder.HeaderTemplate, treeBuilder.View) : null;
        public static RowViewInfo GetFooter(TreeListPrintingDataTreeBuilder treeBuilder) => treeBuilder.FooterTemplate != null ? new RowViewInfo(treeBuilder.FooterTemplate, treeBuilder.View) : null;
        public static RowViewInfo GetFixedFooter(TreeListPrintingDataTreeBuilder treeBuilder) => treeBuilder.FixedFooterTemplate != null ? new RowViewInfo(treeBuilder.FixedFooterTemplate, treeBuilder.View) : null;
        public static void UpdateRowData(RowData rowData, NodeContainer container, RowNode rowNode) {
            var treeListRowData = rowData as TreeListRowData;
            if(treeListRowData != null && rowNode?.Node != null) treeListRowData.AssignNode(rowNode.Node);
        }
    }
    public static class GridPrintingHelper {
        static readonly DependencyProperty PrintRowInfoProperty = DependencyProperty.RegisterAttached("PrintRowInfo", typeof(TreeListPrintRowInfo), typeof(GridPrintingHelper), new PropertyMetadata(null));
        static readonly DependencyProperty PrintColumnWidthProperty = DependencyProperty.RegisterAttached("PrintColumnWidth", typeof(double), typeof(GridPrintingHelper), new PropertyMetadata(double.NaN));
        public static TreeListPrintRowInfo GetPrintRowInfo(DependencyObject rowData) => (TreeListPrintRowInfo)rowData.GetValue(PrintRowInfoProperty);
        public static void SetPrintRowInfo(DependencyObject rowData, TreeListPrintRowInfo value) => rowData.SetValue(PrintRowInfoProperty, value);
        public static void SetPrintColumnWidth(DependencyObject column, double width) => column.SetValue(PrintColumnWidthProperty, width);
    }
    public partial class RowNode {
        public TreeListNode Node { get; set; }
    }
    public partial class TreeListRowData {
        internal void AssignNode(TreeListNode node) => SetNode(node);
    }
    public partial class TreeListPrintingDataTreeBuilder {
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate FooterTemplate { get; set; }
        public DataTemplate FixedFooterTemplate { get; set; }
    }
}
