/*
 * Base class for import rows. Each row first collects raw string values keyed by column index,
 * then uses reflection to copy each value into the public field of the derived class whose name
 * equals the value's header. Callers Add values or replace them through the indexers, then call
 * AssignImportedDataToFields, which converts each string to the field's type. All interface
 * members are implemented explicitly, so they can only be reached through an IImportHolder
 * reference. GetFieldById maps a numeric column id to an enum member whose name is the field that
 * column fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Audit.Data.ImportHolders.Abstract
{
    public abstract class ImportHolder : ImportHolder.IImportHolder
    {
        #region Fields

        #endregion Fields

        #region Constructors
        protected ImportHolder() {}
        #endregion Constructors

        #region IImportHolder Implementation

        /// <summary>
        /// GetType() gives the derived runtime type, so this lists the public fields of the
        /// concrete holder, such as ID and Vin on VehicleHolder.
        /// </summary>
        IEnumerable<string> IImportHolder.GetAllFieldNames() => GetType().GetFields().Select((FieldInfo fi) => fi.Name);
        /// <summary>
        /// GetField returns null for an unknown name, and GetValue then throws.
        /// </summary>
        object IImportHolder.GetFieldValue(string fieldName) => GetType().GetField(fieldName).GetValue(this);

        ImportValue IImportHolder.this[string header]
        {
            // First throws InvalidOperationException when no value has this header; if several
            // share a header, only one of them is returned.
            get => ImportedData.Values.First((ImportValue iv) => iv.Header == header);
            // The new value is stored under the matched value's Index key, even when the new
            // value's own Index differs.
            set => ImportedData[ImportedData.Values.First((ImportValue iv) => iv.Header == header).Index] = value;
        }

        ImportValue IImportHolder.this[int index]
        {
            // Getting a missing index throws KeyNotFoundException; setting either adds or replaces
            // the entry.
            get => ImportedData[index];
            set => ImportedData[index] = value;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the index is already present, so each column
        /// can be added only once; a replacement must go through an indexer.
        /// </summary>
        void IImportHolder.Add(int index, string header, string value) => ImportedData.Add(index, new ImportValue(index, header, value));

        void IImportHolder.Remove(int index) => ImportedData.Remove(index);
        
        void IImportHolder.AssignImportedDataToFields()
        {
            // A value with a blank header can't name a field, so it is skipped.
            foreach (ImportValue importValue in ImportedData.Values.Where(iv => !string.IsNullOrWhiteSpace(iv.Header)))
            {
                // Returns null if no field can be found.
                FieldInfo field = GetField(importValue.Header);
                if (field == null)
                    continue;

                // Only InvalidCastException is rethrown with the field type; a FormatException or
                // other parse error escapes as it is.
                try
                {
                    object changed;
                    // Enums are parsed with Enum.Parse, which accepts a member name or a numeric
                    // string. Guids need Guid.Parse because Convert.ChangeType has no conversion
                    // from string to Guid.
                    if(field.FieldType.BaseType == typeof(Enum))
                        changed = Enum.Parse(field.FieldType, importValue.Value);
                    else if (field.FieldType == typeof(Guid))
                        changed = Guid.Parse(importValue.Value);
                    else
                    {
                        // For a Nullable<T> field, blank text becomes null and other text is
                        // converted to T; for example, Radius on MeasurementHolder gets null for
                        // "" and 12.0 for "12".
                        Type convertedType = Nullable.GetUnderlyingType(field.FieldType);
                        if (convertedType != null)
                        {
                            changed = string.IsNullOrWhiteSpace(importValue.Value) ? null : System.Convert.ChangeType(importValue.Value, convertedType);
                        }
                        else
                            changed = System.Convert.ChangeType(importValue.Value, field.FieldType);
                    }
                    field.SetValue(this, changed);
                }
                catch (InvalidCastException ex)
                {
                    // Wraps the cast failure with the unhandled target type and keeps the original
                    // exception as the inner one.
                    throw new NotImplementedException($"A special case needs to be added to handle converting " +
                        $"to {field.FieldType} in {nameof(IImportHolder.AssignImportedDataToFields)}.", ex);
                }
            }
        }
        #endregion IImportHolder Implementation

        #region IImportHolder Definition 

        /// <summary>
        /// Interface for the default behaviour of ImportHolders. 
        /// </summary>
        public interface IImportHolder
        {
            IEnumerable<string> GetAllFieldNames();
            object GetFieldValue(string fieldName);
            //Property Definitions
            ImportValue this[string header] { get; set; }
            ImportValue this[int index] { get; set; }
            void Add(int index, string header, string value);
            void Remove(int index);
            /// <summary>
            /// Reads only the values added so far; values added later are not written to fields
            /// until this is called again.
            /// </summary>
            void AssignImportedDataToFields();
        }

        #endregion

        #region Properties

        #endregion Properties

        #region Private Classes

        /// <summary>
        /// Simple class to hold values that are yet to be decoded.
        /// </summary>
        public class ImportValue
        {
            /// <summary>
            /// The column position, also used as the ImportedData key when a value is added through
            /// Add.
            /// </summary>
            public int Index { get; set; }
            public string Header { get; set; }
            public string Value { get; set; }

            public ImportValue(int index, string header, string value)
            {
                Index = index;
                Header = header;
                Value = value;
            }
        }

        #endregion Private Classes

        #region Field Indexes

        /// <summary>
        /// Import columns that migrations add to every holder, after the columns named in InitialMigration.
        /// </summary>
        public enum GenericFieldIndex
        {
            /// <summary>
            /// GetFieldById(17) returns this member, whose name matches the Radius field on
            /// MeasurementHolder.
            /// </summary>
            Radius = 17,
        }

        /// <summary>
        /// Import columns that migrations add to location holders, after the columns named in InitialMigration.
        /// </summary>
        public enum LocationFieldIndex
        {
            /// <summary>
            /// GetFieldById searches GenericFieldIndex first and then this enum. An id found in
            /// both resolves to the Generic member, and an id found in neither throws from First.
            /// GetFieldById(9) gives this member, which matches the LocationHolder field of the
            /// same name.
            /// </summary>
            LowestClosedEnergySpeed = 9,
        }

        /// <summary>
        /// The field index member with this id; its name is the holder field it fills.
        /// </summary>
        public static FieldInfo GetFieldById(int id) =>
            new[] { typeof(GenericFieldIndex), typeof(LocationFieldIndex) }.SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
                                                                          .First(f => (int)f.GetValue(null) == id);

        #endregion Field Indexes

        #region Private Properties

        /// <summary>
        /// Each holder instance has its own dictionary, keyed by column index and empty when the
        /// holder is created.
        /// </summary>
        private Dictionary<int, ImportValue> ImportedData { get; } = new Dictionary<int, ImportValue>();

        #endregion Private Properties

        #region Private Methods

        /// <summary>
        /// Looks the name up on the runtime type with a case-sensitive match, so a header must
        /// match the derived field's name exactly.
        /// </summary>
        private FieldInfo GetField(string name) => GetType().GetField(name);

        #endregion Private Methods
    }
}
