using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.Extensions;
using CalvoMex.MVVM;

namespace CalvoMex.EZAnything.Data.SettingProfiles {
  /// <summary>
  /// Similar to <see cref="Profile"/> in that it represents a collection of settings,
  /// however, it is named as such because the contents may need to be left uninitialized
  /// until the receipt of a device confirmation response containing a profile with matching ID.
  /// The profile will then be initialized with all settings aquired from a device set and the
  /// locally saved profile will be synced.
  /// </summary>
  public class SettingProfile : BindableBase, ICloneable {
    /// <summary>
    /// Fills in setting info from the supplement for keys the profile already holds, keeping each
    /// setting's current value; change events are batched so listeners see one notification.
    /// </summary>
    public static void FillMissingNames(SettingProfile profile, DynamicSettingSet supplement) {
      var names = new DynamicSettingSet(profile.Settings.Select(ds => (DynamicSettingInfo)ds));
      DynamicSettingSet.Meld(ref names, names, supplement);

      using (profile.Settings.DeferSettingsChanged()) {
        foreach (var info in names) {
          var value = profile.Settings[info.UniqueKey].AsDataTypeValue();
          profile.Settings.Replace(new DynamicSetting(info, value));
        }
      }
    }

    /// <summary>
    /// Returns the canonical settings that also appear in the incidental set, preferring incidental
    /// values; keys only in the incidental set are dropped.
    /// </summary>
    public static DynamicSettingSet GetCanonicalSet(IEnumerable<DynamicSettingInfo> incidental,
      IEnumerable<DynamicSettingInfo> canonical) {
      var melded = new DynamicSettingSet();

      var other = new DynamicSettingSet(incidental ?? throw new ArgumentNullException(nameof(incidental)));
      var prime = new DynamicSettingSet(canonical ?? throw new ArgumentNullException(nameof(canonical)));

      // For every value starting at prime, take incidental value if it exists:
      DynamicSettingSet.Meld(ref melded, other, prime);

      // Prepend unknown values that might exist only in prime (intersection validation on unknown - type conflict):
      DynamicSettingSet.Meld(ref melded, prime, melded);

      // Intersection on the result to ensure nothing is there that isn't in prime:
      ((ISet<DynamicSettingInfo>)melded).IntersectWith(other.Values);
      // The result keeps canonical ordering, with incidental values wherever keys match.
      return melded;
    }

    /// <summary>
    /// Write-once: after the first non-null assignment the collection can never be replaced, which
    /// keeps the SettingsChanged subscription tied to a single collection.
    /// </summary>
    public virtual DynamicSettingCollection Settings {
      get => _settings ?? throw new InvalidOperationException($"{nameof(Settings)} is null.");
      protected set {
        if (_settings == value)
          return;
        if (_settings != null)
          throw new InvalidOperationException($"Cannot change {nameof(Settings)} after initial set.");

        _settings = value ?? throw new ArgumentNullException(nameof(value), $"{nameof(Settings)} must never be null.");

        // Copies the collection's checksum without the identity callback, so the initial
        // assignment raises no IdentityChanged and does not touch Date.
        SetProperty(ref _checksum, _settings.Checksum, checksum => { /* NA: OnPropertyChanged is sufficient. */ }, propertyName: nameof(Checksum));
        Settings.SettingsChanged += Settings_SettingsChanged;
      }
    }

    public ID UniqueID { get; }

    /// <summary>
    /// While notifications are deferred, the date is also stored on the deferrer so the final
    /// batched event carries it.
    /// </summary>
    public virtual DateTimeOffset Date {
      get => _date;
      protected set {
        if (SetProperty(ref _date, value, propertyName: nameof(Date)) &&
          DeferredIdentityChanged != null)
          DeferredIdentityChanged.Date = value;
      }
    }

    public virtual string Name {
      get => _name;
      set => SetProperty(ref _name, value, OnIdentityChanged, propertyName: nameof(Name));
    }
    public DynamicSetting.Checksum Checksum {
      get => _checksum;
      private set => SetProperty(ref _checksum, value, OnIdentityChanged, propertyName: nameof(Checksum));
    }

    /// <summary>
    /// <see langword="true"/> until the <see cref="Settings"/> set is initialized for real.
    /// </summary>
    public bool NeedsInitialization => _settings == null;

    public event EventHandler<IdentityChangedEventArgs> IdentityChanged;
    public event EventHandler<DynamicSettingCollection.SettingsChangedEventArgs> SettingsChanged;

