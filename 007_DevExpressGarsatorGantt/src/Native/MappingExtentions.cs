/*
 * Binds one typed item value to a Mapping, which carries a path and an optional converter. The
 * active mapping is chosen either from an explicit mapping delegate or from a default mapping
 * name. UpdateActualMapping or UpdateOnUseSourceChanged sets actualMapping first. UpdateItem then
 * reads a source value through the data accessor and converts it into the item, while SetValue and
 * SetNonCalculatedValue write item values back. The extension helpers turn a mapping into the
 * field name used for reads and writes: a plain path, an unbound column name or a calculated
 * column name.
 */
using DevExpress.Data;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Gantt.Native;
using System;
using System.Text;
using System.Windows;

namespace DevExpress.Garsator.Gantt.Native {
	static class MappingDataExtensions {
		/// <summary>
		/// Returns null when nothing is mapped. A mapping whose path is unusable as a plain path,
		/// because a converter is set or the path is empty or a dot, falls back to the unbound
		/// column field name.
		/// </summary>
		public static string NonCalculatedFieldName(this IMappingData mappingData) {
			if (!mappingData.HasMapping) return null;
			return AsPath(mappingData) ?? mappingData.UnboundColumnFieldName;
		}
		/// <summary>
		/// For example, a mapping with Path "Start" and no converter gives "Start", and the same
		/// mapping with a converter gives the unbound column name. With no mapping at all, the
		/// calculated column name is used.
		/// </summary>
		public static string FieldName(this IMappingData mappingData) => NonCalculatedFieldName(mappingData) ?? mappingData.CalculatedColumnFieldName;
		/// <summary>
		/// A path is usable directly only when there is no converter to apply and the path names a
		/// real member rather than being empty or a dot.
		/// </summary>
		public static string AsPath(this IMappingData mapping) =>
			!mapping.CanConvert && !mapping.Path.IsEmptyOrDot() ? mapping.Path : null;
		public static string Path(this IMappingData mappingData) => mappingData.HasMapping ? mappingData.Path : null;
	}
	sealed class MappingData<TItemData, TColumnBindingSource, TMappingChange, TItemChange, TValue> : IMappingData 
		, IMappingData<TMappingChange> {
		/// <summary>
		/// Null means unmapped. It is assigned only by UpdateActualMapping and
		/// UpdateOnUseSourceChanged.
		/// </summary>
		Mapping actualMapping;
		readonly TColumnBindingSource columnBindingSource;
		readonly TMappingChange mappingChange;
		readonly TItemChange itemChange;
		readonly string defaultMappingName;
		readonly string calculatedColumnFieldName;
		readonly string unboundColumnFieldName;
		readonly UnboundColumnType unboundColumnType;
		readonly DataAccessor<TItemData> dataAccessor;
		readonly Func<Mapping> getMapping;
		readonly Func<TItemData, TValue> defaultValue;
		readonly Action<TItemData, TValue> setItemValue;
		readonly Func<object, TValue> convert;
		readonly Func<bool> incompatible;
		readonly Func<TColumnBindingSource, bool> canCalculate;
#pragma warning disable DF0027
		public MappingData(TColumnBindingSource columnBindingSource, TMappingChange mappingChange, TItemChange itemChange,
				string defaultMappingName, string unboundColumnFieldName, UnboundColumnType unboundColumnType, string calculatedColumnFieldName,
				DataAccessor<TItemData> dataAccessor, Func<Mapping> getMapping, Func<TItemData, TValue> defaultValue, Action<TItemData, TValue> setItemValue, Func<object, TValue> convert, Func<bool> incompatible, Func<TColumnBindingSource, bool> canCalculate) {
			this.columnBindingSource = columnBindingSource;
			this.mappingChange = mappingChange;
			this.itemChange = itemChange;
			this.defaultMappingName = defaultMappingName;
			this.unboundColumnFieldName = unboundColumnFieldName;
			this.unboundColumnType = unboundColumnType;
			this.calculatedColumnFieldName = calculatedColumnFieldName;
			this.dataAccessor = dataAccessor;
			this.getMapping = getMapping;
			this.defaultValue = defaultValue;
			this.setItemValue = setItemValue;
			this.convert = convert;
			this.incompatible = incompatible;
			this.canCalculate = canCalculate;
		}
#pragma warning restore DF0027
		string IMappingData.UnboundColumnFieldName => this.unboundColumnFieldName;
		string IMappingData.CalculatedColumnFieldName => this.calculatedColumnFieldName;
		UnboundColumnType IMappingData.UnboundColumnType => this.unboundColumnType;
		/// <summary>
		/// Calculation is offered only when no mapping is active, so an explicit or default mapping
		/// always takes priority over a calculated column.
		/// </summary>
		bool IMappingData.CanCalculate() => actualMapping == null && canCalculate(columnBindingSource);
		/// <summary>
		/// Freezes the configured mapping from the delegate, not the resolved actualMapping.
		/// </summary>
		void IMappingData.Freeze() => getMapping()?.Freeze();

		/// <summary>
		/// Dereferences actualMapping, so this is only valid while HasMapping is true; the same
		/// holds for ConvertCore and ConvertBackCore.
		/// </summary>
		bool IMappingData.CanConvert => actualMapping.Converter != null;
		public string Path => actualMapping?.Path;
		public bool HasMapping => actualMapping != null;

		object IMappingData.Convert(object value) => ConvertCore(value);
		object IMappingData.ConvertUnbound(GanttNode node, GanttDataProvider dataProvider) {
			// An empty or dot path binds the whole node content instead of a named member.
			var value = Path.IsEmptyOrDot() ? node.Content : dataProvider.GetNodeValue(node, Path);
			return ConvertCore(value);
		}
		/// <summary>
		/// When the converter is null, the value passes through unchanged. A missing converter
		/// culture falls back to CurrentUICulture.
		/// </summary>
		object ConvertCore(object value) => actualMapping.Converter.Return(
			x => x.Convert(value, typeof(TValue), actualMapping.ConverterParameter, actualMapping.ConverterCulture ?? System.Globalization.CultureInfo.CurrentUICulture),
			() => value);
		object IMappingData.ConvertBack(object value) => ConvertBackCore(value);
		Option<object> IMappingData.ConvertBackUnbound(GanttNode node, object value) => ConvertBackCore(value).ToOption();
		object ConvertBackCore(object value) => actualMapping.Converter.Return(
			x => x.ConvertBack(value, typeof(object), actualMapping.ConverterParameter, actualMapping.ConverterCulture ?? System.Globalization.CultureInfo.CurrentUICulture),
			() => value);
		/// <summary>
		/// The precedence is the explicit mapping first, then the default name (only when defaults
		/// are allowed and the name is non-empty), then null. mappingChange is returned only when
		/// the reference changes, and default otherwise, so callers can tell whether a rebind is
		/// needed.
		/// </summary>
		TMappingChange IMappingData<TMappingChange>.UpdateActualMapping(bool canUseDefaultMappings) {
			var mapping = getMapping() != null ?
					getMapping() :
					canUseDefaultMappings
						? string.IsNullOrEmpty(defaultMappingName) ? null : defaultMappingName.ToFrozenMapping()
						: null;
			if(actualMapping != mapping) {
				actualMapping = mapping;
				return mappingChange;
			} else {
				return default;
			}
		}
		/// <summary>
		/// When useSource is false, the mapping is cleared outright. Default mappings apply only
		/// when useDefaultMappings is exactly true, and a null value counts as false.
		/// </summary>
		void IMappingData<TMappingChange>.UpdateOnUseSourceChanged(bool? useDefaultMappings, bool useSource) => 
			actualMapping = useSource ? getMapping() ?? (useDefaultMappings == true && !string.IsNullOrEmpty(defaultMappingName) ? defaultMappingName.ToFrozenMapping() : null) : null;

		/// <summary>
		/// The method acts when forced or when the changed property equals the mapped path, and
		/// does nothing when incompatible. With no mapping and no calculation, the item gets its
		/// default value. With a mapping, the source value at the plain path or unbound column is
		/// converted and stored. An unmapped but calculable value returns default.
		/// </summary>
		public TItemChange UpdateItem(TItemData item, bool force, string propertyName) {
			if(force || actualMapping?.Path == propertyName) {
				if(!incompatible()) {
					if(actualMapping == null) {
						if(!canCalculate(columnBindingSource)) {
							setItemValue(item, defaultValue(item));
							return itemChange;
						}
					} else {
						setItemValue(item, convert(dataAccessor.GetValue(item, actualMapping.AsPath() ?? unboundColumnFieldName)));
						return itemChange;
					}
				}
			}
			return default;
		}
		/// <summary>
		/// The value is written to the source only through a mapped plain path or unbound column.
		/// With no mapping, path is null and only the item is updated, so calculated columns are
		/// skipped.
		/// </summary>
		public void SetNonCalculatedValue(TItemData item, TValue value) {
			setItemValue(item, value);
			var path = actualMapping.Return(x => x.AsPath() ?? unboundColumnFieldName, () => null);
			if(path.IsEmptyOrDot()) return;
			dataAccessor.SetNonCalculatedValue(item, path, value);
		}
		/// <summary>
		/// Unlike SetNonCalculatedValue, this uses FieldName, so it also writes to the calculated
		/// column when nothing is mapped.
		/// </summary>
		public void SetValue(TItemData item, TValue value) {
			setItemValue(item, value);
			var name = this.FieldName();
			if(name.IsEmptyOrDot()) return;
			dataAccessor.SetValue(item, name, value);
		}

	}
}
