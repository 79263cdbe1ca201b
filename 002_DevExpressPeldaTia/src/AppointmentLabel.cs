/*
 * Keeps an appointment label's color, chosen either explicitly or as a preset default picked by
 * SchedulerColorId, and renders it as a brush. The explicit color is stored as a string in
 * NamedColorValue, while a nonzero ColorId makes the color getter return defaultColor instead.
 * Changing ColorId runs OnColorIdChanged, which either loads the preset into defaultColor or
 * copies it into the stored string. Every color change drops the cached brush so GetBrushInternal
 * rebuilds it on the next call. Batch updates are routed through LabelBatchUpdateHandler, which
 * tells the owning storage once the outermost update ends.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
using DevExpress.Skins;
using DevExpress.Utils.Serializing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Xml;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia {
	public enum SchedulerColorId {
		Nothing,
		NoneLabel,
		ImportantLabel,
		BusinessLabel,
		PersonalLabel,
		VacationLabel,
		MustAttendLabel,
		TravelRequiredLabel,
		NeedsPreparationLabel,
		BirthdayLabel,
		AnniversaryLabel,
		PhoneCallLabel
	}
	#region AppointmentLabel
	public class AppointmentLabel : UserInterfaceObjectWin, IAppointmentLabel {
		/// <summary>
		/// Maps a color id to its skin element name; Nothing, NoneLabel and any unlisted value all
		/// fall to the default branch and get NoneLabelColor.
		/// </summary>
		public static string GetSkinElementName(SchedulerColorId colorId) {
			switch (colorId) {
				case SchedulerColorId.ImportantLabel:
					return SchedulerSkins.ImportantLabelColor;
				case SchedulerColorId.BusinessLabel:
					return SchedulerSkins.BusinessLabelColor;
				case SchedulerColorId.PersonalLabel:
					return SchedulerSkins.PersonalLabelColor;
				case SchedulerColorId.VacationLabel:
					return SchedulerSkins.VacationLabelColor;
				case SchedulerColorId.MustAttendLabel:
					return SchedulerSkins.MustAttendLabelColor;
				case SchedulerColorId.TravelRequiredLabel:
					return SchedulerSkins.TravelRequiredLabelColor;
				case SchedulerColorId.NeedsPreparationLabel:
					return SchedulerSkins.NeedsPreparationLabelColor;
				case SchedulerColorId.BirthdayLabel:
					return SchedulerSkins.BirthdayLabelColor;
				case SchedulerColorId.AnniversaryLabel:
					return SchedulerSkins.AnniversaryLabelColor;
				case SchedulerColorId.PhoneCallLabel:
					return SchedulerSkins.PhoneCallLabelColor;
				default:
					return SchedulerSkins.NoneLabelColor;
			}
		}
		/// <summary>
		/// Returns the built-in preset color for an id; as in GetSkinElementName, Nothing and
		/// NoneLabel both yield AppointmentLabelColor.None.
		/// </summary>
		public static Color GetDefaultColorByStringId(SchedulerColorId colorId) {
			switch (colorId) {
				case SchedulerColorId.ImportantLabel:
					return AppointmentLabelColor.Important;
				case SchedulerColorId.BusinessLabel:
					return AppointmentLabelColor.Business;
				case SchedulerColorId.PersonalLabel:
					return AppointmentLabelColor.Personal;
				case SchedulerColorId.VacationLabel:
					return AppointmentLabelColor.Vacation;
				case SchedulerColorId.MustAttendLabel:
					return AppointmentLabelColor.MustAttend;
				case SchedulerColorId.TravelRequiredLabel:
					return AppointmentLabelColor.TravelRequired;
				case SchedulerColorId.NeedsPreparationLabel:
					return AppointmentLabelColor.NeedsPreparation;
				case SchedulerColorId.BirthdayLabel:
					return AppointmentLabelColor.Birthday;
				case SchedulerColorId.AnniversaryLabel:
					return AppointmentLabelColor.Anniversary;
				case SchedulerColorId.PhoneCallLabel:
					return AppointmentLabelColor.PhoneCall;
				default:
					return AppointmentLabelColor.None;
			}
		}
		#region Fields
		Color defaultColor = Color.Empty;
		/// <summary>
		/// Cached brush built by GetBrushInternal; ResetLabelBrush sets it to null so the next
		/// request rebuilds it from the current color.
		/// </summary>
		Brush labelBrush;
		/// <summary>
		/// Nothing means the label uses its stored explicit color; any other value makes it use
		/// defaultColor (see UseDefaultColor).
		/// </summary>
		SchedulerColorId colorId = SchedulerColorId.Nothing;
		#endregion
		[Obsolete("Use AppointmentLabelCollection.CreateNewLabel instead.")]
		public AppointmentLabel() : base(null, String.Empty) {
		}
		[Obsolete("Use AppointmentLabelCollection.CreateNewLabel instead.")]
		public AppointmentLabel(string displayName)
			: base(null, displayName) {
		}
		[Obsolete("Use AppointmentLabelCollection.CreateNewLabel instead.")]
		public AppointmentLabel(string displayName, string menuCaption)
			: base(null, displayName, menuCaption) {
		}
		[Obsolete("Use AppointmentLabelCollection.CreateNewLabel instead.")]
		public AppointmentLabel(Color color, string displayName)
			: base(null, displayName) {
			Color = color;
		}
		[Obsolete("Use AppointmentLabelCollection.CreateNewLabel instead.")]
		public AppointmentLabel(Color color, string displayName, string menuCaption)
			: base(null, displayName, menuCaption) {
			Color = color;
		}
		protected internal AppointmentLabel(object id, Color color, string displayName, string menuCaption)
			: base(id, displayName, menuCaption) {
			Color = color;
		}
		[DalratraSerializableProperty, Description("Gets or sets the color associated with the appointment label.")]
		public Color Color {
			get { return GetColorInternal(); }
			set {
				// Writes the field directly rather than the ColorId property, so OnColorIdChanged
				// does not run. Clearing the id first also makes the getter inside
				// SetColorInternal read the stored color rather than the default.
				colorId = SchedulerColorId.Nothing;
				SetColorInternal(value);
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public SchedulerColorId ColorId {
			get { return colorId; }
			set {
				// An unchanged id returns early, so OnColorIdChanged only runs on a real change.
				if (ColorId == value)
					return;
				SchedulerColorId prev = colorId;
				colorId = value;
				OnColorIdChanged(prev, colorId);
			}
		}
		[
		Description(""),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public CustomFieldCollection CustomFields { get { return ((IPersistentObject)this).CustomFields; } }
		#region IAppointmentLabel Members
		[Obsolete("Use the NamedColorValue property instead."), EditorBrowsable(EditorBrowsableState.Never)]
		int IAppointmentLabel.ColorValue {
			// Unlike the Color setter, this setter leaves ColorId alone, so a label that uses a
			// preset keeps reporting the default color from Color.
			get { return Color.ToArgb(); }
			set { SetColorInternal(Color.FromArgb(value)); }
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		string IAppointmentLabel.NamedColorValue { get; set; }
		#endregion
		internal AppointmentLabelDataStorage AppointmentLabelStorage { get; set; }
		protected internal void SetColorInternal(Color value) {
			// Colors are compared in their serialized string form, so a value that serializes to
			// the same string as the stored one is a no-op: no change notification and no brush
			// reset.
			string color = WinColorToStringSerializer.ColorToString(value);
			string prevColor = ((IAppointmentLabel)this).NamedColorValue;
			if (prevColor == color)
				return;
			Color prevValue = Color;
			((IAppointmentLabel)this).NamedColorValue = color;
			OnChanged("Color", prevValue, value);
			ResetLabelBrush();
		}
		protected internal bool UseDefaultColor {
			get { return ColorId != SchedulerColorId.Nothing; }
		}
		protected internal void SetDefaultColor(Color defColor) {
			defaultColor = defColor;
			ResetLabelBrush();
			// The preset is copied into NamedColorValue only while an id is active. This write
			// calls neither OnChanged nor SetColorInternal.
			if (UseDefaultColor) {
				string color = WinColorToStringSerializer.ColorToString(defColor);
				((IAppointmentLabel)this).NamedColorValue = color;
			}
		}
		protected Color DefaultColor { get { return defaultColor; } }
		protected internal override void Assign(UserInterfaceObject source) {
			// BeginUpdate/EndUpdate group every property copy in base.Assign into one batch, so
			// LabelBatchUpdateHandler.OnLastEndUpdate reports the label change to storage once.
			// The finally block closes the batch even if the copy throws.
			BeginUpdate();
			try {
				base.Assign(source);
			} finally {
				EndUpdate();
			}
		}
		protected Color GetColorInternal() {
			if (UseDefaultColor)
				return DefaultColor;
			else
				return WinColorToStringSerializer.StringToColor(((IAppointmentLabel)this).NamedColorValue);
		}
		protected override Brush GetBrushInternal() {
			if (labelBrush != null)
				return labelBrush;
			// A brush supplied through the base class wins over one built from the color.
			Brush result = base.GetBrushInternal();
			if (result != null)
				return result;
			Color color = Color.Empty;
			if (UseDefaultColor)
				color = DefaultColor;
			if (color == Color.Empty)
				color = Color;
			// A fully transparent color is made opaque with the same RGB. For example, Color.Empty
			// (A=0, RGB 0,0,0) becomes opaque black.
			if (color.A == 0)
				color = Color.FromArgb(255, color);
			labelBrush = new SolidBrush(color);
			return labelBrush;
		}
		protected override void SetBrushInternal(Brush value) {
			// The cached brush is disposed and cleared only when a different brush replaces it;
			// passing the cached brush itself keeps it alive.
			if (value != labelBrush && labelBrush != null) {
				labelBrush.Dispose();
				labelBrush = null;
			}
			base.SetBrushInternal(value);
		}
		protected override void OnRowHandlePropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (AppointmentLabelStorage == null)
				return;
			// An empty or null property name reloads every property from the source object;
			// otherwise only the named property is reloaded.
			if (string.IsNullOrEmpty(e.PropertyName))
				AppointmentLabelStorage.SourceObjectManager.LoadAllProperties(this);
			else
				AppointmentLabelStorage.SourceObjectManager.LoadPropertyValue(this, e.PropertyName);
		}
		protected void ResetLabelBrush() {
			labelBrush = null;
		}
		protected void OnColorIdChanged(SchedulerColorId prevValue, SchedulerColorId newValue) {
			// When the label leaves preset mode with an empty stored color, the old preset is
			// saved as its explicit color. For example, going from BusinessLabel to Nothing with
			// an empty stored color stores AppointmentLabelColor.Business.
			if (newValue == SchedulerColorId.Nothing) {
				if (Color == Color.Empty) {
					SetColorInternal(GetDefaultColorByStringId(prevValue));
				}
			}
			else {
				SetDefaultColor(GetDefaultColorByStringId(newValue));
			}
		}
		protected override BatchUpdateHelper CreateBatchUpdateHelper() {
			return new BatchUpdateHelper(new LabelBatchUpdateHandler(this));
		}
	}
	#endregion
	internal class LabelBatchUpdateHandler : IBatchUpdateHandler {
		public LabelBatchUpdateHandler(AppointmentLabel ownerLabel) {
			this.OwnerLabel = ownerLabel;
		}
		public AppointmentLabel OwnerLabel { get; set; }
		public void OnBeginUpdate() {
		}
		public void OnCancelUpdate() {
		}
		public void OnEndUpdate() {
		}
		public void OnFirstBeginUpdate() {
		}
		public void OnLastCancelUpdate() {
		}
		/// <summary>
		/// Runs when the outermost batch ends; a label not attached to a storage does nothing.
		/// </summary>
		public void OnLastEndUpdate() {
			if (OwnerLabel.AppointmentLabelStorage != null)
				OwnerLabel.AppointmentLabelStorage.Storage.OnLabelChanged();
		}
	}
}
