/*
 * Joins a row of DRADAVOTabItemGroup controls into one bar by restyling each group's RadiusBorder.
 * A lone group gets a fully rounded border. Otherwise the first group is rounded on the left, the
 * last on the right, and those between are square. UpdateStackItems runs when StackItems is
 * assigned through its property and again when the control loads; adding items to the existing
 * collection does not trigger it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
    public partial class DRADAVOTabItemPanel : UserControl
    {
        #region dependency properties

        public static readonly DependencyProperty StackItemsProperty = DependencyProperty.Register(
            "StackItems", typeof(Collection<object>), typeof(DRADAVOTabItemPanel));

        #endregion

        public Collection<object> StackItems
        {
            get => (Collection<object>)GetValue(StackItemsProperty);
            set
            {
                // XAML and bindings set dependency properties through SetValue directly and skip
                // this setter, so in those cases only the Loaded handler applies the styling.
                SetValue(StackItemsProperty, value);
                UpdateStackItems();
            }
        }

        public DRADAVOTabItemPanel()
        {
            // Set before InitializeComponent; the collection is empty, so UpdateStackItems returns
            // at once, before any named elements exist.
            StackItems = new Collection<object>();
            InitializeComponent();
        }

        private void UpdateStackItems()
        {
            if (StackItems.Count() == 0) return;

            if (StackItems.Count == 1)
            {
                // Items are expected to be DRADAVOTabItemGroup; any other type gives null here and
                // fails on the FindName call.
                var TabGroup = StackItems.First() as DRADAVOTabItemGroup;
                var RadiusBorder = (Border)TabGroup.FindName("RadiusBorder");

                RadiusBorder.Padding = new Thickness(1, 0, 1, 0);
                RadiusBorder.BorderThickness = new Thickness(2, 2, 2, 2);
                RadiusBorder.CornerRadius = new CornerRadius(5, 5, 5, 5);
            }
            else
            {
                // With two items the middle loop runs zero times; with four, indexes 1 and 2 get
                // square borders. The first and last items must be groups, while middle items of
                // other types are skipped.
                var FirstItemGroup = StackItems.First() as DRADAVOTabItemGroup;
                var LastItemGroup = StackItems.Last() as DRADAVOTabItemGroup;

                //// Set First Item Style To A Left Rounded Corner
                var FirstItemRadiusBorder = (Border)FirstItemGroup.FindName("RadiusBorder");

                FirstItemRadiusBorder.Padding = new Thickness(1, 0, 0, 0);
                FirstItemRadiusBorder.BorderThickness = new Thickness(2, 2, 0, 2);
                FirstItemRadiusBorder.CornerRadius = new CornerRadius(5, 0, 0, 5);

                //// Set Middle Item Styles To A Regular Square Border
                for (int i = 1; i < StackItems.Count() - 1; i++)
                {
                    var MiddleItemGroup = StackItems[i] as DRADAVOTabItemGroup;

                    if (MiddleItemGroup != null)
                    {
                        var MiddleItemRadiusBorder = (Border)MiddleItemGroup.FindName("RadiusBorder");

                        // Middle items keep whatever CornerRadius they had. They get vertical
                        // padding only and no side borders, so they meet their neighbours' open
                        // edges.
                        MiddleItemRadiusBorder.Padding = new Thickness(0, 1, 0, 1);
                        MiddleItemRadiusBorder.BorderThickness = new Thickness(0, 2, 0, 2);
                    }
                }

                //// Set Last Items Style To A Right Rounded Corner 
                var LastItemRadiusBorder = (Border)LastItemGroup.FindName("RadiusBorder");

                LastItemRadiusBorder.Padding = new Thickness(0, 0, 1, 0);
                LastItemRadiusBorder.BorderThickness = new Thickness(0, 2, 2, 2);
                LastItemRadiusBorder.CornerRadius = new CornerRadius(0, 5, 5, 0);
            }
        }

        private void _this_Loaded(object sender, RoutedEventArgs e)
        {
            // By Loaded the named elements exist, and this covers values set without the CLR
            // setter.
            UpdateStackItems();
        }
    }
}
