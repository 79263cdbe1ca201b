/*
 * Computes the time range to query for an appointment from its type. A normal appointment uses its
 * own start and end. Any occurrence kind is recomputed by its recurrence index from the recurrence
 * info. A pattern spans from its recurrence start to its sequence end, widened to cover every
 * exception in its chain. Any other type yields null for both bounds.
 */
using System;
using DevExpress.PeldaTia.Internal.Implementations;
namespace DevExpress.PeldaTia.Internal {
	static class AppointmentQueryTimeCalculator {
		public static void CalcQueryTime(AppointmentItem appointment, out DateTime? queryStart, out DateTime? queryEnd) {
			switch (appointment.Type) {
				case AppointmentType.Normal:
					queryStart = appointment.Start;
					queryEnd = appointment.End;
					return;
				case AppointmentType.Occurrence:
				case AppointmentType.ChangedOccurrence:
				case AppointmentType.DeletedOccurrence: {
					OccurrenceCalculator calculator = OccurrenceCalculator.CreateInstance(appointment.RecurrenceInfo);
					Appointment occurrence = calculator.CalcOccurrenceByIndex(appointment.RecurrenceIndex, appointment.RecurrencePattern);
					queryStart = occurrence.Start;
					queryEnd = occurrence.End;
					return;
				}
				case AppointmentType.Pattern:
					queryStart = CalcRecurrenceStart(appointment);
					queryEnd = CalcRecurrenceEnd(appointment);
					return;
				default:
					queryStart = null;
					queryEnd = null;
					return;
			}
		}
		/// <summary>
		/// Begins at RecurrenceInfo.Start and moves earlier for each exception that starts earlier.
		/// For example, a series starting on the 10th with an exception starting on the 8th gives
		/// the 8th.
		/// </summary>
		static DateTime CalcRecurrenceStart(AppointmentItem appointment) {
			DateTime start = appointment.RecurrenceInfo.Start;
			appointment.RecurrenceChain.RecurrenceExceptions.ForEach(
				(e) => {
					if (e.Start < start)
						start = e.Start;
				}
			);
			return start;
		}
		/// <summary>
		/// Begins at the calculated sequence end and moves later for any exception that ends after
		/// it.
		/// </summary>
		static DateTime CalcRecurrenceEnd(AppointmentItem appointment) {
			OccurrenceCalculator calculator = OccurrenceCalculator.CreateInstance(appointment.RecurrenceInfo);
			DateTime end = calculator.CalcSequenceInterval(appointment).End;
			appointment.RecurrenceChain.RecurrenceExceptions.ForEach(
				(e) => {
					if (e.End > end)
						end = e.End;
				}
			);
			return end;
		}
	}

}