    /// <summary>
    /// Outside a deferral, Date is stamped and the event raised only when the name or checksum
    /// actually differs; inside a deferral the change is merged and only the date recorded.
    /// </summary>
    /// <summary>
    /// Stores a changed value, notifies the property, then hands the old value to onChanged.
    /// </summary>
    protected bool SetProperty<T>(ref T storage, T value, Action<T> onChanged = null, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) {
      if (EqualityComparer<T>.Default.Equals(storage, value))
        return false;
      var old = storage;
      storage = value;
      OnPropertyChanged(propertyName);
      onChanged?.Invoke(old);
      return true;
    }

    protected void OnIdentityChanged(IdentityChangedEventArgs e, DateTimeOffset? date = null) {
      if (DeferredIdentityChanged != null) {
        DeferredIdentityChanged.OnIdentityChanged(e);
        DeferredIdentityChanged.Date = date ?? DateTimeOffset.Now;
      }
      else if (e.IsChange) {
        Date = date ?? DateTimeOffset.Now;
        IdentityChanged?.Invoke(this, e);
      }
    }

    private void OnIdentityChanged(DynamicSetting.Checksum oldChecksum) {
      if (DeferredIdentityChanged != null)
        DeferredIdentityChanged.OnIdentityChanged(oldChecksum);
      else
        OnIdentityChanged(new IdentityChangedEventArgs(oldChecksum, Name, Checksum, Name));
    }
    private void OnIdentityChanged(string oldName) {
      if (DeferredIdentityChanged != null)
        DeferredIdentityChanged.OnIdentityChanged(oldName);
      else
        OnIdentityChanged(new IdentityChangedEventArgs(Checksum, oldName, Checksum, Name));
    }

    /// <summary>
    /// Defer <see cref="IdentityChanged"/> notifications until the returned handle is disposed.
    /// </summary>
    public IDisposable DeferIdentityChanged() {
      if (DeferredIdentityChanged == null)
        DeferredIdentityChanged = new IdentityChangedDeferrer(this);

      DeferredIdentityChanged.Count++;
      return DeferredIdentityChanged;
    }

    private IdentityChangedDeferrer DeferredIdentityChanged { get; set; }

    /// <summary>
    /// Four-byte profile identifier; zero is reserved for None, so every generated or constructed
    /// profile ID is non-zero.
    /// </summary>
    public struct ID : IEquatable<ID>, IComparable<ID> {
      public const string FORMAT_STD = "D10";
      /// <summary>
      /// No <see cref="SettingProfile"/> has this ID.
      /// </summary>
      public static ID None { get; } = new ID(0);

      private readonly uint _value;
      private ID(uint value) => _value = value;

      public bool Equals(ID other) => _value == other._value;
      public int CompareTo(ID other) => _value.CompareTo(other._value);
      public override string ToString() => _value.ToString(FORMAT_STD);
      public string ToString(string format) => _value.ToString(format);
      public override int GetHashCode() => unchecked((int)_value);
      /// <summary>
      /// Also equals a boxed uint with the same value, since the comparison is delegated to the
      /// other object.
      /// </summary>
      public override bool Equals(object other)
        => other is ID id ? Equals(id) : other != null && other.Equals(_value);

      /// <summary>
      /// Folds the 16 GUID bytes into four unsigned 32-bit words and adds them with wraparound; a
      /// zero sum is bumped to 1 to stay clear of None.
      /// </summary>
      public static ID Generate() {
        // Simple creation of pseudo-unique ID using a GUID:
        var bytes = Guid.NewGuid().ToByteArray();

        uint id = 0;
        for (int i = 0; i < bytes.Length; i += 4) {
          id += BitConverter.ToUInt32(bytes, i);
        }

        var newID = (ID)id;

        // Set anything other than None (0):
        if (newID == ID.None) newID = (ID)((uint)newID + 1);

        return newID;
      }
      /// <summary>
      /// Get a byte array that represents the given ID.
      /// </summary>
      public static byte[] GetBytes(ID uniqueID) => BitConverter.GetBytes(uniqueID._value);
      /// <summary>
      /// 4, the number of bytes required to represent an ID.
      /// </summary>
      public static int ByteSize => sizeof(uint);

      public static ID Parse(string s) => new ID(uint.Parse(s));
      public static ID Parse(byte[] bytes, int startIndex) => new ID(BitConverter.ToUInt32(bytes, startIndex));

