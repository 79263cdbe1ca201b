/*
 * Exposes a DynamicSettingCollection as a read-only collection keyed by DynamicSettingInfo.Key,
 * forwarding lookups, counts, enumeration and the checksum to the wrapped collection. The
 * constructor subscribes to the collection's property, collection and settings events. The
 * handlers raise each event again with the lookup as sender, so binding code can watch the lookup
 * without holding the collection itself.
 */
namespace CalvoMex.EZAnything.Data.DynamicSettings
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;

    using MVVM;

    public class DynamicSettingLookup : BindableBase, IReadOnlyCollection<DynamicSetting>, INotifyCollectionChanged
    {
        /// <summary>
        /// The only state; every member reads through it, so changes to the collection show up here
        /// at once.
        /// </summary>
        private readonly DynamicSettingCollection _collection;

        #region Collection Members

        public IEnumerable<DynamicSettingInfo.Key> Keys => _collection.Keys;

        public Int32 Count => _collection.Count;

        public DynamicSetting this[DynamicSettingInfo.Key uniqueKey] => _collection[uniqueKey];

        public DynamicSetting.Checksum Checksum => _collection.Checksum;

        /// <summary>
        /// Rejects null before subscribing to any event.
        /// </summary>
        public DynamicSettingLookup(DynamicSettingCollection settings)
        {
            _collection = settings ?? throw new ArgumentNullException(nameof(settings));
            _collection.PropertyChanged += _collection_PropertyChanged;
            _collection.CollectionChanged += _collection_CollectionChanged;
            _collection.SettingsChanged += _collection_SettingsChanged;
        }

        /// <summary>
        /// Builds a fresh collection from the sequence; the lookup keeps it private, so no caller
        /// gets a handle through which to change it.
        /// </summary>
        public DynamicSettingLookup(IEnumerable<DynamicSetting> settings)
            : this(new DynamicSettingCollection(settings)) { }

        public Boolean ContainsKey(DynamicSettingInfo.Key key) => _collection.ContainsKey(key);

        public Boolean TryGetValue(DynamicSettingInfo.Key key, out DynamicSetting value) => _collection.TryGetValue(key, out value);

        public IEnumerator<DynamicSetting> GetEnumerator() => _collection.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)_collection).GetEnumerator();

        #region Collection Events

        /// <summary>
        /// Re-raises the collection's property change under the same property name, now from the
        /// lookup.
        /// </summary>
        private void _collection_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName, false);
        }

        private void _collection_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            OnCollectionChanged(e);
        }

        private void _collection_SettingsChanged(Object sender, DynamicSettingCollection.SettingsChangedEventArgs e)
        {
            OnSettingsChanged(e);
        }

        #endregion

        #endregion

        #region DynamicSetting Events

        /// <summary>
        /// Raised with the lookup as sender whenever the wrapped collection raises SettingsChanged,
        /// carrying the same event arguments.
        /// </summary>
        public event EventHandler<DynamicSettingCollection.SettingsChangedEventArgs> SettingsChanged;

        private void OnSettingsChanged(DynamicSettingCollection.SettingsChangedEventArgs eventArgs) => SettingsChanged?.Invoke(this, eventArgs);

        /// <summary>
        /// Deferral is handled entirely by the wrapped collection; the lookup only relays whatever
        /// SettingsChanged events the collection raises afterwards.
        /// </summary>
        public IDisposable DeferSettingsChanged() => _collection.DeferSettingsChanged();

        #endregion

        #region Collection Events

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs eventArgs) => CollectionChanged?.Invoke(this, eventArgs);

        #endregion
    }
}
