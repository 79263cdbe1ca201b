/*
 * Provides the yes/no tests used to pick appointments, dependencies and occurrences, and the
 * filters that apply them. CompositePredicate combines predicates and requires all of them to
 * pass. The filter predicates defer to the storage's filter expression or its filter events, and
 * FilterOccurrenceInfoPredicate reuses an appointment test for an occurrence's pattern.
 * ObjectsFilter runs one predicate over a sequence and collects what it accepts; the file also
 * declares fetch event arguments and a toolbox attribute.
 */
using System;
using System.Collections.Generic;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Native {
	/// <summary>A yes/no test on an item; an empty predicate lets everything through.</summary>
	public interface IPredicate<T> {
		/// <summary>
		/// True for a predicate that accepts every item; the Empty predicates return true here and
		/// from Calculate.
		/// </summary>
		bool IsEmpty { get; }
		bool Calculate(T obj);
	}
}
namespace DevExpress.PeldaTia.Exchange {
	#region Predicates
	public abstract class PredicateBase<T> : IPredicate<T> {
		public virtual bool IsEmpty { get { return false; } }
		public abstract bool Calculate(T obj);
	}
	/// <summary>True when every item predicate is true.</summary>
	public abstract class CompositePredicate<T> : PredicateBase<T> {
		readonly List<IPredicate<T>> items = new List<IPredicate<T>>();
		public List<IPredicate<T>> Items { get { return items; } }
		/// <summary>
		/// A composite is empty when all its items are, so one with no items counts as empty, in
		/// line with Calculate returning true for no items.
		/// </summary>
		public override bool IsEmpty { get { return items.TrueForAll(x => x.IsEmpty); } }
		/// <summary>
		/// Items are checked in list order, stopping at the first that fails.
		/// </summary>
		public override bool Calculate(T obj) {
			foreach (IPredicate<T> item in items)
				if (!item.Calculate(obj))
					return false;
			return true;
		}
	}
	public class CompositeAppointmentPredicate : CompositePredicate<Appointment> { }
	public class CompositeAppointmentDependencyPredicate : CompositePredicate<AppointmentDependency> { }
	public class EmptyAppointmentPredicate : PredicateBase<Appointment> {
		public override bool IsEmpty { get { return true; } }
		public override bool Calculate(Appointment obj) { return true; }
	}
	public class EmptyAppointmentDependencyFilterPredicate : PredicateBase<AppointmentDependency> {
		public override bool IsEmpty { get { return true; } }
		public override bool Calculate(AppointmentDependency obj) { return true; }
	}
	public class EmptyOccurrenceInfoPredicate : PredicateBase<OccurrenceInfo> {
		public override bool IsEmpty { get { return true; } }
		public override bool Calculate(OccurrenceInfo obj) { return true; }
	}
	/// <summary>Keeps the appointments that match the storage's Filter expression.</summary>
	public class FilterAppointmentPredicate : PredicateBase<Appointment> {
		readonly AppointmentDataStorage storage;
		public FilterAppointmentPredicate(AppointmentDataStorage storage) {
			this.storage = storage;
		}
		public override bool Calculate(Appointment obj) {
			// Reaches the filter helper through the internal storage interface and reads
			// FilterCriteria on every call, so a changed criteria takes effect without rebuilding
			// the predicate.
			return ((IInternalPersistentObjectStorage<Appointment>)storage).FilterHelper.Fits(obj, storage.FilterCriteria);
		}
	}
	public class FilterAppointmentDependencyPredicate : PredicateBase<AppointmentDependency> {
		readonly AppointmentDependencyDataStorage storage;
		public FilterAppointmentDependencyPredicate(AppointmentDependencyDataStorage storage) {
			this.storage = storage;
		}
		public override bool Calculate(AppointmentDependency obj) {
			return ((IInternalPersistentObjectStorage<AppointmentDependency>)storage).FilterHelper.Fits(obj, storage.FilterCriteria);
		}
	}
	/// <summary>Keeps the appointments the storage's FilterAppointment handlers do not cancel.</summary>
	public class FilterAppointmentViaStorageEventPredicate : PredicateBase<Appointment> {
		readonly SchedulerDataStorage storage;
		public FilterAppointmentViaStorageEventPredicate(SchedulerDataStorage storage) {
			this.storage = storage;
		}
		public override bool Calculate(Appointment obj) {
			// Each call raises the storage's filter event for this appointment and returns its
			// answer.
			return storage.RaiseFilterAppointment(obj);
		}
	}
	public class FilterAppointmentDependencyViaStorageEventPredicate : PredicateBase<AppointmentDependency> {
		readonly SchedulerDataStorage storage;
		public FilterAppointmentDependencyViaStorageEventPredicate(SchedulerDataStorage storage) {
			this.storage = storage;
		}
		public override bool Calculate(AppointmentDependency obj) {
			return storage.RaiseFilterDependency(obj);
		}
	}
	/// <summary>Applies an appointment predicate to an occurrence not yet built.</summary>
	public class FilterOccurrenceInfoPredicate : PredicateBase<OccurrenceInfo> {
		readonly IPredicate<Appointment> predicate;
		public FilterOccurrenceInfoPredicate(IPredicate<Appointment> predicate) {
			this.predicate = predicate;
		}
		public override bool Calculate(OccurrenceInfo obj) {
			// Only the pattern is tested, so all occurrences of one pattern pass or fail together;
			// index and interval are not looked at.
			return predicate.Calculate(obj.Pattern);
		}
	}
	#endregion
	/// <summary>One occurrence of a pattern: its index and interval.</summary>
	public class OccurrenceInfo {
		public OccurrenceInfo(Appointment pattern, int recurrenceIndex, TimeInterval interval) {
			Pattern = pattern;
			RecurrenceIndex = recurrenceIndex;
			Interval = interval;
		}
		public Appointment Pattern { get; private set; }
		public int RecurrenceIndex { get; private set; }
		public TimeInterval Interval { get; private set; }
	}
	#region Filters
	/// <summary>Copies the items a predicate accepts into DestinationCollection.</summary>
	public abstract class ObjectsFilter<T, TCollection> where TCollection : ICollection<T>, new() {
		readonly IPredicate<T> predicate;
		protected ObjectsFilter(IPredicate<T> predicate) {
			this.predicate = predicate;
			// Created once per filter; each Process call appends to it, so two calls collect both
			// sequences.
			DestinationCollection = new TCollection();
		}
		public TCollection DestinationCollection { get; private set; }
		/// <summary>
		/// A null predicate accepts every item.
		/// </summary>
		public void Process(IEnumerable<T> source) {
			foreach (T item in source)
				if (predicate == null || predicate.Calculate(item))
					DestinationCollection.Add(item);
		}
	}
	public class AppointmentsFilter : ObjectsFilter<Appointment, AppointmentBaseCollection> {
		public AppointmentsFilter(IPredicate<Appointment> predicate) : base(predicate) { }
	}
	public class AppointmentDependencyFilter : ObjectsFilter<AppointmentDependency, AppointmentDependencyBaseCollection> {
		public AppointmentDependencyFilter(IPredicate<AppointmentDependency> predicate) : base(predicate) { }
	}
	#endregion
	#region Fetch
	public class FetchAppointmentsEventArgs : EventArgs {
		public FetchAppointmentsEventArgs(TimeInterval interval) {
			Interval = interval;
		}
		public TimeInterval Interval { get; private set; }
		/// <summary>
		/// Unlike Interval, a handler can set this.
		/// </summary>
		public bool ForceReloadAppointments { get; set; }
	}
	public delegate void FetchAppointmentsEventHandler(object sender, FetchAppointmentsEventArgs e);
	#endregion
	/// <summary>Names the toolbox tab a component is listed on.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ToolboxTabNameAttribute : Attribute {
		public ToolboxTabNameAttribute(string tabName) {
			TabName = tabName;
		}
		public string TabName { get; private set; }
	}
}
