/*
 * Adds private accessors to GanttView that return its baseline mapping and resource link
 * properties, and forwards resource-link reads, writes and source updates to
 * ResourceLinksProcessor and GanttViewEditingActions. It also declares nested types: an immutable
 * record of a node's dates, durations and progress, a per-day record, and bit-flag enums naming
 * which resource, resource link and predecessor link mappings changed.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Data.TreeList;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Core.Native;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Grid.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Mvvm.Gantt;

namespace DevExpress.Garsator.Gantt {
    public partial class GanttView : TreeListView {
        Mapping GetBaselineStartDateMapping() { return BaselineStartDateMapping; }

        Mapping GetBaselineFinishDateMapping() { return BaselineFinishDateMapping; }

        Mapping GetBaselineDurationMapping() { return BaselineDurationMapping; }

        string GetResourceLinksPath() { return ResourceLinksPath; }

        IResourceLinksSelector GetResourceLinksSelector() { return ResourceLinksSelector; }

        void UpdateNodeResourceLinksSource(GanttNode x) { ResourceLinksProcessor.UpdateNodeLinksSource(x); }

        /// <summary>
        /// Reads and writes pass both this view and the node to GanttViewEditingActions, while
        /// source updates go through ResourceLinksProcessor instead.
        /// </summary>
        Object GetResourceLinksSource(GanttNode x) { return GanttViewEditingActions.GetEditableResourceLinks(this, x); }

        void SetResourceLinksSource(GanttNode node, Object value) { GanttViewEditingActions.SetEditableResourceLinks(this, node, value); }

        /// <summary>
        /// Holds seven values set once in the constructor; every field is readonly, so an instance
        /// cannot change after creation. The dates may be null, but the durations and progress may
        /// not.
        /// </summary>
        sealed class NodeRollbackData {
            public readonly DateTime? StartDate;
            public readonly DateTime? FinishDate;
            public readonly TimeSpan Duration;
            public readonly DateTime? BaselineStartDate;
            public readonly DateTime? BaselineFinishDate;
            public readonly TimeSpan BaselineDuration;
            public readonly double Progress;

            public NodeRollbackData(DateTime? startDate, DateTime? finishDate, TimeSpan duration, DateTime? baselineStartDate, DateTime? baselineFinishDate, TimeSpan baselineDuration, double progress) {
                this.StartDate = startDate;
                this.FinishDate = finishDate;
                this.Duration = duration;
                this.BaselineStartDate = baselineStartDate;
                this.BaselineFinishDate = baselineFinishDate;
                this.BaselineDuration = baselineDuration;
                this.Progress = progress;
            }
        }

        /// <summary>
        /// A default Day has IsHoliday false and a zero DayDurationComplement.
        /// </summary>
        struct Day {
            public bool IsHoliday;
            public TimeSpan DayDurationComplement;
        }

        #region ResourceLinks
        /// <summary>
        /// Each member is a distinct bit, so members combine with |. None is implicitly 0 and All
        /// is 7; for example, Task | AllocationPercentage is 5.
        /// </summary>
        [Flags]
        internal enum ResourceLinkMappingsChange {
            None,
            Task = 1,
            Resource = 2,
            AllocationPercentage = 4,
            All = Task | Resource | AllocationPercentage
        }
        #endregion

        #region Resources
        /// <summary>
        /// All is 7; for example, Name | Color gives 5.
        /// </summary>
        [Flags]
        internal enum ResourceMappingsChange {
            None,
            Name = 1,
            Key = 2,
            Color = 4,
            All = Name | Key | Color
        }
        #endregion


        #region PredecessorLinks
        /// <summary>
        /// All is 15; for example, Task | Lag gives 9, and a single bit can be tested with &amp;
        /// without touching the others.
        /// </summary>
        [Flags]
        internal enum PredecessorLinkMappingsChange {
            None,
            Task = 1,
            PredecessorTask = 2,
            LinkType = 4,
            Lag = 8,
            All = Task | PredecessorTask | LinkType | Lag
        }
        #endregion
    }
}
