/*
 * Checks the graph helpers: DepthFirstTraverse with its child lookup and post-visit callback, and
 * GraphWalker. GraphWalker combines three lookups (parent, children and outgoing links) to tell
 * whether a new link would close a cycle, counting the summary hierarchy as well as the links.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Garsator.Gantt.Native;
using Xunit;

namespace Tests.Gantt {
    public class GraphTests {
        [Fact]
        public void DepthFirstTraverseVisitsChildrenBeforeThePostVisit() {
            var children = new Dictionary<int, int[]> { { 1, new[] { 2, 3 } }, { 2, new[] { 4 } } };
            var pre = new List<int>();
            var post = new List<int>();
            // The child lookup also records the pre-visit order, and returning null ends a branch
            // at a leaf. The post callback runs once all of a node's children are done, which
            // gives pre-order 1,2,4,3 and post-order 4,2,3,1.
            GraphAlgorithms.DepthFirstTraverse(1, n => { pre.Add(n); return children.TryGetValue(n, out var c) ? c : null; }, n => post.Add(n));
            Assert.Equal(new[] { 1, 2, 4, 3 }, pre);
            Assert.Equal(new[] { 4, 2, 3, 1 }, post);
        }

        // Tasks: summary S holds A and B; C is on its own. Links: A -> C.
        static GraphWalker<string> Walker(Dictionary<string, string[]> links) {
            var parent = new Dictionary<string, string> { { "A", "S" }, { "B", "S" } };
            var children = new Dictionary<string, string[]> { { "S", new[] { "A", "B" } } };
            return new GraphWalker<string>(
                x => parent.TryGetValue(x, out var p) ? p : null,
                x => children.TryGetValue(x, out var c) ? c : new string[0],
                x => links.TryGetValue(x, out var l) ? l : new string[0]);
        }

        [Fact]
        public void LinkBackToThePredecessorIsACycle() {
            var walker = Walker(new Dictionary<string, string[]> { { "A", new[] { "C" } } });
            // A already links to C, so a link from C back to A closes a loop. Nothing leads from C
            // back to B, so a link from B to C does not.
            Assert.True(walker.HasCycle("C", "A"));
            Assert.False(walker.HasCycle("B", "C"));
        }

        [Fact]
        public void LinkToTheOwnSummaryIsACycle() {
            var walker = Walker(new Dictionary<string, string[]>());
            // A link from A to its own summary S counts as a cycle even though no links exist. B's
            // parents are just S, because S has no parent of its own.
            Assert.True(walker.HasCycle("A", "S"));
            Assert.Equal(new[] { "S" }, walker.EnumerateParents("B").ToArray());
        }
    }
}
