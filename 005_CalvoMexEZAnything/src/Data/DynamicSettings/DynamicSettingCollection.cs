/*
 * Keeps a set of DynamicSetting objects keyed by their UniqueKey, tracks a running Checksum over
 * them, and reports changes through three channels. PropertyChanged covers Count, Keys and Item[],
 * CollectionChanged covers membership, and SettingsChanged covers membership and value edits
 * alike. Add, Remove, Replace and Reset change the dictionary, adjust or recompute the checksum,
 * then raise SettingsChanged before the property and collection notifications. Each stored
 * setting's ValueChanged is subscribed while it is held, so in-place edits also move the checksum
 * and raise SettingsChanged. While a deferral from DeferSettingsChanged is open, SettingsChanged
 * reports are merged per key in a shared deferrer and raised once, as a net change, when the last
 * handle is disposed.
 */
using CalvoMex.Collections.EventArgs;
using CalvoMex.Data;
using CalvoMex.Extensions;
using CalvoMex.MVVM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace CalvoMex.EZAnything.Data.DynamicSettings
{
	/// <summary>
	/// Membership is by UniqueKey, so two settings with the same key can never be held at once,
	/// even as distinct instances.
	/// </summary>
	public class DynamicSettingCollection : BindableBase, ICollection<DynamicSetting>, IReadOnlyCollection<DynamicSetting>, INotifyCollectionChanged
	{
		/// <summary>
		/// Single store of the settings; every member reads or writes through it, and each value
		/// held here has DynamicSetting_ValueChanged attached.
		/// </summary>
		private readonly Dictionary<DynamicSettingInfo.Key, DynamicSetting> _dictionary;
		/// <summary>
		/// Running checksum of all stored settings, kept in step by Include, Without and Update on
		/// each change rather than recomputed, except at construction and in Reset.
		/// </summary>
		private DynamicSetting.Checksum _checksum;

		#region Properties

		public int Count => _dictionary.Count;
		bool ICollection<DynamicSetting>.IsReadOnly => false;

		/// <summary>
		/// Live view of the dictionary keys, not a snapshot; enumerating it while the collection
		/// changes throws, as with any Dictionary view.
		/// </summary>
		public IReadOnlyCollection<DynamicSettingInfo.Key> Keys => _dictionary.Keys;
		/// <summary>
		/// Throws KeyNotFoundException for an absent key; use TryGetValue when presence is unknown.
		/// </summary>
		public DynamicSetting this[DynamicSettingInfo.Key uniqueKey] => _dictionary[uniqueKey];

		/// <summary>
		/// Every mutation after construction writes through BindableBase.SetValue, while the
		/// constructor sets the field directly.
		/// </summary>
		public DynamicSetting.Checksum Checksum { get => _checksum; private set => SetValue(ref _checksum, value); }

		#endregion Properties

		public DynamicSettingCollection(IEnumerable<DynamicSetting> settings)
		{
			// A null sequence gives an empty collection; ToDictionary throws ArgumentException if
			// two settings share a UniqueKey.
			_dictionary = settings?.ToDictionary(s => s.UniqueKey) ?? new Dictionary<DynamicSettingInfo.Key, DynamicSetting>();
			// Full calculation sets the baseline that later Include, Without and Update calls
			// adjust.
			_checksum = DynamicSetting.Checksum.Calculate(_dictionary.Values);
			// Subscribes each initial setting so its later edits update the checksum and raise
			// SettingsChanged; no events are raised for the initial contents.
			_dictionary.Values.ForEach(s => s.ValueChanged += DynamicSetting_ValueChanged);
		}

		public DynamicSettingCollection() : this(null) { }

		/// <summary>
		/// Duplicate keys are rejected rather than overwritten; Replace is the way to swap the
		/// instance under an existing key.
		/// </summary>
		public void Add(DynamicSetting setting)
		{
			if (setting is null)
				throw new ArgumentNullException(nameof(setting));

			if (_dictionary.ContainsKey(setting.UniqueKey))
				throw new ArgumentException($"Setting with this unique key: {setting.UniqueKey} has already been added.", nameof(setting));

			_dictionary.Add(setting.UniqueKey, setting);
			// A setting is watched only while stored; Remove, Replace and Reset detach it again.
			setting.ValueChanged += DynamicSetting_ValueChanged;

			// Checksum is updated before any notification so SettingsChanged handlers and the
			// event args see the new total.
			Checksum = Checksum.Include(setting.Yield());

			// Raised at once, or recorded by an open deferral, before PropertyChanged and
			// CollectionChanged.
			OnSettingAdded(setting);

			OnPropertyChanged(nameof(Count));
			OnPropertyChanged(nameof(Keys));
			// "Item[]" is the name WPF bindings use for the indexer, so indexed bindings refresh.
			OnPropertyChanged("Item[]");

			OnCollectionAdded(setting);
		}

		/// <summary>
		/// Removes only when the instance stored under the key is this exact object; another
		/// instance with the same key leaves the collection unchanged and returns false.
		/// </summary>
		public bool Remove(DynamicSetting setting)
		{
			if (setting is null)
				throw new ArgumentNullException(nameof(setting));

			return Remove(setting.UniqueKey, setting);
		}

		/// <summary>
		/// Removes whatever instance is stored under the key; passing null as the expected value
		/// turns off the identity check.
		/// </summary>
		public bool Remove(DynamicSettingInfo.Key key) => Remove(key, null);

		private bool Remove(DynamicSettingInfo.Key key, object value)
		{
			// Succeeds only if the key exists, the stored instance is reference-equal to value
			// when one is given, and the dictionary removal succeeds; setting == value compares
			// references because value is typed object.
			bool removed = _dictionary.TryGetValue(key, out var setting);
			removed &= (value is null || setting == value) && _dictionary.Remove(key);

			if (removed)
			{
				// Detaching first stops a removed setting's later edits from moving this
				// collection's checksum or raising its events.
				setting.ValueChanged -= DynamicSetting_ValueChanged;

				Checksum = Checksum.Without(setting.Yield());

				OnSettingRemoved(setting);

				OnPropertyChanged(nameof(Count));
				OnPropertyChanged(nameof(Keys));
				OnPropertyChanged("Item[]");

				OnCollectionRemoved(setting);
			}

			return removed;
		}

		/// <summary>
		/// Returns true only when an existing entry was swapped for a different instance; the same
		/// instance returns false with no events, and an absent key falls through to Add.
		/// </summary>
		public bool Replace(DynamicSetting setting)
		{
			if (setting is null)
				throw new ArgumentNullException(nameof(setting));

			if (_dictionary.TryGetValue(setting.UniqueKey, out var oldSetting))
			{
				// The cast to object forces a reference comparison, so an equal but distinct
				// instance still counts as a replacement.
				if ((object)setting == oldSetting) return false;

				oldSetting.ValueChanged -= DynamicSetting_ValueChanged;

				_dictionary[setting.UniqueKey] = setting;
				setting.ValueChanged += DynamicSetting_ValueChanged;

				// Checksum moves from the old instance's value to the new one under the shared
				// key, using the new setting's DataType.
				Checksum = Checksum.Update(setting.UniqueKey, setting.DataType, oldSetting.Value, setting.Value);

				OnSettingReplaced(setting, oldSetting);

				// Count and Keys are unchanged by a swap, so only the indexer is refreshed.
				OnPropertyChanged("Item[]");

				OnCollectionReplaced(setting, oldSetting);

				return true;
			}

			// An absent key is an ordinary Add with Add notifications; the false result signals
			// that nothing was replaced.
			Add(setting);
			return false;
		}

		/// <summary>
		/// Clear is a Reset to nothing, so it raises a Remove change per old setting and a cleared
		/// collection event.
		/// </summary>
		public void Clear() => Reset(Enumerable.Empty<DynamicSetting>());

		/// <summary>
		/// Replaces all contents in one step; settings must not be null or repeat a key, since
		/// Dictionary.Add throws on a duplicate.
		/// </summary>
		public void Reset(IEnumerable<DynamicSetting> settings)
		{
			// Snapshot is taken before clearing because Values is a live view; the array feeds
			// both the change diff and the reset event.
			var oldSettings = _dictionary.Values.ToArray();

			_dictionary.Values.ForEach(s => s.ValueChanged -= DynamicSetting_ValueChanged);
			_dictionary.Clear();
			foreach (var setting in settings)
			{
				_dictionary.Add(setting.UniqueKey, setting);
				setting.ValueChanged += DynamicSetting_ValueChanged;
			}

			// Recomputed in full rather than adjusted, since any number of entries may have
			// changed.
			Checksum = DynamicSetting.Checksum.Calculate(_dictionary.Values);

			// Pairs new and old settings by UniqueKey: a lone new setting becomes an Add, a lone
			// old one a Remove carrying its current value, and a key in both a Replace from the
			// old instance. Example: old {A, B} and new {B2, C}, where B2 shares B's key, give
			// Remove A, Replace B with B2 and Add C.
			OnSettingsChanged(new SettingsChangedEventArgs(Checksum, _dictionary.Values.FullJoin(oldSettings, s => s.UniqueKey,
				added => new SettingsChangedEventArgs.SettingChange(added),
				removed => new SettingsChangedEventArgs.SettingChange(removed, removed.AsDataTypeValue()),
				(added, removed) => new SettingsChangedEventArgs.SettingChange(added, removed, removed.AsDataTypeValue()))));

			OnPropertyChanged(nameof(Count));
			OnPropertyChanged(nameof(Keys));
			OnPropertyChanged("Item[]");

			// Raised last, after PropertyChanged, as in the other mutators.
			OnCollectionReset(oldSettings);
		}

		/// <summary>
		/// Matches by identity like Remove: true only if this exact instance is stored under its
		/// key.
		/// </summary>
		public bool Contains(DynamicSetting setting)
		{
			if (setting is null)
				throw new ArgumentNullException(nameof(setting));

			return TryGetValue(setting.UniqueKey, out var value) && (object)value == setting;
		}

		public bool ContainsKey(DynamicSettingInfo.Key key) => _dictionary.ContainsKey(key);

		public bool TryGetValue(DynamicSettingInfo.Key key, out DynamicSetting value) => _dictionary.TryGetValue(key, out value);

		public void CopyTo(DynamicSetting[] array, int index)
		{
			if (array is null)
				throw new ArgumentNullException(nameof(array));

			if (index < 0)
				throw new ArgumentOutOfRangeException(nameof(index), index, "Less than 0.");

			// Example: 3 settings into an array of length 5 at index 3 need 6 slots and throw; at
			// index 2 they fit exactly.
			if (array.Length < (_dictionary.Values.Count + index))
				throw new ArgumentException("More settings than can fit in array starting from index.");

			_dictionary.Values.CopyTo(array, index);
		}

		/// <summary>
		/// Enumerates the live values view, so changing the collection during enumeration throws.
		/// </summary>
		public IEnumerator<DynamicSetting> GetEnumerator() => _dictionary.Values.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		#region Events

		/// <summary>
		/// Fires only for settings currently stored, since each is unsubscribed on removal,
		/// replacement or reset.
		/// </summary>
		private void DynamicSetting_ValueChanged(object sender, DynamicSetting.ValueChangedEventArgs e)
		{
			// Sender must be the setting itself; the new value is read from it, while the old
			// value comes from the event args.
			if (!(sender is DynamicSetting setting))
				throw new ArgumentException("Unexpected sender.");

			// Checksum moves from the old value to the new one before the change is reported, so
			// handlers see the updated total.
			Checksum = Checksum.Update(setting.UniqueKey, setting.DataType, e.OldValue, setting.Value);
			// The old value is rebuilt with the event's DataType to form the Before side of a
			// Value change.
			OnSettingValueChanged(setting, new DataTypeValue(e.DataType, e.OldValue));
		}

		#region Value based changes

		/// <summary>
		/// Carries the collection's checksum at the time of raising plus one SettingChange per
		/// affected key.
		/// </summary>
		public class SettingsChangedEventArgs : System.EventArgs
		{
			public DynamicSetting.Checksum Checksum { get; }
			public IReadOnlyDictionary<DynamicSettingInfo.Key, SettingChange> SettingChanges { get; }

			public SettingsChangedEventArgs(DynamicSetting.Checksum checksum, IEnumerable<SettingChange> settingChanges)
			{
				if (settingChanges is null)
					throw new ArgumentNullException(nameof(settingChanges));

				Checksum = checksum;
				// ToDictionary throws if two changes share a UniqueKey, so each key appears at
				// most once per event; the copy is wrapped read-only.
				SettingChanges = new System.Collections.ObjectModel.ReadOnlyDictionary<DynamicSettingInfo.Key, SettingChange>(settingChanges.ToDictionary(sc => sc.UniqueKey));
			}

			public SettingsChangedEventArgs(DynamicSetting.Checksum checksum, params SettingChange[] settingChanges) : this(checksum, (IEnumerable<SettingChange>)settingChanges) { }

			/// <summary>
			/// Records one key's state before and after a change; default(SettingChange) has Kind
			/// Default and two empty sides, meaning no change.
			/// </summary>
			public struct SettingChange : IEquatable<SettingChange>
			{
				/// <summary>
				/// Replace is Value, Add and Remove combined, so a flag test for Add or Remove also
				/// matches Replace; the switches in this file compare exact values instead.
				/// </summary>
				[Flags]
				public enum ChangeKind
				{
					Default = 0b0000,
					Value = 0b0001,
					Add = 0b0010,
					Remove = 0b0100,
					Replace = 0b0111
				}

				public readonly ChangeKind Kind;
				public readonly DynamicSettingInfo.Key UniqueKey;
				/// <summary>
				/// An empty Changeables, one with a null Setting, marks the side where the setting
				/// is absent: Before for an Add, After for a Remove.
				/// </summary>
				public readonly Changeables Before;
				public readonly Changeables After;

				/// <summary>
				/// Add record: After holds the setting and its current value.
				/// </summary>
				public SettingChange(DynamicSetting added)
				{
					Kind = ChangeKind.Add;
					UniqueKey = added?.UniqueKey ?? throw new ArgumentNullException(nameof(added));
					Before = new Changeables();
					After = new Changeables { Setting = added, Value = added.AsDataTypeValue() };
				}

				/// <summary>
				/// Remove record: oldValue must share the setting's DataType, else
				/// ArgumentException.
				/// </summary>
				public SettingChange(DynamicSetting removed, DataTypeValue oldValue)
				{
					Kind = ChangeKind.Remove;
					UniqueKey = removed?.UniqueKey ?? throw new ArgumentNullException(nameof(removed));
					Before = new Changeables { Setting = removed, Value = oldValue.DataType != removed.DataType ? throw new ArgumentException($"DataType of removed and oldValue don't match.") : oldValue };
					After = new Changeables();
				}

				/// <summary>
				/// Value record: the same instance on both sides, with both values matching the
				/// setting's DataType.
				/// </summary>
				public SettingChange(DynamicSetting setting, DataTypeValue oldValue, DataTypeValue newValue)
				{
					Kind = ChangeKind.Value;
					UniqueKey = setting?.UniqueKey ?? throw new ArgumentNullException(nameof(setting));
					Before = new Changeables { Setting = setting, Value = oldValue.DataType != setting.DataType ? throw new ArgumentException($"DataType of setting and oldValue don't match.") : oldValue };
					After = new Changeables { Setting = setting, Value = newValue.DataType != setting.DataType ? throw new ArgumentException($"DataType of setting and newValue don't match.") : newValue };
				}

				/// <summary>
				/// Replace record: both instances must be non-null and share a UniqueKey; the new
				/// side takes the new setting's current value, the old side the given oldValue.
				/// </summary>
				public SettingChange(DynamicSetting newSetting, DynamicSetting oldSetting, DataTypeValue oldValue)
				{
					Kind = ChangeKind.Replace;
					Before.Setting = oldSetting ?? throw new ArgumentNullException(nameof(oldSetting));
					After.Setting = newSetting ?? throw new System.ArgumentNullException(nameof(newSetting));
					After.Value = newSetting.AsDataTypeValue();
					Before.Value = oldValue.DataType != oldSetting.DataType ? throw new ArgumentException("DataType of oldSetting and oldValue don't match.") : oldValue;
					UniqueKey = newSetting.UniqueKey == oldSetting.UniqueKey ? newSetting.UniqueKey : throw new ArgumentException("oldSetting and newSetting must have same UniqueKey.");
				}

				/// <summary>
				/// Infers Kind from which sides hold a setting. Example: an empty Before and After
				/// {S, 5} give Add; S on both sides gives Value; two distinct instances with one
				/// key give Replace. Throws when both sides are empty, the keys differ, or a side's
				/// Value DataType differs from its Setting's.
				/// </summary>
				public SettingChange(Changeables before, Changeables after)
				{
					// Reference comparison through object decides whether both sides are the same
					// instance.
					if ((object)before.Setting == after.Setting)
					{
						if (before.Setting is null)
							throw new ArgumentException("Setting of before and after cannot both be null.");

						if (before.Value.DataType != after.Value.DataType)
							throw new ArgumentException("DataType of Value in before and after don't match.");

						Kind = ChangeKind.Value;
						UniqueKey = after.Setting.UniqueKey;
					}
					else
					{
						Kind = before.Setting is null ? ChangeKind.Add : after.Setting is null ? ChangeKind.Remove : ChangeKind.Replace;
						UniqueKey = before.Setting is null ? after.Setting.UniqueKey :
									after.Setting is null ? before.Setting.UniqueKey :
									after.Setting.UniqueKey != before.Setting.UniqueKey ? throw new ArgumentException("Setting of before and after must have same UniqueKey.") : after.Setting.UniqueKey;
					}

					Before = before.Setting is null || before.Setting.DataType == before.Value.DataType ? before : throw new ArgumentException("DataType of Setting and Value in before don't match.");
					After = after.Setting is null || after.Setting.DataType == after.Value.DataType ? after : throw new ArgumentException("DataType of Setting and Value in after don't match.");
				}

				/// <summary>
				/// Non-throwing counterpart of the constructor, used when merging deferred changes:
				/// cases the constructor would reject (both sides empty, different keys, a DataType
				/// mismatch) yield default(SettingChange), which IsChange reports as no change.
				/// </summary>
				public static SettingChange CreateOrDefault(Changeables before, Changeables after)
				{
					if ((object)before.Setting == after.Setting)
					{
						if (before.Setting is null)
							return new SettingChange();
					}
					else if (before.Setting is DynamicSetting _before && after.Setting is DynamicSetting _after && _before.UniqueKey != _after.UniqueKey)
						return new SettingChange();

					return (before.Setting is null || before.Setting.DataType == before.Value.DataType) &&
							(after.Setting is null || after.Setting.DataType == after.Value.DataType) ?
							new SettingChange(before, after) :
							new SettingChange();
				}

				/// <summary>
				/// False when both sides hold the same instance with equal values, or both are
				/// empty; the deferrer uses this to drop changes that cancel out. Example: Value 1
				/// to 2 merged with 2 to 1 gives Before {A, 1} and After {A, 1}, so IsChange is
				/// false.
				/// </summary>
				public bool IsChange => Before != After;

				public override string ToString() => $"{this.UniqueKey} - ({this.Kind}) {{{Before}}} ==> {{{After}}}";

				public override bool Equals(object obj) => obj is SettingChange other && this.Equals(other);

				/// <summary>
				/// Compares all four fields; the two sides use Changeables equality, which is by
				/// setting identity and value.
				/// </summary>
				public bool Equals(SettingChange other)
				{
					return this.Kind == other.Kind &&
						   this.UniqueKey.Equals(other.UniqueKey) &&
						   this.Before.Equals(other.Before) &&
						   this.After.Equals(other.After);
				}

				/// <summary>
				/// Combines the same four fields that Equals compares, so equal changes hash alike.
				/// </summary>
				public override int GetHashCode()
				{
					var hashCode = -337464844;
					hashCode = hashCode * -1521134295 + Kind.GetHashCode();
					hashCode = hashCode * -1521134295 + UniqueKey.GetHashCode();
					hashCode = hashCode * -1521134295 + Before.GetHashCode();
					hashCode = hashCode * -1521134295 + After.GetHashCode();
					return hashCode;
				}

				public static bool operator ==(SettingChange left, SettingChange right) => left.Equals(right);

				public static bool operator !=(SettingChange left, SettingChange right) => !(left == right);

				/// <summary>
				/// One side of a change; a null Setting means the setting is absent on that side.
				/// </summary>
				public struct Changeables : IEquatable<Changeables>
				{
					public DynamicSetting Setting;
					public DataTypeValue Value;

					public override string ToString() => Setting is null ? "No Setting" : $"{Setting.Name} - ({Value.DataType}) {Value}";

					public override bool Equals(object obj) => obj is Changeables other && this.Equals(other);

					/// <summary>
					/// Setting compares by reference through the object cast; Value compares
					/// through EqualityComparer&lt;object&gt;, and so through DataTypeValue's
					/// Equals.
					/// </summary>
					public bool Equals(Changeables other) => (object)this.Setting == other.Setting && EqualityComparer<object>.Default.Equals(this.Value, other.Value);

					public override int GetHashCode()
					{
						var hashCode = -307582611;
						hashCode = hashCode * -1521134295 + EqualityComparer<DynamicSetting>.Default.GetHashCode(Setting);
						hashCode = hashCode * -1521134295 + EqualityComparer<object>.Default.GetHashCode(Value);
						return hashCode;
					}

					public static bool operator ==(Changeables left, Changeables right) => left.Equals(right);

					public static bool operator !=(Changeables left, Changeables right) => !(left == right);
				}
			}

			public static SettingsChangedEventArgs Create(DynamicSetting.Checksum checksum, DynamicSetting added) => new SettingsChangedEventArgs(checksum, new SettingChange(added));

			public static SettingsChangedEventArgs Create(DynamicSetting.Checksum checksum, DynamicSetting removed, DataTypeValue oldValue) =>
				new SettingsChangedEventArgs(checksum, new SettingChange(removed, oldValue));

			public static SettingsChangedEventArgs Create(DynamicSetting.Checksum checksum, DynamicSetting setting, DataTypeValue oldValue, DataTypeValue newValue) =>
				new SettingsChangedEventArgs(checksum, new SettingChange(setting, oldValue, newValue));

			public static SettingsChangedEventArgs Create(DynamicSetting.Checksum checksum, DynamicSetting newSetting, DynamicSetting oldSetting, DataTypeValue oldValue) =>
				new SettingsChangedEventArgs(checksum, new SettingChange(newSetting, oldSetting, oldValue));
		}

		/// <summary>
		/// Lets listeners subscribe to SettingsChanged through weak references, so a collection
		/// does not keep its subscribers alive; it follows the standard WPF WeakEventManager
		/// pattern.
		/// </summary>
		public class SettingsChangedWeakEventManager : WeakEventManager
		{
			private SettingsChangedWeakEventManager() { }

			/// <summary>
			/// Fetches the manager registered for this type, creating and registering one on first
			/// use.
			/// </summary>
			private static SettingsChangedWeakEventManager CurrentManager
			{
				get
				{
					var manager = GetCurrentManager(typeof(SettingsChangedWeakEventManager)) as SettingsChangedWeakEventManager;
					if (manager is null)
					{
						manager = new SettingsChangedWeakEventManager();
						SetCurrentManager(typeof(SettingsChangedWeakEventManager), manager);
					}
					return manager;
				}
			}

			/// <summary>
			/// Both arguments are required; the first handler for a source makes the base class
			/// call StartListening on it.
			/// </summary>
			public static void AddHandler(DynamicSettingCollection source, EventHandler<SettingsChangedEventArgs> handler)
			{
				if (source is null)
					throw new ArgumentNullException(nameof(source));

				if (handler is null)
					throw new ArgumentNullException(nameof(handler));

				CurrentManager.ProtectedAddHandler(source, handler);
			}

			public static void RemoveHandler(DynamicSettingCollection source, EventHandler<SettingsChangedEventArgs> handler)
			{
				if (source is null)
					throw new ArgumentNullException(nameof(source));

				if (handler is null)
					throw new ArgumentNullException(nameof(handler));

				CurrentManager.ProtectedRemoveHandler(source, handler);
			}

			/// <summary>
			/// Typed listener list so EventHandler&lt;SettingsChangedEventArgs&gt; handlers can be
			/// stored and invoked.
			/// </summary>
			protected override ListenerList NewListenerList() => new ListenerList<SettingsChangedEventArgs>();

			/// <summary>
			/// The cast relies on AddHandler accepting only DynamicSettingCollection sources.
			/// </summary>
			protected override void StartListening(object source) => ((DynamicSettingCollection)source).SettingsChanged += OnSettingsChanged;

			protected override void StopListening(object source) => ((DynamicSettingCollection)source).SettingsChanged -= OnSettingsChanged;

			/// <summary>
			/// Forwards each event to the weakly held handlers registered for the sender.
			/// </summary>
			private void OnSettingsChanged(object sender, SettingsChangedEventArgs e) => DeliverEvent(sender, e);
		}

		/// <summary>
		/// Gathers SettingsChanged records while a deferral is open and merges them per key into
		/// their net effect. Count tracks outstanding DeferSettingsChanged calls, and the
		/// collection routes every report here while its DeferredSettingsChanged points at this
		/// instance.
		/// </summary>
		private class SettingsChangedDeferrer : IDisposable
		{
			public DynamicSettingCollection Collection { get; }
			/// <summary>
			/// Lazy so that a deferral which records nothing allocates no dictionary, and Dispose
			/// can test IsValueCreated.
			/// </summary>
			private Lazy<Dictionary<DynamicSettingInfo.Key, SettingsChangedEventArgs.SettingChange>> _settingChanges = new Lazy<Dictionary<DynamicSettingInfo.Key, SettingsChangedEventArgs.SettingChange>>(() => new Dictionary<DynamicSettingInfo.Key, SettingsChangedEventArgs.SettingChange>());
			public Dictionary<DynamicSettingInfo.Key, SettingsChangedEventArgs.SettingChange> SettingChanges => _settingChanges.Value;
			public int Count { get; set; }

			public SettingsChangedDeferrer(DynamicSettingCollection collection)
			{
				Collection = collection ?? throw new System.ArgumentNullException(nameof(collection));
				// DeferSettingsChanged reuses an existing deferrer, so a second one for the same
				// collection is refused.
				if (Collection.DeferredSettingsChanged != null)
					throw new InvalidOperationException("Only one instance should ever be initialized for each DynamicSettingCollection.");
			}

			/// <summary>
			/// Each Dispose undoes one DeferSettingsChanged. Example: two nested deferrals set
			/// Count to 2; the first Dispose leaves 1 and raises nothing, the second reaches 0 and
			/// flushes. Count is clamped at 0 if disposed too often.
			/// </summary>
			public void Dispose()
			{
				Count--;
				if (Count <= 0)
				{
					Count = 0;
					// Detaching before raising makes Collection.OnSettingsChanged invoke the event
					// directly instead of recording back into this deferrer.
					Collection.DeferredSettingsChanged = null;
					if (_settingChanges.IsValueCreated && SettingChanges.Count > 0)
					{
						// Merged changes are copied out and raised once with the checksum at flush
						// time; if all of them cancelled out, nothing is raised.
						var settingChanges = new SettingsChangedEventArgs.SettingChange[SettingChanges.Count];
						SettingChanges.Values.CopyTo(settingChanges, 0);
						Collection.OnSettingsChanged(new SettingsChangedEventArgs(Collection.Checksum, settingChanges));
					}
				}
			}

			/// <summary>
			/// Splits a multi-key event, such as one from Reset, into per-key calls so it merges
			/// with what is already recorded; Default records are ignored.
			/// </summary>
			public void OnSettingsChanged(SettingsChangedEventArgs e)
			{
				foreach (var uniqueChange in e.SettingChanges.Values)
				{
					switch (uniqueChange.Kind)
					{
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Add:
							OnSettingAdded(uniqueChange.After.Setting);
							break;

						case SettingsChangedEventArgs.SettingChange.ChangeKind.Remove:
							OnSettingRemoved(uniqueChange.Before.Setting);
							break;

						case SettingsChangedEventArgs.SettingChange.ChangeKind.Value:
							OnSettingValueChanged(uniqueChange.After.Setting, uniqueChange.Before.Value);
							break;

						case SettingsChangedEventArgs.SettingChange.ChangeKind.Replace:
							OnSettingReplaced(uniqueChange.After.Setting, uniqueChange.Before.Setting);
							break;

						default:
							break;
					}
				}
			}

			/// <summary>
			/// For an add after a Remove of the same key, merges into the net change; after any
			/// other recorded change it throws, since the key is already present. Example: Remove A
			/// holding 5, then Add the same A holding 5, nets to nothing and the record is dropped;
			/// adding a different instance B gives Replace A with B.
			/// </summary>
			public void OnSettingAdded(DynamicSetting setting)
			{
				var settingChange = new SettingsChangedEventArgs.SettingChange(setting);
				if (SettingChanges.TryGetValue(setting.UniqueKey, out var prevSettingChange))
					switch (prevSettingChange.Kind)
					{
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Remove:
							OnSettingChanged(settingChange);
							break;

						case SettingsChangedEventArgs.SettingChange.ChangeKind.Value:
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Replace:
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Add:
							throw new InvalidOperationException($"Cannot add setting {setting.UniqueKey} if previous change was {prevSettingChange.Kind}.Probably meant to call OnSettingReplaced instead.");

						default:
							SettingChanges[settingChange.UniqueKey] = settingChange;
							break;
					}
				else
					SettingChanges[settingChange.UniqueKey] = settingChange;
			}

			/// <summary>
			/// The previous record's After must be this instance holding oldValue, so edits chain.
			/// Example: record A 1 to 2, then an edit 2 to 3 merges to A 1 to 3; a further edit 3
			/// to 1 nets to nothing and the record is dropped. After a Remove it throws.
			/// </summary>
			public void OnSettingValueChanged(DynamicSetting setting, DataTypeValue oldValue)
			{
				var settingChange = new SettingsChangedEventArgs.SettingChange(setting, oldValue, setting.AsDataTypeValue());
				if (SettingChanges.TryGetValue(setting.UniqueKey, out var prevSettingChange))
					switch (prevSettingChange.Kind)
					{
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Value:
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Replace:
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Add:
							if ((object)setting == prevSettingChange.After.Setting)
							{
								if (oldValue.Equals(prevSettingChange.After.Value))
									switch (prevSettingChange.Kind)
									{
										case SettingsChangedEventArgs.SettingChange.ChangeKind.Value:
											OnSettingChanged(settingChange);
											break;

										case SettingsChangedEventArgs.SettingChange.ChangeKind.Replace:
										case SettingsChangedEventArgs.SettingChange.ChangeKind.Add:
											// After an Add or Replace, an edit that leaves the
											// recorded value as it was is rejected; otherwise the
											// Add or Replace keeps its kind and takes the new
											// value.
											if (setting.AsDataTypeValue() != prevSettingChange.After.Value)
											{
												OnSettingChanged(settingChange);
												break;
											}
											else
												throw new InvalidOperationException($"Cannot change value of setting {setting.UniqueKey} to the same previous value.Probably forgot to call OnSettingValueChanged beforehand.");
									}
								else
									throw new InvalidOperationException($"Cannot change value of setting {setting.UniqueKey} if it doesn't overlap with previous value.Probably forgot to call OnSettingValueChanged beforehand.");
							}
							else
								throw new InvalidOperationException($"Cannot change value of setting {setting.UniqueKey} if previous change was on a different instance.Probably meant to call OnSettingReplaced instead.");
							break;

						case SettingsChangedEventArgs.SettingChange.ChangeKind.Remove:
							throw new InvalidOperationException($"Cannot change value of setting {setting.UniqueKey} if previous change was {prevSettingChange.Kind}.Probably meant to call OnSettingAdded instead.");

						default:
							SettingChanges[settingChange.UniqueKey] = settingChange;
							break;
					}
				else
					SettingChanges[settingChange.UniqueKey] = settingChange;
			}

			/// <summary>
			/// The previous record's After must be this instance with its current value. Example:
			/// Add A then Remove A merges two empty sides into default and drops the record; Value
			/// A 1 to 2 then Remove A becomes Remove A with Before value 1.
			/// </summary>
			public void OnSettingRemoved(DynamicSetting setting)
			{
				var settingChange = new SettingsChangedEventArgs.SettingChange(setting, setting.AsDataTypeValue());
				if (SettingChanges.TryGetValue(setting.UniqueKey, out var prevSettingChange))
					switch (prevSettingChange.Kind)
					{
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Value:
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Replace:
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Add:
							if ((object)setting == prevSettingChange.After.Setting)
							{
								if (setting.AsDataTypeValue() == prevSettingChange.After.Value)
									OnSettingChanged(settingChange);
								else
									throw new InvalidOperationException($"Cannot remove setting {setting.UniqueKey} if it has different value than previous change.Probably forgot to call OnSettingValueChanged beforehand.");
							}
							else
								throw new InvalidOperationException($"Cannot remove setting {setting.UniqueKey} if previous change was on a different instance.Probably forgot to call OnSettingReplaced beforehand.");
							break;

						case SettingsChangedEventArgs.SettingChange.ChangeKind.Remove:
							throw new InvalidOperationException($"Cannot remove setting {setting.UniqueKey} if previous change was {prevSettingChange.Kind}.Probably forgot to call OnSettingAdded beforehand.");

						default:
							SettingChanges[settingChange.UniqueKey] = settingChange;
							break;
					}
				else
					SettingChanges[settingChange.UniqueKey] = settingChange;
			}

			/// <summary>
			/// oldSetting must be the previous record's After instance with its recorded value.
			/// Example: Add A then Replace A with B nets to Add B; Replace A with B, then B back
			/// with A while A's value is unchanged, nets to nothing.
			/// </summary>
			public void OnSettingReplaced(DynamicSetting newSetting, DynamicSetting oldSetting)
			{
				var settingChange = new SettingsChangedEventArgs.SettingChange(newSetting, oldSetting, oldSetting.AsDataTypeValue());
				if (SettingChanges.TryGetValue(newSetting.UniqueKey, out var prevSettingChange))
					switch (prevSettingChange.Kind)
					{
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Value:
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Replace:
						case SettingsChangedEventArgs.SettingChange.ChangeKind.Add:
							if ((object)oldSetting == prevSettingChange.After.Setting)
							{
								if (oldSetting.AsDataTypeValue() == prevSettingChange.After.Value)
									OnSettingChanged(settingChange);
								else
									throw new InvalidOperationException($"Cannot replace setting {settingChange.UniqueKey} if it has different value than previous change.Probably forgot to call OnSettingValueChanged beforehand.");
							}
							else
								throw new InvalidOperationException($"Cannot replace setting {settingChange.UniqueKey} if previous change was on a different instance.Probably forgot to call OnSettingReplaced beforehand.");
							break;

						case SettingsChangedEventArgs.SettingChange.ChangeKind.Remove:
							throw new InvalidOperationException($"Cannot replace setting {settingChange.UniqueKey} if previous change was {prevSettingChange.Kind}.Probably meant to call OnSettingAdded instead.");

						default:
							SettingChanges[settingChange.UniqueKey] = settingChange;
							break;
					}
				else
					SettingChanges[settingChange.UniqueKey] = settingChange;
			}

			/// <summary>
			/// Keeps the earliest Before and the latest After for the key, then stores the result,
			/// or drops the key when it nets to no change.
			/// </summary>
			private void OnSettingChanged(SettingsChangedEventArgs.SettingChange settingChange)
			{
				var key = settingChange.UniqueKey;
				if (SettingChanges.TryGetValue(key, out var prevChange))
					settingChange = SettingsChangedEventArgs.SettingChange.CreateOrDefault(prevChange.Before, settingChange.After);

				if (settingChange.IsChange)
					SettingChanges[key] = settingChange;
				else
					SettingChanges.Remove(key);
			}
		}

		#endregion Changes that must be applied to Setting based on its value.

		/// <summary>
		/// This is different than what <see cref="CollectionChanged"/> triggers the changedEventArgs for
		/// because it tells you if only if the collection itself was adequately changed,
		/// regardless of whether any of the underlying <see cref="DynamicSetting"/>s were changed themselves.
		/// Changes meaning Added, Removed, Replaced, Reset
		/// Meanwhile this, <see cref="SettingsChangedEventArgs"/>, do all these + Value changes (and handles Resetting as well).
		/// </summary>
		public event EventHandler<SettingsChangedEventArgs> SettingsChanged;


		/// <summary>
		/// While deferred, events are handed to the deferrer instead of raised; otherwise events
		/// with no changes, such as Clear on an empty collection, are suppressed.
		/// </summary>
		protected void OnSettingsChanged(SettingsChangedEventArgs e)
		{
			if (DeferredSettingsChanged != null)
				DeferredSettingsChanged.OnSettingsChanged(e);
			else if (e.SettingChanges.Count > 0)
				SettingsChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Each of these four helpers either records one change in the open deferral or raises it
		/// at once with the current checksum.
		/// </summary>
		private void OnSettingAdded(DynamicSetting setting)
		{
			if (DeferredSettingsChanged != null)
				DeferredSettingsChanged.OnSettingAdded(setting);
			else
				OnSettingsChanged(SettingsChangedEventArgs.Create(Checksum, setting));
		}

		private void OnSettingValueChanged(DynamicSetting setting, DataTypeValue oldValue)
		{
			if (DeferredSettingsChanged != null)
				DeferredSettingsChanged.OnSettingValueChanged(setting, oldValue);
			else
				OnSettingsChanged(SettingsChangedEventArgs.Create(Checksum, setting, oldValue, setting.AsDataTypeValue()));
		}

		private void OnSettingRemoved(DynamicSetting setting)
		{
			if (DeferredSettingsChanged != null)
				DeferredSettingsChanged.OnSettingRemoved(setting);
			else
				OnSettingsChanged(SettingsChangedEventArgs.Create(Checksum, setting, setting.AsDataTypeValue()));
		}

		private void OnSettingReplaced(DynamicSetting newSetting, DynamicSetting oldSetting)
		{
			if (DeferredSettingsChanged != null)
				DeferredSettingsChanged.OnSettingReplaced(newSetting, oldSetting);
			else
				OnSettingsChanged(SettingsChangedEventArgs.Create(Checksum, newSetting, oldSetting, oldSetting.AsDataTypeValue()));
		}

		/// <summary>
		/// Does not raise <see cref="SettingsChanged"/> until it is disposed.
		/// So, you could add 100 new DynamicSettings via <see cref="Replace(DynamicSetting)"/> and <see cref="SettingsChanged"/> would only be triggered Once when it is disposed.
		/// However, inside those, <see cref="CollectionChanged"/> will raise as expected. It's not deferred.
		/// </summary>
		/// <returns>IDisposable that when disposed triggers any <see cref="SettingsChanged"/> that might have otherwise been deferred while it was alive.</returns>
		public IDisposable DeferSettingsChanged()
		{
			// Nested calls share one deferrer and raise its count, so every returned handle must
			// be disposed before SettingsChanged is raised.
			if (DeferredSettingsChanged == null)
				DeferredSettingsChanged = new SettingsChangedDeferrer(this);

			DeferredSettingsChanged.Count++;
			return DeferredSettingsChanged;
		}

		/// <summary>
		/// Null whenever no deferral is open; set by DeferSettingsChanged and cleared by the
		/// deferrer's final Dispose.
		/// </summary>
		private SettingsChangedDeferrer DeferredSettingsChanged { get; set; }

		#region ICollection Based Events

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		private void OnCollectionChanged(NotifyCollectionChangedEventArgs eventArgs)
		{
			CollectionChanged?.Invoke(this, eventArgs);
		}

		/// <summary>
		/// Items are passed as a list with no index, so the starting index in the args is -1.
		/// </summary>
		private void OnCollectionAdded(params DynamicSetting[] addedSettings)
		{
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedSettings));
		}

		private void OnCollectionRemoved(params DynamicSetting[] removedSettings)
		{
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedSettings));
		}

		private void OnCollectionReplaced(DynamicSetting newSetting, DynamicSetting oldSetting)
		{
			// Uses the single-item Replace overload, also with no index.
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newSetting, oldSetting));
		}

		/// <summary>
		/// Receives the pre-reset snapshot; a non-empty one is handed to
		/// NotifyCollectionClearedEventArgs, and an empty one gives a plain Reset action.
		/// </summary>
		private void OnCollectionReset(params DynamicSetting[] clearedSettings)
		{
			if (clearedSettings.Any())
				OnCollectionChanged(new NotifyCollectionClearedEventArgs(clearedSettings));
			else
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		#endregion ICollection Based Events

		#endregion Events
	}
}
