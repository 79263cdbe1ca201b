/*
 * Exposes the pressure sampling rate as a PressureSamplesPerSecond enum setting; it is stored as
 * general setting 422 of type UINT32. The shared searcher finds the setting on a device. Searcher
 * wraps each setting it finds, while the public constructor looks the setting up on the given
 * device. GetHertz converts the enum value with AsHertz.
 */
using CalvoMex.EZAnything.Extensions;
using System.Linq;
using CalvoMex.EZAnything.Data;
using CalvoMex.Extensions;
using static CalvoMex.EZAnything.Searchers.Searcher;
using CalvoMex.EZAnything.Searchers;
using CalvoMex.EZAnything.Extensions;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Specialized
{
    public sealed class PressureFrequencySetting : FrequencyEnumSetting<PressureSamplesPerSecond>
    {
        private static readonly GeneralSettingSearcher searcher = new GeneralSettingSearcher(422, Enums.DataType.UINT32);

        public static ISearcher<EZSimpleDevice, PressureFrequencySetting> Searcher { get; } = searcher.Select(setting => new PressureFrequencySetting(setting));

        private PressureFrequencySetting(DynamicSetting setting) : base(setting) { }
        public PressureFrequencySetting(EZSimpleDevice device) : base(searcher.Get(device)) { }

        public override double GetHertz(PressureSamplesPerSecond value) { return value.AsHertz(); }
    }
}
