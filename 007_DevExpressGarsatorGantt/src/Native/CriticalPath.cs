/*
 * Marks the critical path of a Gantt tree in three passes. UpdateCriticalPath first has a
 * LatestNodesProcessor walk the tree, clearing IsCritical on every non-root node and its outgoing
 * connectors, while a mode-specific state collects the latest-finishing tasks and, for each
 * summary, its latest-finishing children. Each collected group of latest tasks then goes to
 * CriticalPathAlgorythm, which walks backwards through incoming connectors, sums durations and
 * lags, and keeps every route of the largest total. Every node and connector on those routes is
 * then flagged critical, with NodeStateManager bit sets and lookups, sized by the node count,
 * holding per-node state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.Native;

namespace DevExpress.Garsator.Gantt.Native {
    static class CriticalPath {
        /// <summary>
        /// Turns one sequence into a loop over pairs of values projected from each item, so callers
        /// consume (node, connector) or (group, lookup) pairs with a two-argument ForEach.
        /// </summary>
        class MultiValueEnumerator<TItem1, TItem2> {
            public static MultiValueEnumerator<TItem1, TItem2> Create<TEnumeratorItem>(IEnumerable<TEnumeratorItem> sourceEnumerable, Func<TEnumeratorItem, TItem1> nextItem1, Func<TEnumeratorItem, TItem2> nextItem2) {
                var enumerator = sourceEnumerable.GetEnumerator();
                return new MultiValueEnumerator<TItem1, TItem2>(
                    () => nextItem1(enumerator.Current),
                    () => nextItem2(enumerator.Current),
                    () => enumerator.MoveNext());
            }
            readonly Func<TItem1> nextItem1;
            readonly Func<TItem2> nextItem2;
            readonly Func<bool> moveNext;
            MultiValueEnumerator(Func<TItem1> nextItem1, Func<TItem2> nextItem2, Func<bool> moveNext) {
                this.nextItem1 = nextItem1;
                this.nextItem2 = nextItem2;
                this.moveNext = moveNext;
            }
            /// <summary>
            /// Both projections read the same Current item, so each call sees one consistent item;
            /// an empty source calls nothing.
            /// </summary>
            public void ForEach(Action<TItem1, TItem2> itemAction) {
                while(moveNext())
                    itemAction(nextItem1(), nextItem2());
            }
        }
        /// <summary>
        /// Depth-first search backwards from a group of latest-finishing tasks along incoming
        /// connectors, returning the routes with the greatest accumulated duration plus lag.
        /// </summary>
        class CriticalPathAlgorythm {
            /// <summary>
            /// Holds the route being explored as a stack of (connector, node) tuples, a bit set of
            /// the nodes on that route, and every route that reached the current maximum weight.
            /// </summary>
            class AlgorythmState {
                readonly NodeStateManager stateManager;
                TimeSpan maxWeight = TimeSpan.Zero;
                readonly List<Stack> maxRoutes = new List<Stack>();
                Stack currentRoute = new Stack();
                public AlgorythmState(int nodesCount) {
                    stateManager = new NodeStateManager(nodesCount);
                }
                /// <summary>
                /// Lighter routes are ignored, a heavier one discards all earlier ones, and an
                /// equal one is kept beside them: weights 4, 6, 6 leave two routes of 6. The clone
                /// is needed because currentRoute keeps changing as the search goes on.
                /// </summary>
                public void CheckMaxWeight(TimeSpan weight) {
                    if (weight < maxWeight)
                        return;
                    if (weight > maxWeight) {
                        maxWeight = weight;
                        maxRoutes.Clear();
                    }
                    maxRoutes.Add((Stack)currentRoute.Clone());
                }
                /// <summary>
                /// The bit marks only nodes on the current route, since PopRoutePath clears it
                /// again; a false result means the node is already on this route, which keeps the
                /// search from looping around a connector cycle.
                /// </summary>
                public bool PushRoutePath(GanttNode node, GanttConnectorData connector) {
                    if (stateManager.Visited(node))
                        return false;
                    stateManager.SetVisited(node);
                    currentRoute.Push(new Tuple<GanttConnectorData, GanttNode>(connector, node));
                    return true;
                }
                public void PopRoutePath() {
                    var item = (Tuple<GanttConnectorData, GanttNode>)currentRoute.Pop();
                    stateManager.ResetVisited(item.Item2);
                }
                /// <summary>
                /// Flattens every kept route into (node, connector) pairs; the latest node that
                /// starts each route was pushed with a null connector.
                /// </summary>
                public MultiValueEnumerator<GanttNode, GanttConnectorData> CreateEnumerator() {
                    return MultiValueEnumerator<GanttNode, GanttConnectorData>.Create(maxRoutes.SelectMany(x => x.Cast<Tuple<GanttConnectorData, GanttNode>>()), x => x.Item2, x => x.Item1);
                }
            }
            readonly List<GanttNode> latestNodes;
            readonly NodeStateManager<List<GanttNode>> latestNodesByParent;
            readonly int totalNodesCount;
            public CriticalPathAlgorythm(List<GanttNode> latestNodes, NodeStateManager<List<GanttNode>> latestNodesByParent, int totalNodesCount) {
                this.totalNodesCount = totalNodesCount;
                this.latestNodes = latestNodes;
                this.latestNodesByParent = latestNodesByParent;
            }
            /// <summary>
            /// Each latest node starts a route weighted by its own duration, so a latest task
            /// without predecessors is still a critical route of one node.
            /// </summary>
            public MultiValueEnumerator<GanttNode, GanttConnectorData> CalculateCriticalPath() {
                var state = new AlgorythmState(totalNodesCount);
                latestNodes.ForEach(x => {
                    state.PushRoutePath(x, null);
                    state.CheckMaxWeight(x.Duration);
                    CalculateWeights(x, state, x.Duration);
                    state.PopRoutePath();
                });
                return state.CreateEnumerator();
            }
            /// <summary>
            /// Extends the current route through each incoming connector whose begin node is the
            /// IsRight case, recursing on each predecessor and popping it afterwards so sibling
            /// branches start from the same route.
            /// </summary>
            void CalculateWeights(GanttNode node, AlgorythmState state, TimeSpan currentWeight) {
                if(node.IncomingConnectors == null)
                    return;
                foreach(var connection in node.IncomingConnectors) {
                    if(connection.BeginNode.IsRight()) {
                        var needBreak = false;
                        foreach(var beginNode in SearchTaskNodes(connection.BeginNode.ToRight())) {
                            // A 2-day task reached through a 1-day lag from a 3-day predecessor
                            // gives 2 + 1 + 3 = 6 days for the route so far.
                            var totalWeight = currentWeight + connection.Lag + beginNode.Duration;
                            // Meeting a node already on the route stops the remaining connectors
                            // of this node too, not only this predecessor list.
                            if(!state.PushRoutePath(beginNode, connection)) {
                                needBreak = true;
                                break;
                            }
                            state.CheckMaxWeight(totalWeight);
                            CalculateWeights(beginNode, state, totalWeight);
                            state.PopRoutePath();
                        }
                        if(needBreak)
                            break;
                    }
                }
                // A leaf task with no predecessors of its own continues from its nearest ancestor
                // that has incoming connectors, keeping the same weight.
                if(node.IncomingConnectors.Count == 0 && node.ParentNode != null && node.Nodes.Count == 0)
                    SearchConnectedParent(node).Do(x => CalculateWeights(x, state, currentWeight));
            }
            static GanttNode SearchConnectedParent(GanttNode node) {
                return GanttNodeExtensions.ParentNode(node).With(x => x.IncomingConnectors.Count > 0 ? x : SearchConnectedParent(x));
            }
            /// <summary>
            /// A node with no recorded latest children stands for itself; for a summary its
            /// latest-finishing children are returned, descending into the first of them that has
            /// children, so a connector from a summary leads to the latest task inside it.
            /// </summary>
            List<GanttNode> SearchTaskNodes(GanttNode rootNode) {
                var latestNodeCandidats = latestNodesByParent.GetValue(rootNode);
                if(latestNodeCandidats == null) {
                    return new List<GanttNode>() { rootNode };
                } else {
                    foreach(var latestNodeCandidat in latestNodeCandidats) {
                        if(latestNodeCandidat.Nodes.Count != 0) {
                            return SearchTaskNodes(latestNodeCandidat);
                        }
                    }
                    return latestNodeCandidats;
                }
            }
        }
        /// <summary>
        /// Walks the tree once, resets critical flags and feeds each node to the mode's applyState,
        /// while recording in latestNodesByParent the latest-finishing direct children of each node
        /// that canApplyToChildren accepts.
        /// </summary>
        class LatestNodesProcessor {
            public IEnumerable<List<GanttNode>> GlobalLatestNodes { get { return globalLatestNodes.Value; } }
            readonly NodeStateManager<List<GanttNode>> latestNodesByParent;
            readonly Stack<SingleState> singleStateByParent = new Stack<SingleState>();
            readonly Func<GanttNode, bool> canApplyToChildren;
            readonly Action<GanttNode> applyState;
            /// <summary>
            /// Lazy, so the mode's result is read only after the walk has filled it.
            /// </summary>
            readonly Lazy<IEnumerable<List<GanttNode>>> globalLatestNodes;
            public LatestNodesProcessor(int maxCount, Func<GanttNode, bool> canApplyToChildren, Action<GanttNode> applyState, Func<IEnumerable<List<GanttNode>>> getGlobalLatestNodes) {
                this.latestNodesByParent = new NodeStateManager<List<GanttNode>>(maxCount);
                this.applyState = applyState;
                this.globalLatestNodes = new Lazy<IEnumerable<List<GanttNode>>>(getGlobalLatestNodes);
                this.canApplyToChildren = canApplyToChildren;
            }
            /// <summary>
            /// First() is the stack top, pushed for rootNode before its children were visited;
            /// nested Push and Pop calls are balanced, so the top is rootNode's state again for
            /// each sibling.
            /// </summary>
            void Apply(GanttNode rootNode, GanttNode childNode) {
                applyState(childNode);
                if(canApplyToChildren(rootNode))
                    singleStateByParent.First().Apply(childNode);
            }
            void Push(GanttNode rootNode) {
                if(canApplyToChildren(rootNode))
                    singleStateByParent.Push(SingleState.IncludeSummaries());
            }
            /// <summary>
            /// Uses the same test as Push, so the stack is popped only for nodes that pushed.
            /// </summary>
            void Pop(GanttNode rootNode) {
                if(!canApplyToChildren(rootNode))
                    return;
                var state = singleStateByParent.Pop();
                latestNodesByParent.SetValue(rootNode, state.LatestNodes);
            }
            public MultiValueEnumerator<List<GanttNode>, NodeStateManager<List<GanttNode>>> CreateEnumerator() {
                return MultiValueEnumerator<List<GanttNode>, NodeStateManager<List<GanttNode>>>.Create(GlobalLatestNodes, x => x, _ => latestNodesByParent);
            }
            /// <summary>
            /// Pre-order recursion: a child is reset and applied before its own children, and the
            /// node passed in first is neither reset nor applied.
            /// </summary>
            public void FindLatestNodeAndResetCriticalPath(GanttNode rootNode) {
                Push(rootNode);
                foreach(GanttNode childNode in rootNode.Nodes) {
                    childNode.IsCritical = false;
                    childNode.OutgoingConnectors.ForEach(x => x.IsCritical = false);
                    Apply(rootNode, childNode);
                    FindLatestNodeAndResetCriticalPath(childNode);
                }
                Pop(rootNode);
            }
        }
        /// <summary>
        /// Tracks the nodes sharing the latest finish seen so far: finishes on days 5, 7, 7 leave
        /// the two day-7 nodes. Nodes without a finish date are skipped, and ExcludeSummaries also
        /// skips summary tasks.
        /// </summary>
        class SingleState {
            readonly Func<GanttNode, bool> checkSummary;
            public static SingleState ExcludeSummaries() {
                return new SingleState(x => x.TaskKind == GanttTaskKind.Summary);
            }
            public static SingleState IncludeSummaries() {
                return new SingleState(_ => false);
            }
            DateTime latestFinishDate = DateTime.MinValue;
            public List<GanttNode> LatestNodes { get; } = new List<GanttNode>();
            SingleState(Func<GanttNode, bool> checkSummary) {
                this.checkSummary = checkSummary;
            }
            public void Apply(GanttNode node) {
                if(checkSummary(node) || !node.FinishDate.HasValue || node.FinishDate.Value < latestFinishDate)
                    return;
                if(node.FinishDate.Value > latestFinishDate) {
                    latestFinishDate = node.FinishDate.Value;
                    LatestNodes.Clear();
                }
                LatestNodes.Add(node);
            }
        }
        /// <summary>
        /// Splits tasks into groups joined by connectors or by tree links to connected ancestors
        /// and records the latest-finishing non-summary tasks of each; a node already placed is
        /// skipped, so each group is built once, from the first node reached.
        /// </summary>
        class GroupState {
            readonly NodeStateManager stateManager;
            public List<List<GanttNode>> LatestNodes { get; } = new List<List<GanttNode>>();
            public GroupState(int nodesCount) {
                stateManager = new NodeStateManager(nodesCount);
            }
            public void Apply(GanttNode node) {
                if(stateManager.Visited(node))
                    return;
                stateManager.SetVisited(node);
                var state = SingleState.ExcludeSummaries();
                ProcessNode(node, state);
                state.Apply(node);
                LatestNodes.Add(state.LatestNodes);
            }
            void ProcessNodeCore(GanttNode node, SingleState state, IEnumerable<GanttNode> dependentNodes) {
                foreach(var dependentNode in dependentNodes) {
                    if(!stateManager.Visited(dependentNode)) {
                        stateManager.SetVisited(dependentNode);
                        state.Apply(dependentNode);
                        ProcessNode(dependentNode, state);
                    }
                }
            }
            static GanttNode SearchConnectedParent(GanttNode node) {
                return GanttNodeExtensions.ParentNode(node).With(x => x.IsConnected() ? x : SearchConnectedParent(x));
            }
            /// <summary>
            /// Spreads to successors, predecessors and the nearest connected ancestor, and to
            /// children only when this node is connected or has a connected ancestor.
            /// </summary>
            void ProcessNode(GanttNode node, SingleState state) {
                ProcessNodeCore(node, state, node.OutgoingConnectors.Select(x => x.EndNode).Rights());
                ProcessNodeCore(node, state, node.IncomingConnectors.Select(x => x.BeginNode).Rights());
                var parentNode = SearchConnectedParent(node);
                if(node.Nodes.Count > 0) {
                    if(node.IsConnected() || parentNode != null)
                        ProcessNodeCore(node, state, GanttNodeExtensions.Nodes(node));
                }
                ProcessNodeCore(node, state, parentNode.YieldIfNotNull());
            }
        }
        /// <summary>
        /// Reset always runs first; then, for each group of latest tasks, a fresh search marks its
        /// heaviest routes, and Do skips the null connector that starts each route.
        /// </summary>
        public static void UpdateCriticalPath(this GanttNode rootNode, CriticalPathHighlightMode highlightMode, int nodesCount) {
            CalculateLatestNodesAndReset(rootNode, nodesCount, highlightMode).CreateEnumerator()
                .ForEach((latestNodes, latestNodesByParent) => {
                    new CriticalPathAlgorythm(latestNodes, latestNodesByParent, nodesCount).CalculateCriticalPath().ForEach((node, connector) => {
                        node.IsCritical = true;
                        connector.Do(x => x.IsCritical = true);
                    });
                });
        }
		/// <summary>
		/// None only resets flags, since it has no child states, no per-node action and no groups;
		/// Single shares one state across the tree, giving one list of latest tasks, while Multiple
		/// gives one list per connected group.
		/// </summary>
		static LatestNodesProcessor CreateProcessor(int nodesCount, CriticalPathHighlightMode highlightMode) {
			switch (highlightMode) {
				case CriticalPathHighlightMode.None: return new LatestNodesProcessor(nodesCount, _ => false, _ => { }, () => Enumerable.Empty<List<GanttNode>>());
				case CriticalPathHighlightMode.Single: {
						var state = SingleState.ExcludeSummaries();
						return new LatestNodesProcessor(nodesCount, x => x.Nodes.Count > 0 && !x.IsRootNode, x => state.Apply(x), () => state.LatestNodes.Yield());
					}
				case CriticalPathHighlightMode.Multiple: {
						var groupState = new GroupState(nodesCount);
						return new LatestNodesProcessor(nodesCount, x => x.Nodes.Count > 0 && !x.IsRootNode, x => groupState.Apply(x), () => groupState.LatestNodes);
					}
				default: throw new ArgumentException(string.Format("Unknown {0} member.", "CriticalPathHighlightMode"));
			}
		}
		/// <summary>
		/// The walk must finish before CreateEnumerator reads the lazily computed groups.
		/// </summary>
		static LatestNodesProcessor CalculateLatestNodesAndReset(GanttNode rootNode, int nodesCount, CriticalPathHighlightMode highlightMode) {
			var processor = CreateProcessor(nodesCount, highlightMode);
			processor.FindLatestNodeAndResetCriticalPath(rootNode);
			return processor;
		}
    }
}
