/*
 * Converts the properties of appointments, resources, dependencies, labels and statuses to and
 * from the values a data row holds. Each mapping class derives from PropertyMapping, which reads
 * through GetProperty and, on write, turns the row value into the property type with ConvertValue
 * before calling SetProperty. Subclasses override GetValueCore and ConvertValue where the row
 * keeps another form: dates shifted between local time and UTC, enum types as numbers, resource
 * ids, reminders and recurrence as XML text, images as PNG bytes, and colours and brushes through
 * ColorSavingHelper. A null row value is dealt with before conversion, so no ConvertValue override
 * sees null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using DevExpress.PeldaTia.Internal.Implementations;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Xml;
namespace DevExpress.PeldaTia {
	#region Property mappings
	/// <summary>A mapping through a getter and a setter of the item; null values leave the property alone unless AcceptsNull.</summary>
	public abstract class PropertyMapping<TItem, TValue> : MappingBase where TItem : class, IPersistentObject {
		public override Type Type { get { return typeof(TValue); } }
		protected abstract TValue GetProperty(TItem item);
		protected abstract void SetProperty(TItem item, TValue value);
		/// <summary>
		/// Reference types accept null and get it as default; for value types a null row value is
		/// dropped, so a null PercentComplete leaves the current number while a null Subject sets
		/// the subject to null.
		/// </summary>
		protected virtual bool AcceptsNull { get { return !typeof(TValue).IsValueType; } }
		protected override object GetValueCore(IPersistentObject obj) {
			return GetProperty((TItem)obj);
		}
		protected override void SetValueCore(IPersistentObject obj, object value) {
			if (value == null) {
				if (AcceptsNull)
					SetProperty((TItem)obj, default(TValue));
				return;
			}
			SetProperty((TItem)obj, ConvertValue(value));
		}
		protected virtual TValue ConvertValue(object value) {
			if (value is TValue)
				return (TValue)value;
			if (typeof(TValue) == typeof(object))
				return (TValue)value;
			// Anything else goes through Convert.ChangeType with the invariant culture: "42"
			// becomes 42 for an int, 2.5 becomes 2 because doubles round to even, "1.5" fails with
			// a FormatException, and an enum target fails for any value not already of that enum,
			// which is why the enum mappings override this method.
			return (TValue)Convert.ChangeType(value, typeof(TValue), CultureInfo.InvariantCulture);
		}
	}
	/// <summary>A date field: read as local time, or converted from UTC when the storage saves in UTC.</summary>
	public abstract class AppointmentDateTimeMapping : PropertyMapping<Appointment, DateTime> {
		protected AppointmentDateTimeMapping(DateTimeSavingMode savingMode) {
			SavingMode = savingMode;
		}
		protected DateTimeSavingMode SavingMode { get; private set; }
		protected override object GetValueCore(IPersistentObject obj) {
			// Writing in UTC mode turns the local value into UTC: a 10:00 start in a UTC+2 zone is
			// written as 08:00, and a value of unspecified kind counts as local.
			DateTime value = (DateTime)base.GetValueCore(obj);
			return SavingMode == DateTimeSavingMode.Utc ? value.ToUniversalTime() : value;
		}
		protected override DateTime ConvertValue(object value) {
			DateTime result = base.ConvertValue(value);
			// Reading in UTC mode marks whatever kind the source gave as UTC and moves it to local
			// time, so 08:00 from the row becomes 10:00 in UTC+2; in the other mode the converted
			// value is kept with its kind.
			return SavingMode == DateTimeSavingMode.Utc ? DateTime.SpecifyKind(result, DateTimeKind.Utc).ToLocalTime() : result;
		}
	}
	public class AppointmentStartMapping : AppointmentDateTimeMapping {
		public AppointmentStartMapping(DateTimeSavingMode savingMode) : base(savingMode) { }
		protected override DateTime GetProperty(Appointment item) { return item.Start; }
		protected override void SetProperty(Appointment item, DateTime value) { item.Start = value; }
	}
	public class AppointmentEndMapping : AppointmentDateTimeMapping {
		public AppointmentEndMapping(DateTimeSavingMode savingMode) : base(savingMode) { }
		protected override DateTime GetProperty(Appointment item) { return item.End; }
		protected override void SetProperty(Appointment item, DateTime value) { item.End = value; }
	}
	/// <summary>Derived from the recurrence; written to the row, never read back.</summary>
	public class AppointmentOriginalOccurrenceStartMapping : AppointmentDateTimeMapping {
		public AppointmentOriginalOccurrenceStartMapping(DateTimeSavingMode savingMode) : base(savingMode) { }
		protected override DateTime GetProperty(Appointment item) { return item.OriginalOccurrenceStart; }
		protected override void SetProperty(Appointment item, DateTime value) { }
	}
	public class AppointmentOriginalOccurrenceEndMapping : AppointmentDateTimeMapping {
		public AppointmentOriginalOccurrenceEndMapping(DateTimeSavingMode savingMode) : base(savingMode) { }
		protected override DateTime GetProperty(Appointment item) { return item.OriginalOccurrenceEnd; }
		protected override void SetProperty(Appointment item, DateTime value) { }
	}
	/// <summary>The id; an id the storage assigned is written to the row only with commitIdToDataSource.</summary>
	public class AppointmentIdMapping : PropertyMapping<Appointment, object> {
		readonly bool commitIdToDataSource;
		public AppointmentIdMapping(bool commitIdToDataSource) {
			this.commitIdToDataSource = commitIdToDataSource;
		}
		/// <summary>
		/// The value type here is object, so the row's id is set with its own type: an int 5 stays
		/// an int, a "5" stays a string.
		/// </summary>
		protected override object GetProperty(Appointment item) { return item.Id; }
		protected override void SetProperty(Appointment item, object value) { ((IIdProvider)item).SetId(value); }
	}
	public class AppointmentAllDayMapping : PropertyMapping<Appointment, bool> {
		protected override bool GetProperty(Appointment item) { return item.AllDay; }
		protected override void SetProperty(Appointment item, bool value) { item.AllDay = value; }
	}
	public class AppointmentSubjectMapping : PropertyMapping<Appointment, string> {
		protected override string GetProperty(Appointment item) { return item.Subject; }
		protected override void SetProperty(Appointment item, string value) { item.Subject = value; }
	}
	public class AppointmentDescriptionMapping : PropertyMapping<Appointment, string> {
		protected override string GetProperty(Appointment item) { return item.Description; }
		protected override void SetProperty(Appointment item, string value) { item.Description = value; }
	}
	public class AppointmentLocationMapping : PropertyMapping<Appointment, string> {
		protected override string GetProperty(Appointment item) { return item.Location; }
		protected override void SetProperty(Appointment item, string value) { item.Location = value; }
	}
	public class AppointmentLabelMapping : PropertyMapping<Appointment, object> {
		/// <summary>
		/// Label and status keys are objects too and reach the appointment unconverted.
		/// </summary>
		protected override object GetProperty(Appointment item) { return item.LabelKey; }
		protected override void SetProperty(Appointment item, object value) { item.LabelKey = value; }
	}
	public class AppointmentStatusMapping : PropertyMapping<Appointment, object> {
		protected override object GetProperty(Appointment item) { return item.StatusKey; }
		protected override void SetProperty(Appointment item, object value) { item.StatusKey = value; }
	}
	public class AppointmentPercentCompleteMapping : PropertyMapping<Appointment, int> {
		/// <summary>
		/// A decimal 50.0 is converted to 50; a null is dropped, as for every value-type mapping.
		/// </summary>
		protected override int GetProperty(Appointment item) { return item.PercentComplete; }
		protected override void SetProperty(Appointment item, int value) { item.PercentComplete = value; }
	}
	public class AppointmentTimeZoneInfoMapping : PropertyMapping<Appointment, string> {
		public AppointmentTimeZoneInfoMapping(DateTimeSavingMode savingMode) { }
		protected override string GetProperty(Appointment item) { return item.TimeZoneId; }
		protected override void SetProperty(Appointment item, string value) { item.TimeZoneId = value; }
	}
	/// <summary>The appointment's type, stored as its number.</summary>
	public class AppointmentTypeMapping : PropertyMapping<Appointment, AppointmentType> {
		protected override AppointmentType GetProperty(Appointment item) { return item.Type; }
		protected override void SetProperty(Appointment item, AppointmentType value) { ((IInternalAppointment)item).SetTypeCore(value); }
		protected override AppointmentType ConvertValue(object value) {
			// A row number or numeric text such as "2" is read with Convert.ToInt32 and cast; the
			// cast does not check the range, so a number with no named member is kept as an
			// unnamed AppointmentType value.
			return value is AppointmentType ? (AppointmentType)value : (AppointmentType)Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
		protected override object GetValueCore(IPersistentObject obj) {
			// Written to the row as its int, not as the enum.
			return (int)GetProperty((Appointment)obj);
		}
	}
	/// <summary>One resource id; no resource reads and writes as null.</summary>
	public class AppointmentResourceIdMapping : PropertyMapping<Appointment, object> {
		protected override object GetProperty(Appointment item) {
			// EmptyResourceId.Id is the sentinel for no resource and is compared by reference; on
			// the way back a null row value reaches SetResourceId as null, since object mappings
			// accept null.
			return ReferenceEquals(item.ResourceId, EmptyResourceId.Id) ? null : item.ResourceId;
		}
		protected override void SetProperty(Appointment item, object value) { ((IInternalAppointment)item).SetResourceId(value); }
	}
	/// <summary>Several resource ids, as an XML list in one text field.</summary>
	public class AppointmentSharedResourceIdMapping : PropertyMapping<Appointment, string> {
		protected override string GetProperty(Appointment item) {
			// One element per id: ids 3 and "Room A" give <ResourceIds><ResourceId
			// Type="System.Int32" Value="3" /><ResourceId Type="System.String" Value="Room A"
			// /></ResourceIds>. Values are escaped for XML, and the no-resource sentinel is
			// skipped, so an appointment without resources writes the bare root pair rather than
			// null.
			StringBuilder sb = new StringBuilder("<ResourceIds>");
			foreach (object id in item.ResourceIds)
				if (!ReferenceEquals(id, EmptyResourceId.Id))
					sb.AppendFormat(CultureInfo.InvariantCulture, "<ResourceId Type=\"{0}\" Value=\"{1}\" />", id.GetType().FullName, System.Security.SecurityElement.Escape(Convert.ToString(id, CultureInfo.InvariantCulture)));
			return sb.Append("</ResourceIds>").ToString();
		}
		protected override void SetProperty(Appointment item, string value) {
			// The clear and refill run inside BeginUpdate, and the finally block ends the update
			// even when the XML fails to load or an id fails to convert.
			item.ResourceIds.BeginUpdate();
			try {
				item.ResourceIds.Clear();
				if (!String.IsNullOrEmpty(value)) {
					XmlDocument document = new XmlDocument();
					document.LoadXml(value);
					foreach (XmlElement e in document.DocumentElement.GetElementsByTagName("ResourceId")) {
						// The type is looked up by the full name written above; a name that does
						// not resolve, as for types outside the core library and the calling
						// assembly, which need an assembly-qualified name, falls back to string,
						// so the id comes back as its text.
						Type type = Type.GetType(e.GetAttribute("Type")) ?? typeof(string);
						item.ResourceIds.Add(Convert.ChangeType(e.GetAttribute("Value"), type, CultureInfo.InvariantCulture));
					}
				}
				// With no ids read, or null or empty text, the sentinel is added, so a read that
				// completes never leaves ResourceIds empty.
				if (item.ResourceIds.Count == 0)
					item.ResourceIds.Add(EmptyResourceId.Id);
			}
			finally {
				item.ResourceIds.EndUpdate();
			}
		}
	}
	/// <summary>The recurrence rule as XML: a pattern's own rule, or its pattern's rule for an exception.</summary>
	public class AppointmentRecurrenceInfoMapping : PropertyMapping<Appointment, string> {
		public AppointmentRecurrenceInfoMapping(DateTimeSavingMode savingMode) { }
		protected override string GetProperty(Appointment item) {
			if (item.RecurrenceInfo == null)
				return null;
			return RecurrenceInfoXmlPersistenceHelper.ToXml(item.RecurrenceInfo);
		}
		protected override void SetProperty(Appointment item, string value) {
			// Empty text keeps whatever recurrence the item has; a null row value arrives here as
			// null and stops too.
			if (String.IsNullOrEmpty(value))
				return;
			// The branch depends on the type the item has at this moment, so the result depends on
			// whether the type mapping has run: a pattern loads the whole rule into its own
			// RecurrenceInfo, any other type only keeps the id read from the rule.
			if (item.Type == AppointmentType.Pattern)
				RecurrenceInfoXmlPersistenceHelper.FromXml(item.RecurrenceInfo, value);
			else
				((IInternalAppointment)item).RecurrenceInfoId = RecurrenceInfoXmlPersistenceHelper.ReadId(value);
		}
	}
	/// <summary>The reminders as XML (each with its time before start), in one text field.</summary>
	public class AppointmentReminderInfoMapping : PropertyMapping<Appointment, string> {
		protected override string GetProperty(Appointment item) {
			if (!item.HasReminder)
				return null;
			StringBuilder sb = new StringBuilder("<Reminders>");
			foreach (Reminder reminder in item.Reminders)
				sb.AppendFormat(CultureInfo.InvariantCulture, "<Reminder TimeBeforeStart=\"{0}\" />", reminder.TimeBeforeStart);
			return sb.Append("</Reminders>").ToString();
		}
		protected override void SetProperty(Appointment item, string value) {
			// Set false before reading, so null or empty text leaves the appointment with
			// HasReminder false.
			item.HasReminder = false;
			if (String.IsNullOrEmpty(value))
				return;
			XmlDocument document = new XmlDocument();
			document.LoadXml(value);
			foreach (XmlElement e in document.DocumentElement.GetElementsByTagName("Reminder")) {
				Reminder reminder = item.CreateNewReminder();
				// Each Reminder element adds one new reminder; a missing attribute reads as an
				// empty string, which TimeSpan.Parse rejects with a FormatException.
				reminder.TimeBeforeStart = TimeSpan.Parse(e.GetAttribute("TimeBeforeStart"), CultureInfo.InvariantCulture);
				item.Reminders.Add(reminder);
			}
		}
	}
	public class ResourceIdMapping : PropertyMapping<Resource, object> {
		protected override object GetProperty(Resource item) { return item.Id; }
		protected override void SetProperty(Resource item, object value) { item.SetId(value); }
	}
	public class ResourceCaptionMapping : PropertyMapping<Resource, string> {
		protected override string GetProperty(Resource item) { return item.Caption; }
		protected override void SetProperty(Resource item, string value) { item.Caption = value; }
	}
	public class ResourceParentIdMapping : PropertyMapping<Resource, object> {
		protected override object GetProperty(Resource item) { return item.ParentId; }
		protected override void SetProperty(Resource item, object value) { item.ParentId = value; }
	}
	/// <summary>An image, stored as image bytes.</summary>
	public class ResourceImageMapping : PropertyMapping<Resource, Image> {
		protected override Image GetProperty(Resource item) { return item.Image; }
		protected override void SetProperty(Resource item, Image value) { item.Image = value; }
		protected override object GetValueCore(IPersistentObject obj) {
			Image image = GetProperty((Resource)obj);
			if (image == null)
				return null;
			using (MemoryStream stream = new MemoryStream()) {
				// Saved as PNG whatever format the image came in, and a missing image writes null.
				image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
				return stream.ToArray();
			}
		}
		protected override Image ConvertValue(object value) {
			byte[] bytes = value as byte[];
			// The stream stays open because GDI+ reads an image from its stream for the image's
			// lifetime; a value that is neither bytes nor an Image gives null and clears the
			// resource image.
			return bytes != null ? Image.FromStream(new MemoryStream(bytes)) : value as Image;
		}
	}
	/// <summary>A colour, stored as the storage's colour saving type says.</summary>
	public class AdvResourceColorMapping : PropertyMapping<Resource, Color> {
		/// <summary>
		/// Read only when writing; reading takes any of the stored forms, whatever this is set to.
		/// </summary>
		public DXColorSavingType ColorSaving { get; set; }
		protected override Color GetProperty(Resource item) { return item.Color; }
		protected override void SetProperty(Resource item, Color value) { item.Color = value; }
		protected override object GetValueCore(IPersistentObject obj) {
			return ColorSavingHelper.ToSaved(GetProperty((Resource)obj), ColorSaving);
		}
		protected override Color ConvertValue(object value) {
			return ColorSavingHelper.FromSaved(value);
		}
	}
	public class AppointmentDependencyParentIdMapping : PropertyMapping<AppointmentDependency, object> {
		protected override object GetProperty(AppointmentDependency item) { return item.ParentId; }
		protected override void SetProperty(AppointmentDependency item, object value) { item.ParentId = value; }
	}
	public class AppointmentDependencyDependentIdMapping : PropertyMapping<AppointmentDependency, object> {
		protected override object GetProperty(AppointmentDependency item) { return item.DependentId; }
		protected override void SetProperty(AppointmentDependency item, object value) { item.DependentId = value; }
	}
	public class AppointmentDependencyTypeMapping : PropertyMapping<AppointmentDependency, AppointmentDependencyType> {
		protected override AppointmentDependencyType GetProperty(AppointmentDependency item) { return item.Type; }
		protected override void SetProperty(AppointmentDependency item, AppointmentDependencyType value) { item.Type = value; }
		protected override AppointmentDependencyType ConvertValue(object value) {
			// As for AppointmentTypeMapping, numbers and numeric text are cast without a range
			// check and the row gets the int.
			return value is AppointmentDependencyType ? (AppointmentDependencyType)value : (AppointmentDependencyType)Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
		protected override object GetValueCore(IPersistentObject obj) {
			return (int)GetProperty((AppointmentDependency)obj);
		}
	}
	public class AppointmentLabelIdMapping : PropertyMapping<AppointmentLabel, object> {
		protected override object GetProperty(AppointmentLabel item) { return item.Id; }
		protected override void SetProperty(AppointmentLabel item, object value) { item.SetId(value); }
	}
	public class AppointmentLabelDisplayNameMapping : PropertyMapping<AppointmentLabel, string> {
		protected override string GetProperty(AppointmentLabel item) { return item.DisplayName; }
		protected override void SetProperty(AppointmentLabel item, string value) { item.DisplayName = value; }
	}
	public class AppointmentLabelMenuCaptionMapping : PropertyMapping<AppointmentLabel, string> {
		protected override string GetProperty(AppointmentLabel item) { return item.MenuCaption; }
		protected override void SetProperty(AppointmentLabel item, string value) { item.MenuCaption = value; }
	}
	public class AppointmentLabelColorMapping : PropertyMapping<AppointmentLabel, Color> {
		public DXColorSavingType ColorSaving { get; set; }
		protected override Color GetProperty(AppointmentLabel item) { return item.Color; }
		protected override void SetProperty(AppointmentLabel item, Color value) { item.Color = value; }
		protected override object GetValueCore(IPersistentObject obj) {
			return ColorSavingHelper.ToSaved(GetProperty((AppointmentLabel)obj), ColorSaving);
		}
		protected override Color ConvertValue(object value) {
			return ColorSavingHelper.FromSaved(value);
		}
	}
	#endregion
	/// <summary>Colours as a row stores them: ARGB or OLE numbers, names, or Color values.</summary>
	static class ColorSavingHelper {
		public static object ToSaved(Color color, DXColorSavingType saving) {
			switch (saving) {
				// For Color.Red the OLE form is 255, since OLE colours hold red in the low byte
				// and have no alpha, while the default ARGB form is -65536.
				case DXColorSavingType.OleColor: return ColorTranslator.ToOle(color);
				case DXColorSavingType.ColorString: return WinColorToStringSerializer.ColorToString(color);
				case DXColorSavingType.ColorInstance: return color;
				default: return color.ToArgb();
			}
		}
		/// <summary>
		/// A Color is returned as it is, a string goes through the colour string serializer, and
		/// any other value is taken as an ARGB number, so -65536 reads back as opaque red.
		/// </summary>
		public static Color FromSaved(object value) {
			if (value is Color)
				return (Color)value;
			string text = value as string;
			if (text != null)
				return WinColorToStringSerializer.StringToColor(text);
			return Color.FromArgb(Convert.ToInt32(value, CultureInfo.InvariantCulture));
		}
	}
}
namespace DevExpress.PeldaTia.Native {
	public class AppointmentStatusIdMapping : PropertyMapping<AppointmentStatus, object> {
		protected override object GetProperty(AppointmentStatus item) { return item.Id; }
		protected override void SetProperty(AppointmentStatus item, object value) { item.SetId(value); }
	}
	public class AppointmentStatusDisplayNameMapping : PropertyMapping<AppointmentStatus, string> {
		protected override string GetProperty(AppointmentStatus item) { return item.DisplayName; }
		protected override void SetProperty(AppointmentStatus item, string value) { item.DisplayName = value; }
	}
	public class AppointmentStatusMenuCaptionMapping : PropertyMapping<AppointmentStatus, string> {
		protected override string GetProperty(AppointmentStatus item) { return item.MenuCaption; }
		protected override void SetProperty(AppointmentStatus item, string value) { item.MenuCaption = value; }
	}
	/// <summary>The status brush, stored as its colour.</summary>
	public class AppointmentStatusBrushMapping : PropertyMapping<AppointmentStatus, Brush> {
		public BrushSavingType BrushSavingType { get; set; }
		protected override Brush GetProperty(AppointmentStatus item) { return item.Brush; }
		protected override void SetProperty(AppointmentStatus item, Brush value) { item.Brush = value; }
		protected override object GetValueCore(IPersistentObject obj) {
			SolidBrush brush = GetProperty((AppointmentStatus)obj) as SolidBrush;
			if (brush == null)
				return null;
			// Only a SolidBrush can be stored, as its colour string or ARGB number; any other
			// brush writes null.
			return BrushSavingType == BrushSavingType.ColorString ? WinColorToStringSerializer.ColorToString(brush.Color) : brush.Color.ToArgb();
		}
		protected override Brush ConvertValue(object value) {
			Brush brush = value as Brush;
			// A Brush from the row is used as it is; any other value is read as a colour and
			// wrapped in a new SolidBrush, a new one each time a value is set.
			return brush ?? new SolidBrush(ColorSavingHelper.FromSaved(value));
		}
	}
}
