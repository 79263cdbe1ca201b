/*
 * Wraps a lookup's SettingsChanged event as an observable of its event arguments; the handler is
 * attached on each subscription and detached when that subscription is disposed.
 */
using CalvoMex.EZAnything.Data.DynamicSettings;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace CalvoMex.EZAnything.Extensions
{
	public static class DynamicSettingLookupExtensions
	{
		public static IObservable<DynamicSettingCollection.SettingsChangedEventArgs> WhenSettingChanged(this DynamicSettingLookup lookup)
		{
			return Observable
				.FromEventPattern<DynamicSettingCollection.SettingsChangedEventArgs>(h => lookup.SettingsChanged += h, h => lookup.SettingsChanged -= h)
				.Select(e => e.EventArgs);
		}
	}
}
