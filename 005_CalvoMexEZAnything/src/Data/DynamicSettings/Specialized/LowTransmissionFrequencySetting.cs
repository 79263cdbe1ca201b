using CalvoMex.EZAnything.Extensions;
using CalvoMex.EZAnything.Searchers;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Specialized
{
    /// <summary>
    /// <para>Can be used to get, set, and observe the global low-magnitude transmission frequency of a Marvel device.</para>
    /// </summary>
    public sealed class LowTransmissionFrequencySetting : FrequencyEnumSetting<LowTransmissionFrequency>
    {
        /// <inheritdoc/>
        private static readonly GeneralSettingSearcher searcher = new GeneralSettingSearcher(uniqueKey: 951, dataType: default);

        /// <summary>
        /// <para>A stateless system to be used to get new instances of this specialized setting.</para>
        /// </summary>
        public static ISearcher<EZSimpleDevice, LowTransmissionFrequencySetting> Searcher
        {
            // Wraps the setting found under key 951.
            get;
        } = searcher.Select(setting => new LowTransmissionFrequencySetting(setting));

        /// <inheritdoc/>
        private LowTransmissionFrequencySetting(DynamicSetting setting) : base(setting)
        {
        }

        /// <inheritdoc/>
        public LowTransmissionFrequencySetting(EZSimpleDevice device) : base(searcher.Get(device))
        {
        }

        /// <inheritdoc/>
        public override double GetHertz(LowTransmissionFrequency value) => value.AsHertz();
    }
}
