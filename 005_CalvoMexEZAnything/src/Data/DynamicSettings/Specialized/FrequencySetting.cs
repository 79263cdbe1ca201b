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
    /// <para>Represents a frequency setting that is expressed in hertz.</para>
    /// </summary>
    // The idea is: never use the setting, use this for everything.
    public abstract class FrequencySetting : INotifyPropertyChanged
    {
        /// <summary>
        /// <para>When set, forwards a conversion to <see cref="Hertz"/> to an internal <see cref="Enum"/>-defined value.</para>
        /// </summary>
        /// <exception cref="ArgumentException">If <paramref name="value"/> does not match any of the <see cref="Choices"/>.</exception>
        public abstract double Hertz
        {
            // Implementations may reject values that are not exactly one of the Choices.
            get; set;
        }

        /// <summary>
        /// <para>All of the <see cref="Hertz"/> values that are eligible on this <see cref="EZSimpleDevice"/>.</para>
        /// </summary>
        public abstract IEnumerable<double> Choices
        {
            // The values are derived, so each call may enumerate afresh.
            get;
        }

        /// <summary>
        /// <para>Raised when the <see cref="PropertyChangedEventArgs"/> is invoked on this object.</para>
        /// </summary>
        public abstract event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// <para>Gets the closest <see cref="double"/> value from <see cref="Choices"/> that resembles <paramref name="hertz"/>.</para>
        /// </summary>
        public virtual double GetNearestHertz(double hertz) => Choices.OrderBy(choice => Math.Abs(hertz - choice)).FirstOrDefault();

        /// <summary>
        /// <para>Returns a new instance of an implementation of <see cref="FrequencySetting"/> that wraps around a <see cref="FrequencyEnumSetting{TEnum}"/>.</para>
        /// </summary>
        public static FrequencySetting From<TEnum>(FrequencyEnumSetting<TEnum> setting) where TEnum : struct, Enum => new Enum<TEnum>(setting);

        /// <summary>
        /// Protected, so this class is created through From or by subclasses.
        /// </summary>
        protected FrequencySetting()
        {
        }

        /// <summary>
        /// Adapts an enum-backed setting to hertz by converting through GetHertz in both
        /// directions.
        /// </summary>
        private sealed class Enum<TEnum> : FrequencySetting where TEnum : struct, System.Enum
        {
            private readonly FrequencyEnumSetting<TEnum> setting;

            private readonly Lazy<PropertyChangedSource> propertyChanged;
            /// <summary>
            /// Hertz is raised whenever the wrapped Value changes. The source is created lazily, as
            /// in EnumSetting.
            /// </summary>
            private Enum() => this.propertyChanged = new Lazy<PropertyChangedSource>(() => this.setting.WhenPropertyChanged(nameof(setting.Value)).Select((Unit _) => new PropertyChangedEventArgs(nameof(Hertz))).ToPropertyChangedSource(this), LazyThreadSafetyMode.PublicationOnly);

            /// <inheritdoc/>
            public Enum(FrequencyEnumSetting<TEnum> setting) : this() => this.setting = setting ?? throw new ArgumentNullException(nameof(setting));

            /// <summary>
            /// <para>Gets or sets a conversion from <see cref="Hertz"/> to <see cref="Enum"/> and vice-versa, respectfully.</para>
            /// </summary>
            public override double Hertz
            {
                // Hertz is derived from the current enum value on every read.
                get => setting.GetHertz(setting.Value);
                set
                {
                    // Only exact values from Choices are accepted, so a setter given 99.9 where a
                    // choice is 100 throws. Because the value is exact, the nearest-choice lookup
                    // that follows returns that same member.
                    if (!Choices.Contains(value)) throw new ArgumentException("Not an available choice.");
                    setting.Value = setting.GetNearestChoiceFromHertz(value);
                }
            }

            /// <summary>
            /// <para>All of the <see cref="Hertz"/> values based on the <typeparamref name="TEnum"/> values that are enum-eligible on this <see cref="EZSimpleDevice"/>.</para>
            /// </summary>
            public override IEnumerable<double> Choices => setting.Choices.Select(setting.GetHertz);

            /// <summary>
            /// <para>Raised when the <see cref="PropertyChangedEventArgs"/> is invoked on this object.</para>
            /// </summary>
            public override event PropertyChangedEventHandler PropertyChanged
            {
                // Attaching the first handler forces the lazy subscription to the wrapped setting.
                add => this.propertyChanged.Value.Event += value;
                remove => this.propertyChanged.Value.Event -= value;
            }

            /// <inheritdoc/>
            public override double GetNearestHertz(double hertz) => setting.GetHertz(setting.GetNearestChoiceFromHertz(hertz));
        }
    }
}