      public static bool operator ==(ID lhs, ID rhs) => lhs._value == rhs._value;
      public static bool operator !=(ID lhs, ID rhs) => lhs._value != rhs._value;
      public static bool operator <(ID lhs, ID rhs) => lhs._value < rhs._value;
      public static bool operator >(ID lhs, ID rhs) => lhs._value > rhs._value;
      public static bool operator <=(ID lhs, ID rhs) => lhs._value <= rhs._value;
      public static bool operator >=(ID lhs, ID rhs) => lhs._value >= rhs._value;

      public static implicit operator ID(uint ui) => new ID(ui);
      public static implicit operator uint(ID uniqueID) => uniqueID._value;
    }

    public class IdentityChangedEventArgs : EventArgs {
      public DynamicSetting.Checksum OldChecksum { get; set; }
      public DynamicSetting.Checksum NewChecksum { get; set; }
      public string OldName { get; set; }
      public string NewName { get; set; }
      /// <summary>
      /// Name comparison is ordinal string equality; equal checksums and names mean no change to
      /// report.
      /// </summary>
      public bool IsChange => OldChecksum != NewChecksum || OldName != NewName;

      public IdentityChangedEventArgs(
        DynamicSetting.Checksum oldChecksum, string oldName, DynamicSetting.Checksum newChecksum, string newName) {
        OldChecksum = oldChecksum;
        NewChecksum = newChecksum;
        OldName = oldName;
        NewName = newName;
      }
    }
    /// <summary>
    /// Lets listeners subscribe to IdentityChanged without the profile keeping them alive.
    /// </summary>
    public class IdentityChangedWeakEventManager : WeakEventManager {
      // Singleton:
      private IdentityChangedWeakEventManager() { }
      private static IdentityChangedWeakEventManager CurrentManager {
        get {
          var manager = GetCurrentManager(typeof(IdentityChangedWeakEventManager)) as IdentityChangedWeakEventManager;
          if (manager == null) {
            manager = new IdentityChangedWeakEventManager();
            SetCurrentManager(typeof(IdentityChangedWeakEventManager), manager);
          }
          return manager;
        }
      }

      /// <summary>
      /// Add a weak reference, to the provided handler, to the storage queue of the static manager on the provided source.
      /// </summary>
      public static void AddHandler(SettingProfile source, EventHandler<IdentityChangedEventArgs> handler) {
        if (source == null) throw new ArgumentNullException(nameof(source));
        if (handler == null) throw new ArgumentNullException(nameof(handler));
        CurrentManager.ProtectedAddHandler(source, handler);
      }
      /// <summary>
      /// Remove the weak reference, to the provided handler, to the storage queue of the static manager on the provided source.
      /// </summary>
      public static void RemoveHandler(SettingProfile source, EventHandler<IdentityChangedEventArgs> handler) {
        if (source == null) throw new ArgumentNullException(nameof(source));
        if (handler == null) throw new ArgumentNullException(nameof(handler));
        CurrentManager.ProtectedRemoveHandler(source, handler);
      }

      protected override ListenerList NewListenerList()
        => new ListenerList<IdentityChangedEventArgs>();

      protected override void StartListening(object source)
        => ((SettingProfile)source).IdentityChanged += OnIdentityChanged;
      protected override void StopListening(object source)
        => ((SettingProfile)source).IdentityChanged -= OnIdentityChanged;

      private void OnIdentityChanged(object sender, IdentityChangedEventArgs e)
        => DeliverEvent(sender, e);
    }

    /// <summary>
    /// Collects identity changes while deferral is active: the first event keeps the old checksum
    /// and name, later ones only update the new values, so the final event spans the whole batch.
    /// </summary>
    private class IdentityChangedDeferrer : IDisposable {
      public SettingProfile Profile { get; }
      public IdentityChangedEventArgs EventArgs { get; set; }
      /// <summary>The date of the most recently made change.</summary>
      public DateTimeOffset? Date { get; set; }
      public int Count { get; set; }

      public IdentityChangedDeferrer(SettingProfile profile) {
        Profile = profile ?? throw new ArgumentNullException(nameof(profile));
        if (Profile.DeferredIdentityChanged != null)
          throw new InvalidOperationException($"Only one instance should ever be initialized for each {nameof(SettingProfile)}.");
      }

