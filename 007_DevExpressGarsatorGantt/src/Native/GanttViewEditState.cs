/*
 * Declares the base class for the Gantt view's edit states. Every Process method returns a
 * GanttViewEditState, so a caller switches states by keeping whatever a handler returns; returning
 * this keeps the current state. Subclasses override only the events they care about and inherit
 * no-op behavior for the rest.
 */
using System.Windows.Input;

namespace DevExpress.Garsator.Gantt.Native {
    /// <summary>
    /// Base of the view's edit states. Each input event goes to the current state, which returns
    /// the state that follows; by default a state ignores the event and stays. Escape cancels and
    /// Delete removes.
    /// </summary>
    internal abstract class GanttViewEditState {
        /// <summary>
        /// The view is fixed at construction, and the helper properties below read from it.
        /// </summary>
        protected GanttViewEditState(GanttView view) {
            View = view;
        }
        protected GanttView View { get; }
        /// <summary>
        /// These helpers read through View on every access, so they always reflect the view's
        /// current services and controls rather than values cached when the state was created.
        /// </summary>
        protected MouseService MouseService => View.MouseService;
        protected NavigationController NavigationController => View.NavigationController;
        protected GanttRowsPanelContainerControl ConnectorsControl => View.GanttRowsPanelContainerControl;
        /// <summary>
        /// The mouse position is taken relative to the view itself, not to any row or child
        /// control.
        /// </summary>
        protected System.Windows.Point GetViewMousePosition() => MouseService.GetMousePosition(View);
        /// <summary>
        /// Both flags default to true; a state overrides them to report false while it is active.
        /// </summary>
        internal virtual bool AllowNavigation { get { return true; } }
        internal virtual bool AllowUIUpdate { get { return true; } }
        /// <summary>
        /// In the base class, Cancel and OnRemoveKey return this, so Escape and Delete change
        /// nothing unless a subclass overrides them.
        /// </summary>
        protected virtual GanttViewEditState Cancel() { return this; }
        protected virtual GanttViewEditState OnRemoveKey() { return this; }
        internal virtual GanttViewEditState ProcessKeyDown(Key key) {
            switch(key) {
                case Key.Escape: return Cancel();
                case Key.Delete: return OnRemoveKey();
                default: return this;
            }
        }
        /// <summary>
        /// Losing the mouse capture with the left button up ends the edit as a cancel.
        /// </summary>
        internal virtual GanttViewEditState ProcessLostMouseCapture(MouseButtonState leftButtonState) {
            // If the left button is still pressed when capture is lost, the state is kept rather
            // than cancelled.
            return leftButtonState == MouseButtonState.Released ? Cancel() : this;
        }
        internal virtual GanttViewEditState ProcessViewMouseMove() { return this; }
        internal virtual GanttViewEditState ProcessViewMouseUp() { return this; }
        internal virtual GanttViewEditState ProcessNavigation() { return this; }
        internal virtual GanttViewEditState ProcessRowControlMouseEnter(GanttRowControl rowControl) { return this; }
        internal virtual GanttViewEditState ProcessRowControlMouseLeave(GanttRowControl rowControl) { return this; }
        internal virtual GanttViewEditState ProcessOutputConnectorDragThumbMouseDown(OutputConnectorDragThumb thumb) { return this; }
        internal virtual GanttViewEditState ProcessConnectorDragThumbMouseEnter(ConnectorDragThumbBase thumb) { return this; }
        internal virtual GanttViewEditState ProcessConnectorDragThumbMouseLeave(ConnectorDragThumbBase thumb) { return this; }
        internal virtual GanttViewEditState ProcessFakeOutputConnectorDragThumbShown(OutputConnectorDragThumb thumb, GanttConnector connector) { return this; }
        internal virtual GanttViewEditState ProcessConnectorMouseEnter(GanttConnector connector) { return this; }
        internal virtual GanttViewEditState ProcessConnectorMouseLeave(GanttConnector connector) { return this; }
        internal virtual GanttViewEditState ProcessStripLineMouseEnter(StripLineControl stripLine) { return this; }
        internal virtual GanttViewEditState ProcessStripLineMouseLeave(StripLineControl stripLine) { return this; }
        /// <summary>
        /// The task-value edit passes the dragged value as a double at begin, changing and finish;
        /// the base class ignores all three.
        /// </summary>
        internal virtual GanttViewEditState ProcessTaskValueBeginEdit(GanttTaskDragThumb thumb, GanttTaskInteractionControl interactionControl, double value) { return this; }
        internal virtual GanttViewEditState ProcessTaskValueChanging(double value) { return this; }
        internal virtual GanttViewEditState ProcessTaskValueFinishEdit(double value) { return this; }
        /// <summary>
        /// These hooks return void, so unlike the Process methods they cannot change the state;
        /// both are empty by default.
        /// </summary>
        internal virtual void ApplyForVisibleNode(GanttRowData rowData) { }
        internal virtual void ApplyForInvisibleNode(GanttRowData rowData) { }
    }
}
