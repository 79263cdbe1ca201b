/*
 * Wraps one setting value with its info, converting each assignment to the info's data type and
 * reporting changes through PropertyChanged, a ValueChanged event and a weak-event manager for
 * that event. Equality goes through a (key, data type, value) tuple, so whole settings, value
 * records and tuples compare alike, with multi-dimensional arrays compared by shape and contents.
 * Property<TValue> turns a setting into a readable property that reports changes, and
 * DynamicSetting<TValue> adds a typed value and a typed event. Checksum adds up one term per
 * setting, built from key, type and value bytes, so a set can be checksummed whole or adjusted one
 * setting at a time.
 */
using CalvoMex.Data;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.Extensions;
using CalvoMex.Utils;
using CalvoMex.MVVM;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using CalvoMex.Enums;

namespace CalvoMex.EZAnything.Data.DynamicSettings
{
    public class DynamicSetting : BindableBase, IEquatable<DynamicSetting>, ICloneable
    {
        /// <summary>
        /// Source of Name, UniqueKey, DataType and Default; copies made through the copy
        /// constructors take their template's Info.
        /// </summary>
        private readonly DynamicSettingInfo Info;
        /// <summary>
        /// Current value; the Value setter replaces it only after conversion to DataType succeeds.
        /// </summary>
        private DataTypeValue _typedValue;
        public string Name => Info.Name;
        public DynamicSettingInfo.Key UniqueKey => Info.UniqueKey;
        public DataType DataType => Info.DataType;
        /// <summary>Gets the default value.</summary>
        public object Default => Info.Default;
        /// <summary>
        /// Compares key, data type and current value with those taken from Info through the tuple
        /// form of EqualsByProperties, so array values are compared by content.
        /// </summary>
        public bool IsDefault => EqualsByProperties(this, Info);
        /// <summary>
        /// Gets/Sets the underlying value. Use <see cref="DataType"/> for an enum describing the underlying type and how to
        /// use it.
        /// </summary>
        /// <exception cref="InvalidCastException">
        /// During set, assigned value cannot be converted to required <see cref="DataType"/>.
        /// </exception>
        public object Value
        {
            get => _typedValue.Value;
            set
            {
                // Captured before replacement so ValueChanged can report it.
                object oldValue = _typedValue.Value;
                // Uses the stored object's own Equals, so assigning an equal scalar does nothing,
                // while an array with the same contents but a different instance still goes on to
                // convert and raise both events.
                if (!_typedValue.Value.Equals(value))
                {
                    // The target is always this setting's DataType, which is fixed at construction
                    // and never changes.
                    if (DataTypeValue.TryConvertToDataType(value, DataType, out var newTypedValue))
                    {
                        _typedValue = newTypedValue;
                        // PropertyChanged handlers run before ValueChanged handlers.
                        OnPropertyChanged(nameof(Value));
                        OnValueChanged(new ValueChangedEventArgs(oldValue, _typedValue.Value, _typedValue.DataType));
                    }
                    else
                    {
                        // On failure the old value stays in place and no event is raised.
                        throw new InvalidCastException($"Cannot convert {value} to {_typedValue.DataType}.");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the _typedValue field as is; unlike the constructor, no Clone call is made here.
        /// </summary>
        public DataTypeValue AsDataTypeValue() => _typedValue;

        public override string ToString() => $"\"{Name}\": ({DataType}) {Value}";


        /// <summary>
        /// Carries the values before and after a change, with the data type of the new value.
        /// </summary>
        public class ValueChangedEventArgs : EventArgs
        {
            public CalvoMex.Enums.DataType DataType { get; set; }
            public object OldValue { get; set; }
            public object NewValue { get; set; }

            public ValueChangedEventArgs(object oldValue, object newValue, CalvoMex.Enums.DataType dataType)
            {
                OldValue = oldValue;
                NewValue = newValue;
                DataType = dataType;
            }
        }

        /// <summary>
        /// WPF weak-event manager for ValueChanged: the manager holds registered handlers weakly,
        /// so subscribing through it does not keep a listener alive through the source's event.
        /// </summary>
        public class ValueChangedWeakEventManager : WeakEventManager
        {
            private ValueChangedWeakEventManager() { }
            private static ValueChangedWeakEventManager CurrentManager
            {
                get
                {
                    // WeakEventManager keeps one manager per manager type; the first access
                    // creates and registers it.
                    var manager = GetCurrentManager(typeof(ValueChangedWeakEventManager)) as ValueChangedWeakEventManager;
                    if (manager is null)
                    {
                        manager = new ValueChangedWeakEventManager();
                        SetCurrentManager(typeof(ValueChangedWeakEventManager), manager);
                    }

                    return manager;
                }
            }

            public static void AddHandler(DynamicSetting source, EventHandler<ValueChangedEventArgs> handler)
            {
                if (source is null)
                {
                    throw new ArgumentNullException(nameof(source));
                }
                if (handler is null)
                {
                    throw new ArgumentNullException(nameof(handler));
                }

                // The base class calls StartListening when the first handler for a given source is
                // added.
                CurrentManager.ProtectedAddHandler(source, handler);
            }

            public static void RemoveHandler(DynamicSetting source, EventHandler<ValueChangedEventArgs> handler)
            {
                if (source is null)
                {
                    throw new ArgumentNullException(nameof(source));
                }
                if (handler is null)
                {
                    throw new ArgumentNullException(nameof(handler));
                }

                CurrentManager.ProtectedRemoveHandler(source, handler);
            }

            /// <summary>
            /// A typed listener list is needed because the handlers here are
            /// EventHandler&lt;ValueChangedEventArgs&gt; delegates rather than IWeakEventListener
            /// objects.
            /// </summary>
            protected override ListenerList NewListenerList() => new ListenerList<ValueChangedEventArgs>();

            /// <summary>
            /// The cast holds because AddHandler accepts only DynamicSetting sources.
            /// </summary>
            protected override void StartListening(object source)
            {
                ((DynamicSetting)source).ValueChanged += OnValueChanged;
            }

            protected override void StopListening(object source)
            {
                ((DynamicSetting)source).ValueChanged -= OnValueChanged;
            }

            private void OnValueChanged(object sender, ValueChangedEventArgs e)
            {
                // Passes the event on to every handler still registered for this sender.
                DeliverEvent(sender, e);
            }
        }

        public virtual event EventHandler<ValueChangedEventArgs> ValueChanged;
        /// <summary>
        /// DynamicSetting&lt;TValue&gt; overrides this to raise its typed event before this one.
        /// </summary>
        protected virtual void OnValueChanged(ValueChangedEventArgs e)
        {
            ValueChanged.SafeInvoke(this, e);
        }

        public DynamicSetting(DynamicSettingInfo settingInfo, DataTypeValue initialValue)
        {
            // The initial value must already carry the info's data type; unlike the Value setter,
            // no conversion is tried here.
            if (settingInfo.DataType != initialValue.DataType)
            {
                throw new ArgumentException("Does not match settingInfo data type.", nameof(initialValue));
            }

            Info = settingInfo;
            // Keeps the result of Clone rather than the caller's object.
            _typedValue = initialValue.Clone();
        }

        /// <summary>
        /// Starts from the info's default, wrapped as a value of the info's data type; the main
        /// constructor then checks and clones it.
        /// </summary>
        public DynamicSetting(DynamicSettingInfo settingInfo) : this(settingInfo, new DataTypeValue(settingInfo.DataType, settingInfo.Default))
        {
        }

        /// <summary>
        /// Use this copy constructor if you have derived classes with additional properties you'd like to replicate here. 
        /// </summary>
        public DynamicSetting(DynamicSetting settingTemplate, DataTypeValue initialValue) : this(settingTemplate.Info, initialValue) { }

        /// <summary>
        /// Copy constructor... Just calls a simple copy constructor with a few extra sanity checks
        /// </summary>
        public DynamicSetting(DynamicSetting settingToCopy) : this(settingToCopy, settingToCopy._typedValue) { }

        /// <summary>
        /// For use by <see cref="DynamicSetting{TValue}"/> derived classes, not to be called directly.
        /// </summary>
        protected DynamicSetting(DynamicSettingInfo.Key uniqueKey, DataTypeValue typedValue)
        {
            // Builds the info from the key and the typed value, with null as the third argument;
            // unlike the public constructors, the value is stored without calling Clone.
            Info = new DynamicSettingInfo(uniqueKey, typedValue, null);
            _typedValue = typedValue;
        }

        /// <summary>
        /// Exposes only the info; the current value and the events do not carry over.
        /// </summary>
        public static explicit operator DynamicSettingInfo(DynamicSetting setting) => setting.Info;

        /// <summary>
        /// The tuple shape that EqualsByProperties, SelectProperties and Checksum all work on.
        /// </summary>
        public static implicit operator (DynamicSettingInfo.Key Key, DataType DataType, object Value)(DynamicSetting setting) => (setting.UniqueKey, setting.DataType, setting.Value);

        /// <summary>
        /// Settings are equal when key, data type and value match; Name and the rest of Info are
        /// not compared.
        /// </summary>
        public bool Equals(DynamicSetting other)
        {
            if (other is null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return EqualsByProperties(this, other);
        }

        public override bool Equals(object obj) => obj is DynamicSetting setting && Equals(setting);

        /// <summary>
        /// Hashes the key only. This agrees with Equals, since equal settings share a key, and the
        /// hash stays stable when Value is reassigned.
        /// </summary>
        public override int GetHashCode()
        {
            return 1100429957 + UniqueKey.GetHashCode();
        }

        /// <summary>
        /// EqualityComparer handles null on either side, with two nulls equal, before calling
        /// Equals(DynamicSetting).
        /// </summary>
        public static bool operator ==(DynamicSetting left, DynamicSetting right) => EqualityComparer<DynamicSetting>.Default.Equals(left, right);

        public static bool operator !=(DynamicSetting left, DynamicSetting right) => !(left == right);

        /// <summary>
        /// Multi-dimensional arrays are handled here because the structural comparer reads array
        /// elements by a single index. One-dimensional arrays and all other values fall through to
        /// that comparer, which compares arrays element by element and other values with Equals.
        /// </summary>
        public static bool EqualsByValue(object value, object other)
        {
            if (value is Array array && 
                other is Array otherArray &&
                (array.Rank > 1 || otherArray.Rank > 1))
            {
                if (array.GetType().GetElementType() != otherArray.GetType().GetElementType())
                {
                    return false;
                }
                // Also rejects a multi-dimensional array compared with a one-dimensional one.
                if (array.Rank != otherArray.Rank)
                {
                    return false;
                }
                // Example: a 2x3 and a 3x2 int array both have Length 6 but differ in dimension 0,
                // so they are unequal.
                if (Enumerable.Range(0, array.Rank).Any(i => array.GetLength(i) != otherArray.GetLength(i)))
                {
                    return false;
                }

                // Enumerating an array visits its elements in row-major order, so equally shaped
                // arrays compare position by position with each element's Equals.
                return array.Cast<object>()
                            .SequenceEqual(otherArray.Cast<object>());
            }

            return StructuralComparisons.StructuralEqualityComparer.Equals(value, other);
        }
        /// <summary>
        /// The hash that goes with <see cref="EqualsByValue(object, object)"/>: arrays hash by shape
        /// only, so equal values held in distinct arrays hash alike.
        /// </summary>
        public static int GetHashCodeByValue(object value) =>
            value is Array array ? array.Length * 31 + array.Rank : EqualityComparer<object>.Default.GetHashCode(value);
        /// <summary>
        /// The data types must match before values are compared, so equal numbers stored under
        /// different types are unequal.
        /// </summary>
        public static bool EqualsByValue(DataTypeValue typedValue, DataTypeValue other) =>
            typedValue.DataType == other.DataType &&
            EqualsByValue(typedValue.Value, other.Value);

        /// <summary>
        /// Correctly overloads <see cref="Equals(object)"/> to account for mis-matching array shapes. 
        /// </summary>
        public static bool EqualsByProperties((DynamicSettingInfo.Key Key, DataType DataType, object Value) setting, (DynamicSettingInfo.Key Key, DataType DataType, object Value) other)
        {
            // Values are compared only when key and type both match.
            if (!setting.Key.Equals(other.Key) || !setting.DataType.Equals(other.DataType))
            {
                return false;
            }
            return EqualsByValue(setting.Value, other.Value);
        }

        /// <summary>
        /// Correctly overloads <see cref="Equals(object)"/> to account for mis-matching array shapes. 
        /// </summary>
        public static bool EqualsByProperties(DynamicSetting setting, DynamicSetting other)
            => EqualsByProperties(((DynamicSettingInfo.Key, DataType, object))setting,
                                  ((DynamicSettingInfo.Key, DataType, object))other);
        
        public sealed class Property<TValue> : EventHandledProperty<TValue, ValueChangedEventArgs>
        {
            public DynamicSetting Setting { get; }
            /// <summary>
            /// The getter reads setting.Value on every call and either casts it to TValue or passes
            /// it through the converter.
            /// </summary>
            public Property(DynamicSetting setting, Func<object, TValue> converter = null) : base(converter is null ? new Func<TValue>(() => (TValue)setting.Value) : () => converter(setting.Value))
            {
                Setting = setting ?? throw new ArgumentNullException(nameof(setting));
            }
            /// <summary>
            /// A fixed-value property with no setting behind it; its handler hooks do nothing, so
            /// it never reports a change.
            /// </summary>
            private Property(TValue value) : base(() => value)
            {
                Setting = null;
            }

            /// <summary>
            /// Handlers go straight onto the setting's ValueChanged event and are held strongly,
            /// unlike those added through ValueChangedWeakEventManager.
            /// </summary>
            protected override void AddEventHandler(EventHandler<ValueChangedEventArgs> eventHandler) { if (Setting != null) Setting.ValueChanged += eventHandler; }
            protected override void RemoveEventHandler(EventHandler<ValueChangedEventArgs> eventHandler) { if (Setting != null) Setting.ValueChanged -= eventHandler; }

            /// <summary>
            /// Lets a plain TValue be passed where a Property&lt;TValue&gt; is expected.
            /// </summary>
            public static implicit operator Property<TValue>(TValue value) => new Property<TValue>(value);
        }

        /// <summary>
        /// Each call builds a new Property bound to this setting.
        /// </summary>
        public Property<TValue> GetProperty<TValue>(Func<object, TValue> converter = null) => new Property<TValue>(this, converter);

        /// <summary>
        /// Goes through the Value setter, so the value is converted to DataType and an
        /// InvalidCastException is thrown if that fails.
        /// </summary>
        public void SetProperty<TValue>(TValue value) => Value = value;

        object ICloneable.Clone() => Clone();
        /// <summary>
        /// Takes this setting's Info and passes the value through the main constructor, which
        /// clones it.
        /// </summary>
        public DynamicSetting Clone() => new DynamicSetting(this);

        /// <summary>
        /// Checksum over a set of settings that does not depend on their order: each setting
        /// contributes one term, and the checksum is the wrapping uint sum of the terms.
        /// </summary>
        public struct Checksum : IEquatable<Checksum>, IComparable<Checksum>
        {
            private readonly uint _value;
            /// <summary>
            /// Ten-digit zero-padded decimal, wide enough for any uint (at most 4294967295).
            /// </summary>
            public const string FORMAT_STD = "D" + "10";

            private Checksum(uint value)
            {
                _value = value;
            }
            
            /// <summary>
            /// Zero, the checksum of no settings.
            /// </summary>
            public static Checksum None { get; } = new Checksum(default);

            public Checksum Without(IEnumerable<DynamicSetting> settings) => Without(settings.SelectProperties());
            /// <summary>
            /// Subtracts the given settings' terms. Because the checksum is a sum, Calculate(A plus
            /// B).Without(B) equals Calculate(A) when B's settings were included with the same
            /// values.
            /// </summary>
            public Checksum Without(IEnumerable<(DynamicSettingInfo.Key Key, DataType DataType, object Value)> settings)
                => (Checksum)((uint)this - (uint)Calculate(settings));

            public Checksum Include(IEnumerable<DynamicSetting> settings) => Include(settings.SelectProperties());
            /// <summary>
            /// Adds the given settings' terms; Without does the reverse.
            /// </summary>
            public Checksum Include(IEnumerable<(DynamicSettingInfo.Key Key, DataType DataType, object Value)> settings)
                => (Checksum)((uint)this + (uint)Calculate(settings));

            /// <summary>
            /// Replaces one setting's term for the old value with its term for the new value, so
            /// the checksum can follow a single change without recomputing the whole set.
            /// </summary>
            public Checksum Update(DynamicSettingInfo.Key key, DataType dataType, object oldValue, object newValue)
                => (Checksum)((uint)this - (uint)Calculate((key, dataType, oldValue)) + (uint)Calculate((key, dataType, newValue)));

            public bool Equals(Checksum other)
                => _value == other._value;

            public int CompareTo(Checksum other)
                => _value.CompareTo(other._value);
            
            public override string ToString()
                => _value.ToString(FORMAT_STD);

            public string ToString(string format)
                => _value.ToString(format);

            public override int GetHashCode() => unchecked((int)_value);

            public override bool Equals(object other) => other is Checksum checksum ? Equals(checksum) : other.Equals(_value);

            public static Checksum Calculate(params DynamicSetting[] settings) => Calculate(settings.AsEnumerable());
            public static Checksum Calculate(IEnumerable<DynamicSetting> settings) => Calculate(settings.SelectProperties());

            public static Checksum Calculate(params (DynamicSettingInfo.Key Key, DataType DataType, object Value)[] settings) => Calculate(settings.AsEnumerable());
            public static Checksum Calculate(IEnumerable<(DynamicSettingInfo.Key Key, DataType DataType, object Value)> settings)
            {
                // Starts at None, so an empty sequence gives zero.
                var i = None;
                foreach(var setting in settings)
                {
                    // Each setting is encoded as in a setting message, with its key cast to
                    // ushort.
                    var payload = new DynamicSettingMessage.SettingValuePayload
                    {
                        Key = (UShortPayload)(ushort)setting.Key,
                        TypedValue = (DataTypeValuePayload)new DataTypeValue(setting.DataType, setting.Value)
                    };
                    var keyBytes = payload.Key.GetPayloadBytes();
                    var dataTypeBytes = payload.TypedValue.GetDataTypeBytes();
                    var valueBytes = payload.TypedValue.GetValueBytes();
                    // The key, type and value encodings are each reduced to one nonzero factor,
                    // and the three factors multiply into the setting's term.
                    var checksumFactorA = GetChecksumFactor(keyBytes.ToArray());
                    var checksumFactorB = GetChecksumFactor(dataTypeBytes.ToArray());
                    var checksumFactorC = GetChecksumFactor(valueBytes.ToArray());
                    // uint multiplication and addition wrap modulo 2^32 in the default unchecked
                    // context.
                    var product = checksumFactorA * checksumFactorB * checksumFactorC;
                    i = (Checksum)((uint)i + product);
                }
                return i;
            }

            /// <summary>
            /// Reduces a byte buffer to a weighted sum of 32-bit chunks taken from the end. The
            /// first chunk holds the last length % 4 bytes (four if that is zero), later chunks are
            /// full four-byte groups, and chunk k is multiplied by k. Example: bytes 1 2 3 4 5 6
            /// give chunks {5,6,0,0} with weight 1 and {1,2,3,4} with weight 2, so 1541 + 2 ×
            /// 67305985 = 134613511 on a little-endian machine.
            /// </summary>
            private static uint GetChecksumFactor(byte[] buffer)
            {
                var sequenceInteger = 1;
                var index = buffer.Length - 1;
                uint checksumFactor;
                uint checksumFactorSum = default;
                // Reused for every chunk. Only the first, possibly partial chunk leaves upper
                // slots untouched, and those are still zero from allocation.
                var fourByteArray = new byte[4];
                while (index >= 0)
                {
                    // After the first chunk, index ends at 4n - 1, so this is 3 and every later
                    // chunk fills all four slots.
                    var fourByteIndex = index % fourByteArray.Length;
                    while (fourByteIndex >= 0)
                    {
                        fourByteArray[fourByteIndex] = buffer[index];
                        fourByteIndex--;
                        index--;
                    }
                    // Read in the machine's byte order, so the factors differ between little- and
                    // big-endian machines.
                    checksumFactor = BitConverter.ToUInt32(fourByteArray, 0);
                    checksumFactorSum += checksumFactor * (uint)sequenceInteger++;
                }
                // A zero sum, for example from an empty buffer, becomes UInt32.MaxValue so that no
                // factor is zero.
                if (checksumFactorSum == default)
                {
                    return UInt32.MaxValue;
                }
                return checksumFactorSum;
            }

            /// <summary>
            /// Four bytes in the machine's byte order, which Parse(bytes, startIndex) reads back on
            /// a machine with the same byte order.
            /// </summary>
            public static byte[] GetBytes(Checksum checksum) => BitConverter.GetBytes(checksum._value);

            public static int ByteSize => sizeof(uint);

            /// <summary>
            /// Throws on text that is not a decimal uint, such as a negative number or one above
            /// 4294967295.
            /// </summary>
            public static Checksum Parse(string s) => new Checksum(UInt32.Parse(s));

            public static Checksum Parse(byte[] bytes, int startIndex) => new Checksum(BitConverter.ToUInt32(bytes, startIndex));

            #region Free Casts
            public static bool operator ==(Checksum lhs, Checksum rhs) => lhs._value == rhs._value;
            public static bool operator !=(Checksum lhs, Checksum rhs) => lhs._value != rhs._value;
            public static bool operator < (Checksum lhs, Checksum rhs) => lhs._value <  rhs._value;
            public static bool operator >(Checksum lhs, Checksum rhs) => lhs._value > rhs._value;
            public static bool operator <=(Checksum lhs, Checksum rhs) => lhs._value <= rhs._value;
            public static bool operator >=(Checksum lhs, Checksum rhs) => lhs._value >= rhs._value;

            /// <summary>
            /// These conversions let Include, Without and Update do their arithmetic on plain uint
            /// values.
            /// </summary>
            public static implicit operator Checksum(uint ui) => new Checksum(ui);
            public static implicit operator uint(Checksum checksum) => checksum._value;
            #endregion
        }
    }

    /// <summary>
    /// Generically typed version of a DynamicSetting.<para/>
    /// Defines a strongly typed, but generic alternative, whereby a <see cref="DynamicSetting"/> instance typed
    /// with a primitive value using this class when accessed as dynamic provides automatic type casting of the
    /// value, specifically through overriding the base class of DynamicSetting with more strongly typed
    /// accessors for both the value and value changed event arguments.<para/>
    /// Where this class is used, it converts and presents the underlying object typed value into something more
    /// useful at compile time, e.g. ushort instead of object. While the benefit is that it is more useful at
    /// compile time, it comes at the cost of not being able to be handled more generically if using the more
    /// strongly typed definitions, i.e the bindings are lost. Ultimately, a UI should handle a setting more
    /// generically, and when it needs information more specific then it is able to get access to the more
    /// strongly typed definition defined in this class in the context of a DynamicSetting implementation.
    /// </summary>
    /// <typeparam name="TValue">The type of value this setting will return to the user.</typeparam>
    public class DynamicSetting<TValue> : DynamicSetting
    {
        public new TValue Value
        {
            // The cast throws InvalidCastException if the stored object is not a TValue.
            get => (TValue)base.Value;
            // Assignment goes through the base setter's conversion and change events.
            set => base.Value = value;
        }

        /// <summary>
        /// The data type comes from DataTypeValue's constructor for value, and the protected base
        /// constructor builds the info from the key and that typed value.
        /// </summary>
        public DynamicSetting(DynamicSettingInfo.Key uniqueKey, TValue value) : base(uniqueKey, new DataTypeValue(value)) {}

        public class ValueChangedEventArgs<T> : DynamicSetting.ValueChangedEventArgs
        {
            public new T OldValue => (T)base.OldValue;
            public new T NewValue => (T)base.NewValue;
            /// <summary>
            /// The data type is taken from the new value rather than passed in.
            /// </summary>
            public ValueChangedEventArgs(T oldValue, T newValue) : base(oldValue, newValue, new DataTypeValue(newValue).DataType) { }
        }

        /// <summary>
        /// Hides the base event. Handlers attached through a DynamicSetting reference, including
        /// the weak-event manager, get the base event, and both events are raised on every change.
        /// </summary>
        public new event EventHandler<ValueChangedEventArgs<TValue>> ValueChanged;
        protected override void OnValueChanged(ValueChangedEventArgs e)
        {
            // First notify the extending class (more typed), then notify the handling class (less typed, via event propagation)

            ValueChangedEventArgs<TValue> typedValue = (e as ValueChangedEventArgs<TValue>) ??
                                                        new ValueChangedEventArgs<TValue>((TValue)e.OldValue, (TValue)e.NewValue);
            // The base setter passes plain ValueChangedEventArgs, so the typed arguments are
            // normally built here by casting both values to TValue.
            ValueChanged.SafeInvoke(this, typedValue);

            base.OnValueChanged(e);
        }
    }
}
