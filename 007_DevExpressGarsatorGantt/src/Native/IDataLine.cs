/*
 * Describes a line of data segments over ranges of a value type, scanned forward by default or
 * backward. One Scan overload reports the covered range, which may be null, and a default value
 * through out parameters. The other scans a given range.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Garsator.Gantt.Native {
	interface IDataLine<TRange, TData> where TRange:struct {
		int Capacity { get;}
		IEnumerable<DataLineSegment<TRange, TData>> Scan(out Range<TRange>? range, out TData defaultValue, TimeDirection direction = TimeDirection.Forward);
		IEnumerable<DataLineSegment<TRange, TData>> Scan(Range<TRange> range, TimeDirection direction = TimeDirection.Forward);
	}
}
