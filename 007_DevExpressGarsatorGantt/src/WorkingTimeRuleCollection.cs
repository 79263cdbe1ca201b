/*
 * Working-time rules, each pairing a RecurrenceBase with a sequence of TimeSpanRange values. When
 * WorkingTime is replaced, the rule moves its CollectionChanged subscription from the old sequence
 * to the new one and raises a Freezable change. Later edits to an observable sequence raise the
 * same change, so listeners on the rule see edits inside the list as well as reassignment of it.
 */
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Gantt.Native;
using System.ComponentModel;
using System.Windows.Markup;
using DevExpress.Garsator.Core;
namespace DevExpress.Garsator.Gantt {
	public sealed class WorkingTimeRuleCollection : RuleCollectionBase<WorkingTimeRule> {
		internal WorkingTimeRuleCollection() { }
	}
	[ContentProperty("Recurrence")]
	public sealed class WorkingTimeRule : DevExpress.Mvvm.UI.Native.Freezable<WorkingTimeRule> {
		public static readonly System.Windows.DependencyProperty RecurrenceProperty;
		public static readonly System.Windows.DependencyProperty WorkingTimeProperty;
		[Description("Gets or sets the rule recurrence (weekly, daily, etc.). This is a dependency property.")]
		public RecurrenceBase Recurrence {
			get => (RecurrenceBase)GetValue(RecurrenceProperty);
			set => SetValue(RecurrenceProperty, value);
		}
		[Description("Gets or sets a collection of time spans that specify the working time. This is a dependency property.")]
		[TypeConverter(typeof(TimeSpanRangeList.TimeSpanRangeListTypeConverter))]
		public System.Collections.Generic.IEnumerable<DevExpress.Mvvm.TimeSpanRange> WorkingTime {
			get => (System.Collections.Generic.IEnumerable<DevExpress.Mvvm.TimeSpanRange>)GetValue(WorkingTimeProperty);
			set => SetValue(WorkingTimeProperty, value);
		}
		static WorkingTimeRule() {
			// Only WorkingTime has a change callback; Recurrence and WorkingTime both default to
			// null.
			DevExpress.Mvvm.UI.Native.DependencyPropertyRegistrator<WorkingTimeRule>.New()
				.Register<RecurrenceBase>(nameof(Recurrence), out RecurrenceProperty, null)
				.Attributes(Attributes.DXDescription)
				.Register<System.Collections.Generic.IEnumerable<DevExpress.Mvvm.TimeSpanRange>>(nameof(WorkingTime), out WorkingTimeProperty, null,
					(d, o, n) => d.OnWorkingTimeChanged(o, n))
				.Attributes(Attributes.DXDescription, Attributes.TypeConverter(typeof(TimeSpanRangeList.TimeSpanRangeListTypeConverter)));
		}
		void NotifyWorkingTimeCollectionChange() {
			// WritePreamble checks that the Freezable may be written and throws if it is frozen or
			// is used from another thread. WritePostscript then raises Changed.
			WritePreamble();
			WritePostscript();
		}
		void OnWorkingTimeChanged(System.Collections.Generic.IEnumerable<DevExpress.Mvvm.TimeSpanRange> oldValue, System.Collections.Generic.IEnumerable<DevExpress.Mvvm.TimeSpanRange> newValue) {
			(oldValue as System.Collections.Specialized.INotifyCollectionChanged).Do(x =>
				x.CollectionChanged -= OnWorkingTimeCollectionChanged);
			(newValue as System.Collections.Specialized.INotifyCollectionChanged).Do(x =>
				x.CollectionChanged += OnWorkingTimeCollectionChanged);
			NotifyWorkingTimeCollectionChange();
		}
		void OnWorkingTimeCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			NotifyWorkingTimeCollectionChange();
		}
	}
}
