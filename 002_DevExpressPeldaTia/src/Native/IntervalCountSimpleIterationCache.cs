/*
 * Caches long values by TimeInterval for one TimeScale at a time; any change of scale empties the
 * cache. GetValue returns an exact match, or else the value of the longest cached interval sharing
 * the query's start and ending earlier, together with the remaining interval through an out
 * parameter. SetValue stores only values of at least 1000 and empties the cache once it holds more
 * than 2000 entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.PeldaTia.Native {
	public class IntervalCountSimpleIterationCache {
		TimeScale cacheTimeScale;
		Dictionary<TimeInterval, long> cache = new Dictionary<TimeInterval, long>();
		public long? GetValue(TimeInterval interval, TimeScale scale, out TimeInterval needToCalculateInterval) {
			needToCalculateInterval = null;
			if(cacheTimeScale != scale) {
				cache = new Dictionary<TimeInterval, long>();
				cacheTimeScale = scale;
				return null;
			}
			// Entries are matched with Equals in a linear scan; a default KeyValuePair has a null
			// Key, which signals a miss.
			var exists = cache.FirstOrDefault(item => item.Key.Equals(interval));
			if(exists.Key != null)
				return exists.Value;
			// Example: with [0,10) cached and [0,15) requested, the value for [0,10) is returned
			// and needToCalculateInterval becomes [10,15).
			var subInterval = cache.Where(item => item.Key.Start == interval.Start && item.Key.End < interval.End).OrderByDescending(item => item.Key.Duration).FirstOrDefault();
			if(subInterval.Key != null) {
				needToCalculateInterval = new TimeInterval(subInterval.Key.End, interval.End);
				return subInterval.Value;
			}
			return null;
		}
		public void SetValue(TimeInterval interval, TimeScale scale, long value) {
			// A scale change resets here too, so a stale entry from a previous scale is never kept
			// alongside new ones.
			if(cacheTimeScale != scale || cache.Count > 2000) { 
				cache = new Dictionary<TimeInterval, long>();
				cacheTimeScale = scale;
			}
			if(value < 1000)
				return;
			var exist = cache.FirstOrDefault(item => item.Key.Equals(interval));
			if(exist.Key == null)
				cache.Add(interval, value);
			else
				cache[exist.Key] = value;
		}
	}
}
