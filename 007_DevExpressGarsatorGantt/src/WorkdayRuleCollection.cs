/*
 * Workday rules. WorkdayRuleCollection gets its batch-initialization behavior from
 * RuleCollectionBase, and each WorkdayRule pairs a RecurrenceBase with an IsWorkday flag.
 */
using DevExpress.Garsator.Gantt.Native;
using System.ComponentModel;
using System.Windows.Markup;
using DevExpress.Garsator.Core;
namespace DevExpress.Garsator.Gantt {
	public sealed class WorkdayRuleCollection : RuleCollectionBase<WorkdayRule> {
		/// <summary>
		/// The constructor is internal, so only this assembly creates the collection.
		/// </summary>
		internal WorkdayRuleCollection() { }
	}
	/// <summary>
	/// ContentProperty lets XAML supply the recurrence as the rule's element content.
	/// </summary>
	[ContentProperty("Recurrence")]
	public sealed class WorkdayRule : DevExpress.Mvvm.UI.Native.Freezable<WorkdayRule> {
		public static readonly System.Windows.DependencyProperty RecurrenceProperty;
		public static readonly System.Windows.DependencyProperty IsWorkdayProperty;
		[Description("Gets or sets the rule recurrence (weekly, daily, etc.). This is a dependency property.")]
		public RecurrenceBase Recurrence {
			get => (RecurrenceBase)GetValue(RecurrenceProperty);
			set => SetValue(RecurrenceProperty, value);
		}
		[Description("Gets or sets whether the current rule defines a working, or nonworking day. This is a dependency property.")]
		public bool IsWorkday {
			get => (bool)GetValue(IsWorkdayProperty);
			set => SetValue(IsWorkdayProperty, value);
		}
		static WorkdayRule() {
			// Neither property has a change callback. IsWorkday defaults to true and Recurrence to
			// null, so a rule with no recurrence set still reads IsWorkday as true.
			DevExpress.Mvvm.UI.Native.DependencyPropertyRegistrator<WorkdayRule>.New()
				.Register<RecurrenceBase>(nameof(Recurrence), out RecurrenceProperty, null)
				.Attributes(Attributes.DXDescription)
				.Register(nameof(IsWorkday), out IsWorkdayProperty, true)
				.Attributes(Attributes.DXDescription);
		}
	}
}
