/*
 * Builds a property descriptor collection for a list outside the task tree, with extra columns
 * derived from a set of binding source ids. Three delegates supply the ids, the mapping data for
 * an id, and the id behind an unbound field name, so one class serves any struct id type.
 * SetListSource rebuilds Columns. The unbound descriptors then read and write item values by
 * resolving their mapping path against that same collection and converting through the mapping
 * data.
 */
using DevExpress.Data;
using DevExpress.Data.Access;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Grid.Native;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using L = DevExpress.Mvvm.Native.LinqExtensions;
namespace DevExpress.Garsator.Gantt.Native {
	internal class GanttSatelliteDataController<TColumnBindingSource> where TColumnBindingSource : struct {
		readonly Func<IEnumerable<TColumnBindingSource>> AllIds;
		readonly Func<TColumnBindingSource, IMappingData> GetMappingDataById;
		readonly Func<string, TColumnBindingSource?> GetMappingByUnboundColumnFieldName;
		bool waitForFirstRow = false;
		/// <summary>
		/// When waitForFirstRow is set and no columns could be built, the flag is kept so that a
		/// later call with isFirstRow true tries again. Calls with isFirstRow true are ignored when
		/// nothing is waiting. SetListSource(null, true) leaves an empty collection and clears the
		/// flag.
		/// </summary>
		public void SetListSource(IList value, bool waitForFirstRow, bool isFirstRow = false) {
			if(isFirstRow && !this.waitForFirstRow)
				return;
			var columns = value == null ? null : PopulateColumns(value, waitForFirstRow);
			this.waitForFirstRow = waitForFirstRow && value != null && columns == null;
			Columns = columns ?? new PropertyDescriptorWithCachedNameCollection();
		}
		public PropertyDescriptorWithCachedNameCollection Columns { get; private set; } = new PropertyDescriptorWithCachedNameCollection();
		public GanttSatelliteDataController(Func<IEnumerable<TColumnBindingSource>> AllIds, Func<TColumnBindingSource, IMappingData> GetMappingDataById, Func<string, TColumnBindingSource?> GetMappingByUnboundColumnFieldName) {
			this.AllIds = AllIds;
			this.GetMappingDataById = GetMappingDataById;
			this.GetMappingByUnboundColumnFieldName = GetMappingByUnboundColumnFieldName;
		}
		#region ColumnsPopulating: Complex columns, unbound columns
		private PropertyDescriptorWithCachedNameCollection PopulateColumns(IList list, bool waitForFirstItem) {
			// Item properties come first, then complex descriptors for dotted mapping paths, then
			// unbound descriptors, each wrapped with a cached name. The unbound descriptors
			// receive columnsLazy and resolve it only when a value is read or written, which lets
			// them look up other columns through it. When GetItemProperties matches the second
			// case, the result is null, and SetListSource treats null as no columns.
			return SimpleDataController.GetItemProperties(list, waitForFirstItem).Match(
				(properties) => L.WithReturnValue(
					(Lazy<PropertyDescriptorWithCachedNameCollection> columnsLazy) => {
						var originalColumns =
							(properties != null
								? properties.GetFastProperties().Cast<PropertyDescriptor>()
								: EmptyArray<PropertyDescriptor>.Instance)
							.Concat(GetComplexColumns().Select((x) => new ComplexPropertyDescriptorReflection((DataControllerBase)null, x)));
						var columns_mappingProvider = new PropertyDescriptorWithCachedNameCollection_ColumnMappingProvider(columnsLazy, this);
						var unboundColumns = GetUnboundColumns().Select(x => new UnboundPropertyDescriptor(columns_mappingProvider, x));
						var columns =
							originalColumns.Concat(unboundColumns);
						return new PropertyDescriptorWithCachedNameCollection(columns.Select((x) => new PropertyDescriptorWithCachedName(x)));
					}),
				null
			);
		}
		private IEnumerable<string> GetComplexColumns() {
			var bindingPaths =
				AllIds
					.Invoke()
					.Select((x) => GetMappingDataById
						.Invoke(x)
						.Path())
					.Where((x) => !x.IsEmptyOrDot() && x.Contains('.'));
			return bindingPaths;
		}
		private IEnumerable<UnboundColumnInfo> GetUnboundColumns() {
			foreach(var unboundId in AllIds()) {
				var data = GetMappingDataById(unboundId);
				// Only mappings without a path need an unbound column; they are yielded lazily,
				// once per enumeration.
				if(data.HasMapping && data.AsPath() == null)
					yield return new UnboundColumnInfo(data.UnboundColumnFieldName, data.UnboundColumnType, true);
			}
		}
		#endregion
		#region UnboundData: Mapping Providers, NodeProperties
		/// <summary>
		/// Pairs the lazy column collection with its owning controller, so descriptors can reach
		/// both.
		/// </summary>
		sealed class PropertyDescriptorWithCachedNameCollection_ColumnMappingProvider {
			public readonly Lazy<PropertyDescriptorWithCachedNameCollection> Columns;
			public readonly GanttSatelliteDataController<TColumnBindingSource> MappingProvider;
			public PropertyDescriptorWithCachedNameCollection_ColumnMappingProvider(Lazy<PropertyDescriptorWithCachedNameCollection> columns, GanttSatelliteDataController<TColumnBindingSource> mappingProvider) {
				Columns = columns;
				MappingProvider = mappingProvider;
			}
		}
		class UnboundPropertyDescriptor : PropertyDescriptor {
			public UnboundPropertyDescriptor(PropertyDescriptorWithCachedNameCollection_ColumnMappingProvider columns_mappingProvider, UnboundColumnInfo unboundInfo)
				: base(unboundInfo.Name, null) {
				this.unboundInfo = unboundInfo;
				this.columns_mappingProvider = columns_mappingProvider;
			}
			readonly PropertyDescriptorWithCachedNameCollection_ColumnMappingProvider columns_mappingProvider;
			GanttSatelliteDataController<TColumnBindingSource> MappingProvider {
				get { return columns_mappingProvider.MappingProvider; }
			}
			readonly UnboundColumnInfo unboundInfo;
			public override bool IsBrowsable { get { return unboundInfo.Visible; } }
			public override bool IsReadOnly { get { return unboundInfo.ReadOnly; } }
			public override string Category { get { return string.Empty; } }
			public override Type PropertyType { get { return unboundInfo.DataType; } }
			public override Type ComponentType { get { return typeof(IList); } }
			public override void ResetValue(object component) { }
			public override bool CanResetValue(object component) { return false; }
			public override bool ShouldSerializeValue(object component) { return false; }
			public override object GetValue(object component) {
				// An unknown field name throws on read, but on write it is ignored.
				var bindingSource = MappingProvider.GetMappingByUnboundColumnFieldName(Name);
				if(bindingSource == null) throw new InvalidOperationException();
				var data = MappingProvider.GetMappingDataById(bindingSource.Value);
				if(!data.HasMapping) return null;
				// An empty or dot path binds to the item itself. Otherwise the value is read
				// through the column for that path, or is null when no such column exists, and is
				// then converted by the mapping.
				var value = data.Path.IsEmptyOrDot()
					? component
					: columns_mappingProvider.Columns.Value[data.Path]?.PropertyDescriptor.GetValue(component);
				return data.Convert(value);
			}
			public override void SetValue(object component, object value) {
				var bindingSource = MappingProvider.GetMappingByUnboundColumnFieldName(Name);
				if(bindingSource == null) return;
				var data = MappingProvider.GetMappingDataById(bindingSource.Value);
				// The write is skipped when there is no mapping, for whole-item paths, and when no
				// column matches the path. Otherwise the back-converted value is stored through
				// that column.
				if(!data.HasMapping || data.Path.IsEmptyOrDot()) return;
				var convertedValue = data.ConvertBack(value);
				var column = columns_mappingProvider.Columns.Value[data.Path];
				if(column == null) return;
				column.PropertyDescriptor.SetValueFrom(component, convertedValue);
			}
		}
		#endregion
	}
}
