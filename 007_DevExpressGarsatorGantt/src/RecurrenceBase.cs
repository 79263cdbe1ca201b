/*
 * An abstract Freezable base for recurrence patterns that declares internal members for testing
 * and enumerating days, plus one shared, frozen Daily instance.
 */
using DevExpress.Garsator.Gantt.Native;
using System;
using System.Collections.Generic;
using System.Windows;
namespace DevExpress.Garsator.Gantt {
	public abstract class RecurrenceBase : Freezable {
		/// <summary>
		/// The shared instance is frozen, so it cannot be modified and can be read from any thread.
		/// </summary>
		static RecurrenceBase CreateDaily() { var result = new Daily(); result.Freeze(); return result; }
		internal static readonly RecurrenceBase Daily = CreateDaily();
		internal abstract IEnumerable<int> DaysInPeriodHeuristic(int periodLength);
		internal abstract bool ContainsDay(int day);
		internal abstract TimeSpan MinVisibleScale();
		internal abstract IEnumerable<int> EnumerateDays(Range<int> visibleRange);
	}
}
