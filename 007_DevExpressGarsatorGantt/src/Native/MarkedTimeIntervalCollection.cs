/*
 * Defines a pair of doubles marking a time interval and a plain observable collection that holds
 * such pairs. ToString shows the pair as half-open, [Start, End), and equality compares both
 * bounds by value.
 */
using DevExpress.Garsator.Core;
using System;
using System.Windows;
using DevExpress.Utils;
namespace DevExpress.Garsator.Gantt.Native {
	public struct MarkedTimeInterval : IEquatable<MarkedTimeInterval> {
		public double Start { get; }
		public double End { get; }
		internal MarkedTimeInterval(double start, double end) {
			Start = start;
			End = end;
		}
		public override string ToString() {
			return string.Format("[{0}, {1})", Start, End);
		}
		public override bool Equals(object obj) {
			// Any object that is not a MarkedTimeInterval, including null, is unequal.
			return obj is MarkedTimeInterval ? Equals((MarkedTimeInterval)obj) : false;
		}
		public override int GetHashCode() {
			return HashCodeHelper.Calculate(Start.GetHashCode(), End.GetHashCode());
		}
		public bool Equals(MarkedTimeInterval other) {
			// Double.Equals treats NaN as equal to NaN, so two intervals with NaN bounds compare
			// equal.
			return Start.Equals(other.Start) && End.Equals(other.End);
		}
	}
	public sealed class MarkedTimeIntervalCollection : ObservableCollectionCore<MarkedTimeInterval> {
	}
}
