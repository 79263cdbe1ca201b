/*
 * Fixes the searched source to EZSimpleDevice, leaving the target type open.
 */
using CalvoMex.EZAnything.Data;
using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace CalvoMex.EZAnything.Searchers
{
	public abstract class DeviceSearcher<T> : Searcher<EZSimpleDevice, T> { }
}
