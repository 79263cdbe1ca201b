/*
 * Hosts a row of tab groups and shapes their frames so the row reads as one rounded strip: a lone
 * group gets a fully rounded border, while with several groups only the outer corners are rounded.
 * UpdateStackItems does the shaping. It runs when StackItems is assigned through its property
 * setter, and again each time the templated PART_ScrollViewer raises Loaded, which catches items
 * added to the collection after it was assigned. The control's look comes from the default style
 * keyed to its own type.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
    public class DRADAVOTabPanelV2 : Control
    {
        // Dependency
        public static readonly DependencyProperty StackItemsProperty;
        public static readonly DependencyProperty PanelStateProperty;

        /// <summary>
        /// Adding or removing items in the existing collection does not run UpdateStackItems; only
        /// assigning a collection through this setter does. XAML and bindings call SetValue
        /// directly and skip it as well, so the Loaded handler does the update in those cases.
        /// </summary>
        public System.Collections.ObjectModel.Collection<object> StackItems
        {
            get { return (System.Collections.ObjectModel.Collection<object>)GetValue(StackItemsProperty); }
            set { SetValue(StackItemsProperty, value); UpdateStackItems(); }
        }
        
        public Visibility PanelState
        {
            get { return (Visibility)GetValue(PanelStateProperty); }
            set { SetValue(PanelStateProperty, value); }
        }
        
        private ScrollViewer partScrollViewer { get; set; }
        public DRADAVOTabPanelV2()
        {
            // Every instance gets its own empty collection; with no items UpdateStackItems returns
            // at once, so nothing is styled here.
            StackItems = new System.Collections.ObjectModel.Collection<object>();
        }
        static DRADAVOTabPanelV2()
        {
            StackItemsProperty = DependencyProperty.Register("StackItems", typeof(System.Collections.ObjectModel.Collection<object>), typeof(DRADAVOTabPanelV2));
            PanelStateProperty = DependencyProperty.Register("PanelState", typeof(Visibility), typeof(DRADAVOTabPanelV2));
            // The control's template comes from the style keyed to this type, and that template
            // must supply a ScrollViewer named PART_ScrollViewer.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DRADAVOTabPanelV2), new FrameworkPropertyMetadata(typeof(DRADAVOTabPanelV2)));
        }
        // Behavior
        private void UpdateStackItems() 
        {
            // Each item is expected to be a DRADAVOTabGroupV2 with a Border named
            // partRadiusBorder. One item gets 2-unit edges on all sides and 5-unit corners. With
            // four items, item 0 loses its right edge and right corners, items 1 and 2 keep only
            // top and bottom edges, and item 3 loses its left edge and left corners.
            if (StackItems.Count() == 0) return;

            if(StackItems.Count() == 1)
            {
                DRADAVOTabGroupV2 temp = StackItems.First() as DRADAVOTabGroupV2;
                // The single-item path looks the border up by name through FindName rather than
                // reading partRadiusBorder.
                var tempBorder = (System.Windows.Controls.Border)temp.FindName("partRadiusBorder");
                tempBorder.Padding = new Thickness(1, 0, 1, 0);
                tempBorder.BorderThickness = new Thickness(2, 2, 2, 2);
                tempBorder.CornerRadius = new CornerRadius(5, 5, 5, 5);
            }

            else
            {
                // With exactly two items the middle loop below runs zero times, since i starts at
                // 1 and the bound is 1.
                DRADAVOTabGroupV2 first = StackItems.First() as DRADAVOTabGroupV2;
                DRADAVOTabGroupV2 last = StackItems.Last() as DRADAVOTabGroupV2;
                var firstBorder = first.partRadiusBorder;
                firstBorder.Padding = new Thickness(1, 0, 0, 0);
                firstBorder.BorderThickness = new Thickness(2, 2, 0, 2);
                firstBorder.CornerRadius = new CornerRadius(5, 0, 0, 5);

                // Middle groups are framed only top and bottom, so adjacent groups never draw a
                // doubled vertical edge. Items that are not DRADAVOTabGroupV2 are skipped here but not
                // at the ends.
                for (var i = 1; i < StackItems.Count() - 1; i++)
                {
                    if (StackItems[i] is DRADAVOTabGroupV2)
                    {
                        var tempBorder = (StackItems[i] as DRADAVOTabGroupV2).partRadiusBorder;
                        tempBorder.Padding = new Thickness(0, 1, 0, 1);
                        tempBorder.BorderThickness = new Thickness(0, 2, 0, 2);
                    }
                }

                var lastBorder = last.partRadiusBorder;
                lastBorder.Padding = new Thickness(0, 0, 1, 0);
                lastBorder.BorderThickness = new Thickness(0, 2, 2, 2);
                lastBorder.CornerRadius = new CornerRadius(0, 5, 5, 0);
            }
        }
        private void _this_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateStackItems();
        }
        public override void OnApplyTemplate()
        {
            // Unhooking from the previous scroll viewer before the template is applied again keeps
            // Loaded from running UpdateStackItems through a discarded part.
            if (partScrollViewer != null)
            {
                partScrollViewer.Loaded -= _this_Loaded;
            }
            base.OnApplyTemplate();

            // The subscription below assumes the template provides a ScrollViewer named
            // PART_ScrollViewer.
            partScrollViewer = (GetTemplateChild("PART_ScrollViewer") as ScrollViewer);

            partScrollViewer.Loaded += _this_Loaded;
        }
    }
}
