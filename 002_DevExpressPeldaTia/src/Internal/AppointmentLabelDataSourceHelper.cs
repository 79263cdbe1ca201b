/*
 * Adapts the generic data helpers to appointment labels, so that each kind of data source has a
 * helper implementing IAppointmentLabelDataHelper. The enumerable and typed-list helpers pass the
 * label-typed create, save and load calls straight through to their base classes. The
 * binding-source helper overrides its base's factory methods, so any nested helper it creates is
 * also a label helper.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using System.ComponentModel;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Internal {
	#region AppointmentLabelEnumerableDataHelper
	class AppointmentLabelEnumerableDataHelper : EnumerableDataHelper, IAppointmentLabelDataHelper {
		public AppointmentLabelEnumerableDataHelper(IEnumerable source)
			: base(source) {
		}
		#region IAppointmentLabelDataHelper Members
		/// <summary>
		/// The label goes to the base helper unchanged, and addNew carries whatever value the base
		/// assigns.
		/// </summary>
		public object CreateSourceObject(AppointmentLabel item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(AppointmentLabel item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(AppointmentLabel item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
		#endregion
	}
	#endregion
	#region AppointmentLabelTypedListDataHelper
	class AppointmentLabelTypedListDataHelper : TypedListDataHelper, IAppointmentLabelDataHelper {
		public AppointmentLabelTypedListDataHelper(ITypedList typedList)
			: base(typedList) {
		}
		#region IAppointmentLabelDataHelper Members
		public object CreateSourceObject(AppointmentLabel item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(AppointmentLabel item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(AppointmentLabel item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
		#endregion
	}
	#endregion
	#region AppointmentLabelBindingSourceDataHelper
	class AppointmentLabelBindingSourceDataHelper : BindingSourceDataHelper<AppointmentLabel>, IAppointmentLabelDataHelper {
		public AppointmentLabelBindingSourceDataHelper(BindingSource source, string dataMember, ISourceObjectManager<AppointmentLabel> sourceObjectManager)
			: base(source, dataMember, sourceObjectManager) {
		}
		/// <summary>
		/// The new helper gets the same source object manager, so a BindingSource nested inside
		/// another still produces label helpers that share one manager.
		/// </summary>
		protected override IDataHelper<AppointmentLabel> CreateBindingSourceDataHelper(BindingSource bindingSource, string dataMember, ISourceObjectManager<AppointmentLabel> sourceObjectManager) {
			return new AppointmentLabelBindingSourceDataHelper(bindingSource, dataMember, sourceObjectManager);
		}
		/// <summary>
		/// A DataTable reached through the BindingSource gets the label-specific table helper, not
		/// a generic one.
		/// </summary>
		protected override IDataHelper<AppointmentLabel> CreateDataTableDataHelper(DataTable dataTable) {
			return new AppointmentLabelDataTableDataHelper(dataTable);
		}
		/// <summary>
		/// Any other enumerable list is wrapped in the label enumerable helper defined above.
		/// </summary>
		protected override IDataHelper<AppointmentLabel> CreateEnumerableDataHelper(IEnumerable source) {
			return new AppointmentLabelEnumerableDataHelper(source);
		}
		protected override IDataHelper<AppointmentLabel> CreateTypedListDataHelper(ITypedList typedList) {
			return new AppointmentLabelTypedListDataHelper(typedList);
		}
	}
	#endregion
}
