/*
 * Keeps several WinForms scheduler controls that share one storage in step, and adds
 * WinForms-specific keyboard, drag-and-drop and time-indicator behaviour to the shared inner
 * scheduler. BeginUpdate, EndUpdate and CancelUpdate run on this control and then on every other
 * WinFormsInnerSchedulerControl client of the same storage. A per-instance locker stops that
 * forwarding from echoing back and forth between peers. Drag, drop and storage-change
 * notifications are passed up to the owning SchedulerControl when the owner is one.
 * NormalKeyboardHandler mirrors Left and Right for right-to-left layouts, and
 * RemoteDesktopDetector reports whether the process runs in a terminal server session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Commands;
using DevExpress.Utils.Controls;
using DevExpress.Utils.KeyboardHandler;
using DevExpress.Utils.Serializing;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Services.Implementation;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Portable.Input;

namespace DevExpress.PeldaTia.Native {
	public class WinFormsInnerSchedulerControl : InnerSchedulerControl {
		public WinFormsInnerSchedulerControl(IInnerSchedulerControlOwner owner) : base(owner) {
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance")]
		public new SchedulerColorSchemaCollection ResourceColorSchemas { get { return (SchedulerColorSchemaCollection)base.ResourceColorSchemas; } }
		internal event BaseOptionChangedEventHandler OptionsBehaviorChanged;
		/// <summary>
		/// Guards the forwarding of batch updates between peers; while it is locked, this instance
		/// is left out of any peer's forwarding list.
		/// </summary>
		SchedulerLocker ForwardBatchUpdatableActionLock { get; } = new SchedulerLocker();

		public override void BeginUpdate() {
			base.BeginUpdate();
			// Each peer that receives a forwarded suspension has its
			// SecondaryActiveBatchUpdateCount raised, recording that this suspension came from
			// another control rather than from its own caller.
			ForwardBatchUpdatableActionToOtherVisualClient(innerScheduler => {
				innerScheduler.BeginUpdate();
				((IStorageVisualClient)innerScheduler).SecondaryActiveBatchUpdateCount++;
			});
		}

		public override void EndUpdate() {
			base.EndUpdate();
			ForwardBatchUpdatableActionToOtherVisualClient(innerScheduler => {
				innerScheduler.EndUpdate();
				// Decrements only while positive, so a peer that started its own updates never has
				// its forwarded counter pushed below zero.
				if (((IStorageVisualClient)innerScheduler).SecondaryActiveBatchUpdateCount > 0) {
					((IStorageVisualClient)innerScheduler).SecondaryActiveBatchUpdateCount--;
				}
			});
		}

		public override void CancelUpdate() {
			base.CancelUpdate();
			ForwardBatchUpdatableActionToOtherVisualClient(innerScheduler => {
				innerScheduler.CancelUpdate();
				// Uses the same guarded decrement as EndUpdate, because a cancelled update also
				// closes one forwarded suspension on the peer.
				if (((IStorageVisualClient)innerScheduler).SecondaryActiveBatchUpdateCount > 0) {
					((IStorageVisualClient)innerScheduler).SecondaryActiveBatchUpdateCount--;
				}
			});
		}

		internal override void SwitchViewFromUI(SchedulerViewType viewType) {
			base.SwitchViewFromUI(viewType);
			SchedulerControl schedulerControl = Owner as SchedulerControl;
			// After a view switch made from the UI, focus goes back to the scheduler so keyboard
			// navigation keeps working.
			if (schedulerControl != null) schedulerControl.Focus();
		}
		protected internal override void InitializeKeyboardHandlerDefaults(NormalKeyboardHandlerBase keyboardHandler) {
			base.InitializeKeyboardHandlerDefaults(keyboardHandler);
			// Tab and Shift+Tab move between appointments, and Ctrl+Tab and Ctrl+Shift+Tab move
			// focus out of the control, in every view and group type.
			keyboardHandler.RegisterKeyHandlerForAllViewsAndGroupTypes(Views, PortableKeys.Tab, PortableKeys.None, SchedulerCommandId.SelectNextAppointment);
			keyboardHandler.RegisterKeyHandlerForAllViewsAndGroupTypes(Views, PortableKeys.Tab, PortableKeys.Shift, SchedulerCommandId.SelectPrevAppointment);
			keyboardHandler.RegisterKeyHandlerForAllViewsAndGroupTypes(Views, PortableKeys.Tab, PortableKeys.Control, SchedulerCommandId.MoveFocusNext);
			keyboardHandler.RegisterKeyHandlerForAllViewsAndGroupTypes(Views, PortableKeys.Tab, PortableKeys.Control | PortableKeys.Shift, SchedulerCommandId.MoveFocusPrev);
			// These bindings apply only to the Agenda view without grouping: Left and Right change
			// the interval, and Up and Down select appointments.
			SchedulerKeyHashProvider keyHashProvider = new SchedulerKeyHashProvider(SchedulerViewType.Agenda, SchedulerGroupType.None);
			keyboardHandler.RegisterKeyHandler(keyHashProvider, PortableKeys.Left, PortableKeys.None, SchedulerCommandId.AgendaViewMovePrevInterval);
			keyboardHandler.RegisterKeyHandler(keyHashProvider, PortableKeys.Right, PortableKeys.None, SchedulerCommandId.AgendaViewMoveNextInterval);
			keyboardHandler.RegisterKeyHandler(keyHashProvider, PortableKeys.Down, PortableKeys.None, SchedulerCommandId.AgendaViewSelectNextAppointment);
			keyboardHandler.RegisterKeyHandler(keyHashProvider, PortableKeys.Up, PortableKeys.None, SchedulerCommandId.AgendaViewSelectPrevAppointment);
			// In the Year view without grouping, plain arrows move the selected day, and Shift
			// with an arrow extends the selection instead.
			keyHashProvider = new SchedulerKeyHashProvider(SchedulerViewType.Year, SchedulerGroupType.None);
			keyboardHandler.RegisterKeyHandler(keyHashProvider, PortableKeys.Left, PortableKeys.None, SchedulerCommandId.YearViewMovePrevDay);
			keyboardHandler.RegisterKeyHandler(keyHashProvider, PortableKeys.Right, PortableKeys.None, SchedulerCommandId.YearViewMoveNextDay);
			keyboardHandler.RegisterKeyHandler(keyHashProvider, PortableKeys.Up, PortableKeys.None, SchedulerCommandId.YearViewMoveUp);
			keyboardHandler.RegisterKeyHandler(keyHashProvider, PortableKeys.Down, PortableKeys.None, SchedulerCommandId.YearViewMoveDown);
			keyboardHandler.RegisterKeyHandler(keyHashProvider, PortableKeys.Left, PortableKeys.Shift, SchedulerCommandId.YearViewExtendMovePrevDay);
			keyboardHandler.RegisterKeyHandler(keyHashProvider, PortableKeys.Right, PortableKeys.Shift, SchedulerCommandId.YearViewExtendMoveNextDay);
			keyboardHandler.RegisterKeyHandler(keyHashProvider, PortableKeys.Up, PortableKeys.Shift, SchedulerCommandId.YearViewExtendMoveUp);
			keyboardHandler.RegisterKeyHandler(keyHashProvider, PortableKeys.Down, PortableKeys.Shift, SchedulerCommandId.YearViewExtendMoveDown);
		}
		protected internal override void OnOptionsViewChanged(object sender, BaseOptionChangedEventArgs e) {
			ChangeActions changeActions = ChangeActionsCalculator.CalculateChangeActions(SchedulerControlChangeType.OptionsView);
			// A change to the ResourceDisplayStyle option needs the extra
			// ApplyResourceDisplayStyle action on top of the standard OptionsView actions.
			if (e.Name == "ResourceDisplayStyle")
				changeActions |= ChangeActions.ApplyResourceDisplayStyle;
			ApplyChangesCore(SchedulerControlChangeType.OptionsView, changeActions);
		}
		protected internal override object DalratraCreateResourceColorSchemasItem(DalratraItemEventArgs e) {
			return new SchedulerColorSchema();
		}
		protected internal override void OnOptionsBehaviorChanged(object sender, BaseOptionChangedEventArgs e) {
			// The internal OptionsBehaviorChanged event is raised before the base handler applies
			// the change.
			RaiseOptionsBehaviorChanged(sender, e);
			base.OnOptionsBehaviorChanged(sender, e);
		}
		protected internal override void RaiseAppointmentsDrag(List<AppointmentDragInfo> primaryInfos, List<AppointmentDragInfo> additionalInfos, IDataObject dataObject) {
			SchedulerControl schedulerControl = Owner as SchedulerControl;
			// Drag notifications are passed up to the owning SchedulerControl so that it can raise
			// its public events.
			schedulerControl.RaiseAppointmentsDrag(primaryInfos, additionalInfos, dataObject);
		}
		protected internal override void RaiseAppointmentsDrop(List<AppointmentDragInfo> primaryInfos, List<AppointmentDragInfo> additionalInfos, IDataObject dataObject) {
			SchedulerControl schedulerControl = Owner as SchedulerControl;
			schedulerControl.RaiseAppointmentsDrop(primaryInfos, additionalInfos, dataObject);
		}
		protected internal override void RaiseAppointmentDropComplete(IList<Appointment> appointments) {
			SchedulerControl schedulerControl = Owner as SchedulerControl;
			schedulerControl.RaiseAppointmentDropComplete(appointments);
		}
		protected override object CreateSchedulerCommandFactoryService() {
			return new WinSchedulerCommandFactoryService(this);
		}
		protected override void MarkViewInfoCalculated() {
			// Marks the active view's layout as valid, but only when the active view's owner is a
			// SchedulerViewBase whose ViewInfo exists.
			SchedulerViewBase schedulerViewBase = ActiveView.Owner as SchedulerViewBase;
			SchedulerViewInfoBase viewInfo = schedulerViewBase?.ViewInfo;
			if (viewInfo == null)
				return;
			viewInfo.IsValid = true;
		}
		protected override ISchedulerColorSchemaCollection<SchedulerColorSchemaBase> CreateResourceColorSchemaCollection() {
			return new SchedulerColorSchemaCollection();
		}
		protected override ICollectionChangedListener CreateResourceColorSchemaChangedListener() {
			return new ResourceColorSchemasChangedListener(ResourceColorSchemas);
		}
		protected override void InternalBeforeApplyChanges(List<SchedulerControlChangeType> changeTypes, ChangeActions actions) {
			SchedulerViewBase schedulerViewBase = ActiveView.Owner as SchedulerViewBase;
			// Lets the WinForms view prepare for the pending change types before the base class
			// applies them.
			if (schedulerViewBase != null)
				schedulerViewBase.BeforeApplyChanges(changeTypes);
			base.InternalBeforeApplyChanges(changeTypes, actions);
		}
		protected override void Dispose(bool disposing) {
			if (ActiveView != null) {
				SchedulerViewBase schedulerViewBase = ActiveView.Owner as SchedulerViewBase;
				// Cancels any work still running on the active view's ViewInfo before the base
				// disposal runs.
				if (schedulerViewBase != null && schedulerViewBase.ViewInfo != null)
					schedulerViewBase.ViewInfo.CancellationToken.Cancel();
			}
			base.Dispose(disposing);
		}
		protected override SchedulerControlChangeManager CreateChangeManager(List<SchedulerControlChangeType> changeTypes, ChangeActions actions) {
			SchedulerControl control = Owner as SchedulerControl;
			// A WinForms change manager is used only when the owner is a SchedulerControl; any
			// other owner gets the base manager.
			if (control != null)
				return new WinSchedulerControlChangeManager(control, changeTypes, actions);
			return base.CreateChangeManager(changeTypes, actions);
		}
		void RaiseOptionsBehaviorChanged(object sender, BaseOptionChangedEventArgs e) {
			if (OptionsBehaviorChanged == null)
				return;
			OptionsBehaviorChanged(sender, e);
		}
		protected internal override void UpdateTimeMarkerVisibilityFromOptionBehavior() {
			base.UpdateTimeMarkerVisibilityFromOptionBehavior();
			SchedulerControl control = Owner as SchedulerControl;
			if (control == null)
				return;
			// The same ShowCurrentTime setting is converted once for each of the four time-based
			// views.
			control.DayView.TimeIndicatorDisplayOptions.Visibility = ConvertToTimeIndicatorVisibility(OptionsBehavior.ShowCurrentTime);
			control.WorkWeekView.TimeIndicatorDisplayOptions.Visibility = ConvertToTimeIndicatorVisibility(OptionsBehavior.ShowCurrentTime);
			control.FullWeekView.TimeIndicatorDisplayOptions.Visibility = ConvertToTimeIndicatorVisibility(OptionsBehavior.ShowCurrentTime);
			control.TimelineView.TimeIndicatorDisplayOptions.Visibility = ConvertToTimeIndicatorVisibility(OptionsBehavior.ShowCurrentTime);
		}
		protected internal override void SubscribeStorageEvents() {
			base.SubscribeStorageEvents();
			SchedulerDataStorage storage = Storage as SchedulerDataStorage;
			if (storage == null)
				return;
			// Only a SchedulerDataStorage is subscribed, so the selection controller learns about
			// appointment changes only from that storage type.
			storage.AppointmentsChanged += new PersistentObjectsEventHandler(OnStorageAppointmentsChanged);
		}
		protected internal override void UnsubscribeStorageEvents() {
			base.UnsubscribeStorageEvents();
			SchedulerDataStorage storage = Storage as SchedulerDataStorage;
			if (storage == null)
				return;
			// Removing a newly created delegate still detaches the handler, because .NET delegates
			// compare equal when their target and method match.
			storage.AppointmentsChanged -= new PersistentObjectsEventHandler(OnStorageAppointmentsChanged);
		}
		protected override void AddNavigationService() {
			AddService(typeof(IResourceNavigationService), new WinResourceNavigationService(this));
		}
		void OnStorageAppointmentsChanged(object sender, PersistentObjectsEventArgs e) {
			SchedulerControl control = Owner as SchedulerControl;
			if (control == null)
				return;
			AppointmentBaseCollection appointmentsCollection = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.MaximizePerformance);
			// Each changed object is cast to Appointment while it is copied into a collection for
			// the selection controller.
			foreach (Appointment apt in e.Objects)
				appointmentsCollection.Add(apt);
			control.AppointmentSelectionController.OnAppointmentsChanged(appointmentsCollection);
		}
		TimeIndicatorVisibility ConvertToTimeIndicatorVisibility(CurrentTimeVisibility visibility) {
			switch (visibility) {
				case CurrentTimeVisibility.Always:
					return TimeIndicatorVisibility.Always;
				case CurrentTimeVisibility.Never:
					return TimeIndicatorVisibility.Never;
				default:
					// Any value other than Always or Never, including values added to
					// CurrentTimeVisibility later, shows the indicator only in views that contain
					// today.
					return TimeIndicatorVisibility.TodayView;
			}
		}
		protected override void UnregisterClientControl() {
			base.UnregisterClientControl();
			// Counts the suspensions this control started itself, that is, its total suspensions
			// minus those forwarded from peers. Example: with SuspendUpdateCount 3 and
			// SecondaryActiveBatchUpdateCount 1, count is 2. Two EndUpdate calls are then
			// forwarded, so peers are not left suspended by a control that has left the storage.
			int count = ((IBatchUpdateable)this).BatchUpdateHelper.SuspendUpdateCount - ((IStorageVisualClient)this).SecondaryActiveBatchUpdateCount;
			while (count > 0) {
				count--;
				ForwardBatchUpdatableActionToOtherVisualClient(x => {
					x.EndUpdate();
					if (((IStorageVisualClient)x).SecondaryActiveBatchUpdateCount > 0)
						((IStorageVisualClient)x).SecondaryActiveBatchUpdateCount--;
				});
			}
		}

		/// <summary>
		/// Applies the action to every other client control of the same storage that is a
		/// WinFormsInnerSchedulerControl and is not already locked. It does nothing when this
		/// instance's own lock is held or when the storage does not implement
		/// IInternalSchedulerStorageBase.
		/// </summary>
		void ForwardBatchUpdatableActionToOtherVisualClient(Action<WinFormsInnerSchedulerControl> batchUpdatableAction) {
			ForwardBatchUpdatableActionLock.DoLockedActionIfNotLocked(() => {
				var storage = Storage as IInternalSchedulerStorageBase;
				if (storage != null) {
					List<WinFormsInnerSchedulerControl> otherVisualClients = storage.GetClientControls().OfType<WinFormsInnerSchedulerControl>()
						.Where(x => x != this && !x.ForwardBatchUpdatableActionLock.IsLocked).ToList();
					if (otherVisualClients.Count == 0)
						return;
					foreach (WinFormsInnerSchedulerControl innerSchedulerControl in otherVisualClients) {
						// Every peer is locked first. When the action's BeginUpdate or EndUpdate
						// on one peer forwards again, the peers still locked are filtered out and
						// do not receive a second call.
						innerSchedulerControl.ForwardBatchUpdatableActionLock.Lock();
					}
					foreach (WinFormsInnerSchedulerControl innerSchedulerControl in otherVisualClients) {
						// A peer is unlocked only while its own action runs, so its override can
						// still do its own work. It is locked again right after.
						innerSchedulerControl.ForwardBatchUpdatableActionLock.Unlock();
						batchUpdatableAction(innerSchedulerControl);
						innerSchedulerControl.ForwardBatchUpdatableActionLock.Lock();
					}
					foreach (WinFormsInnerSchedulerControl innerSchedulerControl in otherVisualClients) {
						// All peers are released only after every one of them has been processed.
						innerSchedulerControl.ForwardBatchUpdatableActionLock.Unlock();
					}
				}
			});
		}
	}
} namespace DevExpress.PeldaTia.Native {
	#region NormalKeyboardHandler
	public class NormalKeyboardHandler : NormalKeyboardHandlerBase {
		/// <summary>
		/// Assumes the inner view's owner is a SchedulerViewBase; Control and InnerControl are both
		/// reached through it.
		/// </summary>
		public SchedulerViewBase View { get { return (SchedulerViewBase)InnerView.Owner; } }
		protected internal SchedulerControl Control { get { return View.Control; } }
		protected internal override InnerSchedulerControl InnerControl { get { return Control.InnerControl; } }
		protected internal override PeldaTia.Commands.ISchedulerCommandTarget ISchedulerCommandTarget { get { return Control; } }
		public override DevExpress.Utils.Commands.Command GetKeyHandler(DevExpress.Portable.Input.PortableKeys keyData) {
			// In right-to-left layouts, Left and Right are swapped before the key is looked up, so
			// arrow keys follow the visual direction.
			if (Control.IsRightToLeft) {
				keyData = SwapKeysForRightToLeft(keyData);
			}
			return base.GetKeyHandler(keyData);
		}
		protected virtual DevExpress.Portable.Input.PortableKeys SwapKeysForRightToLeft(DevExpress.Portable.Input.PortableKeys keyData) {
			int intKeyData = (int)keyData;
			int rightKey = (int)PortableKeys.Right;
			int leftKey = (int)PortableKeys.Left;
			// Right is tested first; its bits are cleared with XOR and Left's bits are set,
			// keeping any modifiers. For example, Shift+Right becomes Shift+Left. Left is then
			// handled the same way in reverse, and all other keys pass through unchanged.
			if ((intKeyData & rightKey) == rightKey)
				return (DevExpress.Portable.Input.PortableKeys)(intKeyData ^ rightKey | leftKey);
			if ((intKeyData & leftKey) == leftKey)
				return (DevExpress.Portable.Input.PortableKeys)(intKeyData ^ leftKey | rightKey);
			return keyData;
		}
	}
	#endregion
} namespace DevExpress.PeldaTia.Native {
#region RemoteDesktopDetector
	/// <summary>
	/// An object that is used for detecting a remote desktop session.
	/// </summary>
	public static class RemoteDesktopDetector {
		/// <summary>
		/// Gets a value which indicates whether the application runs in a remote desktop session.
		/// </summary>
		public static bool IsRemoteSession {
			get {
				// Under partial trust no system query is made and the session is reported as
				// local.
				if (DevExpress.Data.Helpers.SecurityHelper.IsPartialTrust)
					return false;
				return DetectRemoteSession();
			}
		}
		static bool DetectRemoteSession() {
			bool result = false;
			try {
				result = SystemInformation.TerminalServerSession;
			}
			catch {
				result = false;
			}
			return result;
		}
	}
#endregion
}
