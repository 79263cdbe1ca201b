/*
 * Models a scheduler status as an AppointmentStatusType paired with a brush, and converts the
 * older Color property to and from that brush according to the type. Setting Type or Brush raises
 * OnChanged only when the new value differs from the current one. Assign copies another status
 * between BeginUpdate and EndUpdate, and the handler built in CreateBatchUpdateHelper notifies the
 * owning storage once the outermost batch ends. While the status is attached to a data storage,
 * property changes on its source row are reloaded into this object.
 */
using System;
using DevExpress.Utils;
using System.ComponentModel;
using System.Drawing;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using DevExpress.Utils.Serializing;
using System.ComponentModel.Design.Serialization;
using DevExpress.PeldaTia.Internal;
using DevExpress.Utils.Serializing.Helpers;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia {
	#region AppointmentStatus
	public class AppointmentStatus : UserInterfaceObjectWin, IAppointmentStatus {
		#region Fields
		/// <summary>
		/// One shared instance with no id, an empty color, the Free type and empty captions. Every
		/// caller gets the same object, so changing it changes it for all of them.
		/// </summary>
		static readonly AppointmentStatus empty = new AppointmentStatus(null, Color.Empty, AppointmentStatusType.Free, string.Empty, string.Empty);
		
		AppointmentStatusType type;
		#endregion
		
		public static AppointmentStatus Empty {
			get { return empty; }
		}
		[Obsolete("Use AppointmentStatusCollection.CreateNewStatus instead.")]
		public AppointmentStatus()
			: base(null, string.Empty) {
			Brush = new SolidBrush(Color.White);
			Type = AppointmentStatusType.Custom;
		}
		[Obsolete("Use AppointmentStatusCollection.CreateNewStatus instead.")]
		public AppointmentStatus(AppointmentStatusType type, string displayName, string menuCaption)
			: base(null, displayName, menuCaption) {
			this.Type = type;
			Brush = new SolidBrush(Color.White);
		}
		[Obsolete("Use AppointmentStatusCollection.CreateNewStatus instead.")]
		public AppointmentStatus(AppointmentStatusType type, string displayName)
			: base(type, displayName) {
			this.Type = type;
			Brush = new SolidBrush(Color.White);
		}
		[Obsolete("Use AppointmentStatusCollection.CreateNewStatus instead.")]
		public AppointmentStatus(AppointmentStatusType type, Color color, string displayName)
			: base(type, displayName) {
			this.Type = type;
			this.Brush = new SolidBrush(color);
		}
		[Obsolete("Use AppointmentStatusCollection.CreateNewStatus instead.")]
		public AppointmentStatus(AppointmentStatusType type, Color color, string displayName, string menuCaption)
			: base(null, displayName, menuCaption) {
			this.Type = type;
			Brush = new SolidBrush(color);
		}
		protected internal AppointmentStatus(object id, Brush brush, AppointmentStatusType type, string displayName, string menuCaption) 
			: base(id, displayName, menuCaption) {
			this.Type = type;
			this.Brush = brush;
		}
		protected internal AppointmentStatus(object id, Color color, AppointmentStatusType type, string displayName, string menuCaption) 
			: base(id, displayName, menuCaption) {
			this.Type = type;
			Brush = new SolidBrush(color);
		}
		#region Properties
		[
		DefaultValue(AppointmentStatusType.Free),
		Browsable(false)
		]
		public AppointmentStatusType Type {
			get { return type; }
			set {
				// Returning early on an equal value keeps OnChanged from firing when nothing has
				// changed.
				if (type == value)
					return;
				AppointmentStatusType oldValue = type;
				type = value;
				OnChanged("Type", oldValue, value);
			}
		}
		[
		DalratraSerializableProperty,
		Editor("DevExpress.PeldaTia.Design.AppointmentStatusBrushUITypeEditor, DevExpress.PeldaTia.v22.1.Design, Version=22.1.8.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(System.Drawing.Design.UITypeEditor)),
		Description("Gets or sets the brush used to visualize the status.")
		]
		public Brush Brush {
			get { return base.Brush; }
			set {
				// Assigning the same brush again returns at this point, so the current brush is
				// not disposed while it is still in use.
				if (base.Brush == value)
					return;
				Brush oldValue = base.Brush;
				// The ownership flag is captured before the assignment, so the old brush is
				// disposed according to the rule that applied to it and not the rule for the new
				// brush.
				bool oldCanDisposeBrush = CanDisposeBrush;
				base.Brush = value;
				OnChanged("Brush", oldValue, value);
				// Disposal happens after OnChanged, so listeners still receive a usable old brush
				// in the change notification.
				DisposeBrush(oldValue, oldCanDisposeBrush);
			}
		}
		
		[Obsolete("Use the Brush property instead.")]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color Color {
			get {
				Brush brush = base.Brush;
				// The color is worked out from both the current Type and the brush, so the same
				// brush can give different colors for different types.
				return SchedulerBrushHelper.GetColorFromAppointmentStatusType(Type, brush);
			}
			set { 
				// Because the brush is built according to the current Type, set Type before Color
				// when changing both.
				Brush = SchedulerBrushHelper.GetBrushFromAppointmentStatusType(Type, value); 
			}
		}
		internal AppointmentStatusDataStorage AppointmentStatusStorage { get; set; }
		#endregion
		public bool ShouldSerializeBrush() {
			// The brush is serialized only while one is set, and ResetBrush returns the property
			// to that unset state.
			return base.Brush != null;
		}
		public void ResetBrush(){
			// This writes to base.Brush directly instead of going through the Brush setter, so no
			// Brush change notification is raised.
			DisposeBrush(base.Brush, CanDisposeBrush);
			base.Brush = null;
		}
		public void SetBrush(Brush brush) {
			this.Brush = brush;
		}
		protected internal override void Assign(UserInterfaceObject source) {
			// Batching the copy means the owning storage is notified once at the end, not after
			// each property copied.
			BeginUpdate();
			try {
				base.Assign(source);
				AppointmentStatus userSrc = source as AppointmentStatus;
				// For a source that is not an AppointmentStatus only the base properties are
				// copied, and the finally block still ends the update.
				if (userSrc == null)
					return;
				this.Type = userSrc.Type;
			}
			finally {
				EndUpdate();
			}
		}
		protected override void OnRowHandlePropertyChanged(object sender, PropertyChangedEventArgs e) {
			// A status that is not bound to a storage has no source object, so changes on the row
			// are ignored.
			if (AppointmentStatusStorage == null)
				return;
			// A null or empty property name means the whole row changed, so every property is
			// reloaded from the source object.
			if(string.IsNullOrEmpty(e.PropertyName))
				AppointmentStatusStorage.SourceObjectManager.LoadAllProperties(this);
			else
				AppointmentStatusStorage.SourceObjectManager.LoadPropertyValue(this, e.PropertyName);
		}
		protected override BatchUpdateHelper CreateBatchUpdateHelper() {
			// This replaces the default helper, so that ending a batch reaches
			// StatusBatchUpdateHandler.
			return new BatchUpdateHelper(new StatusBatchUpdateHandler(this));
		}
	}
	/// <summary>
	/// Handles batch events for one status, and only the end of the outermost batch does any work.
	/// </summary>
	class StatusBatchUpdateHandler : DevExpress.Utils.IBatchUpdateHandler
	{
		public StatusBatchUpdateHandler(AppointmentStatus ownerStatus) {
			OwnerStatus = ownerStatus;
		}
		public AppointmentStatus OwnerStatus { get; set; }
		#region IBatchUpdateHandler Members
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
		public void OnLastEndUpdate() {
			// Nested EndUpdate calls are ignored, so the storage is told that a status changed
			// only once per outermost batch.
			if (OwnerStatus.AppointmentStatusStorage != null)
				OwnerStatus.AppointmentStatusStorage.Storage.OnStatusChanged();
		}
		#endregion
	}
	#endregion
}
