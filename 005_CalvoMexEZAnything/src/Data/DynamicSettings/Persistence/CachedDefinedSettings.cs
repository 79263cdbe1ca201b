/*
 * Holds a device type, a firmware number and setting definitions sorted into setting groups, and
 * converts them to and from XML laid out as Cache, then Group, then Definition. CreateFromXml
 * requires a Cache root and hands that element's subtree to ReadXml. ReadXml reads the Device and
 * Firmware attributes, then each Group and its Definition children. WriteAsXml opens the Cache
 * root and lets WriteXml write the attributes and children. Each definition is read and written by
 * the nested CacheSetting, which wraps an InfoXmlSetting and converts to and from
 * DynamicSettingInfo. Equality compares device, firmware and the ordered sequence of (group,
 * setting) pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Extensions;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Persistence
{
    using static DynamicSettingInfo;

    /// <summary>
    /// Settings is null in a default instance until the constructor or ReadXml assigns it.
    /// </summary>
    internal struct CachedDefinedSettings : IEquatable<CachedDefinedSettings>, IXmlSerializable
    {
        /// <summary>
        /// Element names for the Cache, Group and Definition layout; reading and writing must use
        /// the same names.
        /// </summary>
        private const string ELEMENT_CACHE = "Cache";
        private const string ELEMENT_GROUP = "Group";
        private const string ELEMENT_DEFINITION = "Definition";

        /// <summary>
        /// Attribute names; a group's name is stored under the "Name" attribute.
        /// </summary>
        private const string ATTRIBUTE_DEVICE = "Device";
        private const string ATTRIBUTE_FIRMWARE = "Firmware";
        private const string ATTRIBUTE_GROUP = "Name";

        public DeviceType Device { get; private set; }

        public uint Firmware { get; private set; }

        /// <summary>
        /// Groups appear in the order each was first met, and settings keep their input order
        /// within a group; Equals depends on both orders.
        /// </summary>
        public ILookup<EZDevice.DynamicSettingGroup, CacheSetting> Settings { get; private set; }

        /// <summary>
        /// Each (group, settings) pair is flattened into (group, setting) tuples and regrouped, so
        /// a group passed twice is merged. For example, (General, [a, b]), (Factory, [c]),
        /// (General, [d]) gives General: a, b, d and Factory: c. A group with no settings leaves no
        /// grouping at all.
        /// </summary>
        public CachedDefinedSettings(DeviceType device, uint firmware, params (EZDevice.DynamicSettingGroup, IEnumerable<CacheSetting>)[] settingGroups)
        {
            Device = device;
            Firmware = firmware;
            // The ?. turns a null array into null, which the ?? then turns into
            // ArgumentNullException.
            Settings = settingGroups?
                .SelectMany(group => group.Item2.Select(s => (group.Item1, s)))
                .ToLookup(tuple => tuple.Item1, tuple => tuple.Item2) ?? throw new ArgumentNullException(nameof(settingGroups));
        }

        /// <summary>
        /// Counts settings across all groups; groups of 3 and 2 give "5 cached setting(s)".
        /// </summary>
        public override string ToString() { return $"{Device} v:{Firmware} - {Settings.SelectMany(g => g).Count()} cached setting(s)"; }

        /// <summary>
        /// IsStartElement moves past the XML declaration and whitespace before it checks that the
        /// root is Cache.
        /// </summary>
        public static CachedDefinedSettings CreateFromXml(Stream xmlStream)
        {
            if (xmlStream == null) throw new ArgumentNullException(nameof(xmlStream));

            // The default struct is boxed as the interface, so the explicit ReadXml fills this one
            // box; the final cast unboxes the filled value.
            IXmlSerializable cached = default(CachedDefinedSettings);

            using (var reader = XmlReader.Create(xmlStream))
            {
                var lineInfo = reader as IXmlLineInfo;

                // The exception carries the reader's line and position if the reader reports them,
                // and 0 otherwise.
                XmlException GetXmlException(string message) { return new XmlException(message, default(Exception), lineInfo?.LineNumber ?? default(int), lineInfo?.LinePosition ?? default(int)); }

                if (reader.IsStartElement(ELEMENT_CACHE))
                {
                    // The subtree limits reading to the Cache element, and its first Read puts it
                    // on that element so ReadXml can read the attributes.
                    using (var subtree = reader.ReadSubtree())
                    {
                        subtree.Read();
                        cached.ReadXml(subtree);
                    }
                }
                else
                {
                    throw GetXmlException("No Cache element found. Cannot create Cache from XML!");
                }
            }

            return (CachedDefinedSettings)cached;
        }

        /// <summary>
        /// WriteXml writes only attributes and children, so the Cache root is opened and closed
        /// here. The default writer settings leave the stream open after the writer is disposed.
        /// </summary>
        public void WriteAsXml(Stream writeStream)
        {
            if (writeStream == null) throw new ArgumentNullException(nameof(writeStream));

            // The explicit interface method needs this cast, which boxes a copy of this struct.
            var cache = (IXmlSerializable)this;

            using (var writer = XmlWriter.Create(writeStream))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(ELEMENT_CACHE);
                cache.WriteXml(writer);
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        #region IXmlSerializable Implementation

        XmlSchema IXmlSerializable.GetSchema() { return default(XmlSchema); }

        /// <summary>
        /// The writer must be inside an open element. Device is written as its enum name and
        /// Firmware as invariant digits. One Group element follows per lookup key, in lookup order,
        /// with one Definition element per setting, filled by CacheSetting.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString(ATTRIBUTE_DEVICE, Device.ToString());
            writer.WriteAttributeString(ATTRIBUTE_FIRMWARE, XmlConvert.ToString(Firmware));

            foreach (var group in Settings)
            {
                writer.WriteStartElement(ELEMENT_GROUP);
                writer.WriteAttributeString(ATTRIBUTE_GROUP, group.Key.ToString());

                foreach (var setting in group)
                {
                    var xmlSetting = (IXmlSerializable)setting;
                    writer.WriteStartElement(ELEMENT_DEFINITION);
                    xmlSetting.WriteXml(writer);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The reader must be on the Cache start element. The attributes are read first, because
        /// ReadStartElement moves past them. Bad attribute values are reported as XmlException with
        /// the reader's line and position.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            var lineInfo = reader as IXmlLineInfo;

            XmlException GetXmlException(string message, Exception inner) { return new XmlException(message, inner, lineInfo?.LineNumber ?? default(int), lineInfo?.LinePosition ?? default(int)); }

            XmlException GetAttributeXmlException(string attribute, string append, Exception inner) { return GetXmlException("\"" + attribute + "\" attribute is " + append + ".", inner); }

            XmlException GetAttributeFormatXmlException(string attribute, FormatException inner) { return GetAttributeXmlException(attribute, "not in valid format.", inner); }

            XmlException GetAttributeOverflowXmlException(string attribute, OverflowException inner) { return GetAttributeXmlException(attribute, "too large.", inner); }

            // A missing attribute gives null, which TryParse rejects, so it is reported as not a
            // valid device type.
            if (!Enum.TryParse(reader.GetAttribute(ATTRIBUTE_DEVICE), out DeviceType device)) throw GetAttributeXmlException(ATTRIBUTE_DEVICE, "not a valid device type.", default(Exception));
            Device = device;

            try
            {
                // Non-numeric text raises FormatException, reported as invalid format. A value
                // above 4294967295 raises OverflowException, reported as "too large."
                Firmware = XmlConvert.ToUInt32(reader.GetAttribute(ATTRIBUTE_FIRMWARE));
            }
            catch (FormatException ex)
            {
                throw GetAttributeFormatXmlException(ATTRIBUTE_FIRMWARE, ex);
            }
            catch (OverflowException ex)
            {
                throw GetAttributeOverflowXmlException(ATTRIBUTE_FIRMWARE, ex);
            }

            // This is taken before ReadStartElement, because an empty <Cache/> has no end tag to
            // consume at the end.
            bool isEmptyCache = reader.IsEmptyElement;
            reader.ReadStartElement();
            List<(EZDevice.DynamicSettingGroup, CacheSetting)> tempSettings = new List<(EZDevice.DynamicSettingGroup, CacheSetting)>();
            // The loop runs while the next element is a Group; any other element ends it.
            while (reader.IsStartElement(ELEMENT_GROUP))
            {
                // Group names must parse as a DynamicSettingGroup member, or the read fails.
                if (!Enum.TryParse(reader.GetAttribute(ATTRIBUTE_GROUP), out EZDevice.DynamicSettingGroup group)) throw GetAttributeXmlException(ATTRIBUTE_GROUP, "not a valid setting group name.", default(Exception));

                // Steps inside the Group so its Definition children come next.
                reader.ReadStartElement();

                while (reader.IsStartElement(ELEMENT_DEFINITION))
                {
                    // Boxed for the same reason as the cache: the explicit ReadXml fills the box,
                    // which is unboxed when the setting is added.
                    IXmlSerializable setting = default(CacheSetting);

                    // The subtree keeps the setting's reader within one Definition. Once the
                    // subtree is disposed, the outer reader rests on that Definition's end tag,
                    // which the ReadEndElement below consumes.
                    using (var subtree = reader.ReadSubtree())
                    {
                        subtree.Read();
                        setting.ReadXml(subtree);
                    }

                    tempSettings.Add((group, (CacheSetting)setting));

                    reader.ReadEndElement();
                }

                // Consumes the Group end tag.
                reader.ReadEndElement();
            }

            // Regrouping merges repeated Group elements that share a name, keeping document order.
            Settings = tempSettings.ToLookup(tuple => tuple.Item1, tuple => tuple.Item2);

            // Closes the Cache element unless it was an empty element.
            if (!isEmptyCache) reader.ReadEndElement();
        }

        #endregion

        #region IEquatable Implementation

        public override bool Equals(object obj)
        {
            return obj is CachedDefinedSettings && Equals((CachedDefinedSettings)obj);
        }

        /// <summary>
        /// Comparing the flattened pairs in order means the same settings in a different group or
        /// setting order are unequal. Settings are compared through CacheSetting.Equals by the
        /// tuple's default comparer.
        /// </summary>
        public bool Equals(CachedDefinedSettings other) 
        { 
            return Device == other.Device && Firmware == other.Firmware &&
                Settings.SelectMany(g => g.Select(s => (g.Key, s))).SequenceEqual(other.Settings.SelectMany(g => g.Select(s => (g.Key, s))));
        }

        public override int GetHashCode()
        {
            var hashCode = -2012925609;
            hashCode = (hashCode * -1521134295) + Device.GetHashCode();
            hashCode = (hashCode * -1521134295) + Firmware.GetHashCode();
            // Only the group count of the lookup is hashed, so equal caches with separately built
            // lookups hash alike.
            hashCode = (hashCode * -1521134295) + Settings.Count.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Both operators forward to the typed Equals, so they follow the same ordered comparison.
        /// </summary>
        public static bool operator ==(CachedDefinedSettings left, CachedDefinedSettings right) { return left.Equals(right); }

        public static bool operator !=(CachedDefinedSettings left, CachedDefinedSettings right) { return !(left == right); }
        #endregion

        /// <summary>
        /// Key, typed default and optional name all live in one InfoXmlSetting field. The
        /// conversions let a CacheSetting stand in for DynamicSettingInfo, InfoXmlSetting and the
        /// two tuple forms.
        /// </summary>
        public struct CacheSetting : IEquatable<CacheSetting>, IXmlSerializable
        {
            private InfoXmlSetting _setting;

            public Key UniqueKey => _setting.UniqueKey;
            public Enums.DataType DataType => _setting.TypedDefault.DataType;
            public object Default => _setting.TypedDefault.Value;

            public string Name => _setting.Name;


            /// <summary>
            /// A null name is kept as null.
            /// </summary>
            public CacheSetting(Key key, CalvoMex.Data.DataTypeValue typedDefault, string name = null)
            {
                _setting.UniqueKey = key;
                _setting.TypedDefault = typedDefault;
                _setting.Name = name;
            }

            public CalvoMex.Data.DataTypeValue AsDataTypeValue() { return _setting.TypedDefault; }

            public override string ToString() { return _setting.ToString(); }


            /// <summary>
            /// Goes through the DynamicSettingInfo conversion and then the implicit conversion to
            /// CacheSetting.
            /// </summary>
            public static explicit operator CacheSetting(DynamicSetting s) { return (DynamicSettingInfo)s; }

            /// <summary>
            /// A name that IsMissingName flags becomes null, so "no name" is stored as null in
            /// CacheSetting.
            /// </summary>
            public static implicit operator CacheSetting(DynamicSettingInfo i)
            {
                return new CacheSetting(i.UniqueKey, i.AsDataTypeValue(),
                    DynamicSettingInfo.IsMissingName(i) ? default(string) : i.Name);
            }

            public static implicit operator DynamicSettingInfo(CacheSetting c)
            {
                return new DynamicSettingInfo(c.UniqueKey, c.AsDataTypeValue(), c.Name);
            }

            public static implicit operator InfoXmlSetting(CacheSetting s) { return s._setting; }

            /// <summary>
            /// Wraps the given InfoXmlSetting as it is, without the constructor.
            /// </summary>
            public static implicit operator CacheSetting(InfoXmlSetting setting) { return new CacheSetting { _setting = setting }; }

            /// <summary>
            /// Both tuple conversions forward to the conversions on InfoXmlSetting.
            /// </summary>
            public static implicit operator (Key, Enums.DataType, object)(CacheSetting s) { return ((Key, Enums.DataType, object))s._setting; }
            public static implicit operator (Key, CalvoMex.Data.DataTypeValue)(CacheSetting s) { return ((Key, CalvoMex.Data.DataTypeValue))s._setting; }

            #region IXmlSerializable Implementation

            XmlSchema IXmlSerializable.GetSchema() { return default(XmlSchema); }

            /// <summary>
            /// Both XML methods forward to the wrapped InfoXmlSetting, which defines the inside of
            /// a Definition element.
            /// </summary>
            void IXmlSerializable.WriteXml(XmlWriter writer) { _setting.WriteXml(writer); }

            void IXmlSerializable.ReadXml(XmlReader reader) { _setting.ReadXml(reader); }

            #region IEquatable Implementation

            /// <summary>
            /// Key, data type and default are compared by DynamicSetting.EqualsByProperties, and
            /// the names by an ordinal string compare in which two nulls are equal.
            /// </summary>
            public bool Equals(CacheSetting other) { return DynamicSetting.EqualsByProperties(((Key, Enums.DataType, object))this, ((Key, Enums.DataType, object))other) && Name == other.Name; }

            public static bool operator ==(CacheSetting left, CacheSetting right) { return left.Equals(right); }

            public static bool operator !=(CacheSetting left, CacheSetting right) { return !(left == right); }

            public override bool Equals(object obj) { return obj is CacheSetting && Equals((CacheSetting)obj); }

            /// <summary>
            /// Name is left out of the hash. Equal settings still hash alike, because Equals also
            /// requires equal names. The default value is hashed by value through
            /// DynamicSetting.GetHashCodeByValue.
            /// </summary>
            public override int GetHashCode()
            {
                var hashCode = -1938878420;
                hashCode = (hashCode * -1521134295) + UniqueKey.GetHashCode();
                hashCode = (hashCode * -1521134295) + DataType.GetHashCode();
                hashCode = (hashCode * -1521134295) + DynamicSetting.GetHashCodeByValue(Default);
                return hashCode;
            }
            #endregion

            #endregion
        }
    }
}
