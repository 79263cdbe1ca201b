/*
 * Builds small Gantt trees in memory under a root node, joins tasks with finish-to-start links,
 * runs UpdateCriticalPath on the root and checks the IsCritical flags on the tasks and the links.
 * Root and Task take their row handles from the shared counter and attach an empty predecessor
 * list to each node. The counter's final value is passed to UpdateCriticalPath, so that call has
 * to come after every node has been created.
 */
using System;
using DevExpress.Garsator.Gantt;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Mvvm.Gantt;
using DevExpress.Mvvm.Native;
using Xunit;

namespace Tests.Gantt {
    public class CriticalPathTests {
        static readonly DateTime Day = new DateTime(2024, 1, 1);
        /// <summary>
        /// Goes up by one for each node, so handles follow creation order, with the root first.
        /// </summary>
        int handle;
        GanttNode Task(GanttNode parent, int startDay, int finishDay) {
            var node = new GanttNode(Either<GanttDataController, object>.Right(new object())) {
                // The duration is the whole number of calendar days between start and finish.
                StartDate = Day.AddDays(startDay), FinishDate = Day.AddDays(finishDay), Duration = TimeSpan.FromDays(finishDay - startDay),
                TaskKind = GanttTaskKind.Task,
            };
            node.RowHandleCore = handle++;
            parent.Nodes.Add(node);
            node.PredecessorLinksProcessor.AttachedData = new System.Collections.Generic.List<GanttConnectorData>();
            return node;
        }
        static GanttConnectorData Link(GanttNode predecessor, GanttNode successor, TimeSpan lag = default(TimeSpan)) {
            var link = new GanttConnectorData(new object()) { LinkType = PredecessorLinkType.FinishToStart, Lag = lag };
            link.BeginNode = Either<object, GanttNode>.Right(predecessor);
            link.EndNode = Either<object, GanttNode>.Right(successor);
            // Each link is recorded on both ends, as incoming on the successor and outgoing on the
            // predecessor, so the walk can reach it from either node.
            successor.IncomingConnectors.Add(link);
            predecessor.OutgoingConnectors.Add(link);
            return link;
        }
        GanttNode Root() {
            var root = new GanttNode(Either<GanttDataController, object>.Left(null));
            root.RowHandleCore = handle++;
            root.PredecessorLinksProcessor.AttachedData = new System.Collections.Generic.List<GanttConnectorData>();
            return root;
        }

        [Fact]
        public void TheChainEndingLatestIsCritical() {
            var root = Root();
            var a = Task(root, 0, 2);
            var b = Task(root, 2, 5);
            var c = Task(root, 0, 1);
            var d = Task(root, 1, 3);
            var ab = Link(a, b);
            var cd = Link(c, d);
            // The chain a to b ends on day 5 and the chain c to d on day 3, so only the first
            // chain and its link are flagged.
            root.UpdateCriticalPath(CriticalPathHighlightMode.Single, handle);
            Assert.True(a.IsCritical && b.IsCritical && ab.IsCritical);
            Assert.False(c.IsCritical || d.IsCritical || cd.IsCritical);
        }

        [Fact]
        public void TheLongerPredecessorChainWinsAndModeNoneClearsTheFlags() {
            var root = Root();
            var a = Task(root, 0, 1);
            var b = Task(root, 0, 3);
            var c = Task(root, 3, 4);
            var ac = Link(a, c);
            var bc = Link(b, c);
            // c has two predecessors: a finishes on day 1 and b on day 3, right where c starts.
            // Only b and its link are flagged.
            root.UpdateCriticalPath(CriticalPathHighlightMode.Single, handle);
            Assert.True(b.IsCritical && bc.IsCritical && c.IsCritical);
            Assert.False(a.IsCritical || ac.IsCritical);
            // Running again with mode None clears the flags set by the earlier call.
            root.UpdateCriticalPath(CriticalPathHighlightMode.None, handle);
            Assert.False(b.IsCritical || c.IsCritical);
        }

        [Fact]
        public void ACycleStopsTheWalk() {
            var root = Root();
            var a = Task(root, 0, 2);
            var b = Task(root, 2, 4);
            Link(a, b);
            Link(b, a);
            // a and b link to each other, yet the call returns, and b, which ends latest on day 4,
            // is flagged.
            root.UpdateCriticalPath(CriticalPathHighlightMode.Single, handle);
            Assert.True(b.IsCritical);
        }
    }
}
