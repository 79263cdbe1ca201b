/*
 * Binds appointment statuses to an external data source for AppointmentStatusDataStorage, taking
 * the mappings and custom field mappings from that storage. The base class picks one of four data
 * helpers by source kind: DataTable, IEnumerable, BindingSource with a data member, or ITypedList.
 * Four fixed fields (Id, DisplayName, MenuCaption and Brush) get dedicated mapping classes, and
 * any other name becomes a custom field mapping. New items are created through the storage's
 * status collection and are either inserted into it or overwrite an existing slot. A load clears
 * the storage's MappingsAreChanged flag first and notifies the storage afterwards, but only in
 * batch mode.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.PeldaTia.Internal {
    #region AppointmentStatusSourceObjectManager
    class AppointmentStatusSourceObjectManager : SourceObjectManager<AppointmentStatus, AppointmentStatusDataStorage, StatusMappingInfo, AppointmentStatusCustomFieldMappingCollection, IAppointmentStatusDataHelper> {
        public AppointmentStatusSourceObjectManager(AppointmentStatusDataStorage itemStorage) : base(itemStorage) { }
        public override StatusMappingInfo Mappings { get { return ItemStorage.Mappings; } }
        public override AppointmentStatusCustomFieldMappingCollection CustomFieldMappings { get { return ItemStorage.CustomFieldMappings; } }
        internal override bool MappingsAreChanged { get { return ItemStorage.MappingsAreChanged; } }
        protected override object OriginalSource { get { return ItemStorage.DataSource; } }
        /// <summary>
        /// This key name must match the "Id" entry in AddActualMappings and the "Id" case in
        /// CreateMappingCore.
        /// </summary>
        protected override string IdMappingName { get { return "Id"; } }
        protected override IAppointmentStatusDataHelper CreateDataHelper(DataTable dataTable) {
            return new AppointmentStatusDataTableDataHelper(dataTable);
        }
        protected override IAppointmentStatusDataHelper CreateDataHelper(IEnumerable enumerable) {
            return new AppointmentStatusEnumerableDataHelper(enumerable);
        }
        protected override IAppointmentStatusDataHelper CreateDataHelper(BindingSource source, string dataMember) {
            // Only the BindingSource helper also receives this manager; the other three get just
            // their source.
            return new AppointmentStatusBindingSourceDataHelper(source, dataMember, this);
        }
        protected override IAppointmentStatusDataHelper CreateDataHelper(ITypedList typedList) {
            return new AppointmentStatusTypedListDataHelper(typedList);
        }
        /// <summary>
        /// Each call pairs a fixed property name with the member name, converter and conversion
        /// behavior from Mappings. The names must stay in step with the cases in CreateMappingCore,
        /// or the mapping falls through to a custom field mapping.
        /// </summary>
        protected override void AddActualMappings() {
            AddMapping(ActualMappings, "Id", Mappings.Id, Mappings.IdConverter, Mappings.IdConversionBehavior);
            AddMapping(ActualMappings, "DisplayName", Mappings.DisplayName, Mappings.DisplayNameConverter, Mappings.DisplayNameConversionBehavior);
            AddMapping(ActualMappings, "MenuCaption", Mappings.MenuCaption, Mappings.MenuCaptionConverter, Mappings.MenuCaptionConversionBehavior);
            AddMapping(ActualMappings, "Brush", Mappings.Brush, Mappings.BrushConverter, Mappings.BrushConversionBehavior);
        }
        /// <summary>
        /// Lists the same four names as AddActualMappings, but without any source member, converter
        /// or conversion behavior. It fills a new collection rather than ActualMappings.
        /// </summary>
        protected override ActualMappingCollection GetUnboundActualMappings() {
            ActualMappingCollection mappings = new ActualMappingCollection();
            AddUnboundMapping(mappings, "Id");
            AddUnboundMapping(mappings, "DisplayName");
            AddUnboundMapping(mappings, "MenuCaption");
            AddUnboundMapping(mappings, "Brush");
            return mappings;
        }
        /// <summary>
        /// A null or empty name yields null. Any name outside the four fixed ones gets a custom
        /// field mapping; for example, "Priority" returns an AppointmentStatusCustomFieldMapping.
        /// </summary>
        protected override MappingBase CreateMappingCore(string name) {
            if (string.IsNullOrEmpty(name))
                return null;
            switch (name) {
                case "Id":
                    return new DevExpress.PeldaTia.Native.AppointmentStatusIdMapping();
                case "DisplayName":
                    return new DevExpress.PeldaTia.Native.AppointmentStatusDisplayNameMapping();
                case "MenuCaption":
                    return new DevExpress.PeldaTia.Native.AppointmentStatusMenuCaptionMapping();
                case "Brush":
                    // The brush mapping always carries the saving type from Mappings.BrushSaving.
                    // Its SourceType is set only when the manager IsReady and a data field's Name
                    // equals Mappings.Brush. Otherwise SourceType keeps its default value.
                    DevExpress.PeldaTia.Native.AppointmentStatusBrushMapping brushMapping = new DevExpress.PeldaTia.Native.AppointmentStatusBrushMapping { BrushSavingType = Mappings.BrushSaving };
                    if (IsReady) {
                        DevExpress.PeldaTia.Native.DataFieldInfo info = GetDataFields().FirstOrDefault(f => f.Name == Mappings.Brush);
                        if (info != null)
                            brushMapping.SourceType = info.Type;
                    }
                    return brushMapping;
                default:
                    return new AppointmentStatusCustomFieldMapping();
            }
        }
        protected override AppointmentStatus CreateObjectItem() {
            // Each new status is created by the storage's item collection from an empty string.
            return ItemStorage.Items.CreateNewStatus(String.Empty);
        }
        protected override object RaiseCreateSourceObject(AppointmentStatus item) {
            // Passes the request to the owning scheduler storage, which raises the event and
            // returns the source object.
            return ItemStorage.Storage.RaiseCreateSourceObject(item);
        }
        /// <summary>
        /// When replace is true, the item at index is overwritten. When it is false, the item is
        /// inserted at index and later items shift up by one.
        /// </summary>
        protected override void PutItemToCollection(int index, AppointmentStatus item, bool replace) {
            if (replace)
                ItemStorage.Items.SetItemValue(index, item);
            else
                ItemStorage.Items.Insert(index, item);
        }
        protected override bool BeforeLoadObjects() {
            // The flag is cleared before the base check runs, so it is reset even when the base
            // returns false.
            ItemStorage.MappingsAreChanged = false;
            return base.BeforeLoadObjects();
        }
        protected override void AfterLoadObjects() {
            // The storage is told that statuses have loaded only in batch mode; otherwise this
            // override does nothing.
            if (BatchMode)
                ItemStorage.Storage.OnStatusesLoaded();
        }
    }
    #endregion
}
