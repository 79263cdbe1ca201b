using CalvoMex.Collections.EventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;

using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.MVVM;

namespace CalvoMex.EZAnything.Data.SettingProfiles
{
    /// <summary>
    /// <see cref="ICollection{T}"/> of <see cref="SettingProfile"/> identified by <see cref="SettingProfile.UniqueID"/>
    /// </summary>
    public class SettingProfileCollection : BindableBase, ICollection<SettingProfile>, IReadOnlyCollection<SettingProfile>, INotifyCollectionChanged
    {
        #region Fields

        /// <summary>
        /// Keyed by the profile identifier, so the collection holds at most one profile per
        /// identifier. Enumeration order is the dictionary's order, not the order of insertion.
        /// </summary>
        private readonly Dictionary<SettingProfile.ID, SettingProfile> _dictionary;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Collection wrapper around <see cref="Dictionary{TKey, TValue}"/>
        /// </summary>
        protected IDictionary<SettingProfile.ID, SettingProfile> Dictionary => this._dictionary;

        /// <summary>
        /// Total count of <see cref="SettingProfile"/>s in collection.
        /// </summary>
        public int Count => this._dictionary.Count;

        #endregion // Properties

        #region Indexers

        /// <summary>
        /// direct accessor for <see cref="SettingProfile"/> in collection.
        /// </summary>
        /// <param name="uniqueID"><see cref="SettingProfile.UniqueID"/>the key used to find <see cref="SettingProfile"/></param>
        public virtual SettingProfile this[SettingProfile.ID uniqueID] => this._dictionary[uniqueID];

        #endregion // Indexers

        #region Constructors

        /// <summary>
        /// Constructs manager by deserializing from previously stored tuples.
        /// </summary>
        /// <param name="indexProfileTuples">Data used to initialize the collection</param>
        protected SettingProfileCollection(IEnumerable<(SettingProfile.ID, DynamicSetting.Checksum, string, SettingProfile)> indexProfileTuples)
        {
            // The tuple's first item is used as the key and its fourth item as the profile. The
            // checksum and name items are ignored here. A duplicate key makes Add throw and leaves
            // the construction unfinished.
            this._dictionary = new Dictionary<SettingProfile.ID, SettingProfile>();

            foreach (var routeTuple in indexProfileTuples ?? Enumerable.Empty<(SettingProfile.ID, DynamicSetting.Checksum, string, SettingProfile)>())
            {
                this._dictionary.Add(routeTuple.Item1, routeTuple.Item4);
                // Every stored profile must be subscribed to both events so that its renames and
                // setting changes reach this collection. Remove, Replace and Clear undo exactly
                // these two subscriptions.
                routeTuple.Item4.IdentityChanged += this.Profile_IdentityChanged;
                routeTuple.Item4.SettingsChanged += this.Profile_SettingsChanged;
            }
        }

        /// <summary>
        /// Constructs collection from initial profiles.
        /// </summary>
        /// <param name="profiles">Initial profiles for collection.</param>
        public SettingProfileCollection(IEnumerable<SettingProfile> profiles = null)
        {
            // No notifications are raised during construction, because nobody can be listening
            // yet. A duplicate identifier throws from Dictionary.Add.
            this._dictionary = new Dictionary<SettingProfile.ID, SettingProfile>();

            foreach (var profile in profiles ?? Enumerable.Empty<SettingProfile>())
            {
                this._dictionary.Add(profile.UniqueID, profile);
                profile.IdentityChanged += this.Profile_IdentityChanged;
                profile.SettingsChanged += this.Profile_SettingsChanged;
            }
        }

        #endregion // Constructors

        #region Event Handlers

