/*
 * Immutable value pairing an integer row index with a DateTime. Equality needs both parts to
 * match, and the hash mixes the same two parts, so equal points hash alike and can key
 * dictionaries. ToString prints "index; date".
 */
using System;
using DevExpress.Utils;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
    public struct GanttPoint : IEquatable<GanttPoint> {
        public int Index { get; }
        public DateTime DateTime { get; }
        public GanttPoint(DateTime dateTime, int index) {
            this.DateTime = dateTime;
            this.Index = index;
        }
        public override bool Equals(object obj) {
            if(obj == null || obj.GetType() != this.GetType())
                return false;
            return Equals((GanttPoint)obj);
        }
        public override int GetHashCode() => HashCodeHelper.Calculate(this.Index, this.DateTime.GetHashCode());
        /// <summary>
        /// DateTime.Equals compares ticks only, so two values with the same ticks but different
        /// Kind count as equal here.
        /// </summary>
        public bool Equals(GanttPoint other) => this.Index == other.Index && this.DateTime.Equals(other.DateTime);
        public override string ToString() => string.Format("{0}; {1}", this.Index, this.DateTime);
        public static bool operator ==(GanttPoint point1, GanttPoint point2) => point1.Equals(point2);
        public static bool operator !=(GanttPoint point1, GanttPoint point2) => !point1.Equals(point2);
    }
}
