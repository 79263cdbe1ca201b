/*
 * Holds the cached dynamic settings of one device (a serial number plus settings grouped by
 * DynamicSettingGroup) and moves them to and from XML. CreateFromXml finds a Cache root element
 * and passes that subtree to the explicit ReadXml, which reads Group elements and their Setting
 * children and hands each setting to CacheSetting. WriteAsXml opens the Cache element and calls
 * WriteXml, which writes one Group per lookup key and, if a commenter is set, an XML comment
 * before each setting. Equality compares the serial number and the flattened (group, setting)
 * sequence in order.
 */
using CalvoMex.Data;
using CalvoMex.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using static CalvoMex.EZAnything.Data.Models.EZDevice;
using static CalvoMex.EZAnything.Data.DynamicSettings.DynamicSettingInfo;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Persistence
{
    /// <summary>
    /// A default instance has null SerialNumber and Settings; CreateFromXml starts from such a
    /// value and fills both through ReadXml.
    /// </summary>
    internal struct CachedDynamicSettings : IEquatable<CachedDynamicSettings>, IXmlSerializable
    {
        #region Fields

        /// <summary>
        /// These names must match between WriteXml and ReadXml, or files written by one can no
        /// longer be read by the other.
        /// </summary>
        private const string ELEMENT_CACHE = "Cache";
        private const string ELEMENT_GROUP = "Group";
        private const string ELEMENT_SETTING = "Setting";
        private const string ATTRIBUTE_SERIALNUM = "SerialNumber";
        /// <summary>
        /// The Group element's attribute holds the enum member name that WriteXml writes with
        /// ToString and ReadXml parses with Enum.TryParse.
        /// </summary>
        private const string ATTRIBUTE_GROUP = "Name";

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>The serial number of the EZAnything device.</value>
        public string SerialNumber
        {
            get;
            // The private setter lets ReadXml assign the value on the boxed instance that
            // CreateFromXml works with.
            private set;
        }

        /// <summary>
        /// Gets or sets the settings grouped by <see cref="CalvoMex.EZAnything.Data.Models.EZDevice.DynamicSettingGroup"/> and the value <see cref="CachedDynamicSettings.CacheSetting"/> of each setting.
        /// </summary>
        /// <value>The setting groups.</value>
        public ILookup<DynamicSettingGroup, CacheSetting> Settings
        {
            // Built with ToLookup, so a group passed twice merges into one key, in order of first
            // appearance: (A,[x]),(B,[y]),(A,[z]) gives A:[x,z] and B:[y].
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the commenter to serialize with.
        /// </summary>
        /// <value>The commenter.</value>
        public ISettingXmlCommenter Commenter
        {
            // When null, no comments are written; ReadXml never sets it, so an instance read from
            // XML has a null commenter.
            get;
            private set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CachedDynamicSettings" /> struct.
        /// </summary>
        /// <param name="serialNumber">The device's serial number.</param>
        /// <param name="commenter">The commenter.</param>
        /// <param name="settingGroups">The setting groups.</param>
        /// <exception cref="ArgumentNullException"><paramref name="settingGroups"/> was null</exception>
        public CachedDynamicSettings(string serialNumber, ISettingXmlCommenter commenter, params (DynamicSettingGroup Group, IEnumerable<CacheSetting> Settings)[] settingGroups)
            =>
            (SerialNumber, Settings, Commenter)
            = (serialNumber, 
                settingGroups?.SelectMany(group => group.Settings.Select(s => (group.Group, s))).ToLookup(tuple => tuple.Group, tuple => tuple.s) ?? throw new ArgumentNullException(nameof(settingGroups)),
                commenter);

        /// <summary>
        /// Initializes a new instance of the <see cref="CachedDynamicSettings" /> struct.
        /// </summary>
        /// <param name="serialNumber">The device's serial number.</param>
        /// <param name="settingGroups">The setting groups.</param>
        /// <exception cref="ArgumentNullException"><paramref name="settingGroups"/> was null</exception>
        public CachedDynamicSettings(string serialNumber, params (DynamicSettingGroup Group, IEnumerable<CacheSetting> Settings)[] settingGroups)
            : this(serialNumber, commenter: null, settingGroups)
        {
        }

        public static CachedDynamicSettings CreateFromXml(Stream xmlStream)
        {
            if (xmlStream is null) throw new ArgumentNullException(nameof(xmlStream));

            // The struct is boxed once so the changes ReadXml makes land on this boxed copy, which
            // is unboxed at the end; casting a plain struct local to the interface for each call
            // would change a throwaway copy.
            IXmlSerializable c = default(CachedDynamicSettings);
            using (var r = XmlReader.Create(xmlStream))
            {
                // Readers without line information leave this null, and error positions then fall
                // back to 0.
                var lineInfo = (r as IXmlLineInfo);
                XmlException GetXmlException(string message)
                {
                    int lineNumber = lineInfo?.LineNumber ?? 0;
                    int linePos = lineInfo?.LinePosition ?? 0;
                    return new XmlException(message, null, lineNumber, linePos);
                }

                // IsStartElement moves past the declaration and whitespace to the first content
                // node before it checks the name, so any other root element throws.
                if (r.IsStartElement(ELEMENT_CACHE))
                {
                    // The subtree reader is limited to the Cache element, and Read puts it on that
                    // start tag so ReadXml can read its SerialNumber attribute.
                    using (var s = r.ReadSubtree())
                    {
                        s.Read();
                        c.ReadXml(s);
                    }
                }
                else
                {
                    throw GetXmlException("No Cache element found. Cannot create Cache from XML!");
                }
            }

            return (CachedDynamicSettings)c;
        }

        /// <summary>
        /// Writes an indented document whose root is Cache. With XmlWriterSettings defaults,
        /// disposing the writer flushes the output but leaves the caller's stream open.
        /// </summary>
        public void WriteAsXml(Stream writeStream)
        {
            if (writeStream is null) throw new ArgumentNullException(nameof(writeStream));

            IXmlSerializable xml = this;
            XmlWriterSettings config = new XmlWriterSettings() { Indent = true };

            using (XmlWriter w = XmlWriter.Create(writeStream, config))
            {
                w.WriteStartDocument();
                w.WriteStartElement(ELEMENT_CACHE);

                // WriteXml expects its start element to be open already, so its first attribute
                // goes onto Cache.
                xml.WriteXml(w);

                w.WriteEndElement();
                w.WriteEndDocument();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null, as IXmlSerializable implementations usually do; the layout is defined only
        /// by ReadXml and WriteXml.
        /// </summary>
        readonly XmlSchema IXmlSerializable.GetSchema() => null;

        readonly void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString(ATTRIBUTE_SERIALNUM, SerialNumber);
            // Groups are written in lookup order, so a write followed by a read keeps the group
            // and setting order that Equals compares.
            foreach (var group in Settings)
            {
                writer.WriteStartElement(ELEMENT_GROUP);
                writer.WriteAttributeString(ATTRIBUTE_GROUP, group.Key.ToString());

                foreach (var setting in group)
                {
                    // The commenter gets the group, key, data type and value of each setting; a
                    // null result writes no comment.
                    var settingComment = Commenter?.GetComment(group.Key, setting.UniqueKey, setting.DataType, setting.Value);
                    if (settingComment != null)
                    {
                        writer.WriteComment(settingComment);
                    }

                    // Each setting gets its own Setting element, and CacheSetting writes only what
                    // goes inside it.
                    writer.WriteStartElement(ELEMENT_SETTING);
                    ((IXmlSerializable)setting).WriteXml(writer);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Expects the reader on the Cache start tag, as CreateFromXml sets it up, and consumes the
        /// element up to its end tag.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            var lineInfo = (reader as IXmlLineInfo);
            XmlException GetXmlException(string message, Exception inner)
            {
                int lineNumber = lineInfo?.LineNumber ?? 0;
                int linePos = lineInfo?.LinePosition ?? 0;
                return new XmlException(message, inner, lineNumber, linePos);
            }
            XmlException GetBadAttribXmlException(string attribute, string append, Exception inner)
                => GetXmlException($"\"{attribute}\" attribute is {append}.", inner);

            // Only a missing attribute throws; a present but empty attribute is kept as the empty
            // string.
            SerialNumber = reader.GetAttribute(ATTRIBUTE_SERIALNUM)
                ?? throw GetBadAttribXmlException(ATTRIBUTE_SERIALNUM, "empty.", null);
            // Read before ReadStartElement moves the reader: a self-closing Cache has no end tag,
            // so the final ReadEndElement is skipped for it.
            bool isEmptyCache = reader.IsEmptyElement;
            reader.ReadStartElement();
            var settings = new List<(DynamicSettingGroup Group, CacheSetting Setting)>();

            // Reads consecutive Group elements; the first node that is not a Group start tag ends
            // the loop.
            while (reader.IsStartElement(ELEMENT_GROUP))
            {
                // A missing attribute gives null, which fails to parse; a numeric string is also
                // accepted by Enum.TryParse.
                if (!Enum.TryParse(reader.GetAttribute(ATTRIBUTE_GROUP), out DynamicSettingGroup group))
                {
                    throw GetBadAttribXmlException(ATTRIBUTE_GROUP, "not a valid setting group name.", null);
                }
                reader.ReadStartElement();
                while (reader.IsStartElement(ELEMENT_SETTING))
                {
                    // Uses the same boxing pattern as CreateFromXml, so the values CacheSetting
                    // reads are kept in the boxed copy.
                    IXmlSerializable setting = default(CacheSetting);
                    // Once the subtree reader is disposed, the outer reader sits on the Setting
                    // end tag, which ReadEndElement then consumes.
                    using (var s = reader.ReadSubtree())
                    {
                        s.Read();
                        setting.ReadXml(s);
                    }
                    // A group name repeated in several Group elements is merged later by ToLookup.
                    settings.Add((group, (CacheSetting)setting));
                    reader.ReadEndElement();
                }
                reader.ReadEndElement();
            }
            Settings = settings.ToLookup(tuple => tuple.Group, tuple => tuple.Setting);
            if (!isEmptyCache)
            {
                reader.ReadEndElement();
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is CachedDynamicSettings)
            {
                var other = (CachedDynamicSettings)obj;
                return Equals(other);
            }
            return false;
        }

        /// <summary>
        /// Comparison depends on order: A:[x,y] and A:[y,x] are unequal, as are the same groups
        /// listed in a different order.
        /// </summary>
        public bool Equals(CachedDynamicSettings other)
        {
            return this.SerialNumber == other.SerialNumber &&
                   this.Settings.SelectMany(g => g.Select(s => (g.Key, s))).SequenceEqual(other.Settings.SelectMany(g => g.Select(s => (g.Key, s))));
        }

        /// <summary>
        /// Hashes the serial number and the number of group keys only. Instances that Equals calls
        /// equal have the same sequence of keys, so they also get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = -2012925609;
                hashCode = hashCode * -1521134295 + SerialNumber.GetHashCode();
                hashCode = hashCode * -1521134295 + Settings.Count.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Counts settings across all groups: groups with 3 and 2 settings give "5 cached
        /// setting(s)".
        /// </summary>
        public override string ToString()
        {
            return $"SN:{SerialNumber} - {Settings.SelectMany(g => g).Count()} cached setting(s)";
        }

        #endregion

        #region Operators

        public static bool operator ==(CachedDynamicSettings left, CachedDynamicSettings right) => left.Equals(right);

        public static bool operator !=(CachedDynamicSettings left, CachedDynamicSettings right) => !(left == right);

        #endregion

        /// <summary>
        /// Wraps a BasicXmlSetting and exposes its key, data type and value. It converts to and
        /// from DynamicSetting, BasicXmlSetting and tuples, and passes XML reading and writing
        /// straight to the wrapped setting.
        /// </summary>
        public struct CacheSetting : IEquatable<CacheSetting>, IXmlSerializable
        {
            /// <summary>
            /// Gets the key.
            /// </summary>
            /// <value>The key.</value>
            public Key UniqueKey { get => _setting.UniqueKey; }

            /// <summary>
            /// Gets the data type.
            /// </summary>
            /// <value>The data type.</value>
            public DataType DataType { get => _setting.TypedValue.DataType; }

            /// <summary>
            /// Gets the value.
            /// </summary>
            /// <value>The value.</value>
            public object Value { get => _setting.TypedValue.Value; }

            private BasicXmlSetting _setting;

            public CacheSetting(Key key, DataTypeValue typedValue)
            {
                _setting.UniqueKey = key;
                _setting.TypedValue = typedValue;
            }

            public DataTypeValue AsDataTypeValue() => _setting.TypedValue;

            public override string ToString()
            {
                return _setting.ToString();
            }

            #region Operators

            /// <summary>
            /// Keeps only the key and typed value of the DynamicSetting.
            /// </summary>
            public static explicit operator CacheSetting(DynamicSetting s) => new CacheSetting(s.UniqueKey, s.AsDataTypeValue());

            public static explicit operator DataTypeValue(CacheSetting s) => s.AsDataTypeValue();

            public static implicit operator BasicXmlSetting(CacheSetting s) => s._setting;

            public static implicit operator CacheSetting(BasicXmlSetting setting) => new CacheSetting { _setting = setting };

            /// <summary>
            /// This tuple form is what Equals passes to DynamicSetting.EqualsByProperties.
            /// </summary>
            public static implicit operator (Key UniqueKey, DataType DataType, object Value)(CacheSetting s) => s._setting;

            public static implicit operator (Key, DataTypeValue)(CacheSetting s) => s._setting;


            readonly XmlSchema IXmlSerializable.GetSchema() => null;

            readonly void IXmlSerializable.WriteXml(XmlWriter writer)
            {
                _setting.WriteXml(writer);
            }

            void IXmlSerializable.ReadXml(XmlReader reader)
            {
                _setting.ReadXml(reader);
            }

            /// <summary>
            /// Two settings are equal when their key, data type and value compare equal through
            /// DynamicSetting.EqualsByProperties.
            /// </summary>
            public bool Equals(CacheSetting other) => DynamicSetting.EqualsByProperties(((Key, DataType, object))this, ((Key, DataType, object))other);

            public static bool operator ==(CacheSetting left, CacheSetting right) => left.Equals(right);

            public static bool operator !=(CacheSetting left, CacheSetting right) => !(left == right);

            #endregion

            public override bool Equals(object obj)
            {
                if (obj is CacheSetting)
                {
                    var other = (CacheSetting)obj;
                    return Equals(other);
                }
                return false;
            }

            /// <summary>
            /// The value is hashed through DynamicSetting.GetHashCodeByValue, which pairs it with
            /// the value comparison in Equals rather than with the boxed object's own hash.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    var hashCode = -1938878420;
                    hashCode = hashCode * -1521134295 + UniqueKey.GetHashCode();
                    hashCode = hashCode * -1521134295 + DataType.GetHashCode();
                    hashCode = hashCode * -1521134295 + DynamicSetting.GetHashCodeByValue(Value);
                    return hashCode;
                }
            }
        }
    }
}
