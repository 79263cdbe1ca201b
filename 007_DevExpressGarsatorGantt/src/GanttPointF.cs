/*
 * Fractional counterpart of GanttPoint that holds a double Position instead of an integer index.
 * GanttPoint and GanttAttachmentPoint both widen into it implicitly, with the index becoming the
 * position. Going back to GanttPoint is explicit, because GanttPointExtensions.GetVisibleIndex has
 * to turn the position into an index.
 */
using System;
using DevExpress.Utils;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
    public struct GanttPointF : IEquatable<GanttPointF> {
        public DateTime DateTime { get; }
        public double Position { get; }
        public GanttPointF(DateTime dateTime, double position) {
            this.DateTime = dateTime;
            this.Position = position;
        }
        public override bool Equals(object obj) {
            if(obj == null || obj.GetType() != this.GetType())
                return false;
            return Equals((GanttPointF)obj);
        }
        public override int GetHashCode() => HashCodeHelper.Calculate(this.Position.GetHashCode(), this.DateTime.GetHashCode());
        public bool Equals(GanttPointF other) => this.Position == other.Position && this.DateTime.Equals(other.DateTime);
        public override string ToString() => string.Format("{0}; {1}", this.Position, this.DateTime);
        public static bool operator ==(GanttPointF point1, GanttPointF point2) => point1.Equals(point2);
        public static bool operator !=(GanttPointF point1, GanttPointF point2) => !point1.Equals(point2);
        /// <summary>
        /// An index of 4 becomes position 4.0, and the date carries over unchanged.
        /// </summary>
        public static implicit operator GanttPointF(GanttPoint point) => new GanttPointF(point.DateTime, point.Index);
        /// <summary>
        /// Reads Index and DateTime from the attachment point, so its TargetKind is not carried
        /// into the result.
        /// </summary>
        public static implicit operator GanttPointF(GanttAttachmentPoint point) => new GanttPointF(point.DateTime, point.Index);
        /// <summary>
        /// The DateTime passes through unchanged. Only Position goes through GetVisibleIndex to
        /// produce the integer index.
        /// </summary>
        public static explicit operator GanttPoint(GanttPointF point) => new GanttPoint(point.DateTime, GanttPointExtensions.GetVisibleIndex(point.Position));
    }
}
