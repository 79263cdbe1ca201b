/*
 * Holds one setting definition (key, typed default and optional name) in a form that converts to
 * and from DynamicSettingInfo and tuples, and serializes itself as XML. Writing emits a Name
 * attribute only when the name has text, then delegates key and value to BasicXmlSetting. Reading
 * takes that attribute, which is null when absent, and lets BasicXmlSetting fill the rest.
 */
using CalvoMex.Enums;

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using CalvoMex.Data;
using static CalvoMex.EZAnything.Data.DynamicSettings.DynamicSettingInfo;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Persistence {
    /// <summary>
    /// OK dynamic settings cache stuff is complicated so go look at
    /// <see cref="DynamicSettingCache"/> to see how it all comes together.
    /// </summary>
    public struct InfoXmlSetting : IEquatable<InfoXmlSetting>, IXmlSerializable {
        private const string ATTRIBUTE_NAME = "Name";

        public Key UniqueKey;
        /// <summary>Is the unwrapped version of <see cref="DataTypeValue"/></summary>
        public DataTypeValue TypedDefault;
        public string Name;

        public InfoXmlSetting(Key uniqueKey, DataTypeValue typedDefault, string name = null) 
            => (UniqueKey, TypedDefault, Name) = (uniqueKey, typedDefault, name);

        public void Deconstruct(out Key uniqueKey, out DataTypeValue typedDefault, out string name)
            => (uniqueKey, typedDefault, name) = (UniqueKey, TypedDefault, Name);

        public override string ToString() 
            => $"({UniqueKey}): ({TypedDefault.DataType}) {TypedDefault.Value}" +
            (string.IsNullOrWhiteSpace(Name) ? string.Empty : $" \"{Name}\"");

        #region Casts
        /// <summary>
        /// Goes through the DynamicSettingInfo conversion, so the result is built exactly as it is
        /// for an info.
        /// </summary>
        public static explicit operator InfoXmlSetting(DynamicSetting s) => (DynamicSettingInfo)s;
        /// <summary>
        /// A name that IsMissingName rejects becomes null, so it is never written and reads back as
        /// the same null.
        /// </summary>
        public static implicit operator InfoXmlSetting(DynamicSettingInfo i) => new InfoXmlSetting(i.UniqueKey, i.AsDataTypeValue(), IsMissingName(i) ? null : i.Name);

        public static implicit operator (Key UniqueKey, Enums.DataType DataType, object DefaultValue)(InfoXmlSetting s) =>
            (s.UniqueKey, s.TypedDefault.DataType, s.TypedDefault.Value);

        public static implicit operator (Key UniqueKey, DataTypeValue DataTypeValue)(InfoXmlSetting s) => (s.UniqueKey, s.TypedDefault);
        public static implicit operator (Key UniqueKey, DataTypeValue DataTypeValue, string Name)(InfoXmlSetting s) => (s.UniqueKey, s.TypedDefault, s.Name);
        #endregion Casts

        #region IXmlSerializable
        // WriteXml and ReadXml must be symmetrical; that is, they must agree on order and structure.
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema() => null;

        /// <summary>
        /// An attribute can only be added before the element gets any content, so Name must be
        /// written before BasicXmlSetting writes anything.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer) {
            if (!string.IsNullOrWhiteSpace(Name)) {
                writer.WriteStartAttribute(ATTRIBUTE_NAME);
                writer.WriteValue(Name);
                writer.WriteEndAttribute();
            }

            var basicXml = new BasicXmlSetting(UniqueKey, TypedDefault);
            basicXml.WriteXml(writer);
        }

        public void ReadXml(System.Xml.XmlReader reader) {
            // The attribute is read first, while the reader is still positioned on the element.
            Name = reader.GetAttribute(ATTRIBUTE_NAME);

            BasicXmlSetting basic = new BasicXmlSetting();
            basic.ReadXml(reader);

            (UniqueKey, TypedDefault) = basic;
        }
        #endregion IXmlSerializable

        #region InterfaceImplementations
        public override bool Equals(object obj) {
            if (obj is InfoXmlSetting other) { return Equals(other); } else return false;
        }
        
        /// <summary>
        /// Key, data type and default value are compared through EqualsByProperties using the
        /// three-part tuple cast. Names must match exactly, and null equals only null.
        /// </summary>
        public bool Equals(InfoXmlSetting other) => 
            DynamicSetting.EqualsByProperties(((Key, Enums.DataType, object))this, ((Key, Enums.DataType, object))other) && Name == other.Name;
        
        /// <summary>
        /// Combines key, typed default and name with a multiply-add scheme. Hashing the name
        /// through EqualityComparer lets a null name hash without throwing.
        /// </summary>
        public override int GetHashCode() {
            int hashCode = 1579744847;
            hashCode = hashCode * -1521134295 + UniqueKey.GetHashCode();
            hashCode = hashCode * -1521134295 + TypedDefault.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            return hashCode;
        }

        public static bool operator ==(InfoXmlSetting left, InfoXmlSetting right) => left.Equals(right);
        public static bool operator !=(InfoXmlSetting left, InfoXmlSetting right) => !(left == right);
        #endregion InterfaceImplementations
    }
}
