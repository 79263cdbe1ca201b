/*
 * Immutable description of one timescale row: a unit, how many units each cell spans, a display
 * format with an optional format provider, and a width range. The constructor checks count and
 * widths and orders the range so MinWidth never exceeds MaxWidth. Update, SetFormatProvider and
 * SetDisplayFormat each return a new ruler and never change this one. Equals and GetHashCode both
 * cover all six properties, and the format is compared ordinally.
 */
using System;
using System.Diagnostics;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;
using DevExpress.Garsator.Gantt.Localization;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
    [DebuggerDisplay("{Count} {Unit}(s)")]
    public sealed class TimescaleRuler : ImmutableObject {
        public TimescaleUnit Unit { get; }
        public int Count { get; }
        public string DisplayFormat { get; }
        public IFormatProvider FormatProvider { get; }
        public double MinWidth { get; }
        public double MaxWidth { get; }

        /// <summary>
        /// Asks TimescaleRulerExtensions for the unit's default format id and resolves it in the
        /// active localizer once, here. A later change of localizer does not affect rulers already
        /// built.
        /// </summary>
        public TimescaleRuler(TimescaleUnit unit, int count = 1, double minWidth = 1d, double maxWidth = Double.PositiveInfinity, IFormatProvider formatProvider = null) : this(unit, GanttControlLocalizer.Active.GetLocalizedString(TimescaleRulerExtensions.GetDefaultDisplayFormat(unit)), count, minWidth, maxWidth, formatProvider) { }

        /// <summary>
        /// Resolves a given format id with every other setting at its default: count 1, minWidth 1,
        /// an unbounded maxWidth and no provider.
        /// </summary>
        internal TimescaleRuler(TimescaleUnit unit, GanttControlStringId formatStringId) : this(unit, GanttControlLocalizer.Active.GetLocalizedString(formatStringId), 1, 1d, Double.PositiveInfinity, null) { }

        public TimescaleRuler(TimescaleUnit unit, string displayFormat, int count = 1, double minWidth = 1d, double maxWidth = Double.PositiveInfinity, IFormatProvider formatProvider = null) {
            // count must be at least 1. minWidth must be finite and above zero. maxWidth must be
            // above zero but may be positive infinity, which is its default.
            if(count < 1)
                throw new ArgumentException("count");
            if(Double.IsNaN(minWidth) || minWidth <= 0 || Double.IsInfinity(minWidth))
                throw new ArgumentException("minWidth");
            if(Double.IsNaN(maxWidth) || maxWidth <= 0)
                throw new ArgumentException("maxWidth");

            this.Unit = unit;
            this.Count = count;
            this.DisplayFormat = displayFormat;
            this.FormatProvider = formatProvider;
            // The lower bound is clamped to maxWidth first. For example, minWidth 50 with maxWidth
            // 20 gives MinWidth 20 and MaxWidth 20, while minWidth 10 with an infinite maxWidth
            // keeps both values.
            this.MinWidth = Math.Min(minWidth, maxWidth);
            this.MaxWidth = Math.Max(this.MinWidth, maxWidth);
        }
        public override bool Equals(object obj) {
            // The reference check returns early for the same instance. The type check then rejects
            // null and any other type before the cast.
            if(object.ReferenceEquals(obj, this))
                return true;
            if(obj == null || this.GetType() != obj.GetType())
                return false;

            TimescaleRuler y = (TimescaleRuler)obj;
            return
                this.Unit == y.Unit &&
                this.Count == y.Count &&
                object.Equals(this.FormatProvider, y.FormatProvider) &&
                String.Equals(this.DisplayFormat, y.DisplayFormat, StringComparison.Ordinal) &&
                this.MinWidth == y.MinWidth &&
                this.MaxWidth == y.MaxWidth;
        }
        /// <summary>
        /// Hashes the same six values Equals compares, so equal rulers give equal hashes.
        /// </summary>
        public override int GetHashCode() => HashCodeHelper.CalculateGeneric(this.Unit, this.Count, this.MinWidth, this.MaxWidth, this.DisplayFormat, this.FormatProvider);
        /// <summary>
        /// Keeps unit, format and provider. count defaults to 1 rather than the current Count, so a
        /// ruler with Count 15 updated without a count gets Count 1.
        /// </summary>
        public TimescaleRuler Update(int count = 1, double? minWidth = null, double? maxWidth = null) => this.Update(this.DisplayFormat, this.FormatProvider, Unit, count, minWidth, maxWidth);
        TimescaleRuler Update(string format, IFormatProvider formatProvider, TimescaleUnit? unit = null, int? count = null, double? minWidth = null, double? maxWidth = null) {
            // Each new bound is clamped against the current opposite bound, not the new one. With
            // MinWidth 10 and MaxWidth 100, a minWidth of 150 becomes 100, and the constructor
            // then orders the pair again.
            double _minWidth = minWidth == null ? this.MinWidth : Math.Min(minWidth.Value, this.MaxWidth);
            double _maxWidth = maxWidth == null ? this.MaxWidth : Math.Max(maxWidth.Value, this.MinWidth);

            return new TimescaleRuler(unit ?? this.Unit, format, count ?? this.Count, _minWidth, _maxWidth, formatProvider);
        }
        /// <summary>
        /// Both setters pass only format and provider, so unit, count and widths fall back to this
        /// ruler's values through the null defaults.
        /// </summary>
        public TimescaleRuler SetFormatProvider(IFormatProvider formatProvider) => this.Update(this.DisplayFormat, formatProvider);
        public TimescaleRuler SetDisplayFormat(string displayFormat) => this.Update(displayFormat, this.FormatProvider);

        public override string ToString() => string.Format("{0} {1}(s)", this.Count, this.Unit);
    }
}
