/*
 * Holds appointment statuses and serves them through IAppointmentStatusStorage.
 * GetDefaultCollection builds one status per AppointmentStatusType except Custom, with localized
 * names and a brush made from GetDefaultStatusColor. All Add overloads funnel into the
 * five-argument Add, which creates an item with CreateItem and then sets its type and brush. The
 * CreateNewStatus overloads build statuses without adding them. The explicit interface members
 * cast to AppointmentStatus and delegate to the public members.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.UI;

#endregion
namespace DevExpress.PeldaTia {
	#region PersistentAppointmentStatusCollection
	public class PersistentAppointmentStatusCollection : UserInterfaceObjectWinCollection<AppointmentStatus>, IAppointmentStatusStorage {
		#region static
		/// <summary>
		/// Busy and Tentative share one blue, OutOfOffice uses the compatibility color, and Free,
		/// Custom and any other value fall back to White.
		/// </summary>
		public static Color GetDefaultStatusColor(AppointmentStatusType type) {
			switch (type) {
				case AppointmentStatusType.Busy: return Color.FromArgb(0x4A, 0x87, 0xE2);
				case AppointmentStatusType.Tentative: return Color.FromArgb(0x4A, 0x87, 0xE2);
				case AppointmentStatusType.OutOfOffice: return SchedulerCompatibility.StatusOutOfOfficeColor;
				case AppointmentStatusType.WorkingElsewhere: return Color.FromArgb(0x93, 0x7B, 0xD1);
				default: return Color.White;
			}
		}
		#endregion
		internal static PersistentAppointmentStatusCollection GetDefaultCollection() {
			PersistentAppointmentStatusCollection collection = new PersistentAppointmentStatusCollection();
			// ProvideDefaultId reads Count before each Add, so ids follow the order GetValues
			// returns, with Custom skipped. The first status gets id 0 and the next 1, provided
			// each Add appends one item.
			System.Collections.IList allStatusTypes = Enum.GetValues(typeof(AppointmentStatusType));  
			int count = allStatusTypes.Count;
			for (int i = 0; i < count; i++) {
				AppointmentStatusType statusType = (AppointmentStatusType)allStatusTypes[i];
				// Custom has no localized name or default color, so it gets no default entry.
				if (statusType == AppointmentStatusType.Custom)
					continue;
				collection.Add(collection.CreateDefaultStatusByType(statusType));
			}
			return collection;
		}
		#region Add
		/// <summary>
		/// The display name doubles as the menu caption.
		/// </summary>
		public int Add(System.Drawing.Color color, string displayName) {
			return Add(color, displayName, displayName);
		}
		public int Add(System.Drawing.Color color, string displayName, string menuCaption) {
			// This overload always gives Custom type and a null id, and wraps the color in a new
			// SolidBrush.
			return Add(null, AppointmentStatusType.Custom, displayName, menuCaption, new SolidBrush(color));
		}
		public int Add(AppointmentStatusType type, string displayName, string menuCaption, Brush brush) {
			return Add(null, type, displayName, menuCaption, brush);
		}
		public int Add(AppointmentStatusType type, string displayName, string menuCaption, System.Drawing.Color color) {
			// Unlike the color-only overloads, the brush here is derived from the status type as
			// well as the color, through the brush helper.
			Brush brush = SchedulerBrushHelper.GetBrushFromAppointmentStatusType(type, color);
			return Add(null, type, displayName, menuCaption, brush);
		}
		public int Add(object id, AppointmentStatusType type, string displayName, string menuCaption, Brush brush) {
			// Type and brush are assigned after creation, overwriting whatever values the created
			// item started with.
			AppointmentStatus status = CreateItem(id, displayName, menuCaption);
			status.Type = type;
			status.Brush = brush;
			return base.Add(status);
		}
		#endregion
		#region GetSatus
		public AppointmentStatus GetByType(AppointmentStatusType type) {
			// Only the first status of a matching type is returned. When none matches, the result
			// is AppointmentStatus.Empty rather than null.
			AppointmentStatus status = this.FirstOrDefault(s => s.Type == type);
			if(status == null)
				status = AppointmentStatus.Empty;
			return status;
		}
		#endregion
		#region CreateNewStatus
		public AppointmentStatus CreateNewStatus(string displayName) {
			return CreateNewStatus(null, displayName, displayName);
		}
		public AppointmentStatus CreateNewStatus(object id, string displayName) {
			return CreateNewStatus(id, displayName, displayName);
		}
		public AppointmentStatus CreateNewStatus(object id, string displayName, string menuCaption) {
			AppointmentStatus status = CreateItem(id, displayName, menuCaption);
			status.Type = AppointmentStatusType.Custom;
			return status;
		}
		/// <summary>
		/// This overload sets the brush but leaves Type as CreateItem produced it, whereas the
		/// three-argument overload forces Custom.
		/// </summary>
		public AppointmentStatus CreateNewStatus(object id, string displayName, string menuCaption, Brush brush) {
			AppointmentStatus status = CreateItem(id, displayName, menuCaption);
			status.Brush = brush;
			return status;
		}
		#endregion
		/// <summary>
		/// Each status is disposed but stays in the collection.
		/// </summary>
		public void Dispose() {
			foreach (IAppointmentStatus status in this)
				((IDisposable)status).Dispose();
		}
		/// <summary>
		/// The current count becomes the id, so a collection holding 3 statuses offers 3.
		/// </summary>
		protected internal override object ProvideDefaultId() {
			return Count;
		}
		protected internal override AppointmentStatus CreateItemInstance(object id, string displayName, string menuCaption) {
			// New items start as Custom with a White color, until a caller such as the
			// five-argument Add replaces type and brush.
			return new AppointmentStatus(id, Color.White, AppointmentStatusType.Custom, displayName, menuCaption);
		}
		/// <summary>
		/// For Custom or any unlisted type, the names stay empty and GetDefaultStatusColor yields
		/// White.
		/// </summary>
		protected internal AppointmentStatus CreateDefaultStatusByType(AppointmentStatusType type) {
			Brush brush = null;
			String displayName = String.Empty;
			String menuCaption = String.Empty;
			switch (type) {
				case AppointmentStatusType.Free:
					displayName = SchedulerLocalizer.GetString(SchedulerStringId.StatusFree);
					menuCaption = SchedulerLocalizer.GetString(SchedulerStringId.StatusFreeMenuCaption);
					break;
				case AppointmentStatusType.Busy:
					displayName = SchedulerLocalizer.GetString(SchedulerStringId.StatusBusy);
					menuCaption = SchedulerLocalizer.GetString(SchedulerStringId.StatusBusyMenuCaption);
					break;
				case AppointmentStatusType.OutOfOffice:
					displayName = SchedulerLocalizer.GetString(SchedulerStringId.StatusOutOfOffice);
					menuCaption = SchedulerLocalizer.GetString(SchedulerStringId.StatusOutOfOfficeMenuCaption);
					break;
				case AppointmentStatusType.Tentative:
					displayName = SchedulerLocalizer.GetString(SchedulerStringId.StatusTentative);
					menuCaption = SchedulerLocalizer.GetString(SchedulerStringId.StatusTentativeMenuCaption);
					break;
				case AppointmentStatusType.WorkingElsewhere:
					displayName = SchedulerLocalizer.GetString(SchedulerStringId.StatusWorkingElsewhere);
					menuCaption = SchedulerLocalizer.GetString(SchedulerStringId.StatusWorkingElsewhereMenuCaption);
					break;
			}
			Color color = GetDefaultStatusColor(type);
			brush = SchedulerBrushHelper.GetBrushFromAppointmentStatusType(type, color);
			// The id comes from ProvideDefaultId at the moment of the call, so the status must be
			// added before the next one is built to get distinct ids.
			return new AppointmentStatus(ProvideDefaultId(), brush, type, displayName, menuCaption);
		}
		protected internal override AppointmentStatus CloneItem(AppointmentStatus item) {
			// The copy is built from the identifying fields first, then Assign copies the
			// remaining state from the original.
			AppointmentStatus clonedItem = new AppointmentStatus(item.Id, item.Brush, item.Type, item.DisplayName, item.MenuCaption);
			clonedItem.Assign(item);
			return clonedItem;
		}
		/// <summary>
		/// The default content is a freshly built default collection, not a shared instance.
		/// </summary>
		protected internal override UserInterfaceObjectCollection<AppointmentStatus> CreateDefaultContent() {
			return GetDefaultCollection();
		}
		#region IAppointmentStatusStorage
		IAppointmentStatus IAppointmentStatusStorage.GetByType(AppointmentStatusType type) {
			return GetByType(type);
		}
		IAppointmentStatus IAppointmentStatusStorage.CreateNewStatus(string displayName) {
			return CreateNewStatus(displayName);
		}
		IAppointmentStatus IAppointmentStatusStorage.CreateNewStatus(object id, string displayName) {
			return CreateNewStatus(id, displayName);
		}
		IAppointmentStatus IAppointmentStatusStorage.CreateNewStatus(object id, string displayName, string menuCaption) {
			return CreateNewStatus(id, displayName, menuCaption);
		}
		#endregion
		#region IStorageCollection<IAppointmentStatus>
		/// <summary>
		/// These casts throw InvalidCastException for an IAppointmentStatus that is not an
		/// AppointmentStatus.
		/// </summary>
		int IStorageCollection<IAppointmentStatus>.IndexOf(IAppointmentStatus item) {
			return this.IndexOf((AppointmentStatus)item);
		}
		IAppointmentStatus IStorageCollection<IAppointmentStatus>.GetById(object id) {
			return GetById(id);
		}
		IAppointmentStatus IStorageCollection<IAppointmentStatus>.GetByIndex(int index) {
			return GetByIndex(index);
		}
		int IStorageCollection<IAppointmentStatus>.Add(IAppointmentStatus item) {
			return this.Add((AppointmentStatus)item);
		}
		bool IStorageCollection<IAppointmentStatus>.Remove(IAppointmentStatus item) {
			return this.Remove((AppointmentStatus)item);
		}
		IEnumerator<IAppointmentStatus> System.Collections.Generic.IEnumerable<IAppointmentStatus>.GetEnumerator() {
			return GetEnumerator();
		}
		#endregion
	}
	#endregion
}