      /// <summary>
      /// Extra disposals clamp the count at zero; the deferrer is detached before raising, so
      /// handlers run undeferred and a change that ends back at the old state raises nothing.
      /// </summary>
      public void Dispose() {
        Count--;

        if (Count <= 0) {
          Count = 0;
          Profile.DeferredIdentityChanged = null;

          if (EventArgs != null && EventArgs.IsChange) {
            Profile.OnIdentityChanged(EventArgs, Date);
          }
        }
      }

      public void OnIdentityChanged(IdentityChangedEventArgs e) {
        if (EventArgs != null) {
          EventArgs.NewChecksum = e.NewChecksum;
          EventArgs.NewName = e.NewName;
        }
        else
          EventArgs = e;
      }
      public void OnIdentityChanged(DynamicSetting.Checksum oldChecksum) {
        if (EventArgs != null)
          EventArgs.NewChecksum = Profile.Checksum;
        else
          EventArgs = new IdentityChangedEventArgs(oldChecksum, Profile.Name, Profile.Checksum, Profile.Name);
      }
      public void OnIdentityChanged(string oldName) {
        if (EventArgs != null)
          EventArgs.NewName = Profile.Name;
        else
          EventArgs = new IdentityChangedEventArgs(Profile.Checksum, oldName, Profile.Checksum, Profile.Name);
      }
    }

    #region Cache Vars
    DynamicSettingCollection _settings;
    protected DateTimeOffset _date;
    protected string _name;
    DynamicSetting.Checksum _checksum;
    #endregion

    /// <summary>
    /// Checks if the <paramref name="other"/> profile may have conflicting settings with this one.<para/>
    /// If <paramref name="other"/> is a subset of this (barring Identity), then they are not conflicting.<para/>
    /// <b>This method does not inspect activation effects of the settings that may prevent conflicts!</b>
    /// (Cannot be determined with only this Settings context.
    /// Use <see cref="HasConflict(SettingProfile, DynamicSettingSet)"/> instead.)
    /// </summary>
    public virtual bool MightHaveConflict(SettingProfile other) {
      // Profiles with different IDs are never considered in conflict.
      if (other == null || UniqueID != other.UniqueID)
        return false;

      // Normalizes the mixed case so the uninitialized side is always the receiver.
      if (!NeedsInitialization && other.NeedsInitialization)
        return other.MightHaveConflict(this);

      // An uninitialized profile cannot be compared, so it is conservatively treated as a possible
      // conflict.
      return NeedsInitialization || Checksum != other.Checksum || Name != other.Name;
    }
    /// <summary>
    /// Determines whether the <paramref name="other"/> profile has settings which do not match
    /// this <see cref="SettingProfile"/>, considering defult setting left out of comparison.
    /// <paramref name="other"/> must be of equal ID. (<see cref="SettingProfile"/> Names must also match.)
    /// </summary>
    public bool HasConflict(SettingProfile other, DynamicSettingSet defaults) {
      if (other == null || UniqueID != other.UniqueID)
        return false;

      if (Name != other.Name)
        return true;

      // Settings that are trivial against the defaults are excluded from both sides before pairing
      // by key; any pair not equal by properties counts as a conflict.
      return Settings.FullJoin(other.Settings, setting => setting.UniqueKey,
        defaults.IsTrivial, defaults.IsTrivial, DynamicSetting.EqualsByProperties)
          .Any(equalActivationEffect => !equalActivationEffect);
    }
    /// <summary>
    /// Determines whether the <paramref name="other"/> profile has settings which do not match
    /// this <see cref="SettingProfile"/>, considering defult setting left out of comparison.
    /// <paramref name="other"/> must be of equal ID. (<see cref="SettingProfile"/> Names must also match.)
    /// </summary>
    public bool HasConflict(SettingProfile other, IEnumerable<DynamicSetting> settings)
      => HasConflict(other, new DynamicSettingSet(settings.Select(setting => (DynamicSettingInfo)setting)));

