/*
 * Finds a chain of dependency connectors that runs from a starting connector to one ending at a
 * given Gantt appointment, using a breadth-first walk. Neighbours are the connectors attached to
 * either corner of the current one. All visited connectors are kept in one flat list whose items
 * store their parent's index, and each recursive call expands one level. The first match is traced
 * back through the parent indices to give the path in start-to-end order. The result is empty when
 * no connector reaches the target.
 */
using System;
using System.Collections.Generic;
#region DevExpress.PeldaTia.Desktop.Drawing.Native
namespace DevExpress.PeldaTia.Drawing.Native {
	public class DependencyViewInfoPathTracer {
		public DependencyViewInfoPathTracer(DependencyViewInfo startDependencyViewInfo, GanttAppointmentViewInfoWrapper endAppointmentViewInfoWrapper) {
			this.StartDependencyViewInfo = startDependencyViewInfo;
			this.EndAppointmentViewInfoWrapper = endAppointmentViewInfoWrapper;
		}
		public DependencyViewInfo StartDependencyViewInfo { get; private set; }
		public GanttAppointmentViewInfoWrapper EndAppointmentViewInfoWrapper { get; private set; }
		public List<DependencyViewInfo> FindPath() {
			List<DependencyViewInfoTreeItem> map = new List<DependencyViewInfoTreeItem>();
			// The root's parent index of -1 ends the backward walk in GetPath.
			DependencyViewInfoTreeItem root = new DependencyViewInfoTreeItem(-1, this.StartDependencyViewInfo);
			map.Add(root);
			return FindDependencyPathRecursive(map, this.EndAppointmentViewInfoWrapper, 0);
		}
		List<DependencyViewInfo> FindDependencyPathRecursive(List<DependencyViewInfoTreeItem> map, GanttAppointmentViewInfoWrapper endAppointmentViewInfoWrapper, int startIndx) {
			List<DependencyViewInfoTreeItem> childs = new List<DependencyViewInfoTreeItem>();
			// Scans only the level added by the previous call, from startIndx to the end of the
			// map.
			for (int i = startIndx; i < map.Count; i++) {
				DependencyViewInfo treeItem = map[i].DependencyViewInfo;
				if (treeItem.EndGanttViewInfo != null && treeItem.EndGanttViewInfo == endAppointmentViewInfoWrapper) 
					return GetPath(map, i);
				List<DependencyViewInfo> adjacentItems = GetAdjacentDependencies(treeItem);
				int parentIndx = map[i].RootIndex;
				DependencyViewInfo parent = parentIndx < 0 ? null : map[parentIndx].DependencyViewInfo;
				foreach (DependencyViewInfo child in adjacentItems) {
					if(child == parent)
						continue;
					// Connectors already in the map are skipped, so cycles in the graph do not
					// loop forever.
					DependencyViewInfoTreeItem item = map.Find(a => a.DependencyViewInfo == child);
					if(item == null) {
						DependencyViewInfoTreeItem res = new DependencyViewInfoTreeItem(i, child);
						childs.Add(res);
					}
				}
			}
			// No new connectors means the reachable graph is exhausted without reaching the
			// target.
			if(childs.Count == 0)
				return new List<DependencyViewInfo>();
			startIndx = map.Count;
			map.AddRange(childs);
			return FindDependencyPathRecursive(map, endAppointmentViewInfoWrapper, startIndx);
		}
		List<DependencyViewInfo> GetPath(List<DependencyViewInfoTreeItem> map, int startIndx) {
			List<DependencyViewInfo> res = new List<DependencyViewInfo>();
			// Walks parent links from the match back to the root. For a path A→B→D, it collects D,
			// B, A, and reversing gives A, B, D.
			for (int i = startIndx; i > -1; i = map[i].RootIndex) 
				res.Add(map[i].DependencyViewInfo);
			res.Reverse(0, res.Count);
			return res;
		}
		List<DependencyViewInfo> GetAdjacentDependencies(DependencyViewInfo currentPathEnd) {
			List<DependencyViewInfo> res = new List<DependencyViewInfo>();
			res.AddRange(currentPathEnd.EndCorner.AdjacentDependencyViewInfos);
			res.AddRange(currentPathEnd.StartCorner.AdjacentDependencyViewInfos);
			return res;
		}
		class DependencyViewInfoTreeItem {
			public DependencyViewInfoTreeItem(int rootIndex, DependencyViewInfo info) {
				this.RootIndex = rootIndex;
				this.DependencyViewInfo = info;
			}
			public int RootIndex { get; set; }
			public DependencyViewInfo DependencyViewInfo { get; set; }
		}
	}
}
#endregion
