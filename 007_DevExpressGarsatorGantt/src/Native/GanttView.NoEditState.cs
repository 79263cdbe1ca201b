/*
 * Drives the Gantt view's edit state machine: each Process method gets a mouse or key event and
 * returns the state that handles the next one. NoEditState is the idle state. It tracks strip-line
 * tooltips, connector highlighting and thumb hover, and it hands off to the task-editing states or
 * to ConnectorDraggingState. ConnectorDraggingState never mutates itself: each event returns this
 * or a copy with a new active node, active thumb or ConnectionState, and every copy shares one
 * ScrollTimer. On mouse up or cancel it raises the link events, applies the change and returns to
 * NoEditState. ConnectionStateExtensions match the old and new ConnectionState as a pair to pick
 * the side effects of a transition.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm.Gantt;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Core.Native;
using DevExpress.Garsator.Gantt.Localization;

namespace DevExpress.Garsator.Gantt.Native {
    internal class NoEditState : GanttViewEditState {
        /// <summary>
        /// Holds the action returned by View.ShowStripLineToolTip; invoking it stops a tooltip that
        /// was started for the previous strip line.
        /// </summary>
        Action cancelStripLineShowing;
        StripLineControl currentStripLine;
        /// <summary>
        /// Setting the same line again does nothing, so moving within one strip line does not
        /// restart its tooltip.
        /// </summary>
        StripLineControl CurrentStripLine {
            get {
                return currentStripLine;
            }
            set {
                if(currentStripLine == value)
                    return;
                currentStripLine = value;
                OnCurrentStripLineChanged();
            }
        }
        internal NoEditState(GanttView view)
            : base(view) {
        }
        GanttViewEditState GoToState(Func<GanttViewEditState> transition) {
            // Stays in this state while a cell editor holds an error or the view refuses the UI
            // update, so no drag or delete starts over an invalid edit; the transition runs only
            // when both checks pass.
            return View.HasCellEditorError || !View.RequestUIUpdate() ? this : transition();
        }
        /// <summary>
        /// Return runs the first lambda when thumb.Connector is not null. A thumb on an existing
        /// connector is only recorded, and the drag for it starts in
        /// ProcessFakeOutputConnectorDragThumbShown. A thumb without a connector starts a new-link
        /// drag right away.
        /// </summary>
        internal override GanttViewEditState ProcessOutputConnectorDragThumbMouseDown(OutputConnectorDragThumb thumb) {
            return GoToState(() =>
                thumb.Connector.Return(x => BeginConnectorDrag(x),
                                       () => DragConnector(thumb)));
        }
        /// <summary>
        /// The thumb's center x, measured relative to ConnectorsControl, is turned into a Gantt
        /// point on the given node's row, so the preview line starts at the middle of the thumb.
        /// </summary>
        GanttPointF GetConnectorStartPoint(OutputConnectorDragThumb thumb, GanttNode node) {
            Rect r = LayoutHelper.GetRelativeElementRect(thumb, ConnectorsControl);
            return View.Viewport.ToGanttPointF(node, r.CenterX());
        }
        GanttViewEditState DragConnector(OutputConnectorDragThumb thumb) {
            GanttRowData rowData = thumb.GetRowData();
            GanttNode startNode = rowData.Node();
            // For a new link, the thumb's own node is both the predecessor and the first active
            // node. There is no connector data, and nothing extra needs to run after the mouse is
            // captured.
            return ShowConnectorPreview(thumb, rowData, startNode, startNode, null, rowData.ShowOutputConnectorThumb, () => { });
        }
        /// <summary>
        /// Shared start of new-link and existing-link drags. It sets up the preview and the begin
        /// event, then returns the dragging state in ConnectionState.Drag with no active thumb.
        /// </summary>
        GanttViewEditState ShowConnectorPreview(OutputConnectorDragThumb thumb, GanttRowData rowData, GanttNode predecessor, GanttNode activeNode, GanttConnectorData connectorData,
                                                ConnectorThumbKind allowedThumbKind, Action afterMouseCapture) {
            ConnectorPointType startPointType = thumb.ThumbKind;
            GanttPointF pointF = GetConnectorStartPoint(thumb, predecessor);
            // The view captures its whole subtree, so moves and the final mouse up reach the view
            // even when the pointer is over another element or outside the view.
            MouseService.Capture(View, CaptureMode.SubTree);
            afterMouseCapture();
            rowData.ShowOutputConnectorThumbOnly(startPointType, allowedThumbKind);
            ConnectorsControl.IsEditing = true;
            View.GanttRowsPanelBackgroundControl.IsEditing = true;
            ConnectorsControl.ShowConnectorPreview(GetViewMousePosition());
            // For a new link connectorData is null, so the content, the successor and the link
            // type all go to the event as null.
            View.RaiseBeginPredecessorLinkEdit(connectorData?.Content, predecessor, connectorData?.EndNode.ToRight(), connectorData?.LinkType);
            // The new ScrollTimer belongs to the chain of dragging states from here on, and
            // EndDrag destroys it.
            return new ConnectorDraggingState(View, predecessor, startPointType, pointF, activeNode, null, connectorData, new ScrollTimer(),
                ConnectionState.Drag, allowedThumbKind);
        }
        internal override GanttViewEditState ProcessStripLineMouseEnter(StripLineControl stripLine) {
            CurrentStripLine = stripLine;
            return base.ProcessStripLineMouseEnter(stripLine);
        }
        internal override GanttViewEditState ProcessStripLineMouseLeave(StripLineControl stripLine) {
            CurrentStripLine = null;
            return base.ProcessStripLineMouseLeave(stripLine);
        }
        /// <summary>
        /// Clearing the strip line on navigation hides its tooltip, because the mouse is no longer
        /// known to be over it.
        /// </summary>
        internal override GanttViewEditState ProcessNavigation() {
            CurrentStripLine = null;
            return base.ProcessNavigation();
        }
        /// <summary>
        /// A null strip line cancels any tooltip still pending and hides the shown one. Any other
        /// strip line starts its tooltip.
        /// </summary>
        void OnCurrentStripLineChanged() { 
            if(CurrentStripLine == null) {
                cancelStripLineShowing?.Invoke();
                GanttViewExtensions.HideStripLineToolTip(View);
                return;
            }
            // The position getter is passed as a delegate, not as a point, so the tooltip code can
            // read the mouse position at the time it uses it.
            cancelStripLineShowing = View.ShowStripLineToolTip(CurrentStripLine, GetViewMousePosition);
        }

        internal override GanttViewEditState ProcessRowControlMouseEnter(GanttRowControl rowControl) {
            rowControl.GetRowData().ShowOutputThumbsOnly(View);
            return this;
        }
        internal override GanttViewEditState ProcessRowControlMouseLeave(GanttRowControl rowControl) {
            rowControl.GetRowData().HideAllThumbs();
            return this;
        }
        /// <summary>
        /// The strip-line tooltip is hidden even when GoToState refuses the edit.
        /// </summary>
        internal override GanttViewEditState ProcessTaskValueBeginEdit(GanttTaskDragThumb thumb, GanttTaskInteractionControl interactionControl, double value) {
            View.GanttRowsPanelContainerControl.HideStripLineToolTip();
            return GoToState(() => {
                MouseService.Capture(thumb, CaptureMode.Element);
                // A MinDragDistance of 0 means any movement is a drag, so editing starts at once
                // with the start and current values equal. Otherwise WaitingForTaskDragState holds
                // until the value moves farther than that distance.
                if(thumb.ThumbKind.MinDragDistance == 0.0)
                    return TaskEditingState.Create(View, interactionControl.GetRowData(), value, value, thumb.ThumbKind, interactionControl, thumb);
                return new WaitingForTaskDragState(View, interactionControl.GetRowData(), value, thumb.ThumbKind, interactionControl, thumb);
            });
        }
        /// <summary>
        /// The current task is removed only when GoToState allows the transition; the base handling
        /// of the key then runs.
        /// </summary>
        protected override GanttViewEditState OnRemoveKey() {
            return GoToState(() => {
                View.RemoveCurrentTask();
                return base.OnRemoveKey();
            });
        }
        /// <summary>
        /// Decides whether a hovered connector may be edited or deleted. Both flags start as
        /// whether the end node accepts connections, and the query event's handlers may change
        /// either one by ref. The flags are stored on the connector data: in
        /// ConnectorDraggingState, AllowEdit controls whether other rows offer thumbs, and
        /// AllowDelete enables the Remove state.
        /// </summary>
        internal override GanttViewEditState ProcessConnectorMouseEnter(GanttConnector connector) {
            GanttConnectorData connectorData = connector.GetConnectorData();
            GanttNode endNode = connectorData.EndNode.ToRight();
            bool allowEdit = View.CanConnectToNode(endNode);
            bool allowDelete = allowEdit;
            View.RaiseQueryAllowPredecessorLinkEdit(connectorData.Content, connectorData.BeginNode.ToRight(), endNode, connectorData.LinkType, ref allowEdit, ref allowDelete);
            connector.IsHighlighted = allowEdit || allowDelete;
            connectorData.AllowDelete = allowDelete;
            connectorData.AllowEdit = allowEdit;
            return base.ProcessConnectorMouseEnter(connector);
        }
        internal override GanttViewEditState ProcessConnectorMouseLeave(GanttConnector connector) {
            connector.IsHighlighted = false;
            return base.ProcessConnectorMouseLeave(connector);
        }
        /// <summary>
        /// No drag begins here: the connector is only parked on ConnectorsControl, and the state
        /// stays idle.
        /// </summary>
        GanttViewEditState BeginConnectorDrag(GanttConnector connector) {
            ConnectorsControl.FakeRowDataConnector = connector;
            return this;
        }
        /// <summary>
        /// Starts the drag for an existing link from its begin node's row. The data is marked as
        /// editing, the parked connector is cleared, and there is no active node yet. Both thumb
        /// kinds are allowed, and the connector's highlight is cleared right after the mouse is
        /// captured.
        /// </summary>
        internal override GanttViewEditState ProcessFakeOutputConnectorDragThumbShown(OutputConnectorDragThumb thumb, GanttConnector connector) {
            GanttConnectorData data = connector.GetConnectorData();
            GanttNode node = data.BeginNode.ToRight();
            data.IsEditing = true;
            ConnectorsControl.FakeRowDataConnector = null;
            return ShowConnectorPreview(thumb, View.GetRowData(node), node, null, data, 
                ConnectorThumbKind.Both, () => connector.IsHighlighted = false);
        }
        /// <summary>
        /// A thumb without row data keeps its own IsActive flag. Otherwise the row records the
        /// active thumb kind, where null means no thumb is active.
        /// </summary>
        void SetThumbState(ConnectorDragThumbBase thumb, ConnectorPointType? activeThumbKind) {
            GanttRowData rowData = thumb.GetRowData();
            if(rowData == null) {
                thumb.IsActive = activeThumbKind != null;
                return;
            }
            rowData.ActiveConnectorThumb = activeThumbKind;
        }
        internal override GanttViewEditState ProcessConnectorDragThumbMouseEnter(ConnectorDragThumbBase thumb) {
            SetThumbState(thumb, thumb.ThumbKind);
            return base.ProcessConnectorDragThumbMouseEnter(thumb);
        }
        internal override GanttViewEditState ProcessConnectorDragThumbMouseLeave(ConnectorDragThumbBase thumb) {
            SetThumbState(thumb, null);
            return base.ProcessConnectorDragThumbMouseLeave(thumb);
        }
    }

    /// <summary>
    /// Matches a transition as a (from, to) pair. Match runs its action and returns null on the
    /// first exact hit, and returns the pair unchanged otherwise. After a hit, the null makes every
    /// later Match and MatchDefault skip. For example, Drag to Scroll misses the first Match,
    /// starts the timer in the second, and nothing after it runs.
    /// </summary>
    static class ConnectionStateExtensions {
        public static Tuple<ConnectionState, ConnectionState> MatchWith(this ConnectionState from, ConnectionState to) {
            return new Tuple<ConnectionState, ConnectionState>(from, to);
        }
        /// <summary>
        /// A null transition means an earlier Match already handled the pair, so this one passes
        /// null on without checking.
        /// </summary>
        public static Tuple<ConnectionState, ConnectionState> Match(this Tuple<ConnectionState, ConnectionState> transition, ConnectionState matchFrom, ConnectionState matchTo, Action action) {
            if(transition == null)
                return null;
            if(transition.Item1 == matchFrom && transition.Item2 == matchTo) {
                action();
                return null;
            }
            return transition;
        }
        /// <summary>
        /// Runs only when no Match hit. It always returns null, which ends the chain.
        /// </summary>
        public static Tuple<ConnectionState, ConnectionState> MatchDefault(this Tuple<ConnectionState, ConnectionState> transition, Action action) {
            if(transition != null)
                action();
            return null;
        }
        static bool IsScrolling(this ConnectionState connectionState) {
            return connectionState == ConnectionState.Scroll;
        }
        /// <summary>
        /// Carries the scroll mode over to a requested state. If exactly one of the old and new
        /// states is Scroll and the new one is not Remove, the old state decides. Old Scroll with
        /// new Drag gives Scroll, so the timer keeps running. Old Drag with new Scroll gives Drag.
        /// Any other pair returns the new state as it is, for example old Remove with new Drag
        /// gives Drag.
        /// </summary>
        public static ConnectionState KeepScrolling(this ConnectionState connectionState, ConnectionState newConnectionState) {
            return connectionState.IsScrolling() != newConnectionState.IsScrolling() && newConnectionState != ConnectionState.Remove ?
                connectionState.IsScrolling() ?
                    newConnectionState.WithScrolling() :
                    newConnectionState.WithoutScrolling() :
                newConnectionState;
        }
        public static bool Remove(this ConnectionState connectionState) {
            return connectionState == ConnectionState.Remove;
        }
        static ConnectionState WithScrolling(this ConnectionState connectionState) {
            return connectionState == ConnectionState.Drag ? ConnectionState.Scroll : connectionState;
        }
        static ConnectionState WithoutScrolling(this ConnectionState connectionState) {
            return connectionState == ConnectionState.Scroll ? ConnectionState.Drag : connectionState;
        }
    }

    /// <summary>
    /// Every field is readonly. Events produce copies through the With methods, and only
    /// WithNewConnectionState returns this when nothing changes.
    /// </summary>
    internal class ConnectorDraggingState : GanttViewEditState {
        /// <summary>
        /// For an existing link this is the link's end node; for a new link it is null.
        /// </summary>
        GanttNode Successor {
            get { return connectorData?.EndNode.ToRight(); }
        }
        /// <summary>
        /// Each tick scrolls by the pointer's distance past the bounds times this factor, so the
        /// farther out the pointer is, the faster the view scrolls.
        /// </summary>
        const double horizontalScrollAcceleration = 0.05;
        const double verticalScrollAcceleration = 0.05;
        internal override bool AllowNavigation {
            get { return false; }
        }
        internal override bool AllowUIUpdate {
            get {
                return true;
            }
        }

        readonly GanttPointF startPoint;
        readonly GanttNode startNode;
        readonly ConnectorPointType startPointType;
        readonly GanttNode activeNode;
        readonly ConnectorPointType? activeThumbType;
        readonly GanttConnectorData connectorData;
        readonly ScrollTimer scrollTimer;
        readonly ConnectionState connectionState;
        readonly ConnectorThumbKind allowedThumbKind;
        
        public ConnectorDraggingState(GanttView view, GanttNode startNode, ConnectorPointType startPointType, GanttPointF startPoint, GanttNode activeNode, 
            ConnectorPointType? activeThumbType, GanttConnectorData connectorData, ScrollTimer scrollTimer, ConnectionState connectionState, ConnectorThumbKind allowedThumbKind)
            : base(view) {
            this.startPoint = startPoint;
            this.startNode = startNode;
            this.startPointType = startPointType;
            this.activeNode = activeNode;
            this.activeThumbType = activeThumbType;
            this.connectorData = connectorData;
            this.scrollTimer = scrollTimer;
            this.connectionState = connectionState;
            this.allowedThumbKind = allowedThumbKind;
            // Every copy sets the shared timer's action to its own TimerTick.
            this.scrollTimer.SetAction(TimerTick);
        }
        /// <summary>
        /// The active thumb is reset to null because a thumb belongs to the row that was active
        /// before.
        /// </summary>
        ConnectorDraggingState WithNewActiveNode(GanttNode newActiveNode) {
            return new ConnectorDraggingState(View, startNode, startPointType, startPoint, newActiveNode, null, connectorData, scrollTimer, connectionState, allowedThumbKind);
        }
        /// <summary>
        /// OnChangeState runs on the old instance so that it can compare the current
        /// connectionState with the new one before the copy is made.
        /// </summary>
        ConnectorDraggingState WithNewActiveNodeAndConnectionState(GanttNode newActiveNode, ConnectionState newConnectionState) {
            OnChangeState(newConnectionState);
            return new ConnectorDraggingState(View, startNode, startPointType, startPoint, newActiveNode, null, connectorData, scrollTimer, newConnectionState, allowedThumbKind);
        }
        ConnectorDraggingState WithNewActiveThumbKind(ConnectorPointType ? newActiveThumbType) {
            return new ConnectorDraggingState(View, startNode, startPointType, startPoint, activeNode, newActiveThumbType, connectorData, scrollTimer, connectionState, allowedThumbKind);
        }
        /// <summary>
        /// The side effects run even when the state does not change; in that case MatchDefault
        /// refreshes the preview and the same instance is kept.
        /// </summary>
        ConnectorDraggingState WithNewConnectionState(ConnectionState newConnectionState) {
            OnChangeState(newConnectionState);
            return connectionState == newConnectionState ?
                this :
                new ConnectorDraggingState(View, startNode, startPointType, startPoint, activeNode, activeThumbType, connectorData, scrollTimer, newConnectionState, allowedThumbKind);
        }
        /// <summary>
        /// Clamps a point to the view's horizontal and vertical scroll bounds, each narrowed by the
        /// padding that the Inflate callbacks receive. If the horizontal bounds come out as [20,
        /// 780], then x = 800 becomes 780, and TimerTick scrolls using the difference of 20.
        /// </summary>
        protected Point CoercePoint(Point point) {
            Range<double> horizontalScrollBounds = 
                View.InflateHorizontalScrollBounds(x => new Range<double>(0d, x), (range, padding) => Range.Inflate(range, -padding));
            Range<double> verticalScrollBounds = 
                View.InflateVerticalScrollBounds(x => new Range<double>(0d, x), (range, padding) => Range.Inflate(range, -padding));
            return new Point(Range.Limit(horizontalScrollBounds, point.X), Range.Limit(verticalScrollBounds, point.Y));
        }
        void UpdateConnectorPreview(Point mousePosition) {
            // The start point is kept in Gantt coordinates and converted on each call, so the
            // line's start follows the row as the view scrolls.
            Point startPosition = View.Viewport.ToAbsoluteDisplayPoint(this.startPoint);
            ConnectorsControl.UpdateConnectorPreview(new[] { startPosition, mousePosition });
        }
        /// <summary>
        /// Rows that have no data, and the start node's own row, are skipped so the origin row
        /// keeps its single output thumb.
        /// </summary>
        void DoForNonActiveNode(GanttRowData rowData, Action<GanttRowData> action) {
            if(rowData == null || startNode == rowData.Node())
                return;
            action(rowData);
        }
        /// <summary>
        /// With a finish thumb, an existing link gives Change and a new link gives Create. Without
        /// one, Remove gives Delete. Otherwise the result is null, which EndDrag treats as
        /// cancelled.
        /// </summary>
        PredecessorLinkAction? CalculateLinkAction(ConnectorPointType? finishThumbKind) {
            return finishThumbKind
                .Return(_ => connectorData.Return(__ => PredecessorLinkAction.Change, () => PredecessorLinkAction.Create), 
                        () => connectionState.Remove() ? PredecessorLinkAction.Delete : default(PredecessorLinkAction?));
        }
        /// <summary>
        /// Ends every drag path and always returns to NoEditState.
        /// </summary>
        GanttViewEditState EndDrag(ConnectorPointType? finishThumbKind, bool cancel) {
            scrollTimer.Destroy();
            // Thumbs on the start row are hidden unless the pointer is still over that row; the
            // active row gets its output thumbs back.
            if(startNode != activeNode)
                View.GetRowData(startNode).HideAllThumbs();
            View.GetRowData(activeNode).ShowOutputThumbsOnly(View);
            ConnectorsControl.IsEditing = false;
            View.GanttRowsPanelBackgroundControl.IsEditing = false;
            ConnectorsControl.HideConnectorPreview();
            connectorData.Do(x => x.IsEditing = false);
            MouseService.Release();
            MouseService.SetCursor(null);
            // The link type follows from the start point type and the thumb released on, and the
            // finish thumb may be null.
            PredecessorLinkType? linkType = startPointType.GetLinkTypeFromStart(finishThumbKind);
            PredecessorLinkAction? linkAction = CalculateLinkAction(finishThumbKind);
            // Releasing a new link on empty space gives a null action, so the canceled event is
            // raised instead.
            if(!cancel && linkAction != null) {
                // Handlers may set cancel by ref, which skips changing the connector.
                View.RaisePredecessorLinkEdited(connectorData?.Content, startNode, Successor, activeNode, linkType, linkAction.Value, ref cancel);
                if(!cancel) {
                    // When both the target node and the link type are known, the connector is
                    // created or changed. Otherwise Remove deletes the existing connector by
                    // passing null.
                    if(activeNode != null && linkType != null)
                        View.ChangeConnector(new NewConnector(startNode, activeNode, linkType.Value), connectorData);
                    else if(connectionState.Remove())
                        View.ChangeConnector(null, connectorData);
                }
            } else {
                View.RaisePredecessorLinkEditCanceled(connectorData?.Content, startNode, Successor, linkType);
            }
            return new NoEditState(View);
        }

        /// <summary>
        /// Mouse up finishes with whatever thumb is under the pointer, or null when there is none.
        /// </summary>
        internal override GanttViewEditState ProcessViewMouseUp() {
            return EndDrag(activeThumbType, false);
        }
        /// <summary>
        /// IsEditing is set in NoEditState.ShowConnectorPreview and cleared in EndDrag, so a cancel
        /// after the drag has ended leaves the state as it is.
        /// </summary>
        protected override GanttViewEditState Cancel() {
            return ConnectorsControl.IsEditing ? EndDrag(null, true) : this;
        }
        /// <summary>
        /// Transition table: Drag to Remove hides the preview. Drag to Scroll starts the timer.
        /// Remove to Drag shows the preview, and Remove to Scroll also starts the timer. Scroll to
        /// Drag stops the timer, and Scroll to Remove stops it and hides the preview. Any other
        /// pair, including no change, refreshes the preview at the clamped mouse position.
        /// </summary>
        void OnChangeState(ConnectionState newConnectionState) {
            connectionState.MatchWith(newConnectionState)
                .Match(ConnectionState.Drag, ConnectionState.Remove, () => HideConnectorPreview()).Match(ConnectionState.Drag, ConnectionState.Scroll, () => scrollTimer.Start())
                .Match(ConnectionState.Remove, ConnectionState.Drag, () => ShowConnectorPreview()).Match(ConnectionState.Remove, ConnectionState.Scroll, () => {ShowConnectorPreview();scrollTimer.Start();})
                .Match(ConnectionState.Scroll, ConnectionState.Drag, () => scrollTimer.Stop()).Match(ConnectionState.Scroll, ConnectionState.Remove, () => {scrollTimer.Stop();HideConnectorPreview();})
                .MatchDefault(() => UpdateConnectorPreview());
            // The Remove cursor marks that releasing the mouse will delete the link; any other
            // state restores the default cursor.
            MouseService.SetCursor(newConnectionState.Remove() ? View.Cursors.Remove : null);
        }
        void ShowConnectorPreview() {
            ConnectorsControl.ShowConnectorPreview(GetValidConnectorPosition());
        }
        void HideConnectorPreview() {
            ConnectorsControl.HideConnectorPreview();
        }
        /// <summary>
        /// Entering a row makes its node the active node.
        /// </summary>
        internal override GanttViewEditState ProcessRowControlMouseEnter(GanttRowControl rowControl) {
            GanttRowData rowData = rowControl.GetRowData();
            GanttNode node = rowData.Node();
            // Other rows offer thumbs only during a new-link drag or an editable link drag. They
            // show both thumbs when the nodes may be connected, or none otherwise, and query
            // handlers may change that by ref.
            if(node != startNode && (connectorData == null || connectorData.AllowEdit)) {
                ConnectorThumbKind thumbKind = View.CanConnectNodes(startNode, node, Successor) && View.CanConnectToNode(node) ? 
                    ConnectorThumbKind.Both : ConnectorThumbKind.None;
                View.RaiseQueryAllowPredecessorEdit(node, startNode, ref thumbKind);
                rowData.ShowConnectorThumbsOnly(thumbKind);
            }
            // KeepScrolling(Drag) keeps a running scroll going and turns Remove back into Drag,
            // which shows the preview again.
            return WithNewActiveNodeAndConnectionState(node, connectionState.KeepScrolling(ConnectionState.Drag));
        }
        /// <summary>
        /// The start row's thumbs stay visible; the active node becomes null, and so does the
        /// active thumb.
        /// </summary>
        internal override GanttViewEditState ProcessRowControlMouseLeave(GanttRowControl rowControl) {
            DoForNonActiveNode(rowControl.GetRowData(), x => x.HideAllThumbs());
            return WithNewActiveNode(null);
        }
        /// <summary>
        /// Centers the tooltip on the visible part of the thumb. For example, with the thumb at
        /// Left 490 and Right 510 in a 500-wide control, the visible right edge is 500 and the
        /// visible width is 10. That gives an offset of 5.
        /// </summary>
        double GetToolTipOffset(ConnectorDragThumbBase thumb) {
            Rect thumbRect = LayoutHelper.GetRelativeElementRect(thumb, ConnectorsControl);
            double controlWidth = ConnectorsControl.RenderSize.Width;
            // The window-relative left only counts when it is negative, so a thumb that is fully
            // inside the window starts at 0.
            double visibleThumbLeft = Math.Min(thumb.GetLeftRelativeToWindow() ?? 0, 0),
                visibleThumbRight = Math.Min(thumbRect.Right, controlWidth),
                visibleThumbWidth = visibleThumbRight - thumbRect.Left,
                visibleThumbCenter = visibleThumbLeft + visibleThumbWidth / 2;
            // A thumb that starts left of the control (Left -10) adds half of that overshoot back:
            // the control shift is -5, so 5 is added to the center.
            double controlShift = Math.Min(thumbRect.Left / 2, 0),
                toolTipOffset = visibleThumbCenter - controlShift;
            return toolTipOffset;
        }
        /// <summary>
        /// On rows other than the start row, this marks the active thumb and shows a tooltip worded
        /// for editing or for creating a link. The preview thumb is hidden when the thumb does not
        /// allow the preview cursor.
        /// </summary>
        internal override GanttViewEditState ProcessConnectorDragThumbMouseEnter(ConnectorDragThumbBase thumb) {
            DoForNonActiveNode(thumb.GetRowData(), x => {
                x.ActiveConnectorThumb = thumb.ThumbKind;
                ConnectorsControl.ShowPreviewToolTip(startNode, x.Node(), connectorData, startPointType, thumb.ThumbKind, 
                    GanttControlLocalizer.GetString(connectorData.Return(_ => GanttControlStringId.ConnectorEditing, () => GanttControlStringId.NewConnectorCreating)),
                    thumb, GetToolTipOffset(thumb));
                if(!thumb.CanShowConnectorPreviewCursor) {
                    ConnectorsControl.HidePreviewThumb();
                }
            });
            // The thumb kind is recorded on every row, the start row included, and mouse up passes
            // it to EndDrag.
            return WithNewActiveThumbKind(thumb.ThumbKind);
        }
        /// <summary>
        /// Hides the tooltip and shows the preview thumb at the mouse position again, but only
        /// while the view still holds the capture.
        /// </summary>
        internal override GanttViewEditState ProcessConnectorDragThumbMouseLeave(ConnectorDragThumbBase thumb) {
            DoForNonActiveNode(thumb.GetRowData(), x => x.ActiveConnectorThumb = null);
            ConnectorsControl.HidePreviewToolTip();
            if(MouseService.IsMouseCaptured(View)) {
                ConnectorsControl.ShowPreviewThumb(GetViewMousePosition());
            }
            return WithNewActiveThumbKind(null);
        }
        /// <summary>
        /// When the view applies this state to a visible row, the start row gets back its single
        /// output thumb.
        /// </summary>
        internal override void ApplyForVisibleNode(GanttRowData rowData) {
            if(rowData.Node() == startNode)
                rowData.ShowOutputConnectorThumbOnly(startPointType, allowedThumbKind);
        }
        /// <summary>
        /// A delta of zero means the pointer is inside the bounds on that axis, so that axis does
        /// not scroll.
        /// </summary>
        void DoScrollAction(double scrollDelta, double scrollAcceleration, Action<double> scrollAction) {
            if(scrollDelta != 0d)
                scrollAction(scrollDelta * scrollAcceleration);
        }

        /// <summary>
        /// Each tick draws the preview to the clamped point and scrolls by the distance past the
        /// bounds times 0.05. An overshoot of 20 gives 1.0, and one of 6 gives 0.3.
        /// </summary>
        void TimerTick() {
            Point mousePos = GetViewMousePosition();
            Point coercedMousePos = CoercePoint(mousePos);
            UpdateConnectorPreview(coercedMousePos);
            DoScrollAction(mousePos.X - coercedMousePos.X, horizontalScrollAcceleration,
                offset => {
                    // Horizontal steps are rounded, with a magnitude of at least 1: 0.3 rounds to
                    // 0 and is raised to 1, while -2.6 becomes -3. A small overshoot still
                    // scrolls.
                    double delta = Math.Sign(offset) * Math.Max(1, Math.Abs(Math.Round(offset)));
                    NavigationController.Scroll(delta);
                });
            // The vertical offset is passed on without rounding.
            DoScrollAction(mousePos.Y - coercedMousePos.Y, verticalScrollAcceleration,
                offset => View.ChangeVerticalScrollOffsetBy(offset));
        }
        Point GetValidConnectorPosition() {
            return CoercePoint(GetViewMousePosition());
        }
        void UpdateConnectorPreview() {
            UpdateConnectorPreview(GetValidConnectorPosition());
        }
        /// <summary>
        /// Chooses the connection state from where the pointer is on each move.
        /// </summary>
        internal override GanttViewEditState ProcessViewMouseMove() {
            Point mousePos = GetViewMousePosition();
            Range<double> verticalRange = new Range<double>(1, View.ScrollContentPresenter.RenderSize.Height);
            // Remove applies only to an existing, deletable link whose pointer is outside the
            // vertical range [1, height]; for example, y = 0 over the top edge counts as outside.
            bool showRemovePreview = connectorData != null && connectorData.AllowDelete && !Range.Contains(verticalRange, mousePos.Y);
            return showRemovePreview ?
                WithNewConnectionState(ConnectionState.Remove) :
                WithNewConnectionState(mousePos != CoercePoint(mousePos) ? ConnectionState.Scroll : ConnectionState.Drag);
        }
    }
}