    public SettingProfile(ID? uniqueID = null, DateTimeOffset? date = null,
      string name = null, IEnumerable<DynamicSetting> settings = null)
      : this(uniqueID ?? ID.Generate(), date ?? DateTimeOffset.Now, name,
        DynamicSetting.Checksum.None, new DynamicSettingCollection(settings)) { }
    /// <summary>
    /// Rejects ID.None. Settings are assigned after Name and Checksum, so its write-once setter
    /// takes over the collection's checksum; Date comes last, overwriting any date stamped by the
    /// earlier identity changes.
    /// </summary>
    protected SettingProfile(ID uniqueID, DateTimeOffset date, string name,
      DynamicSetting.Checksum checksum, DynamicSettingCollection settings) {
      if (uniqueID == ID.None)
        throw new ArgumentOutOfRangeException(nameof(uniqueID), $"Can't be {ID.None}. Represents no profile.");

      UniqueID = uniqueID;
      Name = name;
      Checksum = checksum;
      Settings = settings;
      Date = date;
    }
    /// <summary>
    /// Deep copy: each setting is cloned so edits to the copy never reach the source.
    /// </summary>
    public SettingProfile(SettingProfile profileToCopy) : this(profileToCopy.UniqueID, profileToCopy.Date,
      profileToCopy.Name, profileToCopy.Checksum, new DynamicSettingCollection(
        profileToCopy.Settings.Select(ds => ds.Clone()))) { }

    /// <summary>
    /// Create a deep copy of this <see cref="SettingProfile"/>.
    /// </summary>
    public SettingProfile Clone() => new SettingProfile(this);
    public void Copy(SettingProfile other) {
      if (other == null) throw new ArgumentNullException(nameof(other));

      // Identity notifications are held so the reset, rename and redate raise at most one combined
      // event.
      using (DeferIdentityChanged()) {
        using (Settings.DeferSettingsChanged()) {
          Settings.Reset(other.Settings.Select(s => s.Clone()));
        }

        Name = other.Name;
        // The source's date is kept only for the same profile; copying from another ID counts as a
        // new change now.
        Date = UniqueID == other.UniqueID ? other.Date : DateTimeOffset.Now;

        // The cloned settings must reproduce the source's checksum; throwing here still disposes
        // the deferral, so the event fires first.
        if (Checksum != other.Checksum)
          throw new Exception("Checksum mismatch DESPITE same settings!");
      }
    }
    public void Restore(SettingProfile image) {
      if (image == null)
        throw new ArgumentNullException(nameof(image));
      if (UniqueID != image.UniqueID)
        throw new ArgumentException($"Can only restore version with same {nameof(UniqueID)}.", nameof(image));

      Copy(image);
    }

    public bool IdentityMatches(SettingProfile other)
      => other != null && UniqueID == other.UniqueID && Checksum == other.Checksum && Name == other.Name;

    /// <summary>
    /// Activate this profile on some setting collection.
    /// <para/>
    /// Settings are activated by treating defaults as unchanged and applying setting with same key
    /// and data type to the <paramref name="settingCollection"/>. Key/type conflicts are left default.
    /// </summary>
    public void ActivateOn(DynamicSettingCollection settingCollection) {
      if (settingCollection == null) throw new ArgumentNullException(nameof(settingCollection));

      using (settingCollection.DeferSettingsChanged()) {
        // Every setting is written: ones missing from this profile or with a different data type
        // fall back to their default.
        foreach (var setting in settingCollection) {
          var value = setting.Default;

          if (Settings.TryGetValue(setting.UniqueKey, out var incoming) && incoming.DataType == setting.DataType) {
            var data = incoming.AsDataTypeValue();
            // The value is cloned so the live collection never shares mutable data with this
            // profile.
            data = data.Clone();
            value = data.Value;
          }

          setting.Value = value;
        }
      }
    }

    /// <summary>
    /// Checksum over only the settings that are absent from the given collection or differ from it
    /// there.
    /// </summary>
    public DynamicSetting.Checksum ComputeStrippedChecksum(DynamicSettingCollection settings)
      => DynamicSetting.Checksum.Calculate(Settings.Where(
        setting => !settings.TryGetValue(setting.UniqueKey, out var other) ||
          !DynamicSetting.EqualsByProperties(setting, other)
      ));

    public override string ToString()
      => $"\"{Name}\" {UniqueID} ({Date.LocalDateTime}) #{Checksum}";

    #region Event Handlers
    void Settings_SettingsChanged(object sender, DynamicSettingCollection.SettingsChangedEventArgs e) {
      // Settings is write-once, so a sender other than it signals a subscription that should not
      // exist.
      if (Settings != sender)
        throw new ArgumentException($"Unexpected {nameof(sender)}.");

      // Only actual value changes refresh the date, and this compares the values by reference; the
      // checksum is updated either way.
      if (e.SettingChanges.Values.Any(sc => sc.Before.Value != sc.After.Value))
        Date = DateTime.Now;

      Checksum = e.Checksum;
      SettingsChanged?.Invoke(this, e);
    }
    #endregion

    #region ICloneable
    object ICloneable.Clone() => Clone();
    #endregion
  }
}
