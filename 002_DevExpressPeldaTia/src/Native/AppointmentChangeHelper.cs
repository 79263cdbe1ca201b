using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Utils;
namespace DevExpress.PeldaTia.Native {
	/// <summary>
	/// Keeps the copies of appointments being edited in the control (dragged or resized) with
	/// the appointments they were made from, so views can show the copies in their place; a
	/// commit puts the copies' intervals and resources into their appointments (or adds the copies
	/// to the storage, for a copy), a cancel drops them.
	/// </summary>
	public class AppointmentChangeHelper {
		readonly InnerSchedulerControl control;
		readonly Dictionary<Appointment, Appointment> sourceAppointments = new Dictionary<Appointment, Appointment>();
		// Every copy of the latest change with its appointment, kept after a cancel (for the menu of a right-button drop).
		readonly Dictionary<Appointment, Appointment> copySources = new Dictionary<Appointment, Appointment>();
		/// <summary>The helper of the control whose drops it reports (AppointmentDropComplete).</summary>
		public AppointmentChangeHelper(InnerSchedulerControl control) {
			this.control = control;
		}
		/// <summary>The copies being edited; empty when nothing is being edited.</summary>
		public AppointmentBaseCollection GetEditedAppointments() {
			AppointmentBaseCollection result = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
			foreach(Appointment edited in sourceAppointments.Keys)
				result.Add(edited);
			return result;
		}
		/// <summary>The appointment the edited copy was made from, or null when it is no such copy.</summary>
		public Appointment GetSourceAppointment(Appointment editedAppointment) {
			Appointment source;
			return sourceAppointments.TryGetValue(editedAppointment, out source) ? source : null;
		}
		/// <summary>The appointment a copy of the latest change was made from, even once the change was cancelled.</summary>
		public Appointment GetCopySource(Appointment copy) {
			Appointment source;
			return copySources.TryGetValue(copy, out source) ? source : null;
		}
		/// <summary>Starts editing copies of the appointments (a change still going on is cancelled); returns the copies, in order.</summary>
		public AppointmentBaseCollection BeginChanges(IEnumerable<Appointment> appointments) {
			CancelChanges();
			copySources.Clear();
			foreach(Appointment source in appointments) {
				Appointment copy = source.Copy();
				sourceAppointments[copy] = source;
				copySources[copy] = source;
			}
			return GetEditedAppointments();
		}
		/// <summary>The appointments a view shows: the edited copies in place of the appointments they were made from.</summary>
		public AppointmentBaseCollection GetActualVisibleAppointments(AppointmentBaseCollection appointments) {
			if (sourceAppointments.Count == 0)
				return appointments;
			AppointmentBaseCollection result = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
			foreach(Appointment appointment in appointments)
				if(!sourceAppointments.ContainsValue(appointment))
					result.Add(appointment);
			foreach(Appointment edited in sourceAppointments.Keys)
				result.Add(edited);
			return result;
		}
		public AppointmentBaseCollection GetChangedAppointments() {
			return GetEditedAppointments();
		}
		/// <summary>The copies go back to where their appointments are; they are still edited.</summary>
		public void UndoChanges() {
			foreach(KeyValuePair<Appointment, Appointment> pair in sourceAppointments) {
				pair.Key.Start = pair.Value.Start;
				pair.Key.End = pair.Value.End;
				((IInternalAppointment)pair.Key).CopyResources(pair.Value);
			}
		}
		/// <summary>The copies are dropped; the appointments stay as they were.</summary>
		public void CancelChanges() {
			sourceAppointments.Clear();
		}
		/// <summary>The copy is dropped; its appointment stays as it was, the other copies are still edited.</summary>
		public void CancelChange(Appointment editedAppointment) {
			sourceAppointments.Remove(editedAppointment);
		}
		/// <summary>
		/// Ends a drag by its effect: a move puts the copies into their appointments, a copy adds
		/// them to the storage of their appointments, and no effect drops them; the control then
		/// reports the appointments dropped (AppointmentDropComplete).
		/// </summary>
		public void CommitDrag(DragDropEffects effects, bool externalDrop, IDataObject data) {
			List<Appointment> dropped = null;
			if((effects & (DragDropEffects.Move | DragDropEffects.Copy)) != 0)
				dropped = CommitChanges(GetEditedAppointments(), (effects & DragDropEffects.Move) == 0, null);
			CancelChanges();
			if(dropped != null && dropped.Count > 0)
				control.RaiseAppointmentDropComplete(dropped);
		}
		/// <summary>
		/// Takes the appointments changed by another control for the dragged ones: the copies take
		/// their intervals and resources (the drop commits them as this control's drag).
		/// </summary>
		public bool DragOnExternalControl(SchedulerDragData dragData, AppointmentBaseCollection changedAppointments, bool copy, bool isDrop, IDataObject dataObject) {
			AppointmentBaseCollection edited = GetEditedAppointments();
			if(edited.Count != changedAppointments.Count)
				return false;
			for(int i = 0; i < edited.Count; i++) {
				edited[i].Start = changedAppointments[i].Start;
				edited[i].End = changedAppointments[i].End;
				((IInternalAppointment)edited[i]).CopyResources(changedAppointments[i]);
			}
			return true;
		}
		/// <summary>
		/// Puts the copies' intervals and resources into their appointments; for a copy, the copies
		/// are added to the storage (the given one, else their appointment's). Returns the
		/// appointments changed or added.
		/// </summary>
		public List<Appointment> CommitChanges(IEnumerable<Appointment> copies, bool copy, SchedulerDataStorage storage) {
			List<Appointment> result = new List<Appointment>();
			foreach(Appointment edited in copies) {
				Appointment source = GetCopySource(edited);
				if(copy || source == null) {
					AppointmentDataStorage appointments = storage != null ? storage.Appointments : source is DevExpress.PeldaTia.Internal.Implementations.AppointmentItem ? ((DevExpress.PeldaTia.Internal.Implementations.AppointmentItem)source).AppointmentStorage : null;
					if(appointments != null) {
						Appointment added = source == null ? edited : edited.Copy();
						appointments.Add(added);
						result.Add(added);
					}
					continue;
				}
				result.Add(source);
				source.BeginUpdate();
				try {
					source.Start = edited.Start;
					source.End = edited.End;
					if(!object.Equals(source.ResourceId, edited.ResourceId))
						((IInternalAppointment)source).CopyResources(edited);
				}
				finally {
					source.EndUpdate();
				}
			}
			return result;
		}
	}
}
