/*
 * Mirrors a Selector's selection into a two-way bindable IList so a view model can read it. On
 * attach it builds a new ObservableCollection holding the current SelectedItem (if any), publishes
 * it through SelectedItems and subscribes to SelectionChanged. Each selection change then adds the
 * added items to that list and removes the removed ones. The change callback refuses to replace
 * one non-null list with another, so the list can be set when it is null or cleared to null on
 * detach.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace CalvoMex.MVVM.Behaviors
{
    public class BindableSelectedItemsBehavior : Behavior<Selector>
    {
        #region Properties
        public IList SelectedItems
        {
            get => (IList)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        public static DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
            "SelectedItems",
            typeof(IList),
            typeof(BindableSelectedItemsBehavior),
            new FrameworkPropertyMetadata(default(IList), SelectedItems_PropertyChanged) { BindsTwoWayByDefault = true });
        #endregion

        #region Methods
        /// <summary>
        /// The property may only be assigned while it is null, or cleared to null; any other later assignment throws.
        /// </summary>
        private static void SelectedItems_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Forbid Setting this property outside the class.
            if (e.OldValue != null && e.NewValue != null)
                throw new InvalidOperationException("SelectedItems DependencyProperty is read-only!");
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If the list was cleared to null, the changes are applied to a fresh collection,
            // which is published only after it has been filled.
            var selectedItems = SelectedItems ?? new ObservableCollection<object>();

            foreach (var item in e.AddedItems)
            {
                selectedItems.Add(item);
            }

            // Additions run before removals, so an item that appears in both lists of one event
            // ends up removed.
            foreach (var item in e.RemovedItems)
            {
                selectedItems.Remove(item);
            }

            // The new list is assigned only when none exists, because assigning over a non-null
            // list would make the change callback throw.
            if (SelectedItems == null)
                SelectedItems = selectedItems;
        }

        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                base.OnAttached();
                // Only the single SelectedItem is copied in, so the list starts with zero or one
                // item.
                var selectedItems = new ObservableCollection<object>();
                if (AssociatedObject.SelectedItem != null)
                {
                    selectedItems.Add(AssociatedObject.SelectedItem);
                }
                SelectedItems = selectedItems;
                AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                // Unsubscribing first stops any later selection event from writing into a list the
                // view model no longer gets; clearing to null is the one replacement the callback
                // allows.
                AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
                SelectedItems = null;
                base.OnDetaching();
            }
        }
        #endregion
    }
}
