/*
 * Searches a device's general settings with an inner DynamicSettingSearcher, but only while the
 * device reports Ready; otherwise Search yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Extensions;
using CalvoMex.Enums;

namespace CalvoMex.EZAnything.Searchers
{
	public class GeneralSettingSearcher : DeviceSearcher<DynamicSetting>
	{
		private readonly DynamicSettingSearcher searcher;

		public GeneralSettingSearcher(ushort uniqueKey, DataType dataType)
		{
			this.searcher = new DynamicSettingSearcher(uniqueKey, dataType);
		}

		public override IEnumerable<DynamicSetting> Search(EZSimpleDevice device)
		{
			if(device.DeviceReady == DeviceReadyStatus.Ready)
			{
				foreach(var result in searcher.Search(device.GeneralSettings))
				{
					yield return result;
				}
			}
		}

		/// <summary>
		/// Each DeviceReady change picks a new inner stream: the settings' change signals when
		/// Ready, otherwise a single signal. Prepend adds a signal at every switch, and Switch
		/// drops the stream chosen for the previous state.
		/// </summary>
		public override IObservable<System.Reactive.Unit> Changed(EZSimpleDevice device)
		{
			return device
				.WhenPropertyChanged(nameof(device.DeviceReady))
				.Select(_ => device.DeviceReady)
				.Select(status =>
				{
					if(status == DeviceReadyStatus.Ready)
					{
						return searcher.Changed(device.GeneralSettings);
					}
					return Observable.Return(System.Reactive.Unit.Default);
				})
				.Select(changes => changes.Prepend(System.Reactive.Unit.Default))
				.Switch();
		}
	}
}
