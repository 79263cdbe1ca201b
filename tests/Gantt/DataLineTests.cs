/*
 * Exercises DataLine, a map from ordered keys to values that stay constant between boundaries,
 * with a default value where nothing is set, along with the Range helpers. Set and Change write
 * over half-open ranges, Peek reads the value at one key, Scan lists the segments that cover a
 * range in either direction, and Flatten folds several lines into one. Dump writes segments as
 * "start-end:value", with "_" for null, so one string shows the whole layout of a line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Mvvm.Native;
using Xunit;

namespace Tests.Gantt {
    public class DataLineTests {
        static string Dump(IEnumerable<DataLineSegment<int, string>> segments) =>
            string.Join(" ", segments.Select(x => x.Range.Start + "-" + x.Range.End + ":" + (x.Data ?? "_")));

        [Fact]
        public void SetOverwritesInnerBoundariesAndKeepsTheValueAfterTheRange() {
            var line = new DataLine<int, string>(default(string));
            line.Set(Range.Create(1, 3), "a");
            line.Set(Range.Create(3, 4), "b");
            line.Set(Range.Create(4, 8), "c");
            // Before this call the line holds a on 1-3, b on 3-4 and c on 4-8. Writing x over 2-5
            // removes b completely, cuts a back to 1-2 and starts c at 5.
            line.Set(Range.Create(2, 5), "x");
            Assert.Equal("0-1:_ 1-2:a 2-5:x 5-8:c 8-10:_", Dump(line.Scan(Range.Create(0, 10))));
            Assert.Equal("x", line.Peek(2));
            Assert.Equal("c", line.Peek(5));
            // Ranges exclude their end, so key 8 already falls in the default.
            Assert.Null(line.Peek(8));
        }

        [Fact]
        public void EmptyAndReversedRangesChangeNothing() {
            var line = new DataLine<int, string>("d");
            // An empty range (5,5) and a reversed range (6,2) are both ignored by Set, and the
            // reversed range is ignored by Change too, so the line keeps a single default segment.
            line.Set(Range.Create(5, 5), "a");
            line.Set(Range.Create(6, 2), "a");
            line.Change(Range.Create(6, 2), x => "b");
            Assert.Equal("0-10:d", Dump(line.Scan(Range.Create(0, 10))));
            // Scanning an empty range yields no segments at all.
            Assert.Empty(line.Scan(Range.Create(3, 3)));
        }

        [Fact]
        public void BackwardScanYieldsTheSameSegmentsInReverse() {
            var line = new DataLine<int, string>(default(string));
            line.Set(Range.Create(2, 4), "a");
            line.Set(Range.Create(6, 9), "b");
            var forward = line.Scan(Range.Create(3, 7)).ToList();
            // Backward returns the same clipped segments in reverse order, and each range still
            // runs from low to high.
            var backward = line.Scan(Range.Create(3, 7), TimeDirection.Backward).ToList();
            Assert.Equal("3-4:a 4-6:_ 6-7:b", Dump(forward));
            Assert.Equal("6-7:b 4-6:_ 3-4:a", Dump(backward));
        }

        [Fact]
        public void ChangeMapsEachValueInsideTheRange() {
            var line = new DataLine<int, int>(0);
            line.Set(Range.Create(0, 4), 1);
            // The mapping is applied to each value inside 2-6: the 1 on 2-4 becomes 11 and the
            // default 0 on 4-6 becomes 10, while key 6 lies outside and stays 0.
            line.Change(Range.Create(2, 6), x => x + 10);
            Assert.Equal(new[] { 1, 11, 10, 0 }, new[] { line.Peek(1), line.Peek(3), line.Peek(5), line.Peek(6) });
        }

        [Fact]
        public void FlattenCombinesTheLinesAndSkipsEmptyValues() {
            var a = new DataLine<int, int>(0);
            a.Set(Range.Create(0, 5), 1);
            var b = new DataLine<int, int>(0);
            b.Set(Range.Create(3, 8), 2);
            // The fold starts from 100, skips values for which the first delegate returns true
            // (here 0) and adds the rest. At key 4 both lines contribute, giving 100+1+2=103,
            // while at -1 and 9 neither does and the result stays 100.
            var sum = new IDataLine<int, int>[] { a, b }.Flatten(100, x => x == 0, (acc, x) => acc + x);
            Assert.Equal(new[] { 100, 101, 103, 102, 100 }, new[] { -1, 1, 4, 6, 9 }.Select(sum.Peek));
        }

        [Fact]
        public void DictionaryConstructorUsesEachKeyAsABoundaryAndPeekCountsABoundaryAsStarted() {
            // Each key's value covers the span that ends at that key; the first value is the default.
            var line = new DataLine<int, string>(new SortedDictionary<int, string> { { 0, "a" }, { 5, "b" }, { 9, "c" } });
            // At key 0 Peek already returns "b", so a boundary counts as the start of the next
            // span. From 9 onward the line falls back to the default "a".
            Assert.Equal(new[] { "a", "b", "b", "c", "c", "a" }, new[] { -3, 0, 4, 5, 8, 9 }.Select(line.Peek));
            // An empty dictionary has no first value to use as the default, and the constructor
            // throws.
            Assert.Throws<InvalidOperationException>(() => new DataLine<int, string>(new SortedDictionary<int, string>()));
        }
    }

    public class RangeTests {
        [Fact]
        public void IntersectOfDisjointRangesIsInvalid() {
            // The intersection of disjoint ranges is still returned, but IsValid rejects it.
            Assert.False(Range.Create(0, 3).Intersect(Range.Create(5, 9)).IsValid());
            Assert.Equal(Range.Create(5, 7), Range.Create(0, 7).Intersect(Range.Create(5, 9)));
        }

        [Fact]
        public void UnionWithAnAbsentBoundKeepsTheOwnBound() {
            var a = Range.Create(new DateTime(2020, 1, 5), new DateTime(2020, 1, 10));
            var b = Range.Create(new DateTime(2020, 1, 1).AsOption(), Option<DateTime>.Empty);
            // b has a start but no end, so the union takes the earlier start (1 Jan, from b) and
            // keeps a's own end (10 Jan).
            var union = a.Union(b);
            Assert.Equal(new DateTime(2020, 1, 1), union.Start);
            Assert.Equal(new DateTime(2020, 1, 10), union.End);
        }
    }
}
