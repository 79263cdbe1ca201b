/*
 * Holds one field-name mapping and recomputes its effective field name on request, returning the
 * given change value only when that name differs from the last result.
 */
using System;

namespace DevExpress.Garsator.Gantt.Native
{
	class FieldNameData<TMappingChange> : IMappingData<TMappingChange>
	{
		readonly TMappingChange MappingChange;
		readonly Func<string> FieldName;
		readonly Func<string> DefaultValue;
		readonly Func<bool> Incompatible;
		public string ActualFieldName { get; private set; }
		public FieldNameData(TMappingChange mappingChange, Func<string> fieldName, Func<string> defaultValue, Func<bool> incompatible)
		{
			MappingChange = mappingChange;
			FieldName = fieldName;
			DefaultValue = defaultValue;
			Incompatible = incompatible;
		}
		/// <summary>
		/// A plain field-name mapping has no state that depends on the source, so a switch of
		/// source needs no work here.
		/// </summary>
		void IMappingData<TMappingChange>.UpdateOnUseSourceChanged(bool? useDefaultMappings, bool useSource)
		{
		}
		TMappingChange IMappingData<TMappingChange>.UpdateActualMapping(bool canUseDefaultMappings)
		{
			// Priority: an incompatible mapping gives empty; a non-empty FieldName wins; otherwise
			// DefaultValue is used only when defaults are allowed. Example: FieldName "" with
			// canUseDefaultMappings true and DefaultValue "Name" gives "Name".
			string newFiledName = Incompatible() ? string.Empty : !string.IsNullOrEmpty(FieldName()) ? FieldName() : canUseDefaultMappings ? DefaultValue() : string.Empty;
			if (ActualFieldName != newFiledName)
			{
				ActualFieldName = newFiledName;
				return MappingChange;
			}
			// The type's default value means no change, so callers can OR the results of several
			// mappings.
			return default(TMappingChange);
		}
	}
}
