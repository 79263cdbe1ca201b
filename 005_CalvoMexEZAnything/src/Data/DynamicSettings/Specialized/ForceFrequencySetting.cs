using CalvoMex.EZAnything.Extensions;
using CalvoMex.EZAnything.Searchers;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Specialized
{
    /// <summary>
    /// <para>Can be used to get, set, and observe the global channel tracking frequency of a Marvel device.</para>
    /// </summary>
    public sealed class ForceFrequencySetting : FrequencyEnumSetting<ForceFrequency>
    {
        /// <inheritdoc/>
        private static readonly GeneralSettingSearcher searcher = new GeneralSettingSearcher(uniqueKey: 215, dataType: default);

        /// <summary>
        /// <para>A stateless system to be used to get new instances of this specialized setting.</para>
        /// </summary>
        public static ISearcher<EZSimpleDevice, ForceFrequencySetting> Searcher
        {
            // Each result of the searcher wraps the setting under key 215.
            get;
        } = searcher.Select(setting => new ForceFrequencySetting(setting));

        /// <inheritdoc/>
        private ForceFrequencySetting(DynamicSetting setting) : base(setting)
        {
        }

        /// <inheritdoc/>
        public ForceFrequencySetting(EZSimpleDevice device) : base(searcher.Get(device))
        {
        }

        /// <inheritdoc/>
        public override double GetHertz(ForceFrequency value) => value.AsHertz();
    }
}
