/*
 * Pairs a dynamic-setting key with a typed value and turns that pair into XML and back. WriteXml
 * puts the key and the value's type in attributes. An array value also gets an IsArray flag, one
 * Length element per dimension, and its elements as numbered Value elements. ReadXml reverses
 * this. It fills any Index or Dimension attribute that is missing or unparsable with the first
 * unused slot, then rebuilds the array. Equality goes through the (key, DataType, value) tuple
 * conversion to DynamicSetting.EqualsByProperties.
 */
using CalvoMex.Data;
using CalvoMex.Enums;
using CalvoMex.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Persistence
{
    /// <summary>
    /// A mutable struct: ReadXml assigns both fields in place, so it must run on the actual
    /// variable, not on a copy.
    /// </summary>
    public struct BasicXmlSetting : IEquatable<BasicXmlSetting>, IXmlSerializable
    {
        public DynamicSettingInfo.Key UniqueKey;
        public DataTypeValue TypedValue;

        public BasicXmlSetting(DynamicSettingInfo.Key uniqueKey, DataTypeValue typedValue)
        {
            UniqueKey = uniqueKey;
            TypedValue = typedValue;
            return;
        }

        public void Deconstruct(out DynamicSettingInfo.Key uniqueKey, out DataTypeValue typedValue)
        {
            uniqueKey = UniqueKey;
            typedValue = TypedValue;
            return;
        }

        /// <summary>
        /// Formats as "(key): (DataType) value", using the key's ToString and the raw value's
        /// ToString.
        /// </summary>
        public override string ToString() => $"({UniqueKey}): ({TypedValue.DataType}) {TypedValue.Value}";

        public static explicit operator BasicXmlSetting(DynamicSetting s) => new BasicXmlSetting(s.UniqueKey, s.AsDataTypeValue());

        /// <summary>
        /// This three-part tuple is the form Equals passes to DynamicSetting.EqualsByProperties.
        /// </summary>
        public static implicit operator (DynamicSettingInfo.Key uniqueKey, DataType dataType, object settingValue)(BasicXmlSetting s) => (s.UniqueKey, s.TypedValue.DataType, s.TypedValue.Value);

        public static implicit operator (DynamicSettingInfo.Key uniqueKey, DataTypeValue typedValue)(BasicXmlSetting s) => (s.UniqueKey, s.TypedValue);

        #region IXmlSerializable

        private const string ELEMENT_LENGTH = "Length";
        private const string ELEMENT_VALUE = "Value";

        private const string ATTRIBUTE_KEY = "Key";
        private const string ATTRIBUTE_TYPE = "Type";
        private const string ATTRIBUTE_ISARRAY = "IsArray";
        private const string ATTRIBUTE_DIMENSION = "Dimension";
        private const string ATTRIBUTE_INDEX = "Index";

        /// <summary>
        /// Upper bound for a Dimension attribute, which matches the largest rank the .NET runtime
        /// allows for an array.
        /// </summary>
        private const int MAX_ARRAY_RANK = 32;

        XmlSchema IXmlSerializable.GetSchema() => null;

        public void WriteXml(XmlWriter writer)
        {
            // Nested deconstruction splits this into the key, then the typed value into its
            // DataType and raw value.
            var (uniqueKey, (dataType, valueToWrite)) = this;

            writer.WriteStartAttribute(ATTRIBUTE_KEY);
            // The key is converted to ushort and written as a plain integer, which ReadXml hands
            // back to Key.Parse.
            writer.WriteValue((int)(ushort)uniqueKey);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute(ATTRIBUTE_TYPE);
            // For arrays only the element type is stored; ReadXml gets the array shape from
            // IsArray and the Length elements instead.
            writer.WriteValue(dataType.IsArray()
                ? dataType.GetArrayElementDataType().ToString()
                : dataType.ToString());
            writer.WriteEndAttribute();

            if (valueToWrite is Array @array)
            {
                writer.WriteStartAttribute(ATTRIBUTE_ISARRAY);
                writer.WriteValue(dataType.IsArray());
                writer.WriteEndAttribute();

                //Write dimensions
                for (int dimension = 0; dimension < @array.Rank; dimension++)
                {
                    writer.WriteStartElement(ELEMENT_LENGTH);
                    writer.WriteAttributeString(ATTRIBUTE_DIMENSION, XmlConvert.ToString(dimension));
                    writer.WriteValue(@array.GetLength(dimension));
                    writer.WriteEndElement();
                }

                //Write values
                int index = 0;
                // Elements are written in the order ForEachRowMajor visits them, with Index
                // counting from 0. ReadXml fills its rebuilt array with the same traversal, so the
                // positions match.
                @array.ForEachRowMajor(indices =>
                {
                    writer.WriteStartElement(ELEMENT_VALUE);
                    writer.WriteAttributeString(ATTRIBUTE_INDEX, XmlConvert.ToString(index));
                    write(@array.GetValue(indices));
                    writer.WriteEndElement();

                    index++;
                });
            }
            else
            {
                write(valueToWrite);
            }
            return;

            // Writes one value as the current element's content: IXmlSerializable values write
            // themselves, enums write their name, and anything else goes through
            // XmlWriter.WriteValue.
            void write(object valueToWrite)
            {
                if (valueToWrite is IXmlSerializable xmlSerializable)
                {
                    xmlSerializable.WriteXml(writer);
                }
                else if (valueToWrite is Enum @enum)
                {
                    writer.WriteString($"{@enum}");
                }
                else
                {
                    writer.WriteValue(valueToWrite);
                }
                return;
            }
        }

        public void ReadXml(XmlReader reader)
        {
            // Readers that don't expose line info give null here, and the errors built below then
            // report line and position 0.
            var lineInfo = reader as IXmlLineInfo;
            Type type = null;

            DynamicSettingInfo.Key uniqueKey;
            try
            {
                // A missing attribute is passed to Key.Parse as an empty string rather than null.
                uniqueKey = DynamicSettingInfo.Key.Parse(reader.GetAttribute(ATTRIBUTE_KEY) ?? string.Empty);
            }
            catch (FormatException frmEx)
            {
                throw formatEx(ATTRIBUTE_KEY, frmEx);
            }
            catch (OverflowException ofEx)
            {
                throw overflowEx(ATTRIBUTE_KEY, ofEx);
            }

            try
            {
                // Enum.Parse throws ArgumentException for an empty string, so a missing Type
                // attribute ends up as "Not a defined datatype."
                type = ((DataType)Enum.Parse(typeof(DataType), reader.GetAttribute(ATTRIBUTE_TYPE) ?? string.Empty)).ToType();
            }
            catch (OverflowException ofEx)
            {
                throw overflowEx(ATTRIBUTE_TYPE, ofEx);
            }
            catch (ArgumentException argEx)
            {
                throw attributeEx(ATTRIBUTE_TYPE, "Not a defined datatype.", argEx);
            }

            object valueToRead;
            bool isArray = false;
            // A missing or unparsable IsArray leaves isArray false, so the content is read as a
            // single value.
            bool.TryParse(reader.GetAttribute(ATTRIBUTE_ISARRAY), out isArray);
            if (isArray)
            {
                // Consumes the setting element's start tag so the loop below walks its children;
                // IsStartElement stops at the closing tag.
                reader.ReadStartElement();

                //Get dimensions and values
                var dimensions = new List<int>();
                var valuesToRead = new List<object>();
                while (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case ELEMENT_LENGTH:
                            // A dimension index must be below 32. Without a Dimension attribute,
                            // setIndex picks the first slot still holding 0 or appends a new one.
                            setIndex(ATTRIBUTE_DIMENSION, dimensions, MAX_ARRAY_RANK, out var dimension);
                            var length = reader.ReadElementContentAsInt();
                            if (length < 0)
                            {
                                throw xmlEx($"\"{ELEMENT_LENGTH}\" content is negative.");
                            }
                            dimensions[dimension] = length;
                            break;
                        case ELEMENT_VALUE:
                            // The limit is the product of the lengths read so far, capped at
                            // int.MaxValue after each step so the long can't overflow. For
                            // example, lengths 2 and 3 give 6, allowing indexes 0–5. Before any
                            // Length element, an explicit index may be at most one past the
                            // current list end.
                            var valueLimit = dimensions.Count > 0
                                ? dimensions.Aggregate(1L, (product, length) => Math.Min(product * length, int.MaxValue))
                                : valuesToRead.Count + 1L;
                            setIndex(ATTRIBUTE_INDEX, valuesToRead, valueLimit, out var index);
                            valuesToRead[index] = read();
                            break;
                        default:
                            throw xmlEx($"Contents of array setting contain unexpected element: {reader.Name}.");
                    }
                }

                // The rebuilt array uses the element type from the Type attribute and the lengths
                // collected above, in dimension order.
                var array = Array.CreateInstance(type, dimensions.ToArray()); ;
                var values = new Queue(valuesToRead);
                array.ForEachRowMajor(indices =>
                {
                    // If there are fewer values than elements, the trailing elements keep their
                    // default.
                    if (values.Count > 0)
                    {
                        array.SetValue(values.Dequeue(), indices);
                    }
                });

                valueToRead = array;
                // Consumes the setting element's closing tag that stopped the loop.
                reader.ReadEndElement();
            }
            else
            {
                valueToRead = read();
            }

            // DataTypeValue raises NotSupportedException for value types it can't represent; it is
            // rethrown as an XmlException carrying the position.
            try
            {
                UniqueKey = uniqueKey;
                TypedValue = new DataTypeValue(valueToRead);
            }
            catch (NotSupportedException notSupEx)
            {
                throw xmlEx($"Unsupported setting type: {valueToRead.GetType()}.", notSupEx);
            }
            return;

            XmlException xmlEx(string message, Exception inner = null)
            {
                var lineNumber = lineInfo?.LineNumber ?? 0;
                var linePosition = lineInfo?.LinePosition ?? 0;
                return new XmlException(message, inner, lineNumber, linePosition);
            }

            XmlException attributeEx(string attribute, string append, Exception inner) => xmlEx($"\"{attribute}\" attribute is {append}", inner);

            XmlException formatEx(string attribute, FormatException inner) => xmlEx($"\"{attribute}\" attribute is in incorrect format.", inner);

            XmlException overflowEx(string attribute, OverflowException inner) => xmlEx($"\"{attribute}\" attribute is too large.", inner);

            // Reads one value from the element the reader is on and moves past that element's end
            // tag.
            object read()
            {
                object valueToRead;
                if (typeof(IXmlSerializable).IsAssignableFrom(type))
                {
                    IXmlSerializable value;
                    // The target type needs a public parameterless constructor, or must be a
                    // struct, for Activator to build it.
                    value = (IXmlSerializable)Activator.CreateInstance(type);
                    // ReadSubtree keeps the nested ReadXml inside this element. Disposing it
                    // leaves the outer reader on the element's end tag, which ReadEndElement then
                    // consumes.
                    using (var subReader = reader.ReadSubtree())
                    {
                        subReader.Read(); // Jump into "Setting" node. Element name is not needed beyond this point.
                        value.ReadXml(subReader);
                    }
                    valueToRead = value;
                    reader.ReadEndElement();
                }
                else if (type.IsEnum)
                {
                    reader.ReadStartElement();
                    try
                    {
                        valueToRead = Enum.Parse(type, reader.ReadContentAsString() ?? string.Empty);
                    }
                    catch (InvalidCastException invalidEx)
                    {
                        throw xmlEx("Could not read enum content.", invalidEx);
                    }
                    catch (FormatException frmEx)
                    {
                        throw xmlEx("Enum content is in invalid format.", frmEx);
                    }
                    catch (OverflowException ofEx)
                    {
                        throw xmlEx("Enum content is outside allowed range.", ofEx);
                    }
                    catch (ArgumentException argEx)
                    {
                        throw xmlEx("Enum content is not a defined value.", argEx);
                    }
                    reader.ReadEndElement();
                }
                else
                {
                    reader.ReadStartElement();
                    try
                    {
                        // ReadContentAs converts the element's text to the setting's CLR type; no
                        // namespace resolver is supplied.
                        valueToRead = reader.ReadContentAs(type, null);
                    }
                    catch (FormatException frmEx)
                    {
                        throw xmlEx($"{type} content is in invalid format.", frmEx);
                    }
                    catch (InvalidCastException castEx)
                    {
                        throw xmlEx($"Could not read {type} content.", castEx);
                    }
                    catch (OverflowException ofEx)
                    {
                        throw xmlEx($"{type} content is too large.", ofEx);
                    }
                    reader.ReadEndElement();
                }

                return valueToRead;
            }

            //Tries to get the index from the attribute. If attribute does not exist or fails to
            //parse, indexed is defined as such:
            //  If default(T) occurs within the list, use its index.
            //  Otherwise, use the list count.
            //A parsed index must be non-negative and below the given limit.
            //Finally, list is resized to be large enough to have indexed accessed.
            void setIndex<T>(string attribute, List<T> list, long limit, out int index)
            {
                // Example without attributes: for an empty list, IndexOf(null) is -1, so index is
                // 0 and the list grows to one null slot. After read() fills it, the next value
                // gets index 1.
                if (!int.TryParse(reader.GetAttribute(attribute), out index))
                {
                    index = list.IndexOf(default);
                    if (index < 0)
                    {
                        index = list.Count;
                    }
                }
                else if (index < 0 || index >= limit)
                {
                    throw attributeEx(attribute, "out of range.", null);
                }
                // Example: index 3 with a count of 1 gives remaining = 3, so the list grows to
                // four entries and index 3 can be assigned.
                if (list.Count <= index)
                {
                    int remaining = index - list.Count + 1;
                    list.AddRange(Enumerable.Repeat(default(T), remaining));
                }
            }
        }

        /// <summary>
        /// Both sides are converted to the (key, DataType, value) tuple before comparison.
        /// </summary>
        public bool Equals(BasicXmlSetting other) => DynamicSetting.EqualsByProperties(((DynamicSettingInfo.Key, DataType, object))this, ((DynamicSettingInfo.Key, DataType, object))other);

        public static bool operator ==(BasicXmlSetting left, BasicXmlSetting right) => left.Equals(right);

        public static bool operator !=(BasicXmlSetting left, BasicXmlSetting right) => !(left == right);

        public override bool Equals(object obj)
        {
            if (obj is BasicXmlSetting other)
            {
                return Equals(other);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Each part is folded in with multiply-and-add; unchecked lets the intermediate
            // products wrap instead of throwing.
            unchecked
            {
                var hashCode = -1938878420;
                hashCode = hashCode * -1521134295 + UniqueKey.GetHashCode();
                hashCode = hashCode * -1521134295 + TypedValue.GetHashCode();
                // TypedValue is passed as object here, so this call uses the default comparer's
                // hash of the boxed or referenced value.
                hashCode = hashCode * -1521134295 + EqualityComparer<object>.Default.GetHashCode(TypedValue);
                return hashCode;
            }
        }
        #endregion IXmlSerializable
    }
}
