/*
 * Describes how a column binding reaches data. This is through a path or an unbound or calculated
 * field, with conversion both ways and unbound conversion against a node. A generic companion
 * recomputes the actual mapping and reacts when source use changes. Selector data adds an
 * emptiness check and source extraction, and a struct pairs a binding source with its mapping
 * data.
 */
using DevExpress.Data;
using DevExpress.Mvvm.Native;
using System;

namespace DevExpress.Garsator.Gantt.Native {
	interface IMappingData {
		string Path { get; }
		string UnboundColumnFieldName { get; }
		string CalculatedColumnFieldName { get; }
		UnboundColumnType UnboundColumnType { get; }
		bool HasMapping { get; }
		bool CanConvert { get; }
		bool CanCalculate();
		void Freeze();
		object Convert(object value);
		object ConvertBack(object value);
		object ConvertUnbound(GanttNode node, GanttDataProvider dataProvider);
		Option<object> ConvertBackUnbound(GanttNode node, object value);
	}
	interface IMappingData<TMappingChange> {
		TMappingChange UpdateActualMapping(bool canUseDefaultMappings);
		void UpdateOnUseSourceChanged(bool? useDefaultMappings, bool useSource);
	}
	interface ISelectorData : IMappingData {
		bool IsEmpty { get; }
		object ExtractSource(GanttNode node);
	}

	struct Mapping_MappingData {
		public GanttColumnBindingSource Mapping;
		public IMappingData MappingData;
	}
}
