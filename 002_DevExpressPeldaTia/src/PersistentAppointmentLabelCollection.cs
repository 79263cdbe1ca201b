/*
 * Holds the built-in label colours, the label collection a storage keeps, and a colour-to-text
 * converter. GetDefaultCollection builds eleven labels by pairing each colour id with the caption
 * at the same index. Each label goes through CreateItem and then Add. The Add overloads set a
 * label's colour in one of two ways: SetDefaultColor from a SchedulerColorId, or Color directly.
 * The IAppointmentLabelStorage members pass the interface type through to the typed collection
 * methods. WinColorToStringSerializer writes a colour as text and reads it back.
 */
using System;
using System.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	#region AppointmentLabelColor
	/// <summary>The colours of the built-in labels.</summary>
	public static class AppointmentLabelColor {
		public static readonly Color None = Color.White;
		public static readonly Color Important = Color.FromArgb(0xFF, 0xC2, 0xBE);
		public static readonly Color Business = Color.FromArgb(0xA8, 0xD5, 0xFF);
		public static readonly Color Personal = Color.FromArgb(0xC1, 0xF4, 0x9C);
		public static readonly Color Vacation = Color.FromArgb(0xF3, 0xE4, 0xC7);
		public static readonly Color MustAttend = Color.FromArgb(0xF4, 0xCE, 0x93);
		public static readonly Color TravelRequired = Color.FromArgb(0xB3, 0xE7, 0xE7);
		public static readonly Color NeedsPreparation = Color.FromArgb(0xC5, 0xC5, 0xFF);
		public static readonly Color Birthday = Color.FromArgb(0xE4, 0xB8, 0xFF);
		public static readonly Color Anniversary = Color.FromArgb(0xCE, 0xF4, 0xF4);
		public static readonly Color PhoneCall = Color.FromArgb(0xFF, 0xF7, 0xA5);
	}
	#endregion
	#region PersistentAppointmentLabelCollection
	/// <summary>The labels of a storage; new labels get the next index as id.</summary>
	public class PersistentAppointmentLabelCollection : UserInterfaceObjectWinCollection<AppointmentLabel>, IAppointmentLabelStorage, IDisposable {
		/// <summary>
		/// defaultLabels and defaultCaptions are read in step by index, so they must keep the same
		/// length and order; a shorter caption array makes GetDefaultCollection throw
		/// IndexOutOfRangeException.
		/// </summary>
		static readonly SchedulerColorId[] defaultLabels = {
			SchedulerColorId.NoneLabel, SchedulerColorId.ImportantLabel, SchedulerColorId.BusinessLabel, SchedulerColorId.PersonalLabel,
			SchedulerColorId.VacationLabel, SchedulerColorId.MustAttendLabel, SchedulerColorId.TravelRequiredLabel,
			SchedulerColorId.NeedsPreparationLabel, SchedulerColorId.BirthdayLabel, SchedulerColorId.AnniversaryLabel, SchedulerColorId.PhoneCallLabel
		};
		static readonly string[] defaultCaptions = { "None", "Important", "Business", "Personal", "Vacation", "Must Attend", "Travel Required", "Needs Preparation", "Birthday", "Anniversary", "Phone Call" };
		/// <summary>The eleven built-in labels, with ids 0 to 10.</summary>
		internal static PersistentAppointmentLabelCollection GetDefaultCollection() {
			PersistentAppointmentLabelCollection collection = new PersistentAppointmentLabelCollection();
			for (int i = 0; i < defaultLabels.Length; i++) {
				// Each default label uses its caption as both display name and menu caption.
				AppointmentLabel label = collection.CreateItem(null, defaultCaptions[i], defaultCaptions[i]);
				label.ColorId = defaultLabels[i];
				// Built-in labels get their colour through SetDefaultColor from the colour id, not
				// through Color, which the Add(Color, ...) overloads set instead.
				label.SetDefaultColor(AppointmentLabel.GetDefaultColorByStringId(defaultLabels[i]));
				collection.Add(label);
			}
			return collection;
		}
		public AppointmentLabel CreateNewLabel(string displayName) {
			return CreateNewLabel(null, displayName, displayName);
		}
		public AppointmentLabel CreateNewLabel(object id, string displayName) {
			return CreateNewLabel(id, displayName, displayName);
		}
		public AppointmentLabel CreateNewLabel(object id, string displayName, string menuCaption) {
			return CreateItem(id, displayName, menuCaption);
		}
		/// <summary>
		/// The label keeps the colour id as well as the colour derived from it; the return value is
		/// the index that Add gives it.
		/// </summary>
		public int Add(SchedulerColorId colorId, string displayName, string menuCaption) {
			AppointmentLabel label = CreateItem(null, displayName, menuCaption);
			label.ColorId = colorId;
			label.SetDefaultColor(AppointmentLabel.GetDefaultColorByStringId(colorId));
			return Add(label);
		}
		public int Add(Color color, string displayName) {
			return Add(color, displayName, displayName);
		}
		public int Add(Color color, string displayName, string menuCaption) {
			AppointmentLabel label = CreateItem(null, displayName, menuCaption);
			label.Color = color;
			return Add(label);
		}
		/// <summary>
		/// Every new label starts with Color.Empty; Add(Color, ...) sets the colour afterwards, and
		/// Add(SchedulerColorId, ...) sets a default colour.
		/// </summary>
		protected internal override AppointmentLabel CreateItemInstance(object id, string displayName, string menuCaption) {
			return new AppointmentLabel(id, Color.Empty, displayName, menuCaption);
		}
		/// <summary>
		/// The copy is built from the source's id, colour and captions, and then Assign(item) is
		/// called on it.
		/// </summary>
		protected internal override AppointmentLabel CloneItem(AppointmentLabel item) {
			AppointmentLabel label = new AppointmentLabel(item.Id, item.Color, item.DisplayName, item.MenuCaption);
			label.Assign(item);
			return label;
		}
		protected internal override UserInterfaceObjectCollection<AppointmentLabel> CreateDefaultContent() {
			return GetDefaultCollection();
		}
		/// <summary>
		/// Each label is disposed, but the labels stay in the collection.
		/// </summary>
		public void Dispose() {
			foreach (AppointmentLabel label in this)
				((IDisposable)label).Dispose();
		}
		#region IAppointmentLabelStorage
		/// <summary>
		/// Add casts the item, so an item that is not an AppointmentLabel throws
		/// InvalidCastException. IndexOf and Remove use "as", so such an item reaches the typed
		/// method as null.
		/// </summary>
		int IStorageCollection<IAppointmentLabel>.Add(IAppointmentLabel item) { return Add((AppointmentLabel)item); }
		IAppointmentLabel IStorageCollection<IAppointmentLabel>.GetById(object id) { return GetById(id); }
		IAppointmentLabel IStorageCollection<IAppointmentLabel>.GetByIndex(int index) { return GetByIndex(index); }
		int IStorageCollection<IAppointmentLabel>.IndexOf(IAppointmentLabel item) { return IndexOf(item as AppointmentLabel); }
		bool IStorageCollection<IAppointmentLabel>.Remove(IAppointmentLabel item) { return Remove(item as AppointmentLabel); }
		System.Collections.Generic.IEnumerator<IAppointmentLabel> System.Collections.Generic.IEnumerable<IAppointmentLabel>.GetEnumerator() { return GetEnumerator(); }
		#endregion
	}
	#endregion
}
namespace DevExpress.PeldaTia {
	/// <summary>Writes a colour as its name when it has one (Red), else as ARGB hex (#FF102030), and reads either back.</summary>
	public static class WinColorToStringSerializer {
		/// <summary>
		/// Empty gives an empty string. A named colour gives its Name. Any other colour gives "#"
		/// and eight upper-case hex digits of ToArgb, alpha first. For example, FromArgb(128, 0, 0,
		/// 255) becomes "#800000FF".
		/// </summary>
		public static string ColorToString(Color color) {
			if (color.IsEmpty)
				return String.Empty;
			if (color.IsNamedColor)
				return color.Name;
			return "#" + color.ToArgb().ToString("X8");
		}
		/// <summary>
		/// Null or empty text gives Color.Empty. After '#', the rest is parsed as base-16, so
		/// "#800000FF" yields alpha 128 again. Text after '#' that is not hex throws
		/// FormatException, and any other text goes to Color.FromName.
		/// </summary>
		public static Color StringToColor(string value) {
			if (String.IsNullOrEmpty(value))
				return Color.Empty;
			if (value[0] == '#')
				return Color.FromArgb(Convert.ToInt32(value.Substring(1), 16));
			return Color.FromName(value);
		}
	}
}
