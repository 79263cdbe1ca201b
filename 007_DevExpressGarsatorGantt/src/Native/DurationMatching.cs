/*
 * Represents a point reached on a timeline, how much duration is still left to place there, and
 * whether placing is finished. The factories set Duration to zero for complete values. The
 * extension methods build a new value whose position is the old one moved by a delta.
 */
using System;

namespace DevExpress.Garsator.Gantt.Native {
    struct DurationMatching {
        public TimeSpan TimeLinePosition;
        public TimeSpan Duration;
        public bool IsComplete;

        public static DurationMatching NewComplete(TimeSpan timeLinePosition) {
            return new DurationMatching(timeLinePosition, TimeSpan.Zero, true);
        }

        public static DurationMatching NewIncomplete(TimeSpan timeLinePosition, TimeSpan duration) {
            return new DurationMatching(timeLinePosition, duration, false);
        }

        DurationMatching(TimeSpan timeLinePosition, TimeSpan duration, bool isComplete) { 
            TimeLinePosition = timeLinePosition;
            Duration = duration;
            IsComplete = isComplete;
        }
    }

    static class DurationMatchingExtensions {
        /// <summary>
        /// Returns a new value; the struct passed in is a copy and is left unchanged.
        /// </summary>
        public static DurationMatching Complete(this DurationMatching matching, TimeSpan timeLinePositionDelta) {
            return DurationMatching.NewComplete(matching.TimeLinePosition + timeLinePositionDelta);
        }

        public static DurationMatching Incomplete(this DurationMatching matching, TimeSpan timeLinePositionDelta, TimeSpan duration) {
            return DurationMatching.NewIncomplete(matching.TimeLinePosition + timeLinePositionDelta, duration);
        }
    }
}
