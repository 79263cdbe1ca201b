/*
 * Selects dynamic settings from a lookup by an optional key and an optional data type. Search, Any
 * and Get share one rule: with a key, one direct lookup that must also match the type; without
 * one, a scan filtered by type. Changed listens to the lookup's change event and passes only
 * events that touch the key or type.
 */
using CalvoMex.Data;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Extensions;
using CalvoMex.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace CalvoMex.EZAnything.Searchers
{
	public sealed class DynamicSettingSearcher : Searcher<DynamicSettingLookup, DynamicSetting>
	{
		/// <summary>
		/// Zero means no key filter; any other value is cast to a setting key.
		/// </summary>
		private readonly ushort uniqueKey;

		/// <summary>
		/// DataType.None matches every data type.
		/// </summary>
		private readonly DataType dataType;

		public DynamicSettingSearcher(ushort uniqueKey = 0, DataType dataType = DataType.None)
		{
			this.uniqueKey = uniqueKey;
			this.dataType = dataType;
		}

		private bool IsTargetedDataType(DynamicSetting setting) => dataType == DataType.None || dataType == setting.DataType;

		public override IEnumerable<DynamicSetting> Search(DynamicSettingLookup lookup)
		{
			// With no key, only a data type filter can select settings; with neither set, every
			// setting matches.
			if(uniqueKey == 0)
			{
				if(dataType == DataType.None)
				{
					foreach(var setting in lookup)
					{
						yield return setting;
					}
					yield break;
				}
				foreach(var setting in lookup)
				{
					if(setting.DataType == dataType)
					{
						yield return setting;
					}
				}
				yield break;
			}
			if(lookup.TryGetValue((DynamicSettingInfo.Key)uniqueKey, out var r) && IsTargetedDataType(r))
			{
				yield return r;
			}
		}

		public override bool Any(DynamicSettingLookup lookup)
		{
			// With no key, any setting of the targeted type counts, matching Search.
			if(uniqueKey == 0)
			{
				return lookup.Any(IsTargetedDataType);
			}
			return lookup.TryGetValue((DynamicSettingInfo.Key)uniqueKey, out var r) && IsTargetedDataType(r);
		}

		public override DynamicSetting Get(DynamicSettingLookup lookup)
		{
			if(uniqueKey == 0)
			{
				// First throws InvalidOperationException when no setting has the targeted type.
				return lookup.First(IsTargetedDataType);
			}
			var result = lookup[(DynamicSettingInfo.Key)uniqueKey];
			// A key that resolves to a setting of another type is reported as absent.
			if(!IsTargetedDataType(result))
			{
				throw new ArgumentException("Setting does not exist");
			}
			return result;
		}

		public override IObservable<Unit> Changed(DynamicSettingLookup lookup)
		{
			return lookup
				.WhenSettingChanged()
				.Where(e =>
				{
					if(uniqueKey != 0)
					{
						// A keyed searcher reacts only when this event lists a change for that
						// key.
						return e.SettingChanges.TryGetValue((DynamicSettingInfo.Key)uniqueKey, out var change) &&
							(dataType == DataType.None || IsTargetedChange(change));
					}
					else
					{
						return dataType == DataType.None ||
							e.SettingChanges.Values.Any(IsTargetedChange);
					}
				})
				.Select(_ => Unit.Default);
		}
		/// <summary>
		/// A change counts if the setting had the targeted type before or has it after, so a
		/// setting that leaves the type still raises a signal.
		/// </summary>
		private bool IsTargetedChange(DynamicSettingCollection.SettingsChangedEventArgs.SettingChange change)
		{
			return change.Before.Value.DataType == dataType ||
					change.After.Value.DataType == dataType;
		}
	}
}
