using System;
using System.Linq;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Specialized
{
    /// <summary>
    /// <para>Extends the <see cref="EnumSetting{TEnum}"/> by allowing for a conversion from hertz to an <see cref="Enum"/> value.</para>
    /// </summary>
    public abstract class FrequencyEnumSetting<TEnum> : EnumSetting<TEnum> where TEnum : struct, Enum
    {
        /// <inheritdoc/>
        public FrequencyEnumSetting(DynamicSetting setting) : base(setting)
        {
        }

        /// <summary>
        /// <para>Called to get a <see cref="double"/> that a <paramref name="value"/> represents.</para>
        /// </summary>
        public abstract double GetHertz(TEnum value);

        /// <summary>
        /// <para>Gets the <typeparamref name="TEnum"/> whose frequency value is closest to <paramref name="hertz"/>.</para>
        /// </summary>
        public virtual TEnum GetNearestChoiceFromHertz(double hertz) => Choices.OrderBy(choice => Math.Abs(hertz - GetHertz(choice))).FirstOrDefault();
    }
}
