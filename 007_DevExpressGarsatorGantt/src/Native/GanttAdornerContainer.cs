/*
 * Shows one WPF adorner above a parent element and owns it until it is hidden, so repeated Show
 * calls cannot stack adorners. GanttAdornerContainer wraps a caller-built child element and can
 * also show a tooltip for it. GanttFlyoutAdornerContainer instead builds its child from a
 * tooltip-info object, which then serves as the child's DataContext. In both classes Show creates
 * the adorner, Update and Hide act on it, and Hide drops the reference so a later Show builds a
 * fresh one. The adorner layer is looked up on every call, so it follows the parent's current
 * visual tree.
 */
namespace DevExpress.Garsator.Gantt.Native {
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media.Animation;
    using DevExpress.Mvvm.Native;
    using DevExpress.Utils;
    using DevExpress.Garsator.Bars;
    using DevExpress.Garsator.Core;
    using DevExpress.Garsator.Core.Native;

    class GanttAdornerContainer<TParent, TChild> where TParent : UIElement, ILogicalChildrenContainer where TChild : UIElement {
        /// <summary>
        /// AdornerLayer's non-public instance Add is fetched by reflection once, on first use, so
        /// an adorner can be inserted with an explicit z-order; if the lookup yields null, Show
        /// skips adding.
        /// </summary>
        readonly static Lazy<MethodInfo> AddAdorner = new Lazy<MethodInfo>(() => typeof(AdornerLayer).GetMethod("Add", BindingFlags.Instance | BindingFlags.NonPublic));
        GanttAdorner<TParent, TChild> adorner;

        readonly TParent parent;
        AdornerLayer AdornerLayer => AdornerLayer.GetAdornerLayer(parent);

        public GanttAdornerContainer(TParent parent) {
            this.parent = parent;
        }

        public void Show(Func<TChild> createChild,
            bool enableClip = false,
            Action<TParent, TChild> bindParentToChild = null,
            Func<TChild, GanttToolTipInfoBase> createToolTipInfo = null,
            AdornerZOrder zOrder = AdornerZOrder.Middle,
            Func<Size, Rect> calculateChildLayout = null) {
            var adorner = AdornerLayer;
            // Show does nothing when an adorner is already shown or the parent has no adorner
            // layer, so a second Show neither replaces nor rebuilds the child; use Update, or Hide
            // then Show.
            if(this.adorner != null || adorner == null) return;
            var child = createChild();
            this.adorner = new GanttAdorner<TParent, TChild>(parent, child, calculateChildLayout) { IsClipEnabled = enableClip };
            // Binding runs after the adorner exists but before it is added to the layer.
            bindParentToChild.Do(x => x(parent, child));
            // The z-order enum is passed as its integer value next to the adorner.
            AddAdorner.Value?.Invoke(adorner, new object[] { this.adorner, (int)zOrder });
            this.adorner.ShowToolTip(createToolTipInfo);
        }
        public void Hide() {
            // Without an adorner layer Hide returns early and the adorner reference is kept.
            if(adorner == null || AdornerLayer == null) return;
            HideToolTip();
            adorner.Detach();
            AdornerLayer.Remove(adorner);
            adorner = null;
        }
        /// <summary>
        /// No z-order is passed here, so an adorner shown through this method uses the Middle
        /// default.
        /// </summary>
        public void UpdateVisibility(bool isVisible, Func<TChild> createChild, bool enableClip = false, Action<TParent, TChild> bindParentToChild = null, Func<TChild, GanttToolTipInfoBase> createToolTipInfo = null, Func<Size, Rect> calculateChildLayout = null) {
            if(isVisible)
                Show(createChild, enableClip, bindParentToChild, createToolTipInfo, calculateChildLayout: calculateChildLayout);
            else
                Hide();
        }
        /// <summary>
        /// Does nothing while no adorner is shown.
        /// </summary>
        public void Update(Action<TChild> updateChild, Func<TChild, GanttToolTipInfoBase> createToolTipInfo = null, Func<Size, Rect> calculateChildLayout = null) {
            adorner.Do(x => {
                x.Update(updateChild, calculateChildLayout);
                x.UpdateToolTip(createToolTipInfo);
            });
        }
        public void ShowToolTip(Func<TChild, GanttToolTipInfoBase> createToolTipInfo) {
            adorner?.ShowToolTip(createToolTipInfo);
        }
        public void HideToolTip() {
            adorner?.HideToolTip();
        }
    }
    /// <summary>
    /// The flyout control comes from the tooltip info, which also becomes its DataContext; this
    /// adorner is added through the public AdornerLayer.Add with no z-order.
    /// </summary>
    class GanttFlyoutAdornerContainer<TParent, TToolTip> where TParent : UIElement, ILogicalChildrenContainer where TToolTip : GanttToolTipInfoBase {
        GanttAdorner<TParent, GanttEditFlyoutControlBase> adorner;

        readonly TParent parent;
        AdornerLayer AdornerLayer => AdornerLayer.GetAdornerLayer(parent);

        public GanttFlyoutAdornerContainer(TParent parent) {
            this.parent = parent;
        }

        public void Show(Func<TToolTip> createToolTipInfo) {
            var adornerLayer = AdornerLayer;
            if(adorner != null || adornerLayer == null) return;
            var toolTipInfo = createToolTipInfo();
            var toolTipControl = toolTipInfo.CreateFlyoutControl();
            toolTipControl.DataContext = toolTipInfo;
            adorner = new GanttAdorner<TParent, GanttEditFlyoutControlBase>(parent, toolTipControl, null);
            adornerLayer.Add(adorner);
        }
        public void Hide() {
            if(adorner == null || AdornerLayer == null) return;
            adorner.Detach();
            AdornerLayer.Remove(adorner);
            adorner = null;
        }
        public void Update(Func<TToolTip, TToolTip> createToolTipInfo) {
            // The new DataContext is produced from the current one, which must be a TToolTip
            // because Show assigned it.
            adorner.Update(x => x.DataContext = createToolTipInfo((TToolTip)x.DataContext), null);
        }
    }
}
