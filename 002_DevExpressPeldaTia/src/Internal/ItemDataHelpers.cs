/*
 * Binds appointments and appointment dependencies to four kinds of data source: a DataTable, a
 * plain enumerable, a typed list and a BindingSource. For the first three kinds there is one class
 * per item type, and its interface methods only pass the call and the out flag on to the base
 * class. The BindingSource helpers instead override four factory methods, one per source kind.
 * Each returns the helper of the same item type, so the generic base gets a helper of the right
 * item type for whichever source kind it asks for.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.PeldaTia.Internal.Native;
namespace DevExpress.PeldaTia.Internal {
	// The typed data helpers of appointments and dependencies, like those of resources, labels and
	// statuses beside the shared helpers: the typed members forward to the shared logic.
	class AppointmentDataTableDataHelper : DataTableDataHelper, IAppointmentDataHelper {
		/// <summary>
		/// The table goes straight to the base helper; nothing is kept here.
		/// </summary>
		public AppointmentDataTableDataHelper(DataTable dt) : base(dt) { }
		/// <summary>
		/// Meets the typed interface member with the base's same-named method; addNew is set by the
		/// base, not here.
		/// </summary>
		public object CreateSourceObject(Appointment item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(Appointment item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(Appointment item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	/// <summary>
	/// Same shape as the DataTable variant, over any IEnumerable source.
	/// </summary>
	class AppointmentEnumerableDataHelper : EnumerableDataHelper, IAppointmentDataHelper {
		public AppointmentEnumerableDataHelper(IEnumerable source) : base(source) { }
		/// <summary>
		/// Passes the appointment and the requested source object type on unchanged; whatever the
		/// base returns comes back as the source object.
		/// </summary>
		public object CreateSourceObject(Appointment item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(Appointment item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(Appointment item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	/// <summary>
	/// Typed-list variant: the ITypedList is handed to the base unchanged.
	/// </summary>
	class AppointmentTypedListDataHelper : TypedListDataHelper, IAppointmentDataHelper {
		public AppointmentTypedListDataHelper(ITypedList typedList) : base(typedList) { }
		public object CreateSourceObject(Appointment item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(Appointment item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(Appointment item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	/// <summary>
	/// Holds no state of its own; the source, data member and source object manager all go to the
	/// generic base.
	/// </summary>
	class AppointmentBindingSourceDataHelper : BindingSourceDataHelper<Appointment>, IAppointmentDataHelper {
		public AppointmentBindingSourceDataHelper(BindingSource source, string dataMember, ISourceObjectManager<Appointment> sourceObjectManager)
			: base(source, dataMember, sourceObjectManager) {
		}
		/// <summary>
		/// A nested binding source gets another helper of this class, sharing the same source
		/// object manager instance.
		/// </summary>
		protected override IDataHelper<Appointment> CreateBindingSourceDataHelper(BindingSource bindingSource, string dataMember, ISourceObjectManager<Appointment> sourceObjectManager) {
			return new AppointmentBindingSourceDataHelper(bindingSource, dataMember, sourceObjectManager);
		}
		/// <summary>
		/// The factories here pair each source kind with the appointment helper built for it, so
		/// these overrides and the three classes above change together.
		/// </summary>
		protected override IDataHelper<Appointment> CreateDataTableDataHelper(DataTable dataTable) {
			return new AppointmentDataTableDataHelper(dataTable);
		}
		protected override IDataHelper<Appointment> CreateEnumerableDataHelper(IEnumerable source) {
			return new AppointmentEnumerableDataHelper(source);
		}
		protected override IDataHelper<Appointment> CreateTypedListDataHelper(ITypedList typedList) {
			return new AppointmentTypedListDataHelper(typedList);
		}
	}
	/// <summary>
	/// The dependency helpers repeat the appointment ones with AppointmentDependency as the item
	/// type, so a change to one set is mirrored in the other to keep them alike.
	/// </summary>
	class AppointmentDependencyDataTableDataHelper : DataTableDataHelper, IAppointmentDependencyDataHelper {
		public AppointmentDependencyDataTableDataHelper(DataTable dt) : base(dt) { }
		public object CreateSourceObject(AppointmentDependency item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(AppointmentDependency item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(AppointmentDependency item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	class AppointmentDependencyEnumerableDataHelper : EnumerableDataHelper, IAppointmentDependencyDataHelper {
		public AppointmentDependencyEnumerableDataHelper(IEnumerable source) : base(source) { }
		public object CreateSourceObject(AppointmentDependency item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(AppointmentDependency item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(AppointmentDependency item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	class AppointmentDependencyTypedListDataHelper : TypedListDataHelper, IAppointmentDependencyDataHelper {
		public AppointmentDependencyTypedListDataHelper(ITypedList typedList) : base(typedList) { }
		public object CreateSourceObject(AppointmentDependency item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(AppointmentDependency item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(AppointmentDependency item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	/// <summary>
	/// Binding-source helper for dependencies: it builds the same kinds of helpers as the
	/// appointment one, but from the dependency classes.
	/// </summary>
	class AppointmentDependencyBindingSourceDataHelper : BindingSourceDataHelper<AppointmentDependency>, IAppointmentDependencyDataHelper {
		public AppointmentDependencyBindingSourceDataHelper(BindingSource source, string dataMember, ISourceObjectManager<AppointmentDependency> sourceObjectManager)
			: base(source, dataMember, sourceObjectManager) {
		}
		/// <summary>
		/// A nested binding source gets this dependency class again, along with the shared source
		/// object manager.
		/// </summary>
		protected override IDataHelper<AppointmentDependency> CreateBindingSourceDataHelper(BindingSource bindingSource, string dataMember, ISourceObjectManager<AppointmentDependency> sourceObjectManager) {
			return new AppointmentDependencyBindingSourceDataHelper(bindingSource, dataMember, sourceObjectManager);
		}
		protected override IDataHelper<AppointmentDependency> CreateDataTableDataHelper(DataTable dataTable) {
			return new AppointmentDependencyDataTableDataHelper(dataTable);
		}
		protected override IDataHelper<AppointmentDependency> CreateEnumerableDataHelper(IEnumerable source) {
			return new AppointmentDependencyEnumerableDataHelper(source);
		}
		/// <summary>
		/// Last factory: a typed list gets the dependency typed-list helper.
		/// </summary>
		protected override IDataHelper<AppointmentDependency> CreateTypedListDataHelper(ITypedList typedList) {
			return new AppointmentDependencyTypedListDataHelper(typedList);
		}
	}
}
