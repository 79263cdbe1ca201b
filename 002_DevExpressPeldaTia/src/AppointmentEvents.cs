/*
 * Event data types for scheduler events: showing forms, custom drawing, appointment images,
 * recurrent-appointment queries and inplace editors. ShowFormEventArgs gives the form events
 * writable Handled, DialogResult and Parent, which handlers set to report back, while each derived
 * type adds fixed input data. The custom-draw types wrap an ObjectInfoArgs and an optional
 * default-draw delegate that the handler can call instead of painting itself. Two obsolete popup
 * menu types chain onto PopupMenuShowingEventArgs and add no members.
 */
#region Using Directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Commands;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.DalratraEditors.Filtering;
#endregion
namespace DevExpress.PeldaTia {
	#region PreparePopupMenuEventArgs 
	/// <summary>
	/// Has no members of its own; it only passes the menu to PopupMenuShowingEventArgs and is
	/// hidden from editors.
	/// </summary>
	[Obsolete("You should use the 'PopupMenuShowingEventArgs' instead.", false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PreparePopupMenuEventArgs : PopupMenuShowingEventArgs {
		public PreparePopupMenuEventArgs(SchedulerPopupMenu menu)
			: base(menu) {
		}
	}
	#endregion
	#region PrepareContextMenuEventArgs 
	/// <summary>
	/// It derives from PreparePopupMenuEventArgs, so an instance is also a
	/// PopupMenuShowingEventArgs.
	/// </summary>
	[Obsolete("You should use the 'PopupMenuShowingEventArgs' instead.", false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PrepareContextMenuEventArgs : PreparePopupMenuEventArgs {
		public PrepareContextMenuEventArgs(SchedulerPopupMenu menu)
			: base(menu) {
		}
	}
	#endregion
	#region ShowFormEventArgs 
	/// <summary>
	/// Handled starts false, DialogResult holds the enum's default value and Parent is null until a
	/// handler sets them.
	/// </summary>
	public class ShowFormEventArgs : EventArgs {
		DialogResult dialogResult;
		bool handled = false;
		IWin32Window parent;
		public bool Handled {
			get { return handled; }
			set { handled = value; }
		}
		public DialogResult DialogResult {
			get { return dialogResult; }
			set { dialogResult = value; }
		}
		public IWin32Window Parent {
			get { return parent; }
			set { parent = value; }
		}
	}
	#endregion
	#region AppointmentFormEventArgs
	public class AppointmentFormEventArgs : ShowFormEventArgs {
		Appointment apt;
		bool readOnly;
		bool openRecurrenceForm;
		CommandSourceType commandSourceType;
		/// <summary>
		/// Defaults to CommandSourceType.Unknown, editable, and not opening the recurrence form.
		/// </summary>
		public AppointmentFormEventArgs(Appointment apt)
			: this(apt, CommandSourceType.Unknown, false, false) {
		}
		protected internal AppointmentFormEventArgs(Appointment apt, CommandSourceType commandSourceType, bool readOnly, bool openRecurrenceForm) {
			// A null appointment goes to Exceptions.ThrowArgumentException.
			if (apt == null)
				Exceptions.ThrowArgumentException("apt", apt);
			this.apt = apt;
			this.commandSourceType = commandSourceType;
			this.readOnly = readOnly;
			this.openRecurrenceForm = openRecurrenceForm;
		}
		public Appointment Appointment { get { return apt; } }
		public CommandSourceType CommandSourceType { get { return commandSourceType; } }
		public bool ReadOnly { get { return readOnly; } }
		public bool OpenRecurrenceForm { get { return openRecurrenceForm; } }
	}
	#endregion
	#region AppointmentImagesEventArgs
	public class AppointmentImagesEventArgs : EventArgs {
		IAppointmentViewInfo viewInfo;
		AppointmentImageInfoCollection imageInfos;
		public AppointmentImagesEventArgs(IAppointmentViewInfo viewInfo, AppointmentImageInfoCollection imageInfos) {
			// Both arguments are checked before being stored, so Appointment can read through
			// ViewInfo without a null test.
			Guard.ArgumentNotNull(imageInfos, "imageInfos");
			Guard.ArgumentNotNull(viewInfo, "viewInfo");
			this.viewInfo = viewInfo;
			this.imageInfos = imageInfos;
		}
		public AppointmentImageInfoCollection ImageInfoList { get { return imageInfos; } }
		public Appointment Appointment { get { return ViewInfo.Appointment; } }
		public IAppointmentViewInfo ViewInfo { get { return viewInfo; } }
	}
	#endregion
	#region DeleteRecurrentAppointmentFormEventArgs
	public class DeleteRecurrentAppointmentFormEventArgs : RecurrentAppointmentActionFormEventArgs {
		public DeleteRecurrentAppointmentFormEventArgs(Appointment apt)
			: base(apt) {
		}
		/// <summary>
		/// Maps onto QueryResult: setting true stores Series and false stores Occurrence. The
		/// getter returns true only for Series, so any other QueryResult reads as false.
		/// </summary>
		[Obsolete("You should use the 'QueryResult' instead.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool DeleteSeries {
			get { return QueryResult == RecurrentAppointmentAction.Series; }
			set { QueryResult = value ? RecurrentAppointmentAction.Series : RecurrentAppointmentAction.Occurrence; }
		}
	}
	#endregion
	#region EditRecurrentAppointmentFormEventArgs
	public class EditRecurrentAppointmentFormEventArgs : RecurrentAppointmentActionFormEventArgs {
		public EditRecurrentAppointmentFormEventArgs(Appointment apt)
			: base(apt) {
		}
		public EditRecurrentAppointmentFormEventArgs(Appointment apt, CommandSourceType commandSourceType, bool readOnly, bool openRecurrenceForm)
			: base(apt, commandSourceType, readOnly, openRecurrenceForm) {
		}
	}
	#endregion
	#region RemindersFormEventArgs
	public class RemindersFormEventArgs : ShowFormEventArgs {
		ReminderAlertNotificationCollection alerts;
		public RemindersFormEventArgs(ReminderAlertNotificationCollection alerts) {
			// A null collection goes to Exceptions.ThrowArgumentException.
			if (alerts == null)
				Exceptions.ThrowArgumentException("alerts", alerts);
			this.alerts = alerts;
		}
		public ReminderAlertNotificationCollection AlertNotifications { get { return alerts; } }
	}
	#endregion
	#region CustomDrawObjectEventArgs
	/// <summary>
	/// A handler either paints inside Bounds and sets Handled, or calls DrawDefault.
	/// </summary>
	public class CustomDrawObjectEventArgs : EventArgs {
		ObjectInfoArgs objectInfo;
		Rectangle bounds;
		DefaultDrawDelegate defaultDrawDelegate;
		bool handled;
		public CustomDrawObjectEventArgs(ObjectInfoArgs objectInfo, Rectangle bounds)
			: this(objectInfo, bounds, null) {
		}
		/// <summary>
		/// The delegate may be null; the two-argument constructor passes null.
		/// </summary>
		public CustomDrawObjectEventArgs(ObjectInfoArgs objectInfo, Rectangle bounds, DefaultDrawDelegate defaultDrawDelegate) {
			if (objectInfo == null)
				Exceptions.ThrowArgumentException("objectInfo", objectInfo);
			this.objectInfo = objectInfo;
			this.bounds = bounds;
			this.defaultDrawDelegate = defaultDrawDelegate;
		}
		public Rectangle Bounds { get { return bounds; } }
		public ObjectInfoArgs ObjectInfo { get { return objectInfo; } }
		public virtual bool Handled { get { return handled; } set { handled = value; } }
		public virtual Graphics Graphics {
			get {
				// Calls PaintApiTrace.CriticalWhenDirectX before handing out ObjectInfo.Graphics;
				// Cache does not go through this check.
				CheckUsingGraphicsInDirectX();
				return ObjectInfo.Graphics;
			}
		}
		public virtual GraphicsCache Cache { get { return ObjectInfo.Cache; } }
		internal DefaultDrawDelegate DefaultDrawDelegate { get { return defaultDrawDelegate; } }
		/// <summary>
		/// Sets Handled only when a delegate exists; without one, nothing is drawn and Handled
		/// keeps its value.
		/// </summary>
		public void DrawDefault() {
			if (defaultDrawDelegate != null) {
				defaultDrawDelegate();
				Handled = true;
			}
		}
		void CheckUsingGraphicsInDirectX() {
			PaintApiTrace.CriticalWhenDirectX("CustomDrawObjectEventArgs.Graphics", null);
		}
	}
	#endregion CustomDrawObjectEventArgs
	#region CustomDrawTimeRegionEventArgs
	public class CustomDrawTimeRegionEventArgs : CustomDrawObjectEventArgs {
		internal CustomDrawTimeRegionEventArgs(TimeRegionViewInfo timeRegionViewInfo, Rectangle bounds)
			: base(timeRegionViewInfo, bounds) {
		}
		internal CustomDrawTimeRegionEventArgs(TimeRegionViewInfo timeRegionViewInfo, Rectangle bounds, DefaultDrawDelegate defaultDrawDelegate)
			: base(timeRegionViewInfo, bounds, defaultDrawDelegate) {
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new ObjectInfoArgs ObjectInfo { get { return base.ObjectInfo; } }
		/// <summary>
		/// Both constructors take a TimeRegionViewInfo, so this cast holds for objects built
		/// through them.
		/// </summary>
		public TimeRegionViewInfo TimeRegionViewInfo { get { return (TimeRegionViewInfo)ObjectInfo; } }
		public TimeRegion TimeRegion { get { return TimeRegionViewInfo.TimeRegion; } }
	}
	#endregion CustomDrawTimeRegionEventArgs
	#region CustomDrawAppointmentFlyoutSubjectEventArgs
	public class CustomDrawAppointmentFlyoutSubjectEventArgs : CustomDrawObjectEventArgs {
		readonly Rectangle statusBounds;
		readonly DefaultDrawDelegate defaultDrawStatusDelegate;
		readonly DefaultDrawDelegate defaultDrawBackgroundDelegate;
		readonly Appointment appointment;
		/// <summary>
		/// Only objectInfo is null-checked, by the base constructor; the appointment and both extra
		/// delegates may be null.
		/// </summary>
		public CustomDrawAppointmentFlyoutSubjectEventArgs(ObjectInfoArgs objectInfo, Appointment appointment, Rectangle bounds, Rectangle statusBounds, DefaultDrawDelegate defaultDrawDelegate, DefaultDrawDelegate defaultDrawStatusDelegate, DefaultDrawDelegate defaultDrawBackgroundDelegate)
			: base(objectInfo, bounds, defaultDrawDelegate) {
			this.appointment = appointment;
			this.statusBounds = statusBounds;
			this.defaultDrawStatusDelegate = defaultDrawStatusDelegate;
			this.defaultDrawBackgroundDelegate = defaultDrawBackgroundDelegate;
		}
		/// <summary>
		/// Unlike DrawDefault, this method and DrawBackgroundDefault do not set Handled.
		/// </summary>
		public void DrawStatusDefault() {
			if (defaultDrawStatusDelegate != null)
				defaultDrawStatusDelegate();
		}
		public void DrawBackgroundDefault() {
			if (defaultDrawBackgroundDelegate != null)
				defaultDrawBackgroundDelegate();
		}
		public Appointment Appointment { get { return appointment; } }
		public Rectangle StatusBounds { get { return statusBounds; } }
		internal DefaultDrawDelegate DefaultDrawStatusDelegate { get { return defaultDrawStatusDelegate; } }
		internal DefaultDrawDelegate DefaultDrawBackgroundDelegate { get { return defaultDrawBackgroundDelegate; } }
	}
	#endregion CustomDrawAppointmentFlyoutSubjectEventArgs
	#region InplaceEditorEventArgs
	public class InplaceEditorEventArgs : AppointmentEventArgs {
		ISchedulerInplaceEditor inplaceEditor;
		ISchedulerInplaceEditorEx inplaceEditorEx;
		SchedulerInplaceEditorEventArgs schedulerInplaceEditorEventArgs;
		public InplaceEditorEventArgs(Appointment apt)
			: base(apt) {
		}
		public ISchedulerInplaceEditor InplaceEditor {
			get { return inplaceEditor; }
			// Assigning a different editor disposes the previous one, and assigning null disposes
			// the current one. Reassigning the same editor does nothing.
			set {
				if (inplaceEditor == value)
					return;
				if (inplaceEditor != null)
					inplaceEditor.Dispose();
				inplaceEditor = value;
			}
		}
		public ISchedulerInplaceEditorEx InplaceEditorEx {
			get { return inplaceEditorEx; }
			set {
				if (inplaceEditorEx == value)
					return;
				if (inplaceEditorEx != null)
					((IDisposable)inplaceEditorEx).Dispose();
				inplaceEditorEx = value;
			}
		}
		public SchedulerInplaceEditorEventArgs SchedulerInplaceEditorEventArgs {
			get { return schedulerInplaceEditorEventArgs; }
			set { schedulerInplaceEditorEventArgs = value; }
		}
	}
	#endregion
}
