/*
 * Detects cycles in a task graph that combines tree links and connectors, all reached through the
 * three delegates a GraphWalker holds. HasCycle runs a depth-first search from the predecessor,
 * stepping along outgoing connections and up to tree parents, and treats the successor's leaf
 * tasks as extra targets of the predecessor. A connection to a node with children is expanded to
 * all of its leaf descendants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.Native;

namespace DevExpress.Garsator.Gantt.Native {
	class GraphWalker<T> {
		public Func<T, T> GetTreeParent { get; }
		public Func<T, IEnumerable<T>> GetTreeChildren { get; }
		public Func<T, IEnumerable<T>> GetOutgoingConnections { get; }
		public GraphWalker(Func<T, T> getTreeParent, Func<T, IEnumerable<T>> getTreeChildren, Func<T, IEnumerable<T>> getOutgoingConnections) {
			GetTreeParent = getTreeParent;
			GetTreeChildren = getTreeChildren;
			GetOutgoingConnections = getOutgoingConnections;
		}
	}
	static class GraphExtensions {
		class GraphNodeWrapper {
			public bool InStack { get; set; }
		}
		/// <summary>
		/// Yields ancestors from the nearest upward, excluding the node itself, and stops at the
		/// first null parent.
		/// </summary>
		public static IEnumerable<T> EnumerateParents<T>(this GraphWalker<T> graphWalker, T node) {
			var parent = graphWalker.GetTreeParent(node);
			while(parent != null) {
				yield return parent;
				parent = graphWalker.GetTreeParent(parent);
			}
		}
		static GraphNodeWrapper GetWrapper<T>(T node, Dictionary<T, GraphNodeWrapper> wrappers, out bool alreadyVisited) {
			GraphNodeWrapper wrapper;
			alreadyVisited = wrappers.TryGetValue(node, out wrapper);
			if(!alreadyVisited) {
				wrapper = new GraphNodeWrapper();
				wrappers.Add(node, wrapper);
			}
			return wrapper;
		}
		public static bool HasCycle<T>(this GraphWalker<T> graph, T predecessor, T successor) {
			var visitedNodes = new Dictionary<T, GraphNodeWrapper>();
			return IsCyclic(graph, visitedNodes.GetOrAdd(predecessor, () => new GraphNodeWrapper()), graph.GenerateOutgoingConnections(predecessor).Concat(graph.GetLeafs(successor)), visitedNodes);
		}
		/// <summary>
		/// A node met while still on the current path closes a cycle, while a node finished earlier
		/// is neither re-entered nor counted. The search climbs to parents but never back down to
		/// children, so child-parent links alone never form a cycle.
		/// </summary>
		static bool IsCyclic<T>(this GraphWalker<T> graph, GraphNodeWrapper nodeWrapper, IEnumerable<T> connections, Dictionary<T, GraphNodeWrapper> wrappers) {
			nodeWrapper.InStack = true;
			foreach(var connection in connections) {
				bool alreadyVisited;
				var wrapper = GetWrapper(connection, wrappers, out alreadyVisited);
				if(!alreadyVisited && IsCyclic(graph, wrapper, graph.GenerateOutgoingConnections(connection), wrappers)
					|| wrapper.InStack)
					return true;
			}
			nodeWrapper.InStack = false;
			return false;
		}
		static IEnumerable<T> GenerateOutgoingConnections<T>(this GraphWalker<T> graph, T node) {
			return graph.GetOutgoingConnections(node).SelectMany(x => graph.GetLeafs(x)).Concat(graph.GetTreeParent(node).YieldIfNotNull());
		}
		static IEnumerable<T> GetLeafs<T>(this GraphWalker<T> graph, T node) {
			var children = graph.GetTreeChildren(node);
			if(!children.Any())
				yield return node;
			else
				foreach(var item in children.SelectMany(x => graph.GetLeafs(x)))
					yield return item;
		}
	}
}
