/*
 * A non-selectable skinned control that shows an appointment's subject band, status band and date,
 * time, location and reminder fields, and sizes its own height to fit them. Each setter returns
 * early on an unchanged value. Most setters then call OnPropertiesChanged so the view info is
 * rebuilt, and then resize. AdjustHeight resizes every time, while EnsureAdjustHeight resizes only
 * until the first adjustment has happened. SetBoundsCore always swaps the requested height for the
 * view info's best height at the given width, so the height follows the width and the content. A
 * DPI change re-arms the first-time flag so that the next adjustment recomputes the size.
 */
#region Using Directives

using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;
using DevExpress.DalratraEditors.ViewInfo;
using DevExpress.Utils;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Localization;
using DevExpress.Utils.Svg;
using DevExpress.LookAndFeel;
using DevExpress.DalratraEditors.Drawing;
using DevExpress.Skins;
using DevExpress.Utils.DPI;
#endregion
namespace DevExpress.PeldaTia
{
	[ToolboxItem(false)]
	public class AppointmentFlyoutControl : BaseStyleControl {
		AppearanceObject subjectAppearance;
		string subject;
		IAppointmentBandDrawer appointmentBandDrawer;
		bool showSubjectBand;
		bool showStatusBand;
		bool showStartDateField;
		bool showEndDateField;
		bool showLocationField;
		bool showReminderField;
		bool subjectAutoHeight;
		string startDateText;
		string endDateText;
		string startTimeText;
		string endTimeText;
		string locationText;
		string reminderText;
		/// <summary>
		/// Starts true and is cleared by AdjustHeight. While it is true, EnsureAdjustHeight
		/// resizes; after that, text, appearance and band drawer changes repaint without resizing.
		/// OnScaleDpiChanged sets it back to true.
		/// </summary>
		bool firstTimeAdjustHeight;
		/// <summary>
		/// Like Subject and SubjectAutoHeight, a change here refreshes and then resizes
		/// unconditionally through AdjustHeight.
		/// </summary>
		internal bool AllowHtmlText {
			get { return allowHtmlText; }
			set {
				if (allowHtmlText == value)
					return;
				allowHtmlText = value;
				OnPropertiesChanged();
				AdjustHeight();
			}
		}
		bool allowHtmlText;
		AppearanceDefault defaultAppearance;
		/// <summary>
		/// Clearing Selectable keeps the control from taking focus. The subject band, status band
		/// and start and end date fields start on, and the location and reminder fields start off,
		/// matching their DefaultValue attributes. The subject appearance created here is destroyed
		/// in Dispose.
		/// </summary>
		public AppointmentFlyoutControl() : base() {
			SetStyle(ControlStyles.Selectable, false);
			this.subject = string.Empty;
			this.subjectAppearance = CreateAppearance();
			this.appointmentBandDrawer = null;
			this.showSubjectBand = true;
			this.showStatusBand = true;
			this.showStartDateField = true;
			this.showEndDateField = true;
			this.showLocationField = false;
			this.showReminderField = false;
			this.subjectAutoHeight = false;
			this.startDateText = this.endDateText = this.startTimeText = this.endTimeText = this.locationText = this.reminderText = string.Empty;
			this.firstTimeAdjustHeight = true;
			allowHtmlText = false;
		}
		[DXCategory(CategoryName.Appearance)]
		public string Subject { 
			get { return subject; }
			set {
				if(Subject == value)
					return;
				subject = value;
				OnPropertiesChanged();
				AdjustHeight();
			}
		}
		public bool SubjectAutoHeight {
			get { return subjectAutoHeight; }
			set {
				if (subjectAutoHeight == value)
					return;
				subjectAutoHeight = value;
				OnPropertiesChanged();
				AdjustHeight();
			}
		}
		/// <summary>
		/// This setter and the other Show*Field and ShowSubjectBand setters only call AdjustHeight;
		/// they do not call OnPropertiesChanged.
		/// </summary>
		[
		DefaultValue(true),
		DXCategory(CategoryName.Appearance)
		]
		public bool ShowStartDateField
		{
			get { return showStartDateField; }
			set
			{
				if (ShowStartDateField == value)
					return;
				showStartDateField = value;
				AdjustHeight();
			}
		}
		[ 
		DefaultValue(true),
		DXCategory(CategoryName.Appearance)
		]
		public bool ShowSubjectBand
		{
			get { return showSubjectBand; }
			set
			{
				if(ShowSubjectBand == value)
					return;
				showSubjectBand = value;
				AdjustHeight();
			}
		}
		/// <summary>
		/// Unlike the other Show* setters, this one refreshes and then resizes only through
		/// EnsureAdjustHeight, so it resizes only before the first adjustment.
		/// </summary>
		[
		DefaultValue(true),
		DXCategory(CategoryName.Appearance)
		]
		public bool ShowStatusBand
		{
			get { return showStatusBand; }
			set
			{
				if (ShowStatusBand == value)
					return;
				showStatusBand = value;
				OnPropertiesChanged();
				EnsureAdjustHeight();
			}
		}
		[
		DefaultValue(true),
		DXCategory(CategoryName.Appearance)
		]
		public bool ShowEndDateField
		{
			get { return showEndDateField; }
			set
			{
				if (ShowEndDateField == value)
					return;
				showEndDateField = value;
				AdjustHeight();
			}
		}
		[
		DefaultValue(false),
		DXCategory(CategoryName.Appearance)
		]
		public bool ShowLocationField
		{
			get { return showLocationField; }
			set
			{
				if (ShowLocationField == value)
					return;
				showLocationField = value;
				AdjustHeight();
			}
		}
		[
		DefaultValue(false),
		DXCategory(CategoryName.Appearance)
		]
		public bool ShowReminderField
		{
			get { return showReminderField; }
			set
			{
				if (ShowReminderField == value)
					return;
				showReminderField = value;
				AdjustHeight();
			}
		}
		/// <summary>
		/// This text setter and the five like it resize only through EnsureAdjustHeight. Once the
		/// control has been sized, a longer text does not change its height.
		/// </summary>
		[
		DefaultValue(""),
		DXCategory(CategoryName.Appearance)
		]
		public string StartDateText
		{
			get { return startDateText; }
			set
			{
				if (StartDateText == value)
					return;
				startDateText = value;
				OnPropertiesChanged();
				EnsureAdjustHeight();
			}
		}
		[
		DefaultValue(""),
		DXCategory(CategoryName.Appearance)
		]
		public string EndDateText
		{
			get { return endDateText; }
			set
			{
				if (EndDateText == value)
					return;
				endDateText = value;
				OnPropertiesChanged();
				EnsureAdjustHeight();
			}
		}
		[
		DefaultValue(""),
		DXCategory(CategoryName.Appearance)
		]
		public string StartTimeText
		{
			get { return startTimeText; }
			set
			{
				if (StartTimeText == value)
					return;
				startTimeText = value;
				OnPropertiesChanged();
				EnsureAdjustHeight();
			}
		}
		[
		DefaultValue(""),
		DXCategory(CategoryName.Appearance)
		]
		public string EndTimeText
		{
			get { return endTimeText; }
			set
			{
				if (EndTimeText == value)
					return;
				endTimeText = value;
				OnPropertiesChanged();
				EnsureAdjustHeight();
			}
		}
		[
		DefaultValue(""),
		DXCategory(CategoryName.Appearance)
		]
		public string LocationText
		{
			get { return locationText; }
			set
			{
				if (LocationText == value)
					return;
				locationText = value;
				OnPropertiesChanged();
				EnsureAdjustHeight();
			}
		}
		[
		DefaultValue(""),
		DXCategory(CategoryName.Appearance)
		]
		public string ReminderText
		{
			get { return reminderText; }
			set
			{
				if (ReminderText == value)
					return;
				reminderText = value;
				OnPropertiesChanged();
				EnsureAdjustHeight();
			}
		}
		/// <summary>
		/// Null by default, as set in the constructor.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public IAppointmentBandDrawer AppointmentBandDrawer {
			get { return appointmentBandDrawer; }
			set {
				if (AppointmentBandDrawer == value)
					return;
				appointmentBandDrawer = value;
				OnPropertiesChanged();
				EnsureAdjustHeight();
			}
		}
		[DXCategory(CategoryName.Appearance),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject SubjectAppearance {
			get { return subjectAppearance; }
			set {
				subjectAppearance = value;
				OnPropertiesChanged();
				EnsureAdjustHeight();
			}
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AppearanceObject ControlAppearance {
			get { return Appearance; }
			set {
				Appearance.Assign(value);
				OnPropertiesChanged();
			}
		}
		[
		DXCategory(CategoryName.Appearance),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override Color BackColor {
			get {
				if (Appearance.BackColor != Color.Empty)
					return Appearance.BackColor;
				else
					return DefaultAppearance.BackColor;
			}
			set { base.BackColor = value; }
		}
		[Browsable(false)]
		public new AppointmentFlyoutControlPainter Painter { get { return (AppointmentFlyoutControlPainter)base.Painter; } }
		[Browsable(false)]
		public new AppointmentFlyoutControlViewInfo ViewInfo { get { return (AppointmentFlyoutControlViewInfo)base.ViewInfo; } }
		/// <summary>
		/// Created on first access and cached afterwards, so later look-and-feel changes do not
		/// rebuild it here.
		/// </summary>
		protected AppearanceDefault DefaultAppearance {
			get {
				if(defaultAppearance == null)
					defaultAppearance = CreateDefaultAppearance();
				return defaultAppearance;
			}
		}
		protected internal new DevExpress.Utils.DPI.ScaleHelper ScaleDPI {
			get {
				return base.ScaleDPI;
			}
		}
		/// <summary>
		/// Measures at the current Width.
		/// </summary>
		public int CalcBestHeight() {
			return ViewInfo.CalcBestHeight(Width);
		}
		/// <summary>
		/// Keeps the width the base class proposes and takes the height from the view info for that
		/// width.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize) {
			Size preferredSize = base.GetPreferredSize(proposedSize);
			return new Size(preferredSize.Width, ViewInfo.CalcBestHeight(preferredSize.Width));
		}
		/// <summary>
		/// Assigning Size goes through SetBoundsCore, which recomputes the height from the width in
		/// any case. Here PreferredSize chiefly sets the width.
		/// </summary>
		internal void AdjustHeight() {
			Size = PreferredSize;
			firstTimeAdjustHeight = false;
		}
		/// <summary>
		/// Lets internal callers route a message through the protected WndProc override, which
		/// honours the disposing check.
		/// </summary>
		internal void DoWndProc(ref Message msg) {
			WndProc(ref msg);
		}
		protected override BaseControlPainter CreatePainter() {
			return new AppointmentFlyoutControlPainter();
		}
		/// <summary>
		/// The flag is re-armed before AdjustHeight so that EnsureAdjustHeight can resize again
		/// once after the DPI change.
		/// </summary>
		protected override void OnScaleDpiChanged() {
			base.OnScaleDpiChanged();
			firstTimeAdjustHeight = true;
			AdjustHeight();
		}
		protected override BaseStyleControlViewInfo CreateViewInfo() {
			return new AppointmentFlyoutControlViewInfo(this);
		}
		/// <summary>
		/// Messages that arrive after Dispose has started are dropped.
		/// </summary>
		protected override void WndProc(ref Message msg) {
			if(fDisposing)
				return;
			base.WndProc(ref msg);
		}
		/// <summary>
		/// fDisposing is set first so that messages raised while the base class tears the control
		/// down are ignored by WndProc.
		/// </summary>
		protected override void Dispose(bool disposing) {
			fDisposing = true;
			if (disposing)
 				DestroyAppearance(SubjectAppearance);
			base.Dispose(disposing);
		}
		/// <summary>
		/// The requested height is discarded. For example, setting Height to 500 on a control whose
		/// content needs 120 at its width yields 120.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			height = CalculateBestHeight(width, height);
			base.SetBoundsCore(x, y, width, height, specified);
		}
		/// <summary>
		/// By default this ignores the height argument, which is passed so that derived classes can
		/// use it.
		/// </summary>
		protected virtual int CalculateBestHeight(int width, int height) {
			return ViewInfo.CalcBestHeight(width);
		}
		/// <summary>
		/// Starts from the system text and control colors. It is overwritten by the borderless
		/// panel skin element's colors only when the active style is Skin.
		/// </summary>
		protected virtual AppearanceDefault CreateDefaultAppearance() {
			AppearanceDefault res = new AppearanceDefault(SystemColors.ControlText, SystemColors.Control);
			if(LookAndFeel != null && LookAndFeel.ActiveStyle == ActiveLookAndFeelStyle.Skin) {
				SkinElement skinElement = CommonSkins.GetSkin(LookAndFeel)[CommonSkins.SkinGroupPanelNoBorder];
				skinElement.Apply(res, LookAndFeel);
				LookAndFeelHelper.CheckColors(LookAndFeel, res, this);
			}
			return res;
		}
		/// <summary>
		/// Resizes only while firstTimeAdjustHeight is still set.
		/// </summary>
		void EnsureAdjustHeight() {
			if(firstTimeAdjustHeight)
				AdjustHeight();
		}
		/// <summary>
		/// Designer pattern: Subject is serialized only when it is not empty, and a designer reset
		/// sets it back to empty.
		/// </summary>
		bool ShouldSerializeSubject() {
			return Subject != string.Empty;
		}
		void ResetSubject() {
			Subject = string.Empty;
		}
	}
}
