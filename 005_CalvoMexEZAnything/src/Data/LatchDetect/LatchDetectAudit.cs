/*
 * Keeps an editable set of latch-detection records. Every change rebuilds an immutable Report,
 * which sorts the records by closing speed (descending) and checks whether the latched and
 * not-latched samples are numerous enough and spread enough around the speed gap between them.
 * Add, Remove, Reset and Clear each replace CurrentReport with a Report built from the resulting
 * records. Review swaps in a report built from optimized settings, so each item also carries a
 * prediction verdict. Conclude turns the current records into settings and reviews them in one
 * step. Indexing and enumeration follow the report's sorted order, not insertion order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalvoMex.Extensions;
using CalvoMex.MVVM;

namespace CalvoMex.EZAnything.Data.LatchDetect
{
   public partial class LatchDetectAudit : BindableBase, IReadOnlyList<LatchDetectRecord>, ICollection<LatchDetectRecord>
   {
      /// <summary>
      /// Counts report items, which include Unknown-state records but never duplicates, because the
      /// public Report constructor drops them with Distinct.
      /// </summary>
      public int Count => CurrentReport.Count;

      public Report CurrentReport
      {
         get => _report;
         // Count is read through the report rather than stored, so the setter's callback has to
         // raise Count's change notification itself.
         private set => this.SetValue(ref _report, value, this, (vmdl, prev, curr) =>
         {
            OnPropertyChanged(nameof(Count), false);
         });
      }

      /// <summary>
      /// The flag is only used by Conclude, which passes it on to the settings it builds.
      /// </summary>
      public LatchDetectAudit(bool restrictToStopWaveOnly = false)
      {
         _restrictToStopWaveOnly = restrictToStopWaveOnly;
         // On a struct, new Report() with no arguments gives the default value rather than calling
         // the params constructor. Items is then null, so Count is 0, enumeration is empty and
         // every validity flag is false.
         CurrentReport = new Report();
      }

      public void Add(LatchDetectRecord record)
      {
         // Re-adding a record that is already present rebuilds the report but leaves Count
         // unchanged, since Distinct drops the copy.
         CurrentReport = new Report((CurrentReport.SelectRecords()).Append(record).ToArray());
      }

      public void Add(IEnumerable<LatchDetectRecord> records)
      {
         if (null == records)
            throw new ArgumentNullException(nameof(records));
         // The whole sequence is appended before a single rebuild, so one Count notification
         // covers the batch.
         CurrentReport = new Report((CurrentReport.SelectRecords()).Concat(records).ToArray());
      }

      public bool Remove(LatchDetectRecord record)
      {
         bool removed = Contains(record);
         if (removed)
         {
            // The report is rebuilt from the pieces returned by Split, flattened back into one
            // array.
            CurrentReport = new Report(
               this.Split(record, int.MaxValue).SelectMany(r => r).ToArray());
         }
         return removed;
      }

      public bool Remove(IEnumerable<LatchDetectRecord> records)
      {
         if (null == records)
            throw new ArgumentNullException(nameof(records));

         bool removed = false;
         // Takes a snapshot in the report's sorted order; the removals work on this copy, so the
         // report is not enumerated while it changes.
         var tmpItems = this.ToList();
         foreach (var record in records)
         {
            // List.Remove drops only the first equal item and returns false when none is found.
            // Any single hit makes the result true.
            removed |= tmpItems.Remove(record);
         }
         // The report is replaced only when something was actually removed, so a call that matches
         // nothing raises no change notification.
         if (removed)
         {
            CurrentReport = new Report(tmpItems.ToArray());
         }
         return removed;
      }

      public void Reset(IEnumerable<LatchDetectRecord> records)
      {
         // Replaces the contents wholesale; duplicates in the input are dropped by the Report
         // constructor.
         CurrentReport = new Report(records.ToArray());
      }

      public bool Contains(LatchDetectRecord record)
      {
         // Linear scan over the report items using the record's default equality.
         return CurrentReport.SelectRecords().Contains(record);
      }

      public void Review(LatchDetectSettings optimized)
      {
         // The settings must carry their source records, because the new report is built from
         // them.
         if (null == optimized.SourceMeasurements)
            throw new ArgumentException("Not optimized; no records to review.", nameof(optimized));

         // This report keeps the settings' optimality, so each Item gets a HasGoodPrediction
         // verdict and can be flagged as a latch-state mismatch.
         CurrentReport = new Report(optimized);
      }

      public LatchDetectSettings Conclude()
      {
         // The settings are built from the records in the report's sorted order.
         var settings = new LatchDetectSettings(this.ToArray(), _restrictToStopWaveOnly);
         CurrentReport = new Report(settings);
         return settings;
      }

      public void Clear()
      {
         CurrentReport = new Report();
      }

      private Report _report;
      private readonly bool _restrictToStopWaveOnly;
      
      #region ICollection
      /// <summary>
      /// Reported as writable because Add, Remove and Clear change the contents by swapping in a
      /// new report.
      /// </summary>
      bool ICollection<LatchDetectRecord>.IsReadOnly => false;

      /// <summary>
      /// The index follows the report's descending closing-speed order, so index 0 is the fastest
      /// record.
      /// </summary>
      public LatchDetectRecord this[int index] => CurrentReport[index].Record;

      public IEnumerator<LatchDetectRecord> GetEnumerator() => (CurrentReport.SelectRecords()).GetEnumerator();
      IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

      void ICollection<LatchDetectRecord>.CopyTo(LatchDetectRecord[] array, int arrayIndex)
      {
         if (null == array)
            throw new ArgumentNullException(nameof(array));
         if (0 > arrayIndex)
            throw new ArgumentOutOfRangeException(nameof(arrayIndex));
         // Throws when the space from arrayIndex to the end of the array cannot hold every record;
         // for example, 5 records need at least arrayIndex + 5 slots.
         if (array.Length - arrayIndex < this.Count)
            throw new ArgumentException();
         for (int i = 0; i < this.Count; i++)
         {
            array[arrayIndex + i] = this[i];
         }
      }
      #endregion

      /// <summary>
      /// <para>Assures validity of <see cref="LatchDetectRecord"/> collection prior to conversion to persistent group, such as </para>
      /// <para><see cref="LatchDetectSettings"/>. Does not draw any condusions about its data or preconditions besides those listed below.</para>
      /// Instance member functions:
      /// <list type="bullet">
      /// <listheader>Determines validity result in <see cref="IsValid"/> and the following properties:</listheader>
      /// <item><description><see cref="EnoughLatched"/></description></item>
      /// <item><description><see cref="EnoughLatchedWithinGapTolerance"/></description></item>
      /// <item><description><see cref="EnoughLatchedOutsideGapTolerance"/></description></item>
      /// <item><description><see cref="EnoughNotLatched"/></description></item>
      /// <item><description><see cref="EnoughNotLatchedWithinGapTolerance"/></description></item>
      /// <item><description><see cref="EnoughNotLatchedOutsideGapTolerance"/></description></item>
      /// <item><description><see cref="EnoughClosingSpeedRange"/></description></item>
      /// </list>
      /// </summary>
      public partial struct Report : IReadOnlyList<Report.Item>, IEquatable<Report>
      {
         /// <summary>
         /// Minimum size of each of the latched and not-latched groups. It equals MIN_INGAPTOL plus
         /// MIN_OUTGAPTOL, so a group that meets both of those also meets this.
         /// </summary>
         public const int MIN_COUNT = 5;
         public const int MIN_INGAPTOL = 3;
         public const int MIN_OUTGAPTOL = 2;

         /// <summary>
         /// Minimum spread, in closing-speed units, from the fastest latched record down to the
         /// slowest not-latched record.
         /// </summary>
         public const int MIN_SPEED_RANGE = 400;
         /// <summary>
         /// Half-width of the band centred on GapAverageSpeed; it is applied both above and below
         /// the centre.
         /// </summary>
         public const int GAP_TOLERANCE = 100;

         private Item[] Items { get; }

         #region IsValidProperties
         public bool IsValid { get; }

         public bool EnoughLatched { get;  }
         public bool EnoughNotLatched { get; }

         public bool EnoughLatchedWithinGapTolerance { get; }
         public bool EnoughNotLatchedWithinGapTolerance { get; }
         public bool EnoughLatchedOutsideGapTolerance { get; }
         public bool EnoughNotLatchedOutsideGapTolerance { get; }

         public bool EnoughClosingSpeedRange { get; }
         public bool AllLatchStateMatches { get; }
         #endregion IsValidProperties

         public float GapAverageSpeed { get; }

         /// <summary>
         /// Sorts the given array in place, so callers pass a fresh copy.
         /// </summary>
         private Report(LatchDetectRecord[] records, LatchDetectSettings.OptimalityCases optimality)
         {
            // force closing speeds to be descending
            if (null == records)
               throw new ArgumentNullException(nameof(records));

            Array.Sort(records, (lhs, rhs) =>
            {
               // Ties on speed fall back to the record's own ordering, which keeps the order
               // deterministic.
               int desc = -1 * lhs.Measurement.ClosingSpeed.CompareTo(rhs.Measurement.ClosingSpeed);    // speeds are sorted descending
               if (0 == desc)
                  return lhs.CompareTo(rhs);
               return desc;
            });

            // A lookup returns an empty sequence for a missing key, so a group with no records
            // yields an empty array rather than throwing. Unknown-state records sit in neither
            // group.
            var lookup = records.ToLookup(r => r.UserInput);
            var latchedRecords = lookup[LatchState.Latched].ToArray();
            var notLatchedRecords = lookup[LatchState.NotLatched].ToArray();

            float highestLatched = float.NaN, lowestLatched = float.NaN;
            float highestNotLatched = float.NaN, lowestNotLatched = float.NaN;
            if (latchedRecords.Any())
            {
               // Because the array is sorted descending, the first element is the group's highest
               // speed and the last is its lowest.
               highestLatched = latchedRecords[0].Measurement.ClosingSpeed;
               lowestLatched = latchedRecords[latchedRecords.Length - 1].Measurement.ClosingSpeed;
            }
            if (notLatchedRecords.Any())
            {
               highestNotLatched = notLatchedRecords[0].Measurement.ClosingSpeed;
               lowestNotLatched = notLatchedRecords[notLatchedRecords.Length - 1].Measurement.ClosingSpeed;
            }

            {  // discern validity parameters
               // The gap centre is the midpoint of the slowest latched and fastest not-latched
               // speeds. If either group is empty it stays NaN, and every comparison against it is
               // false, so the within and outside counts are 0. Example: latched 1000, 900, 560,
               // 540, 520 and not latched 480, 460, 440, 300, 200 give a centre of 500 and limits
               // of 400 to 600.
               GapAverageSpeed = (lowestLatched + highestNotLatched) / 2f;
               float gapUpperLimit = GapAverageSpeed + GAP_TOLERANCE, gapLowerLimit = GapAverageSpeed - GAP_TOLERANCE;

               // A non-short-circuit &= evaluates every right-hand side, so each Enough flag is
               // assigned even after an earlier one fails. In the example, 3 latched records are
               // at or below 600 and 2 above it; 3 not-latched are at or above 400 and 2 below it;
               // the range is 1000 - 200 = 800. Every check passes.
               IsValid = true;
               IsValid &= EnoughLatched = latchedRecords.Length >= MIN_COUNT;
               IsValid &= EnoughLatchedWithinGapTolerance   = latchedRecords.Count(r => gapUpperLimit >= r.Measurement.ClosingSpeed) >= MIN_INGAPTOL;
               IsValid &= EnoughLatchedOutsideGapTolerance  = latchedRecords.Count(r => gapUpperLimit < r.Measurement.ClosingSpeed) >= MIN_OUTGAPTOL;
               IsValid &= EnoughNotLatched = notLatchedRecords.Length >= MIN_COUNT;
               IsValid &= EnoughNotLatchedWithinGapTolerance   = notLatchedRecords.Count(r => gapLowerLimit <= r.Measurement.ClosingSpeed) >= MIN_INGAPTOL;
               IsValid &= EnoughNotLatchedOutsideGapTolerance  = notLatchedRecords.Count(r => gapLowerLimit > r.Measurement.ClosingSpeed) >= MIN_OUTGAPTOL;
               IsValid &= EnoughClosingSpeedRange = (highestLatched - lowestNotLatched) >= MIN_SPEED_RANGE;
            }
            // sort gap records against gap parameters and fill this.Items
            Items = records.Select(record =>
            {
               // An item overlaps when its speed crosses into the other group's range. For
               // example, a latched record at 450, with the fastest not-latched record at 480,
               // overlaps. When the other group is empty, the NaN bound makes the comparison
               // false.
               switch (record.UserInput)
               {
                  case LatchState.Latched:
                     return new Item(record, optimality,
                        record.Measurement.ClosingSpeed <= highestNotLatched);
                  case LatchState.NotLatched:
                     return new Item(record, optimality,
                        record.Measurement.ClosingSpeed >= lowestLatched);
                  case LatchState.Unknown:
                     return new Item(record, optimality, false);
                  default:
                     // Thrown while ToArray runs the projection, so an unexpected state fails
                     // construction before Items is set.
                     throw new ArgumentException($"{nameof(record)} does not have expected {nameof(LatchState)} value: {record.UserInput}");
               }
            }).ToArray();
            // Without optimality every HasGoodPrediction is null, so no item mismatches and this
            // is true.
            AllLatchStateMatches = !Items.Any(x => x.LatchStateMismatch);
         }

         /// <summary>
         /// Duplicates are removed before sorting, which is what keeps the audit's records unique.
         /// </summary>
         public Report(params LatchDetectRecord[] records)
            : this(records.Distinct().ToArray(), LatchDetectSettings.OptimalityCases.NotApplicable)
         { }

         /// <summary>
         /// The settings' source records, with the settings' optimality.
         /// </summary>
         public Report(LatchDetectSettings settings)
            : this(settings.SourceMeasurements.ToArray(), settings.Optimality)
         { }

         public override string ToString()
         {
            return $"Count = {Items.Length} | {nameof(IsValid)} = {IsValid}";
         }

         #region Object Overrides
         public override bool Equals(object obj)
         {
            if (!(obj is Report))
               return false;

            var other = (Report)obj;
            return Equals(other);
         }
         public bool Equals(Report other)
         {
            // Compares the Items arrays element by element, using Item equality, so two reports
            // built from the same records in the same order are equal. Two default reports, both
            // with null Items, compare equal as well.
            return StructuralComparisons.StructuralEqualityComparer.Equals(Items, other.Items);
         }
         public override int GetHashCode()
         {
            return -604923257 + StructuralComparisons.StructuralEqualityComparer.GetHashCode(Items);
         }
         public static bool operator ==(Report left, Report right)
         {
            return left.Equals(right);
         }
         public static bool operator !=(Report left, Report right)
         {
            return !(left == right);
         }
         #endregion Object Overrides

         #region IReadOnlyList<Item>
         [System.Runtime.CompilerServices.IndexerName("ReportItem")]
         public Item this[int index]
         {
            get
            {
               // A default report has null Items, so indexing it reports an out-of-range index
               // rather than a null reference.
               var items = Items ?? throw new IndexOutOfRangeException();
               return items[index];
            }
         }
         #endregion IReadOnlyList<Item>

         #region IReadOnlyCollection<Item>
         /// <summary>
         /// Guards against null Items so that a default report behaves as empty.
         /// </summary>
         public int Count => Items?.Length ?? 0;

         public IEnumerator<Item> GetEnumerator()
            => (Items?.AsEnumerable() ?? Enumerable.Empty<Item>()).GetEnumerator();

         IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

         Item IReadOnlyList<Item>.this[int index] => this[index];
         #endregion IReadOnlyCollection<Item>

         public partial struct Item : IEquatable<Item>
         {
            public LatchDetectRecord Record { get; }

            public bool IsQuestionable { get; }
            public bool? HasGoodPrediction { get; }
            public bool LatchStateMismatch { get; }
            public bool OverlapsWithGap { get; }

            /// <summary>
            /// A prediction is judged only against optimized settings; a record is questionable when
            /// it lies in the overlap or its prediction misses the user's input.
            /// </summary>
            public Item(LatchDetectRecord record, LatchDetectSettings.OptimalityCases optimality, bool overlapsWithGap)
            {
               Record = record;
               OverlapsWithGap = overlapsWithGap;
               // A null result means the prediction was not judged; LatchStateMismatch is set only
               // on an explicit false.
               HasGoodPrediction = optimality == LatchDetectSettings.OptimalityCases.NotApplicable ? (bool?)null : record.UserInput == record.SystemOutput;
               LatchStateMismatch = HasGoodPrediction == false;
               IsQuestionable = overlapsWithGap || LatchStateMismatch;
            }

            #region Object Overrides
            public override string ToString()
            {
               return $"{nameof(IsQuestionable)} = {IsQuestionable}"
                  + $" | {nameof(OverlapsWithGap)} = {OverlapsWithGap}"
                  + $" | {nameof(Record)} = {{{Record}}}";
            }
            public override bool Equals(object obj)
            {
               if (!(obj is Item))
                  return false;

               var other = (Item)obj;
               return Equals(other);
            }
            public bool Equals(Item other)
            {
               // HasGoodPrediction and LatchStateMismatch are not compared directly; a mismatch
               // shows up only through IsQuestionable.
               return Record.Equals(other.Record)
                   && IsQuestionable == other.IsQuestionable
                   && OverlapsWithGap == other.OverlapsWithGap;
            }
            public override int GetHashCode()
            {
               var hashCode = -1535807048;
               hashCode = hashCode * -1521134295 + Record.GetHashCode();
               hashCode = hashCode * -1521134295 + IsQuestionable.GetHashCode();
               hashCode = hashCode * -1521134295 + OverlapsWithGap.GetHashCode();
               return hashCode;
            }
            public static bool operator ==(Item left, Item right)
            {
               return left.Equals(right);
            }
            public static bool operator !=(Item left, Item right)
            {
               return !(left == right);
            }
            #endregion Object Overrides
         }
      }
   }

   public static class IEnumerableExtensions
   {
      /// <summary>
      /// Projects lazily, so results reflect the report's sorted order at the time they are
      /// enumerated. Because Report enumerates its items, this works directly on CurrentReport.
      /// </summary>
      public static IEnumerable<LatchDetectRecord> SelectRecords(this IEnumerable<LatchDetectAudit.Report.Item> auditReportItems)
      {
         return auditReportItems.Select(ari => ari.Record);
      }
   }
}
