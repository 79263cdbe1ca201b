using System.Collections.Generic;
using DevExpress.Utils;
namespace DevExpress.PeldaTia.Native {
	/// <summary>
	/// Turns a recurrence pattern into the appointments of its occurrences that overlap an
	/// interval: a changed occurrence is given as its exception, a deleted one is left out.
	/// </summary>
	public class AppointmentPatternExpander {
		readonly Appointment pattern;
		public AppointmentPatternExpander(Appointment pattern) {
			this.pattern = pattern;
		}
		public Appointment Pattern { get { return pattern; } }
		public AppointmentBaseCollection Expand(TimeInterval interval) {
			AppointmentBaseCollection result = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
			IRecurrenceChain chain = ((IInternalAppointment)pattern).RecurrenceChain;
			if(pattern.RecurrenceInfo == null || chain == null)
				return result;
			OccurrenceCalculator calculator = OccurrenceCalculator.CreateInstance(pattern.RecurrenceInfo);
			foreach(KeyValuePair<int, System.DateTime> occurrence in calculator.CalcOccurrences(interval, pattern.Duration)) {
				Appointment exception = chain.FindException(occurrence.Key);
				if(exception == null)
					result.Add(chain.CreateOccurrence(occurrence.Value, occurrence.Key));
				else if(exception.Type != AppointmentType.DeletedOccurrence)
					result.Add(exception);
			}
			return result;
		}
	}
}