        /// <summary>
        /// Called when profile's identity has changed.
        /// </summary>
        /// <param name="profile">The <see cref="SettingProfile"/> in this collection which has a new identity.</param>
        /// <param name="eventArgs">Details outlining to changes made to <see cref="SettingProfile.Checksum"/> and <see cref="SettingProfile.Name"/></param>
        protected virtual void OnProfileIdentityChanged(SettingProfile profile, SettingProfile.IdentityChangedEventArgs eventArgs)
        {
            // The dictionary indexer throws KeyNotFoundException when the sender's identifier is
            // not stored here. The reference check rejects a different object that shares the same
            // identifier.
            if (!ReferenceEquals(this._dictionary[profile.UniqueID], profile))
            {
                throw new ArgumentException($"Unexpected sender.", nameof(profile));
            }

            // The event arguments must describe the profile's current state. A mismatch means the
            // handler saw stale or foreign arguments, and it throws instead of notifying.
            if (!(profile.Checksum == eventArgs.NewChecksum)
                || !(profile.Name == eventArgs.NewName))
            {
                throw new ArgumentException($"Unexpected event arguments.", nameof(eventArgs));
            }

            // Only an indexer change is raised. The set of members is unchanged, so no
            // CollectionChanged is sent.
            this.OnPropertyChanged("Item[]");
        }

        /// <summary>
        /// Called when the settings of a profile has changed.
        /// </summary>
        /// <param name="profile">The <see cref="SettingProfile"/> in this collection with <see cref="SettingProfile.Settings"/> that has changed.</param>
        /// <param name="eventArgs">Information detailing the changes.</param>
        protected virtual void OnProfileSettingsChanged(SettingProfile profile, DynamicSettingCollection.SettingsChangedEventArgs eventArgs)
        {
            // Applies the same sender check as the identity handler. An unknown identifier throws
            // KeyNotFoundException from the indexer.
            if (!ReferenceEquals(this._dictionary[profile.UniqueID], profile))
            {
                throw new ArgumentException($"Unexpected sender.", nameof(profile));
            }
        }
        /// <summary>
        /// A sender that is not a SettingProfile arrives as null, and the handler then throws
        /// NullReferenceException when it reads UniqueID.
        /// </summary>
        private void Profile_IdentityChanged(object sender, SettingProfile.IdentityChangedEventArgs e) => this.OnProfileIdentityChanged(sender as SettingProfile, e);
        private void Profile_SettingsChanged(object sender, DynamicSettingCollection.SettingsChangedEventArgs e) => this.OnProfileSettingsChanged(sender as SettingProfile, e);

        #endregion // Event Handlers

        #region Add

        /// <summary>
        /// Adds a <see cref="SettingProfile"/> to this manager while subscribing <see cref="Profile_SettingsChanged(object, DynamicSettingCollection.SettingsChangedEventArgs)"/>
        /// </summary>
        /// <param name="profile"><see cref="SettingProfile"/> to add</param>
        protected void AddProfile(SettingProfile.ID key, DynamicSetting.Checksum checksum, string name, SettingProfile profile)
        {
            if (profile is null) { throw new ArgumentNullException(nameof(profile)); }
            // A duplicate key is rejected before any state changes, so a failed add leaves the
            // collection and its subscriptions untouched.
            if (this._dictionary.ContainsKey(key)) { throw new ArgumentException($"Profile with this key: {key} has already been added.", nameof(key)); }

            this._dictionary.Add(key, profile);
            profile.IdentityChanged += this.Profile_IdentityChanged;
            profile.SettingsChanged += this.Profile_SettingsChanged;

            // Order of notifications: Count, then the indexer, then CollectionChanged. The
            // dictionary is already updated when any of them fire.
            this.OnPropertyChanged(nameof(Count));
            this.OnPropertyChanged("Item[]");
            this.OnCollectionAdded(profile);
        }

