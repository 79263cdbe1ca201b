using System;
using System.Collections.Generic;
using System.Reactive;

namespace CalvoMex.EZAnything.Searchers
{
    /// <summary>
    /// Finds targets (such as settings) in a source (such as a device), and tells when a new
    /// search could give another result.
    /// </summary>
    public interface ISearcher<in TSource, out TTarget>
    {
        IEnumerable<TTarget> Search(TSource source);
        bool Any(TSource source);
        TTarget Get(TSource source);
        IObservable<Unit> Changed(TSource source);
    }
}
