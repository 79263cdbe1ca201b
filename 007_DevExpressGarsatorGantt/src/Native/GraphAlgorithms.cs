/*
 * Walks a tree depth first without recursion, keeping an explicit stack of frames so tree depth
 * doesn't grow the call stack. For each node, preVisit returns an accumulator, data to hand to
 * postVisit, and the children; null children mark a leaf. postVisit folds a finished node into its
 * parent's accumulator. For root R with children A (a leaf) and B (whose only child C is a leaf),
 * the calls run preVisit R, A, postVisit A, preVisit B, C, postVisit C, B, R.
 */
namespace DevExpress.Garsator.Gantt.Native {
	using System;
	using System.Collections.Generic;
	using DevExpress.Mvvm.Native;
	static class GraphAlgorithms {
		public static void DepthFirstTraverse<TNode>(TNode node_, Func<TNode, IEnumerable<TNode>> preVisit, Action<TNode> postVisit) {
			DepthFirstTraverse(node_, node => preVisit(node).WithState(default(UnitT)), (node, s) => postVisit(node));
		}
		/// <summary>
		/// Drops the accumulator by fixing it to UnitT, leaving only the per-node data passed from
		/// preVisit to postVisit.
		/// </summary>
		public static void DepthFirstTraverse<TNode, TPostVisit>(TNode node_, Func<TNode, Stated<TPostVisit, IEnumerable<TNode>>> preVisit, Action<TNode, TPostVisit> postVisit) {
			DepthFirstTraverse(default(UnitT), node_, (node, _) => preVisit(node).WithState(default(UnitT)), (_, node, p, __) => { postVisit(node, p); return default(UnitT); });
		}
		sealed class TraverseFrame<TNode, TAccumulate, TPostVisit> {
			public readonly TNode Node;
			public TAccumulate Result;
			public readonly TPostVisit PostVisit;
			public readonly IEnumerator<TNode> NestedNode;
			public TraverseFrame(TNode node, TPostVisit postVisit, TAccumulate result, IEnumerator<TNode> nestedNode) {
				this.Node = node;
				this.PostVisit = postVisit;
				this.Result = result;
				this.NestedNode = nestedNode;
			}
		}
		public static TAccumulate DepthFirstTraverse<TNode, TAccumulate, TPostVisit>(
			TAccumulate seed,
			TNode node,
			Func<TNode, TAccumulate, Stated<TAccumulate, Stated<TPostVisit, IEnumerable<TNode>>>> preVisit,
			Func<TAccumulate, TNode, TPostVisit, TAccumulate, TAccumulate> postVisit) {
			// Each frame holds a node whose children are in progress: its child enumerator, its
			// post-visit data and the accumulator its children fold into.
			var frames = new Stack<TraverseFrame<TNode, TAccumulate, TPostVisit>>();
			var preVisitResult = preVisit(node, seed);
			if (preVisitResult.Value.Value == null)
				return postVisit(seed, node, preVisitResult.Value.State, preVisitResult.State);
			var currentFrame = new TraverseFrame<TNode, TAccumulate, TPostVisit>(node, preVisitResult.Value.State, preVisitResult.State, preVisitResult.Value.Value.GetEnumerator());
			for (;;) {
				if (currentFrame.NestedNode.MoveNext()) {
					var current = currentFrame.NestedNode.Current;
					var nextStep = preVisit(current, currentFrame.Result);
					if (nextStep.Value.Value != null) {
						frames.Push(currentFrame);
						currentFrame = new TraverseFrame<TNode, TAccumulate, TPostVisit>(current, nextStep.Value.State, nextStep.State, nextStep.Value.Value.GetEnumerator());
					} else {
						currentFrame.Result = postVisit(currentFrame.Result, current, nextStep.Value.State, nextStep.State);
					}
				} else {
					// Children exhausted: the frame's result goes to postVisit along with the
					// parent's accumulator, or the seed at the root, and the return value becomes
					// the parent's new accumulator.
					var previousFrame = frames.Count == 0 ? null : frames.Pop();
					var nextResult = postVisit(previousFrame == null ? seed : previousFrame.Result, currentFrame.Node, currentFrame.PostVisit, currentFrame.Result);
					if (previousFrame == null)
						return nextResult;
					previousFrame.Result = nextResult;
					currentFrame = previousFrame;
				}
			}
		}
	}
}
