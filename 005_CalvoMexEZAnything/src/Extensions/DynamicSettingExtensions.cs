/*
 * Exposes a setting's Value changes as a Unit stream by passing the Value property name to
 * WhenPropertyChanged.
 */
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Extensions;
using System;
using System.Reactive.Linq;

namespace CalvoMex.EZAnything.Extensions
{
	public static class DynamicSettingExtensions
	{
		public static IObservable<System.Reactive.Unit> WhenValueChanged(this DynamicSetting setting)
		{
			return setting.WhenPropertyChanged(nameof(setting.Value));
		}
	}
}
