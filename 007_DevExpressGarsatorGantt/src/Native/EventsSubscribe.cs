/*
 * Forwards mouse, context-menu and tooltip-lookup routed events that start on an EventsTarget
 * inside a source element onto a separate target element, so the target reacts as if it had been
 * hit itself. Subscribe attaches handlers to both elements and shares one list between them, which
 * records events the target already received on its own so the forwarded copy of the same event is
 * dropped. The tooltip-lookup event is taken from ToolTipService's non-public static field and
 * wrapped in FindToolTipEventArgs, which reaches the args' non-public TargetElement through
 * reflection. A class handler also suppresses tooltips on highlighted connectors.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Mvvm.Native;

namespace DevExpress.Garsator.Gantt.Native {
    static class EventsSubscribe {
        static readonly RoutedEvent FindToolTipEvent;

        static EventsSubscribe() {
            // The event's handler type is not public either, so every handler for it is built by
            // CreateToolTipHandlerDelegate.
            FindToolTipEvent = (RoutedEvent)typeof(ToolTipService).GetField("FindToolTipEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(typeof(ToolTipService));
            // A class handler runs for every GanttConnector instance before any handler added to
            // that instance.
            EventManager.RegisterClassHandler(typeof(GanttConnector), FindToolTipEvent, CreateToolTipHandlerDelegate(ConnectorToolTipEvent));
        }

        static Delegate CreateToolTipHandlerDelegate(Action<FindToolTipEventArgs> handler) {
            Action<object, RoutedEventArgs> routedHandler = (sender, e) => handler(new FindToolTipEventArgs(e));

            // Rebinds the lambda's method to the event's own HandlerType so AddHandler accepts it;
            // CreateDelegate succeeds only while the lambda's parameters stay compatible with that
            // type's signature.
            return Delegate.CreateDelegate(FindToolTipEvent.HandlerType, routedHandler.Target, routedHandler.Method);
        }

        static void ConnectorToolTipEvent(FindToolTipEventArgs e) {
            GanttConnector connector = e.Source as GanttConnector;
            // A highlighted connector gets no tooltip: the target is cleared and the lookup is
            // marked handled so it stops there.
            if (connector != null && connector.IsHighlighted) {
                e.TargetElement = null;
                e.Handled = true;
            }
        }

        public static void Subscribe(UIElement eventsSource, FrameworkElement eventsTarget, params RoutedEvent[] alreadyReceivedEvents) {
            if (eventsTarget == null)
                return;
            // Copy of alreadyReceivedEvents, captured by the handlers below and used as a
            // multiset. Example: the target receives MouseMove directly, so MouseMoveEvent is
            // added; when that move later reaches the source, CloneEvent removes the entry and
            // does not raise it a second time.
            List<RoutedEvent> originalSourceEvents = new List<RoutedEvent>(alreadyReceivedEvents);
            RegisterEventsHandler(eventsTarget, new MouseEventHandler((source, e) => {
                // Synthetic enter/leave args and events that came from an EventsTarget reached the
                // target by forwarding, so they are not counted as direct.
                if (!(e is GanttForUserOnlyEnterLeaveEventArgs) && !(e.OriginalSource is EventsTarget))
                    originalSourceEvents.Add(e.RoutedEvent);
            }),
              UIElement.PreviewMouseMoveEvent, UIElement.MouseMoveEvent, UIElement.MouseEnterEvent, UIElement.MouseLeaveEvent);
            // Enter and leave on an EventsTarget arrive only as InternalMouseEnterLeave; they are
            // rewrapped as MouseEventArgs for the target, and Handled stops the internal event
            // from bubbling further.
            eventsSource.AddHandler(EventsTarget.InternalMouseEnterLeaveEvent, new GanttInternalMouseEventHandler((source, e) => {
                CloneEvent(originalSourceEvents, eventsTarget, new GanttForUserOnlyEnterLeaveEventArgs((MouseEventArgs)e.SourceArgs));
                e.Handled = true;
            }));

            RegisterEventsHandler(eventsSource, new MouseButtonEventHandler((source, e) => CloneEvent(eventsTarget, e)),
                UIElement.MouseUpEvent, UIElement.PreviewMouseUpEvent, UIElement.MouseDownEvent, UIElement.PreviewMouseDownEvent);
            RegisterEventsHandler(eventsSource, new ContextMenuEventHandler((source, e) => CloneEvent(eventsTarget, e)),
                FrameworkElement.ContextMenuOpeningEvent, FrameworkElement.ContextMenuClosingEvent);
            // Moves go through the shared list; button and context-menu events above are forwarded
            // without that check.
            RegisterEventsHandler(eventsSource, new MouseEventHandler((source, e) => CloneEvent(originalSourceEvents, eventsTarget, e)),
                UIElement.PreviewMouseMoveEvent, UIElement.MouseMoveEvent);
            eventsSource.AddHandler(FindToolTipEvent, CreateToolTipHandlerDelegate(e => CloneFindToolTipEvent(eventsTarget, e)));
        }

        static void CloneFindToolTipEvent(FrameworkElement eventsTarget, FindToolTipEventArgs e) {
            if (e.OriginalSource is EventsTarget) {
                // The target takes over the tooltip lookup only when it exists and has a ToolTip
                // set; otherwise the lookup is left unchanged.
                eventsTarget.Do(x => x.ToolTip.Do(_ => e.TargetElement = x));
            }
        }

        static void CloneEvent(UIElement eventsTarget, RoutedEventArgs e) {
            // The same args instance is raised again on the target, so handlers there see the
            // EventsTarget as OriginalSource.
            if (!e.Handled && e.OriginalSource is EventsTarget) {
                eventsTarget?.RaiseEvent(e);
            }
        }

        static void CloneEvent(List<RoutedEvent> sourceEvents, UIElement eventsTarget, RoutedEventArgs e) {
            // Remove consumes one matching entry, so each directly received event cancels exactly
            // one forwarded copy.
            if (!sourceEvents.Remove(e.RoutedEvent))
                CloneEvent(eventsTarget, e);
        }

        static void RegisterEventsHandler(UIElement eventsSource, Delegate handler, params RoutedEvent[] events) {
            // One delegate serves every listed event, so its type must match the handler type of
            // each.
            events.ForEach(x => eventsSource.AddHandler(x, handler));
        }
    }
    class FindToolTipEventArgs {
        readonly PropertyInfo targetElementProperty;
        readonly RoutedEventArgs sourceEventArgs;
        public FindToolTipEventArgs(RoutedEventArgs sourceEventArgs) {
            this.sourceEventArgs = sourceEventArgs;
            targetElementProperty = sourceEventArgs.GetType().GetProperty("TargetElement", BindingFlags.Instance | BindingFlags.NonPublic);
        }
        public bool Handled {
            get { return sourceEventArgs.Handled; }
            set { sourceEventArgs.Handled = value; }
        }
        public RoutedEvent RoutedEvent { get { return sourceEventArgs.RoutedEvent; } }
        public object Source { get { return sourceEventArgs.Source; } }
        public object OriginalSource { get { return sourceEventArgs.OriginalSource; } }
        public DependencyObject TargetElement {
            get { return (DependencyObject)targetElementProperty.GetValue(sourceEventArgs); }
            set { targetElementProperty.SetValue(sourceEventArgs, value); }
        }
    }

    class GanttInternalMouseEventArgs : RoutedEventArgs {
        public MouseEventArgs SourceArgs { get; }

        internal GanttInternalMouseEventArgs(RoutedEvent routedEvent, object source, MouseEventArgs sourceArgs)
            : base(routedEvent, source) {
            SourceArgs = sourceArgs;
        }
    }

    class GanttForUserOnlyEnterLeaveEventArgs : MouseEventArgs {
        internal GanttForUserOnlyEnterLeaveEventArgs(MouseEventArgs sourceArgs)
            : base(sourceArgs.MouseDevice, sourceArgs.Timestamp, sourceArgs.StylusDevice) {
            RoutedEvent = sourceArgs.RoutedEvent;
            Source = sourceArgs.Source;
        }
    }
}
