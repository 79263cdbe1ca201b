/*
 * Pairs a GanttPoint, meaning a row index and a date, with a GanttTaskKind that names the kind of
 * task the point attaches to. Equality and hashing use both the point and the kind. The implicit
 * conversion to GanttPoint drops the kind.
 */
using System;
using DevExpress.Utils;

namespace DevExpress.Garsator.Gantt {
    public struct GanttAttachmentPoint : IEquatable<GanttAttachmentPoint> {
        public GanttPoint Point { get; }
        public GanttTaskKind TargetKind { get; }
        public int Index => Point.Index;
        public DateTime DateTime => Point.DateTime;
        public GanttAttachmentPoint(DateTime dateTime, int index, GanttTaskKind targetKind) {
            this.Point = new GanttPoint(dateTime, index);
            this.TargetKind = targetKind;
        }
        public override bool Equals(object obj) {
            if(obj == null || obj.GetType() != this.GetType())
                return false;
            return Equals((GanttAttachmentPoint)obj);
        }
        public override int GetHashCode() => HashCodeHelper.Calculate(this.Point.GetHashCode(), this.TargetKind.GetHashCode());
        /// <summary>
        /// Two attachment points with the same date and index but different target kinds are
        /// unequal, so the kind has to match as well.
        /// </summary>
        public bool Equals(GanttAttachmentPoint other) => this.Point == other.Point && this.TargetKind == other.TargetKind;
        public static bool operator ==(GanttAttachmentPoint point1, GanttAttachmentPoint point2) => point1.Equals(point2);
        public static bool operator !=(GanttAttachmentPoint point1, GanttAttachmentPoint point2) => !point1.Equals(point2);
        public static implicit operator GanttPoint(GanttAttachmentPoint point) => point.Point;
    }
}
