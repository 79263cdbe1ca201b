/*
 * Stores a value over an ordered axis as a sorted list of boundaries. Each boundary carries the
 * value that holds from its start to the next boundary, and a default holds before the first. Set
 * overwrites a half-open range, and Change maps the values already in it; both first split the
 * list at the range ends so that values outside the range stay as they were. Scan walks a range
 * forward or backward and yields one segment per interval between boundaries, and Peek reads one
 * point. The extensions project a line lazily through a selector and merge many lines by folding
 * each line's non-empty segments into a new line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;

namespace DevExpress.Garsator.Gantt.Native {
	#region DataLine
	/// <summary>
	/// Pairs a range with the value over it; equality and the hash use both the range and the
	/// value, and null values are allowed.
	/// </summary>
	internal sealed class DataLineSegment<TRange, TData> where TRange:struct {
		public readonly Range<TRange> Range;
		public readonly TData Data;
		public DataLineSegment(Range<TRange> range, TData data) {
			Range = range;
			Data = data;
		}
		public override int GetHashCode() {
			return HashCodeHelper.Calculate(Range.GetHashCode(), Data != null ? Data.GetHashCode() : HashCodeHelper.NullHash);
		}
		public static bool operator ==(DataLineSegment<TRange, TData> a, DataLineSegment<TRange, TData> b) {
			return object.Equals(a.Range, b.Range) && object.Equals(a.Data, b.Data);
		}
		public static bool operator !=(DataLineSegment<TRange, TData> a, DataLineSegment<TRange, TData> b) {
			return !(a == b);
		}
		public override bool Equals(object obj) {
			return this == obj as DataLineSegment<TRange, TData>;
		}
		public override string ToString() {
			return Range + ": " + (Data != null ? Data.ToString() : "NULL");
		}
	}
	internal sealed class DataLine<TRange, TData> : IDataLine<TRange, TData> where TRange:struct {
		private readonly TData defaultValue;
		private readonly IComparer<TRange> comparer;
		/// <summary>
		/// Orders hangers by Start only, so BinarySearch finds a boundary whatever its value.
		/// </summary>
		private readonly HangerStartComparer hangerStartComparer;
		/// <summary>
		/// Kept sorted by Start with no two equal starts: Set and Change insert at the complement
		/// of a missed search and replace on an exact hit. Each call adds at most two entries.
		/// </summary>
		private readonly List<Hanger> hangers;		
		public DataLine(TData defaultValue, IComparer<TRange> comparer = null, int capacity = 4) {
			hangers = new List<Hanger>(2 * capacity);
			this.defaultValue = defaultValue;
			this.comparer = comparer ?? Comparer<TRange>.Default;
			hangerStartComparer = new HangerStartComparer(this.comparer);
		}
		/// <summary>
		/// Keys become boundaries: each key's value holds from the key before it up to that key, and the
		/// first value is the default, also from the last key on. An empty dictionary throws on First().
		/// </summary>
		public DataLine(SortedDictionary<TRange, TData> dictionary) 
			: this(dictionary.First().Value, dictionary.Comparer, dictionary.Count) {
			var last = dictionary.First().Key;
			foreach(var pair in dictionary.Skip(1)) {
				Set(new Range<TRange>(last, pair.Key), pair.Value);
				last = pair.Key;
			}
		}
		/// <summary>
		/// Counts two boundaries per range, rounded up, matching the list sizing in the
		/// constructor; for example, 5 boundaries give 3.
		/// </summary>
		public int Capacity { get { return (hangers.Count + 1)/2; } }
		public override string ToString() {
			// Formats each boundary as "start: data". Null becomes NULL, and enumerable data is
			// listed in braces with its items formatted through the helper's returned function.
			var dataToString = LinqExtensions.WithReturnValue<Func<object, string>>(toString => data => {
				if(data == null) return "NULL";
				var ie = data as System.Collections.IEnumerable;
				if(ie != null) return "{ " + string.Join(", ", ie.Cast<object>().Select(toString.Value)) + " }";
				return data.ToString();
			});
			return string.Join(", ", hangers.Select(x => x.Start + ": " + dataToString(x.Data)));
		}
		public void Set(Range<TRange> range, TData data) {
			// Empty or reversed ranges are ignored.
			if(comparer.Compare(range.End, range.Start) <= 0) return;
			// The boundary at End keeps the value in force just before End, so everything from End
			// on is unchanged. For example, with (5,A), setting [3,8) to B first inserts (8,A).
			var d1 = new Hanger { Start = range.End };
			var i1 = hangers.BinarySearch(d1, hangerStartComparer);
			if(i1 < 0) {
				i1 = ~i1;
				d1.Data = i1 == 0 ? defaultValue : hangers[i1 - 1].Data;
				hangers.Insert(i1, d1);
			}
			var d0 = new Hanger { Start = range.Start, Data = data };
			int i0 = hangers.BinarySearch(d0, hangerStartComparer);
			if(i0 >= 0) hangers[i0] = d0;
			else {
				i0 = ~i0;
				hangers.Insert(i0, d0);
				// Inserting before the End boundary shifts it one place to the right.
				i1++;
			}
			// Drops the boundaries strictly inside the range; in the example, (3,B),(5,A),(8,A)
			// loses (5,A) and leaves (3,B),(8,A).
			hangers.RemoveRange(i0 + 1, i1 - i0 - 1);
		}
		/// <summary>
		/// Like Set, but splits at both ends with the values already in force and then maps each
		/// boundary inside, so a range covering several values maps each one. For example, on an
		/// empty line with default D, Change of [5,10) gives (5,f(D)),(10,D).
		/// </summary>
		public void Change(Range<TRange> range, Func<TData, TData> data) {
			if(comparer.Compare(range.End, range.Start) <= 0) return;
			var d1 = new Hanger { Start = range.End };
			var i1 = hangers.BinarySearch(d1, hangerStartComparer);
			if(i1 < 0) {
				i1 = ~i1;
				d1.Data = i1 == 0 ? defaultValue : hangers[i1 - 1].Data;
				hangers.Insert(i1, d1);
			}
			var d0 = new Hanger { Start = range.Start };
			int i0 = hangers.BinarySearch(d0, hangerStartComparer);
			if(i0 < 0) {
				i0 = ~i0;
				d0.Data = i0 == 0 ? defaultValue : hangers[i0 - 1].Data;
				hangers.Insert(i0, d0);
				i1++;
			}
			// Stops before the End boundary, which keeps its old value.
			for(int i = i0; i < i1; i++) {
				var h = hangers[i];
				hangers[i] = new Hanger() { Start = h.Start, Data = data(h.Data) };
			}
		}
		/// <summary>
		/// Reports the span from the first to the last boundary and scans it, passing out the
		/// default that holds before the span. With one boundary the span is empty and nothing is
		/// yielded; with none, range is null.
		/// </summary>
		public IEnumerable<DataLineSegment<TRange, TData>> Scan(out Range<TRange>? range, out TData defaultValue, TimeDirection direction = TimeDirection.Forward) {
			defaultValue = this.defaultValue;
			if(hangers.Count == 0) {
				range = null;
				return EmptyArray<DataLineSegment<TRange, TData>>.Instance;
			}
			range = new Range<TRange>(hangers[0].Start, hangers[hangers.Count - 1].Start);
			return Scan(range.Value, direction);
		}
		public IEnumerable<DataLineSegment<TRange, TData>> Scan(Range<TRange> range, TimeDirection direction = TimeDirection.Forward) {
			// Empty or reversed ranges yield nothing; a line with no boundaries yields the whole
			// range with the default.
			if(comparer.Compare(range.End, range.Start) <= 0) yield break;
			if(hangers.Count == 0) yield return new DataLineSegment<TRange, TData>(range, defaultValue);
			else switch(direction) {
				default:
				case TimeDirection.Forward: {
					TRange start = range.Start;
					var d = new Hanger { Start = start };
					// An exact hit takes that boundary's value and moves past it; a miss takes the
					// value of the boundary before it, or the default.
					var index = hangers.BinarySearch(d, hangerStartComparer);
					TData data;
					if(index >= 0) {
						data = hangers[index].Data;
						index++;
					} else {
						index = ~index;
						data = index == 0 ? defaultValue : hangers[index - 1].Data;
					}
					// Emits a segment up to each boundary inside the range, then a last one up to
					// End. For example, with (5,A),(10,B), scanning [3,12) gives [3,5) default,
					// [5,10) A, [10,12) B.
					while(true) {
						if(index >= hangers.Count || comparer.Compare(hangers[index].Start, range.End) >= 0) {
							yield return new DataLineSegment<TRange, TData>(new Range<TRange>(start, range.End), data);
							break;
						} else {
							TRange end = hangers[index].Start;
							yield return new DataLineSegment<TRange, TData>(new Range<TRange>(start, end), data);
							start = end;
							data = hangers[index].Data;
							index++;
						}
					}
					break;
				}
				case TimeDirection.Backward: {
					TRange end = range.End;
					var d = new Hanger { Start = end };
					var index = hangers.BinarySearch(d, hangerStartComparer);
					// A hit or a miss leaves index on the first boundary at or after End, so the
					// decrement below reaches the last boundary starting before End.
					if(index < 0) index = ~index;
					while(true) {
						index--;
						var data = index < 0 ? defaultValue : hangers[index].Data;
						// Segments come out end first; the same example backward gives [10,12) B,
						// [5,10) A, [3,5) default.
						if(index < 0 || comparer.Compare(hangers[index].Start, range.Start) <= 0) {
							yield return new DataLineSegment<TRange, TData>(new Range<TRange>(range.Start, end), data);
							break;
						} else {
							TRange start = hangers[index].Start;
							yield return new DataLineSegment<TRange, TData>(new Range<TRange>(start, end), data);
							end = start;
						}
					}
					break;
				}
			}
		}
		/// <summary>
		/// Returns the value in force at the point; a boundary exactly at the point counts as
		/// already started, as in Scan.
		/// </summary>
		public TData Peek(TRange point) {
			if(hangers.Count == 0) return defaultValue;
			var d = new Hanger { Start = point };
			var index = hangers.BinarySearch(d, hangerStartComparer);
			// For example, with (5,A),(10,B), Peek(10) hits index 1, moves to 2 and returns B;
			// Peek(4) misses at 0 and returns the default.
			if(index < 0) index = ~index;
			else index++;
			return index != 0 ? hangers[index - 1].Data : defaultValue;
		}
		private sealed class HangerStartComparer : IComparer<Hanger> {		
			private readonly IComparer<TRange> comparer;
			public HangerStartComparer(IComparer<TRange> comparer) {
				this.comparer = comparer;
			}
			int IComparer<Hanger>.Compare(Hanger x, Hanger y) {
				return comparer.Compare(x.Start, y.Start);
			}
		}
		/// <summary>
		/// One boundary: Data holds from Start until the next boundary's Start, or on past the last
		/// one.
		/// </summary>
		private struct Hanger {
			public TRange Start;
			public TData Data;
		}
	}
	internal static class DataLineExtensions {
		/// <summary>
		/// Wraps the line without copying it, so the selector runs again on every scan.
		/// </summary>
		public static IDataLine<TRange, TResult> Select<TRange, TData, TResult>(this IDataLine<TRange, TData> dataLine, Func<TData, TResult> selector) where TRange:struct {
			return new Selector<TRange, TData, TResult>(dataLine, selector);
		}
		public static DataLine<TRange, TResult> Flatten<TRange, TData, TResult>(this IEnumerable<IDataLine<TRange, TData>> dataLines, TResult defaultValue, Func<TData, bool> isEmpty, Func<TResult, TData, TResult> combine, IComparer<TRange> comparer = null) where TRange : struct {
			// ToArray runs the projection at once, so capacity is totalled and every line's out
			// values are read before the result is built.
			int capacity = 0;
			var items = dataLines.Select(dataLine => {
				capacity += dataLine.Capacity;
				Range<TRange>? dataLineRange;
				TData dataLineDefaultValue;
				var segments = dataLine.Scan(out dataLineRange, out dataLineDefaultValue);
				return new { dataLineRange, segments, dataLineDefaultValue };
			}).ToArray();
			// The result's default folds combine over the non-empty line defaults, starting from
			// defaultValue.
			var result = new DataLine<TRange, TResult>(items.Select(x => x.dataLineDefaultValue).Where(x => !isEmpty(x)).Aggregate(defaultValue, combine), comparer, capacity);
			foreach(var item in items) {
				foreach(var segment in item.segments) {
					var data = segment.Data;
					// Empty values leave the result untouched.
					if(isEmpty(data)) continue;
					// Folds this segment into whatever the result already holds there. For
					// example, segments [0,5) x and [3,8) y over default R give combine(R,x) on
					// [0,3), combine(combine(R,x),y) on [3,5) and combine(R,y) on [5,8).
					result.Change(segment.Range, list => {
						return combine(list, data);
					});
				}
			}
			return result;
		}
		sealed class Selector<TRange, TData, TResult> : IDataLine<TRange, TResult> where TRange:struct {
			readonly IDataLine<TRange, TData> @base;
			readonly Func<TData, TResult> selector;
			public Selector(IDataLine<TRange, TData> @base, Func<TData, TResult> selector) {
				this.@base = @base;
				this.selector = selector;
			}
			int IDataLine<TRange, TResult>.Capacity { get { return @base.Capacity; } }
			IEnumerable<DataLineSegment<TRange, TResult>> IDataLine<TRange, TResult>.Scan(out Range<TRange>? range, out TResult defaultValue, TimeDirection direction) {
				TData dataLineDefaultValue;
				// Range and segment bounds come straight from the base scan; only values pass
				// through the selector. The default is mapped at once, while segments are mapped
				// as they are enumerated.
				var result = @base.Scan(out range, out dataLineDefaultValue, direction).Select(x => new DataLineSegment<TRange, TResult>(x.Range, selector(x.Data)));
				defaultValue = selector(dataLineDefaultValue);
				return result;
			}
			IEnumerable<DataLineSegment<TRange, TResult>> IDataLine<TRange, TResult>.Scan(Range<TRange> range, TimeDirection direction) {
				return @base.Scan(range, direction).Select(x => new DataLineSegment<TRange, TResult>(x.Range, selector(x.Data)));
			}
		}
	}
	#endregion DataLine
}