        /// <summary>
        /// Adds the <paramref name="profile"/> if not already added. Required by <see cref="ICollection{T}"/>
        /// </summary>
        /// <param name="profile">The <see cref="SettingProfile"/> to add</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentException"/>
        public virtual void Add(SettingProfile profile)
        {
            if (profile is null) { throw new ArgumentNullException(nameof(profile)); }
            // The profile is keyed by its own UniqueID. Adding a second object that carries the
            // same identifier throws here.
            if (this._dictionary.ContainsKey(profile.UniqueID)) { throw new ArgumentException($"Profile \"{profile.Name}\" with this Id: {profile.UniqueID} has already been added.", nameof(profile)); }

            AddProfile(profile.UniqueID, profile.Checksum, profile.Name, profile);
        }

        #endregion // Add

        #region Remove

        /// <summary>
        /// Unsubscribes <see cref="Profile_SettingsChanged(object, DynamicSettingCollection.SettingsChangedEventArgs)"/> and removes the <paramref name="profile"/> from this manager.
        /// </summary>
        /// <param name="profile"><see cref="SettingProfile"/> to remove</param>
        /// <returns>True if <paramref name="profile"/> was removed</returns>
        protected bool RemoveProfile(SettingProfile.ID key, DynamicSetting.Checksum checksum, string name, SettingProfile profile)
        {
            if (profile is null) { throw new ArgumentNullException(nameof(profile)); }

            if (this._dictionary.TryGetValue(key, out var subject))
            {
                // Unsubscribes the stored instance, not the argument, because the stored one is
                // the object that holds this collection's handlers.
                subject.SettingsChanged -= this.Profile_SettingsChanged;
                subject.IdentityChanged -= this.Profile_IdentityChanged;
                this._dictionary.Remove(key);
                this.OnPropertyChanged(nameof(Count));
                this.OnPropertyChanged("Item[]");
                // The Remove notification carries the instance that was actually stored.
                this.OnCollectionRemoved(subject);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the <paramref name="profile"/> if not already removed. Required by <see cref="ICollection{T}"/>
        /// </summary>
        /// <param name="profile">The <see cref="SettingProfile"/> to remove</param>
        /// <exception cref="ArgumentNullException"/>
        public virtual bool Remove(SettingProfile profile)
        {
            if (profile is null) { throw new ArgumentNullException(nameof(profile)); }

            // Removal goes by UniqueID alone, so a different object with the same identifier
            // removes the stored profile.
            return RemoveProfile(profile.UniqueID, profile.Checksum, profile.Name, profile);
        }

        #endregion // Remove

        #region Replace

        /// <summary>
        /// Replaces a previous profile for another.
        /// </summary>
        /// <param name="key">Same as <see cref="SettingProfile.UniqueID"/> for <paramref name="replaced"/></param>
        /// <param name="oldChecksum"><see cref="SettingProfile.Checksum"/> for <paramref name="replaced"/></param>
        /// <param name="oldName"><see cref="SettingProfile.Name"/> for <paramref name="replaced"/></param>
        /// <param name="replaced">The profile which is replaced by <paramref name="profile"/></param>
        /// <param name="newChecksum"><see cref="SettingProfile.Checksum"/> for <paramref name="profile"/></param>
        /// <param name="newName"><see cref="SettingProfile.Name"/> for <paramref name="profile"/></param>
        /// <param name="profile">The new profile which replaces <paramref name="replaced"/></param>
        /// <returns>True if the <paramref name="profile"/> replaced <paramref name="replaced"/> in <see cref="_dictionary"/></returns>
        protected bool ReplaceProfile(SettingProfile.ID key, DynamicSetting.Checksum oldChecksum, string oldName, SettingProfile replaced, DynamicSetting.Checksum newChecksum, string newName, SettingProfile profile)
        {
            if (profile is null) { throw new ArgumentNullException(nameof(profile)); }
            if (replaced is null) { throw new ArgumentNullException(nameof(replaced)); }

            // Throws if the key is absent or holds a different object than the one being replaced.
            if (!this.Dictionary.ContainsKey(key) || !ReferenceEquals(this.Dictionary[key], replaced))
            {
                throw new ArgumentException($"{nameof(replaced)} is not stored under {nameof(key)}.");
            }

            // Replacing a profile with itself makes no change and raises no notifications.
            if (ReferenceEquals(replaced, profile))
            {
                return false;
            }
            // The handlers move from the old object to the new one, so only the stored profile
            // ever notifies this collection.
            replaced.SettingsChanged -= this.Profile_SettingsChanged;
            replaced.IdentityChanged -= this.Profile_IdentityChanged;
            this._dictionary[key] = profile;
            profile.IdentityChanged += this.Profile_IdentityChanged;
            profile.SettingsChanged += this.Profile_SettingsChanged;

            this.OnPropertyChanged("Item[]");
            this.OnCollectionReplaced(profile, replaced);

            return true;
        }

        /// <summary>
        /// Replaces <paramref name="profile"/> if its <see cref="SettingProfile.UniqueID"/> matches a <see cref="SettingProfile"/> in collection. Required by <see cref="ICollection{T}"/>
        /// </summary>
        /// <param name="profile">The <see cref="SettingProfile"/> to replace by <see cref="SettingProfile.UniqueID"/></param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentException"/>
        public virtual bool Replace(SettingProfile profile)
        {
            if (profile is null) { throw new ArgumentNullException(nameof(profile)); }

            // When the identifier is not present, this adds the profile and returns false. The
            // false result means "added", not "failed".
            if (this._dictionary.TryGetValue(profile.UniqueID, out var replaced))
            {
                return ReplaceProfile(profile.UniqueID, replaced.Checksum, replaced.Name, replaced, profile.Checksum, profile.Name, profile);
            }
            else
            {
                AddProfile(profile.UniqueID, profile.Checksum, profile.Name, profile);
                return false;
            }
        }

        #endregion // Replace

        #region Clear

        /// <summary>
        /// Clears all <see cref="SettingProfile"/> from this manager.
        /// </summary>
        public virtual void Clear()
        {
            // The values are copied first because the dictionary is about to be cleared, and the
            // reset event still needs the removed profiles.
            var removed = this._dictionary.Values.ToArray();

            foreach (var rm in removed)
            {
                rm.SettingsChanged -= this.Profile_SettingsChanged;
                rm.IdentityChanged -= this.Profile_IdentityChanged;
            }

            this._dictionary.Clear();
            this.OnPropertyChanged(nameof(Count));
            this.OnPropertyChanged("Item[]");
            // Raised even when the collection was already empty. In that case a plain Reset is
            // sent.
            this.OnCollectionReset(removed);
        }

        #endregion // Clear

        #region Contains

        /// <summary>
        /// Takes the input <paramref name="profile"/> and compares with value stored in dictionary retrieved with <paramref name="key"/>
        /// </summary>
        /// <returns>True if <paramref name="profile"/> is contained within this collection</returns>
        protected bool ContainsProfile(SettingProfile.ID key, SettingProfile profile)
        {
            if (profile is null) { throw new ArgumentNullException(nameof(profile)); }

            // Finds the stored profile by key, then compares it with object-level Equals. The
            // result therefore depends on how SettingProfile defines Equals, not only on the
            // identifier.
            return this.TryGetProfile(key, out var subject) && subject.Equals((object)profile);
        }

        /// <summary>
        /// Checks if <paramref name="profile"/> was previously added. Required by <see cref="ICollection{T}"/>
        /// </summary>
        /// <param name="profile">The <see cref="SettingProfile"/> to check for</param>
        /// <exception cref="ArgumentNullException"/>
        /// <returns>True if <paramref name="profile"/> matches the <see cref="SettingProfile"/> retrieved by searching for <see cref="SettingProfile.UniqueID"/> in this collection</returns>
        public virtual bool Contains(SettingProfile profile)
        {
            if (profile is null) { throw new ArgumentNullException(nameof(profile)); }

            return this.ContainsProfile(profile.UniqueID, profile);
        }

        /// <summary>
        /// Checks if a <see cref="SettingProfile"/> with <paramref name="uniqueID"/> was previously added
        /// </summary>
        /// <param name="uniqueID"><see cref="SettingProfile.UniqueID"/> to reference <see cref="SettingProfile"/></param>
        /// <returns>True if a <see cref="SettingProfile"/> stored with <paramref name="uniqueID"/></returns>
        public virtual bool Contains(SettingProfile.ID uniqueID)
        {
            return this._dictionary.ContainsKey(uniqueID);
        }

        /// <summary>
        /// Accessor for the <see cref="SettingProfile"/> stored with a known <paramref name="uniqueID"/>
        /// </summary>
        /// <param name="uniqueID"><see cref="SettingProfile.UniqueID"/> to reference <see cref="SettingProfile"/></param>
        /// <param name="value">The <see cref="SettingProfile"/> found in collection</param>
        /// <returns>True if a <see cref="SettingProfile"/> stored with <paramref name="uniqueID"/></returns>
        public virtual bool TryGetProfile(SettingProfile.ID uniqueID, out SettingProfile value)
        {
            return this._dictionary.TryGetValue(uniqueID, out value);
        }

        #endregion // Contains

        #region IStorageStream Copy

        /// <summary>
        /// Copies the <paramref name="index"/> indexed cell of the collection
        /// to the <paramref name="array"/>. The <paramref name="array"/> is expected
        /// to be the same size as the <see cref="_dictionary"/>. The <paramref name="index"/> specifies
        /// the cell of the dictionary to start with.
        /// </summary>
        /// <param name="array">{<see cref="SettingProfile"/>[<see cref="Count"/>]}. to copy collection's values into.</param>
        /// <param name="index">Where in <paramref name="array"/> the copy will start from. &lt; <see cref="Count"/></param>
        public void CopyTo(SettingProfile[] array, int index)
        {
            if (array == null) { throw new ArgumentNullException(nameof(array)); }
            if (index < 0) { throw new ArgumentOutOfRangeException(nameof(index), index, $"Less than 0."); }
            // Requires room for all values after the start index. For example, 3 profiles starting
            // at index 2 need an array of length at least 5.
            if (array.Length < this._dictionary.Values.Count + index) { throw new ArgumentException($"More settings than can fit in array starting from {nameof(index)}."); }

            this._dictionary.Values.CopyTo(array, index);
        }

        #endregion // IStorageStream Copy

        #region IEnumerable

        public IEnumerator<SettingProfile> GetEnumerator()
        {
            // Enumerates the dictionary directly. Changing the collection while iterating throws
            // InvalidOperationException.
            return this._dictionary.Values.GetEnumerator();
        }

        #endregion // IEnumerable

        #region INotifyCollectionChanged

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs eventArgs)
        {
            CollectionChanged?.Invoke(this, eventArgs);
        }

        private void OnCollectionAdded(params SettingProfile[] addedProfiles)
        {
            // The Add and Remove notifications carry a list of items with no index, so a listener
            // cannot rely on item positions.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedProfiles));
        }

        private void OnCollectionRemoved(params SettingProfile[] removedProfiles)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedProfiles));
        }

        private void OnCollectionReplaced(SettingProfile newProfile, SettingProfile oldProfile)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newProfile, oldProfile));
        }

        private void OnCollectionReset(params SettingProfile[] clearedProfiles)
        {
            // A non-empty clear sends the cleared items in a custom args type. An empty clear
            // sends the standard Reset action.
            if (clearedProfiles.Any()) // If any profiles were removed then pass them along, otherwise just reset the collection.
            {
                OnCollectionChanged(new NotifyCollectionClearedEventArgs(clearedProfiles));
                return;
            }

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion // INotifyCollectionChanged

        #region IEnumerable

        /// <summary>
        /// The collection is writable through ICollection, so IsReadOnly is always false.
        /// </summary>
        bool ICollection<SettingProfile>.IsReadOnly => false;
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();

        #endregion // IEnumerable
    }
}
