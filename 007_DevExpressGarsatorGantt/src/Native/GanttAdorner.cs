/*
 * Adorner that hosts one child element over a parent element, plus an optional tooltip flyout.
 * Each child is added both as a visual child of the adorner and as a logical child of the adorned
 * element, and RemoveChild undoes both. Update runs a caller callback on the child, stores a new
 * layout function and requests a new arrange. ShowToolTip creates the flyout once, UpdateToolTip
 * refreshes its data, and HideToolTip removes it. Detach removes only the main child and leaves
 * any flyout in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Bars;

namespace DevExpress.Garsator.Gantt.Native {
    class GanttAdorner<TParent, TChild> : Adorner
        where TParent : UIElement, ILogicalChildrenContainer
        where TChild : UIElement {
        TChild visualChild;
        GanttEditFlyoutControlBase flyout;
        /// <summary>
        /// Maps the adorner's final size to the rectangle the child is arranged in. When null,
        /// ArrangeOverride uses the whole adorner.
        /// </summary>
        Func<Size, Rect> calculateChildLayout;

        /// <summary>
        /// The child count and GetVisualChild both walk the same sequence: the main child first,
        /// then the flyout, each only when non-null, giving 0, 1 or 2 children.
        /// </summary>
        protected override int VisualChildrenCount => ChildrenInternal.Count();
        protected override Visual GetVisualChild(int index) => ChildrenInternal.ElementAt(index);
        IEnumerable<UIElement> ChildrenInternal => visualChild.YieldIfNotNull<UIElement>().Concat<UIElement>(flyout.YieldIfNotNull());
        /// <summary>
        /// Returns the adorned element typed as TParent, whose ILogicalChildrenContainer members
        /// are used by AddChild and RemoveChild.
        /// </summary>
        new TParent AdornedElement => (TParent)(object)base.AdornedElement;

        internal GanttAdorner(TParent adornerTarget, TChild visualChild, Func<Size, Rect> calculateChildLayout = null) : base(adornerTarget) {
            this.visualChild = visualChild;
            this.calculateChildLayout = calculateChildLayout;
            // The child is attached once, at construction. Later changes go through Update, not by
            // replacing the child.
            AddChild(visualChild);
        }

        void AddChild(UIElement child) {
            AddVisualChild(child);
            AdornedElement.AddLogicalChild(child);
        }

        void RemoveChild(UIElement child) {
            RemoveVisualChild(child);
            AdornedElement.RemoveLogicalChild(child);
        }

        internal void Detach() {
            RemoveChild(visualChild);
            // Clearing the field keeps the child out of the child count, Measure and Arrange after
            // it has been removed.
            visualChild = null;
        }

        internal void Update(Action<TChild> update, Func<Size, Rect> calculateChildLayout) {
            // The callback sees the current child before the new layout function is stored.
            // InvalidateArrange then makes the next ArrangeOverride use the new function.
            update(visualChild);
            this.calculateChildLayout = calculateChildLayout;
            InvalidateArrange();
        }

        protected override Size MeasureOverride(Size constraint) {
            visualChild?.Measure(constraint);
            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size finalSize) {
            // Without a layout function the child fills the adorner from the origin. For example,
            // a finalSize of 200 by 30 gives Rect(0, 0, 200, 30).
            var childLayout = calculateChildLayout.Return(x => x(finalSize), () => new Rect(new Point(), finalSize));
            visualChild?.Arrange(childLayout);
            return base.ArrangeOverride(finalSize);
        }

        void SetFlyoutInfo(GanttToolTipInfoBase info) {
            flyout.Do(x => x.DataContext = info);
        }

        internal void ShowToolTip(Func<TChild, GanttToolTipInfoBase> createToolTipInfo) {
            // A second call while a flyout exists does nothing, and a null factory leaves no
            // flyout. The factory is applied to the main child to build the info, which both
            // creates the flyout control and becomes its DataContext.
            if(flyout == null)
                createToolTipInfo.Do(x => {
                    var info = x(visualChild);
                    flyout = info.CreateFlyoutControl();
                    SetFlyoutInfo(info);
                    AddChild(flyout);
                });
        }

        internal void UpdateToolTip(Func<TChild, GanttToolTipInfoBase> createToolTipInfo) {
            // Replaces only the flyout's DataContext. When no flyout is shown, SetFlyoutInfo has
            // nothing to set.
            createToolTipInfo.Do(x => SetFlyoutInfo(x(visualChild)));
        }

        internal void HideToolTip() {
            flyout.Do(x => {
                RemoveChild(x);
                // The DataContext is cleared while flyout still refers to the control, before the
                // field is reset.
                SetFlyoutInfo(null);
                flyout = null;
            });
        }
    }
}
