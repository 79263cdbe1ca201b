/*
 * Defines the base searcher and helpers for composing searchers. A searcher maps a source to a
 * sequence of targets and may expose a change signal; the base class derives Any and Get from
 * Search and reports no changes by default. FromEnumerable wraps a delegate, Select projects
 * results while keeping the inner change signal, and Watch combines Search with Changed into a
 * stream of result snapshots.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace CalvoMex.EZAnything.Searchers
{
    public abstract class Searcher<TSource, TTarget> : ISearcher<TSource, TTarget>
    {
        public abstract IEnumerable<TTarget> Search(TSource source);

        /// <summary>
        /// Runs the search but stops at the first result; subclasses can override this with a
        /// cheaper check.
        /// </summary>
        public virtual bool Any(TSource source)
        {
            return Search(source).Any();
        }

        /// <summary>
        /// Returns the first result; Enumerable.First throws InvalidOperationException when the
        /// search finds nothing.
        /// </summary>
        public virtual TTarget Get(TSource source)
        {
            return Search(source).First();
        }

        /// <summary>
        /// No change signals by default, so Watch on such a searcher emits only its initial result.
        /// </summary>
        public virtual IObservable<Unit> Changed(TSource source)
        {
            return Observable.Empty<Unit>();
        }
    }

    public static class Searcher
    {
        public static ISearcher<TSource, TTarget> FromEnumerable<TSource, TTarget>(Func<TSource, IEnumerable<TTarget>> searcher)
        {
            return new Enumerable<TSource, TTarget>(searcher);
        }

        /// <summary>
        /// Results are projected lazily on each search, while change signals pass straight through
        /// from the wrapped searcher.
        /// </summary>
        public static ISearcher<TSource, TResult> Select<TSource, TTarget, TResult>(this ISearcher<TSource, TTarget> searcher, Func<TTarget, TResult> selector)
        {
            return new Selected<TSource, TTarget, TResult>(searcher, selector);
        }

        /// <summary>
        /// Emits the search result at subscription, then a fresh search result on every change
        /// signal.
        /// </summary>
        public static IObservable<IEnumerable<TTarget>> Watch<TSource, TTarget>(this ISearcher<TSource, TTarget> searcher, TSource source)
        {
            // The first search runs here and each change signal searches again; a lazy sequence is
            // re-enumerated by each consumer, so deferred searches reflect the lookup at enumeration time.
            var result = searcher.Search(source);
            return searcher
                .Changed(source)
                .Select(_ => searcher.Search(source))
                .Prepend(result);
        }

        /// <summary>
        /// Adapter for a plain delegate; it inherits the empty change signal, so it never triggers
        /// a new search.
        /// </summary>
        private sealed class Enumerable<TSource, TTarget> : Searcher<TSource, TTarget>
        {
            private readonly Func<TSource, IEnumerable<TTarget>> searcher;

            public Enumerable(Func<TSource, IEnumerable<TTarget>> searcher)
            {
                this.searcher = searcher ?? throw new ArgumentNullException(nameof(searcher));
            }

            public override IEnumerable<TTarget> Search(TSource source)
            {
                return this.searcher(source);
            }
        }

        /// <summary>
        /// Projection wrapper; a null searcher or selector is rejected when the wrapper is built.
        /// </summary>
        private sealed class Selected<TSource, TTarget, TResult> : Searcher<TSource, TResult>
        {
            private readonly ISearcher<TSource, TTarget> searcher;
            private readonly Func<TTarget, TResult> selector;

            public Selected(ISearcher<TSource, TTarget> searcher, Func<TTarget, TResult> selector)
            {
                this.searcher = searcher ?? throw new ArgumentNullException(nameof(searcher));
                this.selector = selector ?? throw new ArgumentNullException(nameof(selector));
            }

            public override IEnumerable<TResult> Search(TSource source)
            {
                return this.searcher.Search(source).Select(this.selector);
            }

            public override IObservable<Unit> Changed(TSource source)
            {
                return this.searcher.Changed(source);
            }
        }
    }
}
