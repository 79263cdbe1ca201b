#region Using Directives

#if VS16
using DevExpress.Data;
#endif
using System;
using System.ComponentModel;
using DevExpress.Utils;
using System.Xml.Serialization;
using DevExpress.PeldaTia.Native;
using System.Collections;
using DevExpress.PeldaTia.Internal;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.PeldaTia.Drawing;
#endregion

namespace DevExpress.PeldaTia {
	public class AppointmentViewInfoTabOrderComparer : IComparer<AppointmentViewInfo> {
		#region IComparer Members
		public int Compare(AppointmentViewInfo x, AppointmentViewInfo y) {
			Appointment apt1 = x.Appointment;
			Appointment apt2 = y.Appointment;
			int result;
			result = Comparer.Default.Compare(apt1.Start.Date, apt2.Start.Date);
			if (result != 0)
				return result;
			
			result = SeveralDaysAppointmentCore(apt2) - SeveralDaysAppointmentCore(apt1);
			if (result != 0)
				return result;

			result = Comparer.Default.Compare(apt1.Start.TimeOfDay, apt2.Start.TimeOfDay);
			if (result != 0)
				return result;

			result = -Comparer.Default.Compare(apt1.End, apt2.End);
			if (result != 0)
				return result;

			result = Comparer.Default.Compare(apt1.RowHandle, apt2.RowHandle);
			if (result != 0)
				return result;

			apt1 = apt1.RecurrencePattern;
			apt2 = apt2.RecurrencePattern;
			if (apt1 == null)
				return apt2 == null ? 0 : 1;
			if (apt2 == null)
				return -1;

			return Comparer.Default.Compare(apt1.RowHandle, apt2.RowHandle);
		}
		#endregion
		protected internal virtual int SeveralDaysAppointmentCore(Appointment apt) {
			if (apt.LongerThanADay)
				return 1;
			return 0;
		}
	}
	#region UserInterfaceObjectWin
	public abstract class UserInterfaceObjectWin : UserInterfaceObject, IPersistentObject, IBatchUpdateable, IDisposable, IInternalPersistentObject {
		#region Fields
		bool isDisposed;
		Brush brush;
		object rowHandle;
		readonly BatchUpdateHelper batchUpdateHelper;
		readonly ItemCustomFieldCollection customFields;
		#endregion
		protected UserInterfaceObjectWin(object id, string displayName)
			: base(id, displayName) {
			this.NotificationLocker = new Native.SchedulerLocker();
			batchUpdateHelper = CreateBatchUpdateHelper();
			this.customFields = new ItemCustomFieldCollection(this);
			this.customFields.PropertyChanged += OnCustomFieldsPropertyChanged;
		}
		protected UserInterfaceObjectWin(object id, string displayName, string menuCaption)
			: base(id, displayName, menuCaption) {
			NotificationLocker = new Native.SchedulerLocker();
			batchUpdateHelper = new BatchUpdateHelper(new DummyBatchUpdateHandler());
			customFields = new ItemCustomFieldCollection(this);
			customFields.PropertyChanged += OnCustomFieldsPropertyChanged;
		}
		#region Properties
		[Browsable(false), XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object RowHandle {
			get { return rowHandle; }
			set {
				if (Object.ReferenceEquals(rowHandle, value))
					return;
				object oldValue = rowHandle;
				rowHandle = value;
				OnRowHandleChanged(oldValue, value);
			}
		}
		#region IBatchUpdateable Members
		[Browsable(false)]
		public bool IsUpdateLocked { get { return batchUpdateHelper.IsUpdateLocked; } }
		#endregion
		internal ActualMappingCollection ActualMappings { get; set; }
		[Browsable(false)]
		public bool IsDisposed { get { return isDisposed; } }
		protected internal SchedulerLocker NotificationLocker { get; private set; }
		internal Brush Brush {
			get { return GetBrushInternal(); }
			set { SetBrushInternal(value); }
		}
		protected bool CanDisposeBrush { get; set; }
		#endregion
		protected internal override void Assign(UserInterfaceObject source) {
			base.Assign(source);
			UserInterfaceObjectWin src = source as UserInterfaceObjectWin;
			if (src == null)
				return;
			DisposeBrush();
			Brush = src.Brush == null ? null : (Brush)src.Brush.Clone();
			CanDisposeBrush = true;
		}
		protected virtual BatchUpdateHelper CreateBatchUpdateHelper() {
			return new BatchUpdateHelper(new DummyBatchUpdateHandler());
		}
		protected virtual void OnRowHandleChanged(object oldValue, object newValue) {
			INotifyPropertyChanged oldPropertyChangedEventHandler = oldValue as INotifyPropertyChanged;
			if (oldPropertyChangedEventHandler != null)
				oldPropertyChangedEventHandler.PropertyChanged -= new PropertyChangedEventHandler(OnRowHandlePropertyChanged);
			INotifyPropertyChanged newPropertyChangedEventHandler = newValue as INotifyPropertyChanged;
			if (newPropertyChangedEventHandler != null)
				newPropertyChangedEventHandler.PropertyChanged += new PropertyChangedEventHandler(OnRowHandlePropertyChanged);
		}
		#region IDisposable Members
		public void Dispose() {
			DisposeBrush();
			isDisposed = true;
		}
		#endregion
		protected abstract void OnRowHandlePropertyChanged(object sender, PropertyChangedEventArgs e);
#region IInternalPersistentObject Members
		NamedItemNotificationCollection<MappingBase> IInternalPersistentObject.ActualMappings { get { return ActualMappings; } set { ActualMappings = (ActualMappingCollection)value; } }
		#region IPersistentObject Members
		object IPersistentObject.Id { get { return Id; } }
		CustomFieldCollection IPersistentObject.CustomFields { get { return customFields; } }
		void IPersistentObject.Assign(IPersistentObject source) {
			UserInterfaceObjectWin srcUIObject = source as UserInterfaceObjectWin;
			if (srcUIObject != null)
				Assign(srcUIObject);
		}
		object IPersistentObject.GetSourceObject(ISchedulerStorageBase storage) { return RowHandle; }
		object IPersistentObject.GetRow(ISchedulerStorageBase storage) { return RowHandle; }
		object IPersistentObject.GetValue(ISchedulerStorageBase storage, string columnName) {
			return storage.GetObjectValue(this, columnName);
		}
		void IPersistentObject.SetValue(ISchedulerStorageBase storage, string columnName, object val) {
			storage.SetObjectValue(this, columnName, val);
		}
		void IPersistentObject.Delete() { }
		#endregion
		#region IBatchUpdateable Members
		BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper { get { return batchUpdateHelper; } }
		#endregion
		DevExpress.Data.DataColumnInfoCollection IInternalPersistentObject.RowColumns { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		bool IInternalPersistentObject.ChangeCancelled { get { return false; } set { } }
		bool IInternalPersistentObject.DeferChangingToEndUpdate { get { return false; } }
		bool IInternalPersistentObject.IsReady { get { return true; } set { } }
		event PersistentObjectStateChangedEventHandler IInternalPersistentObject.StateChanged { add { } remove { } }
		event PersistentObjectStateChangingEventHandler IInternalPersistentObject.StateChanging { add { } remove { } }
		bool IInternalPersistentObject.CanDelete() { return true; }
		void IInternalPersistentObject.DeleteCore() {
		}
		bool IInternalPersistentObject.OnContentChanging(string propertyName, object oldValue, object newValue) { return true; }
		void IInternalPersistentObject.OnContentChanged() { }
		bool IInternalPersistentObject.RaiseChildDeleting(IPersistentObject obj) { return true; }
		bool IInternalPersistentObject.RaiseDeleting() { return true; }
		bool IInternalPersistentObject.RaiseStateChanging(PersistentObjectState state, string propertyName, object oldValue, object newValue) { return true; }
		bool IInternalPersistentObject.RaiseStateChanging(IPersistentObject obj, PersistentObjectState state, string propertyName, object oldValue, object newValue) { return true; }
		void IInternalPersistentObject.RaiseStateChanged(IPersistentObject obj, PersistentObjectState state) { }
		void IInternalPersistentObject.RaiseStateChanged(PersistentObjectState state) { }
		void IInternalPersistentObject.RollbackObjectState(IPersistentObject objectToRollback) { }
		#endregion
		#region IBatchUpdateable Members
		public void BeginUpdate() {
			batchUpdateHelper.BeginUpdate();
		}
		public void EndUpdate() {
			batchUpdateHelper.EndUpdate();
		}
		public void CancelUpdate() {
			batchUpdateHelper.CancelUpdate();
		}
		#endregion
		protected virtual void SetBrushInternal(Brush value) { brush = value; }
		protected virtual Brush GetBrushInternal() { return brush; }
		protected virtual void DisposeBrush() {
			DisposeBrush(Brush, CanDisposeBrush);
			CanDisposeBrush = false;
			Brush = null;
		}
		protected virtual void DisposeBrush(Brush brush, bool canDispose) {
			if (brush != null && CanDisposeBrush) {
				Brush.Dispose();
				CanDisposeBrush = false;
			}
		}
		void OnCustomFieldsPropertyChanged(object sender, PropertyChangedEventArgs e) {
			RaisePropertyChanged(e.PropertyName);
		}
	}
	#endregion
	#region UserInterfaceObjectWinCollection
	public abstract class UserInterfaceObjectWinCollection<T> : UserInterfaceObjectCollection<T> where T : IUserInterfaceObject {
		internal Brush GetObjectBrush(T uiObject) {
			UserInterfaceObjectWin uiWin = uiObject as UserInterfaceObjectWin;
			return uiWin == null ? null : uiWin.Brush;
		}
		internal Brush GetObjectBrush(int objectIndex) {
			return GetObjectBrush(this[objectIndex]);
		}
		internal void SetObjectBrush(Brush brush, T uiObject) {
			UserInterfaceObjectWin uiWin = uiObject as UserInterfaceObjectWin;
			if (uiWin != null)
				uiWin.Brush = brush;
		}
		internal void SetObjectBrush(Brush brush, int objectIndex) {
			SetObjectBrush(brush, this[objectIndex]);
		}
	}
#endregion

	#region CustomAppointmentGroupEventArgs
	public class CustomAppointmentGroupEventArgs : EventArgs {
		public CustomAppointmentGroupEventArgs(IAppointmentLayoutInfo appointmentLayoutInfo) {
			this.appointmentLayoutInfo = appointmentLayoutInfo;
			GroupKey = -1;
		}
		IAppointmentLayoutInfo appointmentLayoutInfo;
		public IAppointmentLayoutInfo AppointmentLayoutInfo { get { return appointmentLayoutInfo; } }
		public int GroupKey { get; set; }
		internal void SetValues(IAppointmentLayoutInfo viewInfo) {
			appointmentLayoutInfo = viewInfo;
			GroupKey = -1;
		}
	} 
	#endregion
	#region CustomAppointmentSortEventArgs
	public class CustomAppointmentSortEventArgs : EventArgs {
		public CustomAppointmentSortEventArgs(IAppointmentLayoutInfo appointmentLayoutInfo1, IAppointmentLayoutInfo appointmentLayoutInfo2) {
			this.appointmentLayoutInfo1 = appointmentLayoutInfo1;
			this.appointmentLayoutInfo2 = appointmentLayoutInfo2;
			Result = 0;
		}
		IAppointmentLayoutInfo appointmentLayoutInfo1;
		public IAppointmentLayoutInfo AppointmentLayoutInfo1 { get { return appointmentLayoutInfo1; } }
		IAppointmentLayoutInfo appointmentLayoutInfo2;
		public IAppointmentLayoutInfo AppointmentLayoutInfo2 { get { return appointmentLayoutInfo2; } }
		public int Result { get; set; }
		internal void SetValues(IAppointmentLayoutInfo viewInfo1, IAppointmentLayoutInfo viewInfo2) {
			appointmentLayoutInfo1 = viewInfo1;
			appointmentLayoutInfo2 = viewInfo2;
			Result = 0;
		}
	} 
	#endregion
}
