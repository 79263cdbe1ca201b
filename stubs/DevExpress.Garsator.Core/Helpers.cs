// Stand-in for DevExpress.Garsator.Core (outside assembly, not served): layout, editor and data-source helpers the
// Gantt control calls; each does the plain thing its name says with WPF's own API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DevExpress.Garsator.Core.Native {
    /// <summary>
    /// GetParent takes the visual parent of a Visual and the logical parent otherwise. FindElement
    /// tests the root and then recurses depth-first through visual children. ScreenHelper reads the
    /// main window's device transform, giving 1.0 when there is none. ColorParser turns an integer
    /// into ARGB bytes from high to low, so 0x80FF0000 gives alpha 128 and red 255.
    /// ExtractDataSource ignores its mode and flags: it returns a list source's list or the IList
    /// itself, and copies any other enumerable into a new list. ItemsAttachedBehaviorCore clears
    /// the target and adds one item per source item, each with that source item as its DataContext,
    /// between BeginInit and EndInit.
    /// </summary>
    public static class LayoutHelper {
        public static DependencyObject GetParent(DependencyObject element, bool logicalTree = false) =>
            element == null ? null : logicalTree ? LogicalTreeHelper.GetParent(element) : (element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element));
        /// <summary>
        /// The first element, the given one included, in a depth-first walk of the visual tree that matches.
        /// </summary>
        public static FrameworkElement FindElement(FrameworkElement root, Func<FrameworkElement, bool> predicate) {
            if(root == null) return null;
            if(predicate(root)) return root;
            for(int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++) {
                var found = FindElement(VisualTreeHelper.GetChild(root, i) as FrameworkElement, predicate);
                if(found != null) return found;
            }
            return null;
        }
        public static T FindElementByType<T>(this FrameworkElement root) where T : FrameworkElement => (T)FindElement(root, x => x is T);
        public static Rect GetRelativeElementRect(UIElement element, UIElement relativeTo) =>
            element.TransformToVisual(relativeTo).TransformBounds(new Rect(element.RenderSize));
        public static double CenterX(this Rect rect) => rect.Left + rect.Width / 2;
        public static double CenterY(this Rect rect) => rect.Top + rect.Height / 2;
    }
    public static class ScreenHelper {
        public static double ScaleX => PresentationSource.FromVisual(Application.Current?.MainWindow ?? new Window())?.CompositionTarget?.TransformToDevice.M11 ?? 1.0;
        public static double ScaleY => PresentationSource.FromVisual(Application.Current?.MainWindow ?? new Window())?.CompositionTarget?.TransformToDevice.M22 ?? 1.0;
    }
    /// <summary>
    /// Colors from a Color, a name or "#..." string, or a packed ARGB integer.
    /// </summary>
    public static class ColorParser {
        public static Color? Parse(object data) {
            if(data == null) return null;
            if(data is Color color) return color;
            if(data is string text) return string.IsNullOrWhiteSpace(text) ? (Color?)null : (Color)ColorConverter.ConvertFromString(text);
            if(data is System.Drawing.Color drawingColor) return Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
            var argb = Convert.ToUInt32(data, CultureInfo.InvariantCulture);
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }
    public enum ItemPropertyNotificationMode { None, PropertyChanged, ObservableCollection }
    public static class GenericTypeHelper {
        public static Type GetGenericIListTypeArgument(Type listType) =>
            listType.GetInterfaces().Concat(new[] { listType }).Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IList<>)).Select(x => x.GetGenericArguments()[0]).FirstOrDefault();
    }
    public static class DataBindingHelper {
        /// <summary>
        /// The list behind a data source: the source itself when it is a list, a collection view's source collection, or a list source's list.
        /// </summary>
        public static IList ExtractDataSource(object dataSource, ItemPropertyNotificationMode mode, bool a, bool b, bool c, bool d) =>
            dataSource is IListSource listSource ? listSource.GetList() : dataSource as IList ?? (dataSource as IEnumerable)?.Cast<object>().ToList();
        public static IList ExtractDataSourceFromCollectionView(ICollectionView view, ItemPropertyNotificationMode mode) => ExtractDataSource(view.SourceCollection, mode, false, false, false, false);
    }
    public partial class ObservablePropertySchemeNode {
        public ObservablePropertySchemeNode(string propertyName, ObservablePropertySchemeNode[] children) {
            PropertyName = propertyName;
            Children = children;
        }
        public string PropertyName { get; }
        public ObservablePropertySchemeNode[] Children { get; }
    }
    public static class VisibilityExtensions {
        public static Visibility ToVisibility(this bool value) => value ? Visibility.Visible : Visibility.Collapsed;
    }
    public static class DpiExtensions {
        public static double RoundToDpi(this double value) => Math.Round(value * ScreenHelper.ScaleX) / ScreenHelper.ScaleX;
    }
}
namespace DevExpress.Garsator.Editors {
    public partial class PopupBaseEdit {
        public event EventHandler<OpenPopupEventArgs> PopupOpening;
        public event EventHandler<ClosePopupEventArgs> PopupClosed;
        protected void OnPopupOpening(OpenPopupEventArgs e) => PopupOpening?.Invoke(this, e);
        protected void OnPopupClosed(ClosePopupEventArgs e) => PopupClosed?.Invoke(this, e);
    }
}
namespace DevExpress.Garsator.Editors.Internal {
    /// <summary>
    /// The length of a working day that duration editors under the element use to turn days into hours.
    /// </summary>
    public static class TimeSpanMaskGanttOptions {
        public static readonly DependencyProperty DayDurationProperty = DependencyProperty.RegisterAttached("DayDuration", typeof(TimeSpan), typeof(TimeSpanMaskGanttOptions), new FrameworkPropertyMetadata(TimeSpan.FromHours(24), FrameworkPropertyMetadataOptions.Inherits));
        public static TimeSpan GetDayDuration(DependencyObject element) => (TimeSpan)element.GetValue(DayDurationProperty);
        public static void SetDayDuration(DependencyObject element, TimeSpan value) => element.SetValue(DayDurationProperty, value);
    }
}
namespace DevExpress.Garsator.Core {
    public enum ScrollBarMode { Standard, TouchOverlap }
    public static class ScrollBarExtensions {
        public static readonly DependencyProperty ScrollBarModeProperty = DependencyProperty.RegisterAttached("ScrollBarMode", typeof(ScrollBarMode), typeof(ScrollBarExtensions), new FrameworkPropertyMetadata(ScrollBarMode.Standard, FrameworkPropertyMetadataOptions.Inherits));
        public static ScrollBarMode GetScrollBarMode(DependencyObject element) => (ScrollBarMode)element.GetValue(ScrollBarModeProperty);
        public static void SetScrollBarMode(DependencyObject element, ScrollBarMode value) => element.SetValue(ScrollBarModeProperty, value);
    }
    /// <summary>
    /// Fills a target collection from an items source, one item made per source item.
    /// </summary>
    public static class ItemsAttachedBehaviorCore<TOwner, TItem> where TOwner : DependencyObject where TItem : DependencyObject {
        public static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e, DependencyProperty behaviorProperty, DependencyProperty templateProperty, DependencyProperty templateSelectorProperty,
            DependencyProperty containerStyleProperty, Func<TOwner, IList> getTarget, Func<object, TItem> createItem, Action<int, object> insert, Action<object> remove,
            ISupportInitialize supportInitialize, Action<TItem, object> prepare, bool useDefaultTemplateSelector, bool useDefaultTemplateValidation, Func<DependencyObject> getContext, bool linkItemToSource) {
            var target = getTarget((TOwner)d);
            if(target == null) return;
            supportInitialize?.BeginInit();
            try {
                target.Clear();
                foreach(var source in (e.NewValue as IEnumerable) ?? new object[0]) {
                    var item = createItem(source);
                    if(item is FrameworkContentElement contentElement) contentElement.DataContext = source;
                    if(item is FrameworkElement element) element.DataContext = source;
                    prepare?.Invoke(item, source);
                    target.Add(item);
                }
            } finally {
                supportInitialize?.EndInit();
            }
        }
        public static void OnItemsGeneratorTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e, DependencyProperty behaviorProperty) { }
    }
}
namespace DevExpress.Garsator.Grid {
    public static class GuardHelper {
        public static void ArgumentNotNull(object value, string name) {
            if(value == null) throw new ArgumentNullException(name);
        }
    }
}
