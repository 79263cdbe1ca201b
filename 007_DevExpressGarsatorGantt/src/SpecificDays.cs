/*
 * Matches an explicit list of dates instead of a repeating pattern. Days is reduced to a
 * collection of day numbers. Replacing Days moves the change subscription to the new value and
 * rebuilds the collection, while edits to an observable list apply only the added or removed
 * dates. ContainsDay and EnumerateDays read only that collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
    public sealed class SpecificDays : RecurrenceBase {
        public static readonly DependencyProperty DaysProperty;
        static SpecificDays() {
            DependencyPropertyRegistrator<SpecificDays>.New()
                .Register(nameof(Days), out DaysProperty, (IEnumerable<DateTime>)null, (d, o, n) => d.OnDaysChanged(o, n))
                .Attributes(new object[] { Attributes.DXDescription, Attributes.TypeConverter(typeof(DateTimeList.DateTimeListTypeConverter)) });
        }
        [Description("Gets or sets a set of days when the rule is applied. This is a dependency property.")]
        [TypeConverter(typeof(DateTimeList.DateTimeListTypeConverter))]
        public IEnumerable<DateTime> Days {
            get { return (IEnumerable<DateTime>)GetValue(DaysProperty); }
            set { SetValue(DaysProperty, value); }
        }
        protected override Freezable CreateInstanceCore() { return new SpecificDays(); }
        /// <summary>
        /// Unsubscribes from the old value first so edits to a replaced list stop reaching this
        /// object, then forces a Reset to rebuild from the new value.
        /// </summary>
        void OnDaysChanged(IEnumerable<DateTime> oldValue, IEnumerable<DateTime> newValue) {
            (oldValue as System.Collections.Specialized.INotifyCollectionChanged).Do(x => x.CollectionChanged -= OnDaysCollectionChanged);
            (newValue as System.Collections.Specialized.INotifyCollectionChanged).Do(x => x.CollectionChanged += OnDaysCollectionChanged);
            OnDaysCollectionChanged(null, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
        void OnDaysCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            // WritePreamble fails on a frozen Freezable, and WritePostscript raises Changed so
            // listeners see each edit.
            WritePreamble();
            // Move and other actions have no case and leave days unchanged.
            switch(e.Action) {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // A null Days gives an empty collection.
                    days = new HashMultiset<int>((Days ?? EmptyArray<DateTime>.Instance).Select(x => x.DaysFloor()));
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Only the changed items are applied, which keeps days in step with the list
                    // without a full rebuild.
                    foreach(var day in e.NewItems.Cast<DateTime>().Select(x => x.DaysFloor())) days.Add(day);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach(var day in e.OldItems.Cast<DateTime>().Select(x => x.DaysFloor())) days.Remove(day);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    foreach(var day in e.OldItems.Cast<DateTime>().Select(x => x.DaysFloor())) days.Remove(day);
                    foreach(var day in e.NewItems.Cast<DateTime>().Select(x => x.DaysFloor())) days.Add(day);
                    break;
            }
            WritePostscript();
        }
        HashMultiset<int> days = new HashMultiset<int>();
        #region internal
        internal sealed override IEnumerable<int> DaysInPeriodHeuristic(int periodLength) { return EmptyArray<int>.Instance; }
        internal sealed override bool ContainsDay(int day) { return days.Contains(day); }
        /// <summary>
        /// The range end is exclusive, and days come out in the collection's own order.
        /// </summary>
        internal sealed override IEnumerable<int> EnumerateDays(Range<int> visibleRange) { return days.Where(x => visibleRange.Start <= x && x < visibleRange.End); }
        /// <summary>
        /// One tick, the smallest TimeSpan above zero.
        /// </summary>
        internal sealed override TimeSpan MinVisibleScale() { return TimeSpan.FromTicks(1); }
        #endregion internal
    }
}
