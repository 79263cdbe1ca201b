using CalvoMex.EZAnything.Extensions;
using CalvoMex.EZAnything.Searchers;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Specialized
{
    /// <summary>
    /// <para>Can be used to get, set, and observe the global high-magnitude transmission frequency of a Marvel device.</para>
    /// </summary>
    public sealed class HighTransmissionFrequencySetting : FrequencyEnumSetting<HighTransmissionFrequency>
    {
        /// <inheritdoc/>
        private static readonly GeneralSettingSearcher searcher = new GeneralSettingSearcher(uniqueKey: 952, dataType: default);

        /// <summary>
        /// <para>A stateless system to be used to get new instances of this specialized setting.</para>
        /// </summary>
        public static ISearcher<EZSimpleDevice, HighTransmissionFrequencySetting> Searcher
        {
            // Wraps the setting found under key 952.
            get;
        } = searcher.Select(setting => new HighTransmissionFrequencySetting(setting));

        /// <inheritdoc/>
        private HighTransmissionFrequencySetting(DynamicSetting setting) : base(setting)
        {
        }

        /// <inheritdoc/>
        public HighTransmissionFrequencySetting(EZSimpleDevice device) : base(searcher.Get(device))
        {
        }

        /// <inheritdoc/>
        public override double GetHertz(HighTransmissionFrequency value) => value.AsHertz();
    }
}
