/*
 * Shows an appointment's details in a beaked flyout panel attached to the scheduler, and closes it
 * again. ShowFlyout builds the content through CreateFlyoutControl, which raises the owner's
 * customize and showing events and otherwise falls back to a default AppointmentFlyoutControl
 * bound to an AppointmentFlyoutControlController. It then creates and configures a FlyoutPanel and
 * pops it up beside the appointment's on-screen bounds. The shared state is the panel and a weak
 * reference to the shown appointment; every close path goes through CloseAll, which hides and
 * disposes the panel and clears it so IsFlyoutVisible turns false. SchedulerColorSchemaCollection
 * adds a Color overload for schema lookup.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Extensions;
using DevExpress.Utils.Win;
using DevExpress.DalratraEditors;
using DevExpress.DalratraEditors.Controls;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia {
	#region FlyoutController
	public class FlyoutController : IDisposable {
		/// <summary>
		/// Multiplied by the measured default text height to give the default flyout width in
		/// InitializeAppointmentFlyoutControl.
		/// </summary>
		const double DefaultFontHorizontalFactor = 19.384615384615383;
		public FlyoutController(SchedulerControl owner) {
			Guard.ArgumentNotNull(owner, "owner");
			this.Owner = owner;
		}
		#region Properties
		internal FlyoutPanel FlyoutPanel { get; private set; }
		internal SchedulerControl Owner { get; private set; }
		/// <summary>
		/// Weak, so the controller does not keep the shown appointment alive; GetActiveAppointment
		/// yields null once it has been collected.
		/// </summary>
		internal WeakReference ActiveAppointment { get; private set; }
		internal virtual bool IsFlyoutVisible {
			get { return FlyoutPanel != null && FlyoutPanel.Visible; }
		}
		#endregion
		#region Public virtual methods
		public virtual void ShowFlyout(IAppointmentView aptView) {
			Guard.ArgumentNotNull(aptView, "aptView");
			Appointment currentApt = GetActiveAppointment();
			// Returns early when the same appointment is still recorded as active. Closing with
			// CloseAllFlyouts(false) keeps that record, so showing the same appointment again does
			// nothing until CloseAllFlyouts(true) resets it.
			if (aptView.Appointment == null || currentApt == aptView.Appointment)
				return;
			// Only one panel exists at a time: the old one is hidden and disposed before a new one
			// is built.
			if (IsFlyoutVisible)
				CloseAllFlyouts(false);
			Control flyoutControl = CreateFlyoutControl(aptView);
			// Null means the showing event was cancelled or the view has no appointment; nothing
			// is shown and the active appointment is left unchanged.
			if (flyoutControl == null)
				return;
			this.FlyoutPanel = new FlyoutPanel();
			InitializeFlyoutPanel(FlyoutPanel);
			FlyoutPanel.Controls.Add(flyoutControl);
			// Binds the panel's Size to the content control's Size.
			FlyoutPanel.BindProperty("Size", "Size", flyoutControl);
			this.ActiveAppointment = new WeakReference(aptView.Appointment);
			ShowFlyoutCore(flyoutControl, aptView);
		}
		/// <summary>
		/// The argument is ignored; whichever panel is open gets closed.
		/// </summary>
		public virtual void CloseFlyout(IAppointmentView aptView) {
			CloseAllFlyouts(false);
		}
		public virtual void CloseAllFlyouts(bool resetActiveAppointment) {
			if (resetActiveAppointment)
				ResetActiveAppointment();
			CloseAll(false);
		}
		public void EnsureFlyoutsClosed() {
			if (IsFlyoutVisible)
				CloseAllFlyouts(false);
		}
		public void Dispose() {
			Dispose(true);
		}
		#endregion
		internal Appointment GetActiveAppointment() {
			Appointment apt = null;
			if (ActiveAppointment != null)
				apt = ActiveAppointment.Target as Appointment;
			return apt;
		}
		/// <summary>
		/// Used when the scheduler loses focus; the panel stays open if focus has moved into it.
		/// </summary>
		internal void CloseAllFlyoutsOnLostFocus() {
			if (!IsFlyoutVisible)
				return;
			CloseAll(true);
		}
		#region Protected internal virtual methods
		protected internal virtual Control CreateFlyoutControl(IAppointmentView aptView) {
			// The flyout data is built before the null check, but CreateFlyoutData raises the
			// customize event only for a non-null appointment.
			IAppointmentFlyoutData data = CreateFlyoutData(aptView, new AppearanceObject(), GetSubjectAppearance(aptView), Owner?.TimeZoneHelper);
			if (aptView.Appointment == null)
				return null;
			AppointmentFlyoutShowingEventArgs e = new AppointmentFlyoutShowingEventArgs(data);
			RaiseAppointmentFlyoutShowing(e);
			// The appointment is checked again after the showing event has been raised.
			if (e.Cancel || aptView.Appointment == null)
				return null;
			// A control supplied through the event args takes precedence over the default one.
			return e.Control ?? CreateDefaultFlyoutControl(aptView, data);
		}
		protected internal virtual IAppointmentFlyoutData CreateFlyoutData(IAppointmentView aptView, AppearanceObject appearance, AppearanceObject subjectAppearance, TimeZoneHelper timeZoneHelper) {
			CustomizeAppointmentFlyoutEventArgs e = new CustomizeAppointmentFlyoutEventArgs();
			e.Fill(aptView.Appointment, appearance, subjectAppearance, timeZoneHelper);
			if (aptView.Appointment != null)
				RaiseCustomizeAppointmentFlyout(e);
			return e;
		}
		protected internal virtual void RaiseCustomizeAppointmentFlyout(CustomizeAppointmentFlyoutEventArgs flyoutData) {
			Owner.RaiseCustomizeAppointmentFlyout(flyoutData);
		}
		protected internal virtual void RaiseAppointmentFlyoutShowing(AppointmentFlyoutShowingEventArgs e) {
			Owner.RaiseAppointmentFlyoutShowing(e);
		}
		protected internal BeakPanelBeakLocation GetFlyoutPosition() {
			// In right-to-left layout the beak sits on the right side of the panel.
			return Owner.RightToLeft == RightToLeft.Yes ? BeakPanelBeakLocation.Right : BeakPanelBeakLocation.Left;
		}
		#endregion
		#region Protected virtual methods
		protected virtual void ShowFlyoutCore(Control flyoutControl, IAppointmentView aptView) {
			// Anchors the beak form to the appointment's screen rectangle and the current mouse
			// position, with the scheduler as owner.
			FlyoutPanel.ShowBeakForm(GetAppointmentBounds(aptView), Control.MousePosition, false, Owner, Point.Empty, new AppointmentFlyoutVisibilityController(flyoutControl, FlyoutPanel));
		}
		protected virtual void InitializeFlyoutPanel(FlyoutPanel flyout) {
			flyout.RightToLeft = Owner.RightToLeft;
			flyout.OptionsBeakPanel.BeakLocation = GetFlyoutPosition();
			flyout.OptionsBeakPanel.AnimationType = PopupToolWindowAnimation.Fade;
			// Outer clicks do not close the panel; closing is driven through CloseAll.
			flyout.OptionsBeakPanel.CloseOnOuterClick = false;
			flyout.LookAndFeel.SetSkinStyle(Owner.LookAndFeel.ActiveSkinName);
			flyout.OwnerControl = Owner;
		}
		protected virtual Control CreateDefaultFlyoutControl(IAppointmentView aptView, IAppointmentFlyoutData flyoutData) {
			AppointmentFlyoutControlController controller = new AppointmentFlyoutControlController(flyoutData);
			AppointmentFlyoutControl aptControl = CreateDefaultFlyoutControlInstance();
			InitializeAppointmentFlyoutControl(aptView, aptControl, controller);
			InitializeBindings(controller, aptControl);
			return aptControl;
		}
		protected virtual AppointmentFlyoutControl CreateDefaultFlyoutControlInstance() {
			return new AppointmentFlyoutControl();
		}
		/// <summary>
		/// With stayOpenIfFocusInside true, a panel that contains focus is left open.
		/// </summary>
		protected virtual void CloseAll(bool stayOpenIfFocusInside = false) {
			if (!IsFlyoutVisible)
				return;
			if (stayOpenIfFocusInside && FlyoutPanel.ContainsFocus)
				return;
			// Hides the panel and then disposes it; DestroyFlyoutPanel nulls FlyoutPanel, so
			// IsFlyoutVisible reads false afterwards.
			FlyoutPanel.HideBeakForm(true);
			DestroyFlyoutPanel();
		}
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				// CloseAll returns early for a hidden panel, so DestroyFlyoutPanel also disposes a
				// panel that exists but is not visible.
				CloseAll(false);
				DestroyFlyoutPanel();
			}
			this.Owner = null;
			this.FlyoutPanel = null;
			this.ActiveAppointment = null;
		}
		#endregion
		#region Private methods
		void ResetActiveAppointment() {
			this.ActiveAppointment = null;
		}
		void InitializeAppointmentFlyoutControl(IAppointmentView aptView, AppointmentFlyoutControl aptFlyoutControl, AppointmentFlyoutControlController controller) {
			aptFlyoutControl.LookAndFeel.SetSkinStyle(Owner.LookAndFeel.ActiveSkinName);
			// The width scales with the font, e.g. a text height of 16 gives 19.3846 × 16 ≈
			// 310.15, rounded to 310.
			int textWidth = (int)Math.Round(DefaultFontHorizontalFactor * GetDefaultTextHeight(controller.Appearance));
			// The height is fixed at 180, scaled for the vertical DPI.
			aptFlyoutControl.Size = new Size(textWidth, Owner.ScaleDPI.ScaleVertical(180));
			aptFlyoutControl.BorderStyle = BorderStyles.NoBorder;
			aptFlyoutControl.SubjectAutoHeight = Owner.OptionsFlyout.SubjectAutoHeight;
			aptFlyoutControl.AllowHtmlText = Owner.ActiveView.GetAllowHtmlText();
			aptFlyoutControl.AppointmentBandDrawer = new DefaultAppointmentBandDrawer(aptView, Owner);
		}
		int GetDefaultTextHeight(AppearanceObject appearance) {
			GraphicsInfo info = new GraphicsInfo();
			// Measurement needs a graphics cache; the finally block releases it even if the
			// measurement throws.
			info.AddGraphics(null, Owner.ScaleDPI);
			try {
				Size textSize = appearance.CalcDefaultTextSize(info.Cache);
				return textSize.Height;
			}
			finally {
				info.ReleaseGraphics();
			}
		}
		void InitializeBindings(AppointmentFlyoutControlController aptFlyoutControlController, AppointmentFlyoutControl aptFlyoutControl) {
			aptFlyoutControl.BindProperty("StartDateText", "StartDate", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("EndDateText", "EndDate", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("StartTimeText", "StartTime", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("EndTimeText", "EndTime", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("Subject", "Subject", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("LocationText", "LocationText", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("ReminderText", "ReminderText", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("SubjectAppearance", "SubjectAppearance", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("ControlAppearance", "Appearance", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("ShowLocationField", "ShowLocationField", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("ShowReminderField", "ShowReminderField", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("ShowSubjectBand", "ShowSubjectBand", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("ShowStatusBand", "ShowStatusBand", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("ShowStartDateField", "ShowStartDateField", aptFlyoutControlController);
			aptFlyoutControl.BindProperty("ShowEndDateField", "ShowEndDateField", aptFlyoutControlController);
		}
		AppearanceObject GetSubjectAppearance(IAppointmentView aptView) {
			// A direct cast, so an IAppointmentView that is not an AppointmentViewInfo throws
			// InvalidCastException here.
			AppointmentViewInfo appointment = (AppointmentViewInfo)aptView;
			if (appointment.DisplayTextItem == null)
				return new AppearanceObject();
			// Without a display-text item a fresh default appearance is used; otherwise a clone of
			// that item's appearance is passed on.
			return (AppearanceObject)appointment.DisplayTextItem.Appearance.Clone();
		}
		void DestroyFlyoutPanel() {
			if (FlyoutPanel != null) {
				FlyoutPanel.Dispose();
			}
			this.FlyoutPanel = null;
		}
		Rectangle GetAppointmentBounds(IAppointmentView aptView) {
			// Unlike GetSubjectAppearance, this reports a view of the wrong type as
			// InvalidOperationException.
			AppointmentViewInfo viewInfo = aptView as AppointmentViewInfo;
			if (viewInfo == null)
				throw new InvalidOperationException("appointmentView");
			Rectangle bounds = viewInfo.GetVisualBounds();
			// Clips the appointment to the visible view area; with no overlap, Rectangle.Intersect
			// yields Rectangle.Empty.
			return RectangleToScreen(Rectangle.Intersect(bounds, Owner.ViewBounds));
		}
		Rectangle RectangleToScreen(Rectangle rect) {
			// Only the location is converted to screen coordinates, relative to the active view;
			// the size is kept.
			return new Rectangle(Owner.ActiveView.PointToScreen(rect.Location), rect.Size);
		}
		#endregion
	}
	#endregion
	public class SchedulerColorSchemaCollection : SchedulerColorSchemaCollectionBase<SchedulerColorSchema> {
		public SchedulerColorSchema GetSchema(Color color, int index) {
			// Looks the schema up by the color's 32-bit ARGB value.
			return GetSchema(color.ToArgb(), index);
		}
		#region Hiding the inherited properties and methods
		/// <summary>
		/// Hidden from the property grid and IntelliSense; it only forwards to the base Add.
		/// </summary>
		[Browsable(false), DXBrowsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override int Add(object value) {
			return base.Add(value);
		}
		#endregion
	}
}
