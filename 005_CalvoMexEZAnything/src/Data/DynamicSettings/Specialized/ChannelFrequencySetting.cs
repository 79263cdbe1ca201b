using CalvoMex.EZAnything.Extensions;
using CalvoMex.EZAnything.Searchers;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Specialized
{
    /// <summary>
    /// <para>Can be used to get, set, and observe the global channel frequency of a Marvel device.</para>
    /// </summary>
    public sealed class ChannelFrequencySetting : FrequencyEnumSetting<SensorPodFrequency>
    {
        /// <inheritdoc/>
        private static readonly GeneralSettingSearcher searcher = new GeneralSettingSearcher(uniqueKey: 309, dataType: default);

        /// <summary>
        /// <para>A stateless system to be used to get new instances of this specialized setting.</para>
        /// </summary>
        public static ISearcher<EZSimpleDevice, ChannelFrequencySetting> Searcher
        {
            // Built once from the static searcher; each lookup wraps the setting found under key
            // 309 in a new ChannelFrequencySetting.
            get;
        } = searcher.Select(setting => new ChannelFrequencySetting(setting));

        /// <inheritdoc/>
        private ChannelFrequencySetting(DynamicSetting setting) : base(setting)
        {
        }

        /// <inheritdoc/>
        public ChannelFrequencySetting(EZSimpleDevice device) : base(searcher.Get(device))
        {
        }

        /// <inheritdoc/>
        public override double GetHertz(SensorPodFrequency value) => value.AsHertz();
    }
}
