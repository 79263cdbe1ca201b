using CalvoMex.EZAnything.Extensions;
using CalvoMex.EZAnything.Searchers;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Specialized
{
    /// <summary>
    /// <para>Can be used to get, set, and observe the global gyroscope and accelerometer frequency of a Marvel device.</para>
    /// </summary>
    public sealed class InertialFrequencySetting : FrequencyEnumSetting<GyroAndAccelFrequencies>
    {
        /// <inheritdoc/>
        private static readonly GeneralSettingSearcher searcher = new GeneralSettingSearcher(uniqueKey: 112, dataType: default);

        /// <summary>
        /// <para>A stateless system to be used to get new instances of this specialized setting.</para>
        /// </summary>
        public static ISearcher<EZSimpleDevice, InertialFrequencySetting> Searcher
        {
            // Wraps the setting found under key 112.
            get;
        } = searcher.Select(setting => new InertialFrequencySetting(setting));

        /// <inheritdoc/>
        private InertialFrequencySetting(DynamicSetting setting) : base(setting)
        {
        }

        /// <inheritdoc/>
        public InertialFrequencySetting(EZSimpleDevice device) : base(searcher.Get(device))
        {
        }

        /// <inheritdoc/>
        public override double GetHertz(GyroAndAccelFrequencies value) => value.AsHertz();
    }
}
