/*
 * Applies Gantt data changes while recording an undo step for each one, so a batch of edits can be
 * reverted. Each override first queues the inverse operation and then performs the change.
 * Rollback replays the queue newest-first.
 */
namespace DevExpress.Garsator.Gantt.Native {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Timers;
    using System.Windows;
    using System.Windows.Threading;
    using DevExpress.Data;
    using DevExpress.Mvvm.Native;
    using DevExpress.Garsator.Core;
    using DevExpress.Garsator.Grid;
    using DevExpress.Garsator.Core.DragDrop.Native;
    sealed class GanttDataModifierActions : DataModifierActions {
        readonly List<Action> rollback = new List<Action>();
        public override void AcceptChanges(DataControlBase dataControl) {
            rollback.Add(() => base.AcceptChanges(dataControl));
            base.AcceptChanges(dataControl);
        }
        public override void BeginDataUpdate(DataControlBase dataControl, bool refreshData) {
            rollback.Add(() => base.EndDataUpdate(dataControl, refreshData));
            base.BeginDataUpdate(dataControl, refreshData);
        }
        /// <summary>
        /// Must be set before EndDataUpdate is called, because the override returns this Value
        /// instead of the base result, and reading Value of a null bool? throws.
        /// </summary>
        public bool? EndDataUpdateResult;
        public override bool EndDataUpdate(DataControlBase dataControl, bool refreshData) {
            rollback.Add(() => base.BeginDataUpdate(dataControl, refreshData));
            base.EndDataUpdate(dataControl, refreshData);
            return EndDataUpdateResult.Value;
        }
        public override void InsertMultiple(IList list, object[] objects, int index) {
            // Records where the new items will land. Inserting 3 objects at index 2 gives [2, 3,
            // 4], which the undo step removes.
            var listIndexes = Enumerable.Range(index, objects.Length).ToArray();
            rollback.Add(() => list.RemoveMultiple(listIndexes));
            list.InsertMultiple(objects, index);
        }
        public override void RemoveMultiple(IList list, int[] listIndexes) {
            // Captures each removed item with its position, sorted ascending. Removing [3, 1] from
            // [a,b,c,d,e] leaves [a,c,e]. Undo inserts b at 1, giving [a,b,c,e], then d at 3,
            // restoring [a,b,c,d,e].
            var objects = listIndexes.Select(index => new { index, item = list[index] }).OrderBy(x => x.index).ToArray();
            rollback.Add(() => objects.ForEach(x => list.InsertMultiple(x.item.Yield(), x.index)));
            list.RemoveMultiple(listIndexes);
        }
        public override void Remove(IList list, object item) {
            int index = list.IndexOf(item);
            // An item that is not in the list is neither removed nor recorded.
            if(index < 0)
                return;
            rollback.Add(() => list.Insert(index, item));
            list.RemoveAt(index);
        }
        public override void SetCellValueByListIndex(DataControlBase dataControl, int listIndex, string fieldName, object val) {
            // The current value is read first so that the undo step can write it back.
            var oldValue = dataControl.DataProviderBase.GetCellValueByListIndex(listIndex, fieldName);
            rollback.Add(() => dataControl.DataProviderBase.SetCellValueByListIndex(listIndex, fieldName, oldValue));
            dataControl.DataProviderBase.SetCellValueByListIndex(listIndex, fieldName, val);
        }
        public override void SetCellValueByObject(TreeListView view, object obj, string fieldName, object fieldValue) {
            var oldValue = view.TreeListDataProvider.DataHelper.GetValue(obj, fieldName);
            rollback.Add(() => view.TreeListDataProvider.DataHelper.SetValue(obj, fieldName, oldValue));
            view.TreeListDataProvider.DataHelper.SetValue(obj, fieldName, fieldValue);
        }
        public void Rollback() {
            // Reversing runs the inverse steps newest-first, so each change is undone against the
            // state it produced.
            rollback.Reverse();
            foreach(var action in rollback)
                action();
        }
    }
}
