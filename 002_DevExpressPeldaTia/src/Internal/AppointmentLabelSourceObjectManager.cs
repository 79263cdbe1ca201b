/*
 * Loads appointment labels from a bound data source into the label storage's Items collection and
 * builds the field mappings used for it. The base SourceObjectManager drives loading. This
 * subclass supplies the four standard label fields (Id, DisplayName, MenuCaption, Color), a data
 * helper for each kind of source (DataTable, IEnumerable, BindingSource, ITypedList), and the
 * mapping object for each field name. New items come from the label collection. Source objects are
 * created through the storage's event. Before a load the storage's changed-mappings flag is
 * cleared, and after a load in batch mode the storage is told that labels were loaded.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using DevExpress.PeldaTia.Internal.Implementations;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using System.Collections.Generic;
using DevExpress.PeldaTia.Data;

#endregion

namespace DevExpress.PeldaTia.Internal {
	using System.Linq;
	using System.Windows.Forms;
	using System.Data;
	#region AppointmentLabelSourceObjectManager
	internal class AppointmentLabelSourceObjectManager : SourceObjectManager<AppointmentLabel, AppointmentLabelDataStorage, LabelMappingInfo, AppointmentLabelCustomFieldMappingCollection, IAppointmentLabelDataHelper> {
		public AppointmentLabelSourceObjectManager(AppointmentLabelDataStorage itemStorage)
			: base(itemStorage) {
		}
		public override LabelMappingInfo Mappings { get { return ItemStorage.Mappings; } }
		public override AppointmentLabelCustomFieldMappingCollection CustomFieldMappings { get { return ItemStorage.CustomFieldMappings; } }
		internal override bool MappingsAreChanged { get { return ItemStorage.MappingsAreChanged; } }
		protected override object OriginalSource { get { return ItemStorage.DataSource; } }
		/// <summary>
		/// The field name under which the identifier mapping is registered. It matches the first
		/// name in both mapping lists below.
		/// </summary>
		protected override string IdMappingName { get { return "Id"; } }
		protected override IAppointmentLabelDataHelper CreateDataHelper(DataTable dataTable) {
			return new AppointmentLabelDataTableDataHelper(dataTable);
		}
		protected override IAppointmentLabelDataHelper CreateDataHelper(IEnumerable enumerable) {
			return new AppointmentLabelEnumerableDataHelper(enumerable);
		}
		protected override IAppointmentLabelDataHelper CreateDataHelper(BindingSource source, string dataMember) {
			return new AppointmentLabelBindingSourceDataHelper(source, dataMember, this);
		}
		protected override IAppointmentLabelDataHelper CreateDataHelper(ITypedList typedList) {
			return new AppointmentLabelTypedListDataHelper(typedList);
		}
		/// <summary>
		/// Each field's column name, converter and conversion behavior come from the storage's
		/// LabelMappingInfo. GetUnboundActualMappings registers the same four names.
		/// </summary>
		protected override void AddActualMappings() {
			AddMapping(ActualMappings, "Id", Mappings.Id, Mappings.IdConverter, Mappings.IdConversionBehavior);
			AddMapping(ActualMappings, "DisplayName", Mappings.DisplayName, Mappings.DisplayNameConverter, Mappings.DisplayNameConversionBehavior);
			AddMapping(ActualMappings, "MenuCaption", Mappings.MenuCaption, Mappings.MenuCaptionConverter, Mappings.MenuCaptionConversionBehavior);
			AddMapping(ActualMappings, "Color", Mappings.Color, Mappings.ColorConverter, Mappings.ColorConversionBehavior);
		}
		protected override ActualMappingCollection GetUnboundActualMappings() {
			ActualMappingCollection unboundMappings = new ActualMappingCollection();
			AddUnboundMapping(unboundMappings, "Id");
			AddUnboundMapping(unboundMappings, "DisplayName");
			AddUnboundMapping(unboundMappings, "MenuCaption");
			AddUnboundMapping(unboundMappings, "Color");
			return unboundMappings;
		}
		/// <summary>
		/// Returns null for a null or empty name and a dedicated mapping for each of the four known
		/// names. Any other name falls through to a custom field mapping.
		/// </summary>
		protected override MappingBase CreateMappingCore(string name) {
			if (string.IsNullOrEmpty(name))
				return null;
			switch (name) {
				case "Id":
					return new AppointmentLabelIdMapping();
				case "DisplayName":
					return new AppointmentLabelDisplayNameMapping();
				case "MenuCaption":
					return new AppointmentLabelMenuCaptionMapping();
				case "Color":
					// The color mapping copies the ColorSaving setting. When IsReady, it also
					// takes its SourceType from the data field whose name equals Mappings.Color.
					// If there is no such field, SourceType is left unset.
					AppointmentLabelColorMapping result = new AppointmentLabelColorMapping() { ColorSaving = Mappings.ColorSaving };
					if (IsReady) {
						DataFieldInfo info = GetDataFields().FirstOrDefault(f => f.Name == Mappings.Color);
						if (info != null)
							result.SourceType = info.Type;
					}
					return result;
			}
			return new AppointmentLabelCustomFieldMapping();
		}
		protected override AppointmentLabel CreateObjectItem() {
			// The new label starts with an empty string. Its values are filled later through the
			// mappings.
			return ItemStorage.Items.CreateNewLabel(string.Empty);
		}
		protected override object RaiseCreateSourceObject(AppointmentLabel item) {
			return ItemStorage.Storage.RaiseCreateSourceObject(item);
		}
		/// <summary>
		/// With replace set, the item overwrites the one at index. Otherwise it is inserted there
		/// and later items shift.
		/// </summary>
		protected override void PutItemToCollection(int index, AppointmentLabel item, bool replace) {
			if (replace)
				ItemStorage.Items.SetItemValue(index, item);
			else
				ItemStorage.Items.Insert(index, item);
		}
		protected override bool BeforeLoadObjects() {
			// The flag is cleared before the base check runs, so later changes to the mappings can
			// be detected again.
			ItemStorage.MappingsAreChanged = false;
			return base.BeforeLoadObjects();
		}
		protected override void AfterLoadObjects() {
			// The storage's OnLabelsLoaded is called only in batch mode. Outside it, nothing is
			// signalled here.
			if (BatchMode)
				ItemStorage.Storage.OnLabelsLoaded();
		}
	}
	#endregion
}
