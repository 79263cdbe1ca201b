/*
 * Exposes a device's streaming frequency as observables built from setting searchers. Each
 * searcher's watched list of matching settings is mapped to its first entry, turned into a plain
 * FrequencySetting.
 */
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.DynamicSettings.Specialized;
using CalvoMex.EZAnything.Searchers;

using System;
using System.Linq;
using System.Reactive.Linq;

namespace CalvoMex.EZAnything.Extensions
{
    public static class EZSimpleDeviceExtensions
    {

        public static IObservable<FrequencySetting> WatchPrimaryStreamingFrequency(this EZSimpleDevice device)
        {
            var inertialObservable = _(InertialFrequencySetting.Searcher);
            var forceObservable = _(ForceFrequencySetting.Searcher);
            var podObservable = _(ChannelFrequencySetting.Searcher);
            var pressureObservable = _(PressureFrequencySetting.Searcher);

            // CombineLatest emits nothing until all four sources have produced a value. After
            // that, the first non-null setting wins in the order inertial, force, channel,
            // pressure, and DistinctUntilChanged drops repeats of the same result.
            return Observable.CombineLatest(inertialObservable, forceObservable, podObservable, pressureObservable)
                             .Select((settings) => settings.FirstOrDefault((setting) => setting != null))
                             .DistinctUntilChanged();

            // This local helper is shared by all four sources. It turns an empty settings list
            // into null, so the combined selector can skip that sensor type.
            IObservable<FrequencySetting?> _<TEnum>(ISearcher<EZSimpleDevice, FrequencyEnumSetting<TEnum>> searcher)
                where TEnum : struct, System.Enum
            {
                return searcher.Watch(device)
                               .Select((settings) => settings.Select((setting) => setting.HideEnum()).FirstOrDefault());
            }
        }

        public static IObservable<FrequencySetting> WatchLowStreamingFrequency(this EZSimpleDevice device)
        {
            // An empty settings list yields null here, from FirstOrDefault.
            return LowTransmissionFrequencySetting.Searcher
                                                  .Watch(device)
                                                  .Select((settings) => settings.Select((setting) => setting.HideEnum()).FirstOrDefault());
        }

        public static IObservable<FrequencySetting> WatchHighStreamingFrequency(this EZSimpleDevice device)
        {
            return HighTransmissionFrequencySetting.Searcher
                                                   .Watch(device)
                                                   .Select((settings) => settings.Select((setting) => setting.HideEnum()).FirstOrDefault());
        }

    }

}
