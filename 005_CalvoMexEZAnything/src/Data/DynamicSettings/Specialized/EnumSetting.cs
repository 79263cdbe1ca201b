using CalvoMex.Events.Sources;
using CalvoMex.EZAnything.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Specialized
{
    /// <summary>
    /// <para>Represents a <see cref="DynamicSetting"/> whose value is a <typeparamref name="TEnum"/>.</para>
    /// </summary>
    public class EnumSetting<TEnum> : INotifyPropertyChanged where TEnum : struct, Enum
    {
        /// <summary>
        /// Every read and write goes to this shared setting, so this wrapper keeps no copy of the
        /// value.
        /// </summary>
        private readonly DynamicSetting setting;

        private readonly Lazy<PropertyChangedSource> propertyChanged;
        /// <summary>
        /// The change subscription is built only on first use of PropertyChanged. PublicationOnly
        /// allows threads to race when building the source, but only one result is kept.
        /// </summary>
        private EnumSetting() => this.propertyChanged = new Lazy<PropertyChangedSource>(() => this.setting.WhenValueChanged().Select((Unit _) => new PropertyChangedEventArgs(nameof(Value))).ToPropertyChangedSource(this), LazyThreadSafetyMode.PublicationOnly);

        /// <inheritdoc/>
        public EnumSetting(DynamicSetting setting) : this() => this.setting = setting ?? throw new ArgumentNullException(nameof(setting));

        /// <summary>
        /// <para>The enum-value of this setting.</para>
        /// </summary>
        public TEnum Value
        {
            // Value is read fresh from the setting each time, converted to TEnum.
            get => setting.AsDataTypeValue().Get<TEnum>();
            set => setting.Value = value;
        }

        /// <summary>
        /// <para>All of the <typeparamref name="TEnum"/> values that are eligible for this setting.</para>
        /// </summary>
        public IEnumerable<TEnum> Choices
        {
            // Returns every declared TEnum member, not a list queried from the device.
            get => Enum.GetValues(typeof(TEnum)).Cast<TEnum>();
        }

        /// <summary>
        /// <para>Raised when the <see cref="PropertyChangedEventArgs"/> is invoked on this object.</para>
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Touching the event forces the lazy source to be created. Value changes are reported
            // only after the first handler is attached.
            add => this.propertyChanged.Value.Event += value;
            remove => this.propertyChanged.Value.Event -= value;
        }
    }
}
