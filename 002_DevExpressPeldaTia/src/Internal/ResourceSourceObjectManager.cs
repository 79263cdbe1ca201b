/*
 * Connects the resource and appointment-dependency storages to their data sources. Each manager
 * gives the generic SourceObjectManager the storage's mappings, a data helper matching the source
 * kind (DataTable, IEnumerable, BindingSource or ITypedList), its standard member names, a mapping
 * object for each name, and how new items are created and placed in the storage's Items. A load
 * goes ahead only when the storage's auto-reloading event allows it, and that also clears the
 * storage's mappings-changed flag. After loading, each manager notifies its storage.
 * ResourceFactory2 creates resources that have no row handle, with custom fields set up by the
 * storage.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using System.Linq;
using System.Collections.Generic;
namespace DevExpress.PeldaTia.Internal {
	#region ResourceSourceObjectManager
	class ResourceSourceObjectManager : SourceObjectManager<Resource, ResourceDataStorage, ResourceMappingInfo2, ResourceCustomFieldMappingCollection, IResourceDataHelper> {
		public ResourceSourceObjectManager(ResourceDataStorage itemStorage)
			: base(itemStorage) {
		}
		/// <summary>
		/// Resource mappings come from the storage's MappingsInternal, not a public Mappings
		/// property.
		/// </summary>
		public override ResourceMappingInfo2 Mappings { get { return ItemStorage.MappingsInternal; } }
		public override ResourceCustomFieldMappingCollection CustomFieldMappings { get { return ItemStorage.CustomFieldMappings; } }
		protected override object OriginalSource { get { return ItemStorage.DataSource; } }
		protected override string IdMappingName { get { return "Id"; } }
		internal override bool MappingsAreChanged { get { return ItemStorage.MappingsAreChanged; } }
		protected override IResourceDataHelper CreateDataHelper(DataTable dataTable) {
			return new ResourceDataTableDataHelper(dataTable);
		}
		protected override IResourceDataHelper CreateDataHelper(IEnumerable enumerable) {
			return new ResourceEnumerableDataHelper(enumerable);
		}
		protected override IResourceDataHelper CreateDataHelper(BindingSource source, string dataMember) {
			// The BindingSource helper receives this manager, so the helpers it creates for nested
			// sources share it.
			return new ResourceBindingSourceDataHelper(source, dataMember, this);
		}
		protected override IResourceDataHelper CreateDataHelper(ITypedList typedList) {
			return new ResourceTypedListDataHelper(typedList);
		}
		/// <summary>
		/// Registers the five standard resource members, each with the data field name, converter
		/// and conversion behavior set in Mappings.
		/// </summary>
		protected override void AddActualMappings() {
			AddMapping(ActualMappings, "Id", Mappings.Id, Mappings.IdConverter, Mappings.IdConversionBehavior);
			AddMapping(ActualMappings, "Caption", Mappings.Caption, Mappings.CaptionConverter, Mappings.CaptionConversionBehavior);
			AddMapping(ActualMappings, "Color", Mappings.Color, Mappings.ColorConverter, Mappings.ColorConversionBehavior);
			AddMapping(ActualMappings, "Image", Mappings.Image, Mappings.ImageConverter, Mappings.ImageConversionBehavior);
			AddMapping(ActualMappings, "ParentId", Mappings.ParentId, Mappings.ParentIdConverter, Mappings.ParentIdConversionBehavior);
		}
		/// <summary>
		/// The same five member names as the bound list, built with AddUnboundMapping.
		/// </summary>
		protected override ActualMappingCollection GetUnboundActualMappings() {
			ActualMappingCollection result = new ActualMappingCollection();
			AddUnboundMapping(result, "Id");
			AddUnboundMapping(result, "Caption");
			AddUnboundMapping(result, "Color");
			AddUnboundMapping(result, "Image");
			AddUnboundMapping(result, "ParentId");
			return result;
		}
		/// <summary>
		/// A null or empty name gets no mapping, and any name not listed is treated as a custom
		/// field. For Color, once the manager is ready, the mapping takes the type of the data
		/// field named by Mappings.Color; for example, an int field makes SourceType int. With no
		/// such field, SourceType keeps its default.
		/// </summary>
		protected override MappingBase CreateMappingCore(string name) {
			if (String.IsNullOrEmpty(name))
				return null;
			switch (name) {
				case "Id":
					return new ResourceIdMapping();
				case "Caption":
					return new ResourceCaptionMapping();
				case "Color":
					AdvResourceColorMapping colorMapping = new AdvResourceColorMapping() { ColorSaving = Mappings.ColorSavingType };
					if (IsReady) {
						DataFieldInfo field = GetDataFields().FirstOrDefault(f => f.Name == Mappings.Color);
						if (field != null)
							colorMapping.SourceType = field.Type;
					}
					return colorMapping;
				case "Image":
					return new ResourceImageMapping();
				case "ParentId":
					return new ResourceParentIdMapping();
				default:
					return new ResourceCustomFieldMapping();
			}
		}
		protected override Resource CreateObjectItem() {
			return ItemStorage.CreateResource(null);
		}
		protected override object RaiseCreateSourceObject(Resource item) {
			return ItemStorage.Storage.RaiseCreateSourceObject(item);
		}
		/// <summary>
		/// With replace, the item at index is overwritten. Otherwise the item is inserted at index
		/// and later items shift down by one.
		/// </summary>
		protected override void PutItemToCollection(int index, Resource item, bool replace) {
			if (replace)
				ItemStorage.Items.SetItemValue(index, item);
			else
				ItemStorage.Items.Insert(index, item);
		}
		/// <summary>
		/// Loading continues only if the reloading event returns true, and only then is
		/// MappingsAreChanged reset. A refused load leaves the flag set.
		/// </summary>
		protected override bool BeforeLoadObjects() {
			bool result = ItemStorage.Storage.RaiseAppointmentCollectionAutoReloading();
			if (result) {
				ItemStorage.MappingsAreChanged = false;
			}
			return result;
		}
		protected override void AfterLoadObjects() {
			ItemStorage.AfterLoadObjects();
		}
	}
	#endregion
	#region AppointmentDependencySourceObjectManager
	class AppointmentDependencySourceObjectManager : SourceObjectManager<AppointmentDependency, AppointmentDependencyDataStorage, AppointmentDependencyMappingInfo, AppointmentDependencyCustomFieldMappingCollection, IAppointmentDependencyDataHelper> {
		public AppointmentDependencySourceObjectManager(AppointmentDependencyDataStorage itemStorage)
			: base(itemStorage) {
		}
		public override AppointmentDependencyMappingInfo Mappings { get { return ItemStorage.Mappings; } }
		public override AppointmentDependencyCustomFieldMappingCollection CustomFieldMappings { get { return ItemStorage.CustomFieldMappings; } }
		internal override bool MappingsAreChanged { get { return ItemStorage.MappingsAreChanged; } }
		protected override object OriginalSource { get { return ItemStorage.DataSource; } }
		protected override string IdMappingName { get { return "Id"; } }
		protected override IAppointmentDependencyDataHelper CreateDataHelper(DataTable dataTable) {
			return new AppointmentDependencyDataTableDataHelper(dataTable);
		}
		protected override IAppointmentDependencyDataHelper CreateDataHelper(IEnumerable enumerable) {
			return new AppointmentDependencyEnumerableDataHelper(enumerable);
		}
		protected override IAppointmentDependencyDataHelper CreateDataHelper(BindingSource source, string dataMember) {
			return new AppointmentDependencyBindingSourceDataHelper(source, dataMember, this);
		}
		protected override IAppointmentDependencyDataHelper CreateDataHelper(ITypedList typedList) {
			return new AppointmentDependencyTypedListDataHelper(typedList);
		}
		/// <summary>
		/// Registers the three dependency members: Type, ParentId and DependentId.
		/// </summary>
		protected override void AddActualMappings() {
			AddMapping(ActualMappings, "Type", Mappings.Type, Mappings.TypeConverter, Mappings.TypeConversionBehavior);
			AddMapping(ActualMappings, "ParentId", Mappings.ParentId, Mappings.ParentIdConverter, Mappings.ParentIdConversionBehavior);
			AddMapping(ActualMappings, "DependentId", Mappings.DependentId, Mappings.DependentIdConverter, Mappings.DependentIdConversionBehavior);
		}
		protected override ActualMappingCollection GetUnboundActualMappings() {
			ActualMappingCollection result = new ActualMappingCollection();
			AddUnboundMapping(result, "Type");
			AddUnboundMapping(result, "ParentId");
			AddUnboundMapping(result, "DependentId");
			return result;
		}
		/// <summary>
		/// Null or empty names get no mapping, and unlisted names become dependency custom fields.
		/// </summary>
		protected override MappingBase CreateMappingCore(string name) {
			if (String.IsNullOrEmpty(name))
				return null;
			switch (name) {
				case "Type":
					return new AppointmentDependencyTypeMapping();
				case "ParentId":
					return new AppointmentDependencyParentIdMapping();
				case "DependentId":
					return new AppointmentDependencyDependentIdMapping();
				default:
					return new AppointmentDependencyCustomFieldMapping();
			}
		}
		protected override AppointmentDependency CreateObjectItem() {
			// A new dependency starts with both null arguments.
			return ItemStorage.CreateAppointmentDependency(null, null);
		}
		protected override object RaiseCreateSourceObject(AppointmentDependency item) {
			return ItemStorage.Storage.RaiseCreateSourceObject(item);
		}
		protected override void PutItemToCollection(int index, AppointmentDependency item, bool replace) {
			if (replace)
				ItemStorage.Items.SetItemValue(index, item);
			else
				ItemStorage.Items.Insert(index, item);
		}
		protected override bool BeforeLoadObjects() {
			bool result = ItemStorage.Storage.RaiseAppointmentCollectionAutoReloading();
			if (result) {
				ItemStorage.MappingsAreChanged = false;
			}
			return result;
		}
		/// <summary>
		/// OnAppointmentDependenciesLoaded runs only while BatchMode is set, which ReloadData does.
		/// The collection-loaded event is raised either way.
		/// </summary>
		protected override void AfterLoadObjects() {
			if (BatchMode)
				ItemStorage.Storage.OnAppointmentDependenciesLoaded();
			ItemStorage.Storage.RaiseAppointmentDependencyCollectionLoaded();
		}
	}
	#endregion
	#region ResourceFactory2
	class ResourceFactory2 : IResourceFactory {
		public ResourceFactory2(ResourceDataStorage itemStorage) {
			this.ItemStorage = itemStorage;
		}
		public ResourceDataStorage ItemStorage { get; set; }
		#region IResourceFactory Members
		/// <summary>
		/// The new item starts with a null RowHandle, so it is not tied to any source row, and the
		/// storage then adds its custom fields.
		/// </summary>
		public Resource CreateResource() {
			Internal.Implementations.ResourceItem resource = new Internal.Implementations.ResourceItem();
			resource.RowHandle = null;
			ItemStorage.CreateCustomFields(resource);
			return resource;
		}
		#endregion
	}
	#endregion
}
