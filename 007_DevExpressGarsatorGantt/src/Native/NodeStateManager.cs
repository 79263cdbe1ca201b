/*
 * Per-node storage keyed by each node's RowHandleCore: a bit set of visited flags and an array of
 * values of any type. Both are sized from a node count up front and grow when a larger handle is
 * written.
 */
using System;
using System.Runtime.CompilerServices;

namespace DevExpress.Garsator.Gantt.Native {
	class NodeStateManager {
		static readonly byte[] masks = new byte[] { 0x01, 0x02, 0x04, 0x08, 0x10, 0x20, 0x40, 0x80 };
		byte[] stateArray;
		public NodeStateManager(int maxCount) {
			// One bit per node, rounded up: 20 nodes need 20 / 8 + 1 = 3 bytes.
			stateArray = new byte[maxCount / 8 + 1];
		}
		/// <summary>
		/// Row handle 13 maps to byte 1, bit 5, so mask 0x20.
		/// </summary>
		Index GetIndex(GanttNode node) {
			var rowHandle = node.RowHandleCore;
			var arrayIndex = rowHandle / 8;
			return new Index(arrayIndex, rowHandle - arrayIndex * 8);
		}
		/// <summary>
		/// Growing copies the old bytes, so existing flags survive.
		/// </summary>
		void EnsureArraySize(int index) {
			if(index >= stateArray.Length) {
				var newArray = new byte[index + 1];
				Array.Copy(stateArray, 0, newArray, 0, stateArray.Length);
				stateArray = newArray;
			}
		}
		public bool Visited(GanttNode node) {
			var index = GetIndex(node);
			// Handles beyond the array read as not visited without growing it.
			return index.ArrayIndex < stateArray.Length && (stateArray[index.ArrayIndex] & masks[index.Offset]) > 0;
		}
		public void SetVisited(GanttNode node) {
			var index = GetIndex(node);
			EnsureArraySize(index.ArrayIndex);
			stateArray[index.ArrayIndex] = (byte)(stateArray[index.ArrayIndex] | masks[index.Offset]);
		}
		public void ResetVisited(GanttNode node) {
			var index = GetIndex(node);
			EnsureArraySize(index.ArrayIndex);
			stateArray[index.ArrayIndex] = (byte)(stateArray[index.ArrayIndex] & ~masks[index.Offset]);
		}
		struct Index {
			public int ArrayIndex { get; private set; }
			public int Offset { get; private set; }
			public Index(int arrayIndex, int offset) : this() {
				ArrayIndex = arrayIndex;
				Offset = offset;
			}
		}
	}
	class NodeStateManager<TNodeState> {
		struct Index {
			public int ArrayIndex { get; private set; }
			public int Offset { get; private set; }
			public Index(int arrayIndex, int offset) : this() {
				ArrayIndex = arrayIndex;
				Offset = offset;
			}
		}
		TNodeState[] stateArray;
		public NodeStateManager(int maxCount) {
			stateArray = new TNodeState[maxCount];
		}
		void EnsureArraySize(int index) {
			if(index >= stateArray.Length) {
				var newArray = new TNodeState[index + 1];
				Array.Copy(stateArray, 0, newArray, 0, stateArray.Length);
				stateArray = newArray;
			}
		}
		/// <summary>
		/// Slots never set hold default(TNodeState), null for the list type used here, which
		/// callers treat as no recorded value.
		/// </summary>
		public TNodeState GetValue(GanttNode node) {
			return stateArray[node.RowHandleCore];
		}
		public void SetValue(GanttNode node, TNodeState value) {
			var rowHandle = node.RowHandleCore;
			// Growth goes to rowHandle + 2 elements: handle 12 in a 10-slot array gives length 14.
			EnsureArraySize(node.RowHandleCore + 1);
			stateArray[rowHandle] = value;
		}
	}
}
