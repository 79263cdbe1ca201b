/*
 * Adds LINQ-style operators to sequences: joins that pass keys or indices on, merging of sorted
 * sequences, grouping of runs, running folds, sliding windows and helpers that run or bind
 * delegates for each element. Many operators are deferred. Those that validate arguments put the
 * body in a local Do iterator, so the checks run at call time and the work waits for enumeration.
 * Several operators build on others: LeftJoin and RightJoin go through GroupJoin and the factory
 * DefaultIfEmpty. The keyed Multiplex overloads merge with the comparer-based Multiplex and then
 * group with SegmentBy, and Delta is built on Scan.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CalvoMex.Extensions
{
    public static partial class EnumerableExtensions
    {
        #region Iterate
        /// <summary>
        /// Reads the whole sequence and discards the items, which forces deferred side effects such
        /// as those added by Do to run.
        /// </summary>
        public static void Iterate<T>(this IEnumerable<T> source)
        {
            foreach(var item in source) continue;
        }
        #endregion

        #region IsEmpty
        /// <summary>
        /// Any stops after one element, so on a deferred sequence at most the first item is
        /// produced; a source that can be read only once does not replay it.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source) => !source.Any();
        #endregion

        #region DefaultIfEmpty
        /// <summary>
        /// Passes items through unchanged and calls factory only when the source is empty, once per
        /// enumeration, so the default is never built when items exist. LeftJoin relies on this to
        /// give each unmatched outer item exactly one outer-only result.
        /// </summary>
        public static IEnumerable<TSource> DefaultIfEmpty<TSource>(this IEnumerable<TSource> source, Func<TSource> factory)
        {
            using var enumerator = source.GetEnumerator();
            if(enumerator.MoveNext())
                do
                {
                    yield return enumerator.Current;
                }
                while(enumerator.MoveNext());

            else yield return factory();
        }
        #endregion

        #region Case
        /// <summary>
        /// Sorts the source into none, one, or more items, reading at most two items up front.
        /// Example: [x] calls one(x); [x,y,z] calls some with a sequence that replays x and y
        /// before the rest.
        /// </summary>
        public static TResult Case<TSource, TResult>(
            this IEnumerable<TSource> source, Func<TResult> none,
            Func<TSource, TResult> one, Func<IEnumerable<TSource>, TResult> some
        )
        {
            // Not in a using: on the path with two or more items, the enumerator is handed to
            // AsMemoizedEnumerable and is not disposed here.
            var enumerator = source.GetEnumerator();

            if(!enumerator.MoveNext())
            {
                // Disposed before the callback, so the empty path leaves no enumerator open.
                enumerator.Dispose();
                return none();
            }

            // The first item is kept because the MoveNext below moves past it.
            var original = enumerator.Current;
            if(!enumerator.MoveNext())
            {
                // Same early disposal for the single-item path.
                enumerator.Dispose();
                return one(original);
            }

            // The two items already consumed are put back in front of the rest. Prepend(current)
            // followed by Prepend(original) gives original, current, then the remaining items in
            // source order.
            var current = enumerator.Current;
            return some(
                enumerator.AsMemoizedEnumerable()
                .Prepend(current)
                .Prepend(original)
            );
        }

        /// <summary>
        /// Action form: each branch is wrapped as a function returning an Action, the value form of
        /// Case picks one branch, and the trailing () invokes the Action that branch returned.
        /// </summary>
        public static void Case<TSource>(this IEnumerable<TSource> source,
            Action none, Action<TSource> one, Action<IEnumerable<TSource>> many
        )
        {
            Case(source,
                () => none,
                item => Func.Apply(one, item),
                items => Func.Apply(many, items)

            )();
        }
        #endregion

        #region Memo
        /// <summary>
        /// GetEnumerator runs at call time, not on first enumeration, and the result reads from
        /// that single enumerator through AsMemoizedEnumerable.
        /// </summary>
        public static IEnumerable<TSource> Memo<TSource>(this IEnumerable<TSource> source)
        {
            var enumerator = source.GetEnumerator();
            return enumerator.AsMemoizedEnumerable();
        }
        #endregion

        #region EmptyIfNull
        /// <summary>
        /// A null source becomes an empty sequence, so callers can enumerate without a null check.
        /// </summary>
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// A null source gives an empty result; otherwise each item is mapped lazily by selector.
        /// </summary>
        public static IEnumerable<TResult> EmptyIfNull<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        {
            return source.EmptyIfNull().Select(selector);
        }
        #endregion

        #region OfType
        /// <summary>
        /// Works on a non-generic sequence: items that are not TSource are skipped before selector
        /// runs.
        /// </summary>
        public static IEnumerable<TResult> OfType<TSource, TResult>(this System.Collections.IEnumerable source, Func<TSource, TResult> selector)
        {
            return source.OfType<TSource>().Select(selector);
        }
        #endregion

        #region Flatten
        [DebuggerStepThrough]
        public static IEnumerable<TSource> Flatten<TSource>(this IEnumerable<IEnumerable<TSource>> source)
        {
            // Concatenates the inner sequences in order; each inner sequence is enumerated only
            // when it is reached.
            return source.SelectMany(a => a);
        }

        /// <summary>
        /// Projects every inner item with selector while flattening.
        /// </summary>
        public static IEnumerable<TResult> Flatten<TSource, TResult>(this IEnumerable<IEnumerable<TSource>> source, Func<TSource, TResult> selector)
        {
            return source.SelectMany(a => a.Select(selector));
        }
        #endregion

        #region ForEach
        /// <summary>
        /// Lazy tap: action runs for an item only when that item is pulled, and again on every
        /// re-enumeration. Nothing runs if the result is never enumerated.
        /// </summary>
        public static IEnumerable<T> Do<T>(this IEnumerable<T> source, Action<T> action)
        {
            return source.Select(a =>
            {
                action(a);
                return a;
            });
        }

        /// <summary>
        /// The index is the item's zero-based position in source.
        /// </summary>
        public static IEnumerable<T> Do<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            return source.Select((a, i) =>
            {
                action(a, i);
                return a;
            });
        }

        /// <summary>
        /// The function's result is ignored; only its side effect matters, and the original item
        /// flows on.
        /// </summary>
        public static IEnumerable<T> Do<T, TResult>(this IEnumerable<T> source, Func<T, TResult> func)
        {
            return source.Select(a =>
            {
                func(a);
                return a;
            });
        }

        /// <summary>
        /// Eager counterpart of Do: action runs on every item immediately.
        /// </summary>
        [DebuggerStepThrough]
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach(var item in source) action(item);
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            // The index starts at 0 and rises by one per item, so action receives (first, 0),
            // (second, 1) and so on.
            var index = 0;
            foreach(var item in source) action(item, index++);
        }

        /// <summary>
        /// The value returned by func is discarded.
        /// </summary>
        public static void ForEach<T, TResult>(this IEnumerable<T> source, Func<T, TResult> func)
        {
            foreach(var item in source) func(item);
        }

        /// <summary>
        /// Runs every action at once, in sequence order, through Func.Invoke.
        /// </summary>
        public static void EachInvoke(this IEnumerable<Action> actions)
        {
            actions.ForEach(Func.Invoke);
        }

        /// <summary>
        /// Calls each action with the same obj, immediately and in order.
        /// </summary>
        public static void EachInvoke<T>(this IEnumerable<Action<T>> actions, T obj)
        {
            actions.ForEach(action => action(obj));
        }

        /// <summary>
        /// Deferred: each function is invoked only when its result is pulled, and again on
        /// re-enumeration.
        /// </summary>
        public static IEnumerable<TResult> EachInvoke<TResult>(this IEnumerable<Func<TResult>> funcs)
        {
            return funcs.Select(Func.Invoke);
        }

        /// <summary>
        /// Invokes the functions lazily, then projects each result.
        /// </summary>
        public static IEnumerable<TResult> EachInvoke<TSource, TResult>(this IEnumerable<Func<TSource>> funcs, Func<TSource, TResult> selector)
        {
            return funcs.EachInvoke().Select(selector);
        }

        /// <summary>
        /// selector also receives the zero-based position of the function in funcs.
        /// </summary>
        public static IEnumerable<TResult> EachInvoke<TSource, TResult>(this IEnumerable<Func<TSource>> funcs, Func<TSource, int, TResult> selector)
        {
            return funcs.EachInvoke().Select(selector);
        }

        /// <summary>
        /// First binds arg into each function through EachApply, then invokes the bound functions
        /// lazily.
        /// </summary>
        public static IEnumerable<TResult> EachInvoke<T, TResult>(this IEnumerable<Func<T, TResult>> funcs, T arg)
        {
            return funcs.EachApply(arg).EachInvoke();
        }

        public static IEnumerable<TResult> EachInvoke<T, TSource, TResult>(this IEnumerable<Func<T, TSource>> funcs, T arg, Func<TSource, TResult> selector)
        {
            return funcs.EachInvoke(arg).Select(selector);
        }

        public static IEnumerable<TResult> EachInvoke<T, TSource, TResult>(this IEnumerable<Func<T, TSource>> funcs, T arg, Func<TSource, int, TResult> selector)
        {
            return funcs.EachInvoke(arg).Select(selector);
        }
        #endregion

        #region Each
        /// <summary>
        /// Produces parameterless functions from funcs with arg bound, through Return and Before.
        /// </summary>
        public static IEnumerable<Func<TResult>> EachApply<T, TResult>(this IEnumerable<Func<T, TResult>> funcs, T arg)
        {
            return arg.Return().Before(funcs);
        }

        /// <summary>
        /// The EachBefore overloads call Func.After and the EachAfter overloads call Func.Before,
        /// each with other as the first argument and funcs as the second.
        /// </summary>
        public static IEnumerable<Func<TResult>> EachBefore<TA, TResult>(this IEnumerable<Func<TA>> funcs, Func<TA, TResult> other)
        {
            return Func.After(other, funcs);
        }

        public static IEnumerable<Func<T, TResult>> EachBefore<T, TA, TResult>(this IEnumerable<Func<T, TA>> funcs, Func<TA, TResult> other)
        {
            return Func.After(other, funcs);
        }

        public static IEnumerable<Func<TResult>> EachAfter<TA, TResult>(this IEnumerable<Func<TA, TResult>> funcs, Func<TA> other)
        {
            return Func.Before(other, funcs);
        }

        public static IEnumerable<Func<T, TResult>> EachAfter<T, TA, TResult>(this IEnumerable<Func<TA, TResult>> funcs, Func<T, TA> other)
        {
            return Func.Before(other, funcs);
        }
        #endregion

        #region Zip
        /// <summary>
        /// Pairs each item of first with the next item of second that satisfies predicate,
        /// discarding the non-matching items of second in between. second is read once through one
        /// enumerator shared by all items of first. A skipped item is never offered to a later item
        /// of first, and once second runs out the remaining items of first produce nothing. Example
        /// with equality: first [1,3] and second [1,2,3] give (1,1) and (3,3), with 2 dropped;
        /// first [3,1] gives only (3,3).
        /// </summary>
        public static IEnumerable<TResult> Zip<TFirst, TSecond, TResult>(
            this IEnumerable<TFirst> first, IEnumerable<TSecond> second,
            Func<TFirst, TSecond, bool> predicate,
            Func<TFirst, TSecond, TResult> resultSelector
        )
        {
            // The enumerator sits outside the foreach so matching resumes where the previous item
            // stopped. It is opened on the first MoveNext and disposed when iteration ends or is
            // abandoned.
            using var enumerator = second.GetEnumerator();
            foreach(var item in first)
            {
                while(enumerator.MoveNext())
                    if(predicate(item, enumerator.Current))
                    {
                        yield return resultSelector(item, enumerator.Current);
                        // Leaves the inner loop after the first match, so each item of first
                        // yields at most one result.
                        break;
                    }
                    else continue;
            }
        }
        #endregion

        #region ZipApply
        /// <summary>
        /// Binds each action to the argument at the same position through Enumerable.Zip with
        /// Func.Apply. Pairing is by position and stops at the shorter sequence.
        /// </summary>
        public static IEnumerable<Action> ZipApply<T>(
             this IEnumerable<Action<T>> actions,
             IEnumerable<T> objs
        ) => actions.Zip(objs, Func.Apply);

        /// <summary>
        /// Binds only the first parameter, so the results still take T2.
        /// </summary>
        public static IEnumerable<Action<T2>> ZipApply<T1, T2>(
            this IEnumerable<Action<T1, T2>> actions,
            IEnumerable<T1> arg1s
        ) => actions.Zip(arg1s, Func.Apply);

        /// <summary>
        /// Binds arg1s and then arg2s by position: the k-th action gets the k-th item of each list,
        /// and the shortest of the three sequences sets the count.
        /// </summary>
        public static IEnumerable<Action> ZipApply<T1, T2>(
            this IEnumerable<Action<T1, T2>> actions,
            IEnumerable<T1> arg1s, IEnumerable<T2> arg2s
        ) => actions.ZipApply(arg1s).ZipApply(arg2s);

        /// <summary>
        /// Binds the first of three parameters, leaving actions that take T2 and T3.
        /// </summary>
        public static IEnumerable<Action<T2, T3>> ZipApply<T1, T2, T3>(
            this IEnumerable<Action<T1, T2, T3>> actions,
            IEnumerable<T1> arg1s
        ) => actions.Zip(arg1s, Func.Apply);

        public static IEnumerable<Action<T3>> ZipApply<T1, T2, T3>(
            this IEnumerable<Action<T1, T2, T3>> actions,
            IEnumerable<T1> arg1s, IEnumerable<T2> arg2s
        ) => actions.ZipApply(arg1s).ZipApply(arg2s);

        /// <summary>
        /// Binds the first list, then hands the rest to the two-list overload, so all three are
        /// paired by position.
        /// </summary>
        public static IEnumerable<Action> ZipApply<T1, T2, T3>(
            this IEnumerable<Action<T1, T2, T3>> actions,
            IEnumerable<T1> arg1s, IEnumerable<T2> arg2s, IEnumerable<T3> arg3s
        ) => actions.ZipApply(arg1s).ZipApply(arg2s, arg3s);

        /// <summary>
        /// With a single parameter, binding from the back is the same as binding from the front.
        /// </summary>
        public static IEnumerable<Action> ZipApplyBack<T>(
            this IEnumerable<Action<T>> actions,
            IEnumerable<T> objs
        ) => actions.ZipApply(objs);

        /// <summary>
        /// Binds the last parameter first: arg2s through Func.ApplyBack, then arg1s. The lists are
        /// taken in that order, so arg2s comes before arg1s.
        /// </summary>
        public static IEnumerable<Action> ZipApplyBack<T1, T2>(
            this IEnumerable<Action<T1, T2>> actions,
            IEnumerable<T2> arg2s, IEnumerable<T1> arg1s
        ) => actions.ZipApplyBack(arg2s).ZipApplyBack(arg1s);

        /// <summary>
        /// Binds arg3s first, then arg2s and arg1s, so every parameter is filled from the back.
        /// </summary>
        public static IEnumerable<Action> ZipApplyBack<T1, T2, T3>(
            this IEnumerable<Action<T1, T2, T3>> actions,
           IEnumerable<T3> arg3s, IEnumerable<T2> arg2s, IEnumerable<T1> arg1s
        ) => actions.ZipApplyBack(arg3s).ZipApplyBack(arg2s, arg1s);

        /// <summary>
        /// Func.ApplyBack binds the last parameter, so the results still take T1.
        /// </summary>
        public static IEnumerable<Action<T1>> ZipApplyBack<T1, T2>(
            this IEnumerable<Action<T1, T2>> actions,
            IEnumerable<T2> arg2s
        ) => actions.Zip(arg2s, Func.ApplyBack);

        public static IEnumerable<Action<T1>> ZipApplyBack<T1, T2, T3>(
            this IEnumerable<Action<T1, T2, T3>> actions,
            IEnumerable<T3> arg3s, IEnumerable<T2> arg2s
        ) => actions.ZipApplyBack(arg3s).ZipApplyBack(arg2s);

        /// <summary>
        /// Binds only the third parameter, leaving actions that take T1 and T2.
        /// </summary>
        public static IEnumerable<Action<T1, T2>> ZipApplyBack<T1, T2, T3>(
            this IEnumerable<Action<T1, T2, T3>> actions,
            IEnumerable<T3> arg3s
        ) => actions.Zip(arg3s, Func.ApplyBack);
        #endregion

        #region ZipApply
        /// <summary>
        /// Function counterparts of the action overloads above. Pairing is by position, and each
        /// binding step trims to the shorter sequence.
        /// </summary>
        public static IEnumerable<Func<TResult>> ZipApply<T, TResult>(
            this IEnumerable<Func<T, TResult>> funcs,
            IEnumerable<T> args
        ) => funcs.Zip(args, Func.Apply);

        public static IEnumerable<Func<T2, TResult>> ZipApply<T1, T2, TResult>(
            this IEnumerable<Func<T1, T2, TResult>> funcs,
            IEnumerable<T1> arg1s
        ) => funcs.Zip(arg1s, Func.Apply);

        public static IEnumerable<Func<TResult>> ZipApply<T1, T2, TResult>(
            this IEnumerable<Func<T1, T2, TResult>> funcs,
            IEnumerable<T1> arg1s, IEnumerable<T2> arg2s
        ) => funcs.ZipApply(arg1s).ZipApply(arg2s);

        public static IEnumerable<Func<T2, T3, TResult>> ZipApply<T1, T2, T3, TResult>(
            this IEnumerable<Func<T1, T2, T3, TResult>> funcs,
            IEnumerable<T1> arg1s
        ) => funcs.Zip(arg1s, Func.Apply);

        public static IEnumerable<Func<T3, TResult>> ZipApply<T1, T2, T3, TResult>(
            this IEnumerable<Func<T1, T2, T3, TResult>> funcs,
            IEnumerable<T1> arg1s, IEnumerable<T2> arg2s
        ) => funcs.ZipApply(arg1s).ZipApply(arg2s);

        public static IEnumerable<Func<TResult>> ZipApply<T1, T2, T3, TResult>(
            this IEnumerable<Func<T1, T2, T3, TResult>> funcs,
            IEnumerable<T1> arg1s, IEnumerable<T2> arg2s, IEnumerable<T3> arg3s
        ) => funcs.ZipApply(arg1s).ZipApply(arg2s, arg3s);

        /// <summary>
        /// With one parameter, this is the same as ZipApply.
        /// </summary>
        public static IEnumerable<Func<TResult>> ZipApplyBack<T, TResult>(
            this IEnumerable<Func<T, TResult>> funcs,
            IEnumerable<T> args
        ) => funcs.ZipApply(args);

        /// <summary>
        /// Binds arg2s through ApplyBack, then arg1s, mirroring the action form.
        /// </summary>
        public static IEnumerable<Func<TResult>> ZipApplyBack<T1, T2, TResult>(
            this IEnumerable<Func<T1, T2, TResult>> funcs,
            IEnumerable<T2> arg2s, IEnumerable<T1> arg1s
        ) => funcs.ZipApplyBack(arg2s).ZipApplyBack(arg1s);

        public static IEnumerable<Func<TResult>> ZipApplyBack<T1, T2, T3, TResult>(
            this IEnumerable<Func<T1, T2, T3, TResult>> funcs,
            IEnumerable<T3> arg3s, IEnumerable<T2> arg2s, IEnumerable<T1> arg1s
        ) => funcs.ZipApplyBack(arg3s).ZipApplyBack(arg2s, arg1s);

        /// <summary>
        /// Func.ApplyBack fills the last parameter, so the results still take T1.
        /// </summary>
        public static IEnumerable<Func<T1, TResult>> ZipApplyBack<T1, T2, TResult>(
            this IEnumerable<Func<T1, T2, TResult>> funcs,
            IEnumerable<T2> arg2s
        ) => funcs.Zip(arg2s, Func.ApplyBack);

        public static IEnumerable<Func<T1, TResult>> ZipApplyBack<T1, T2, T3, TResult>(
            this IEnumerable<Func<T1, T2, T3, TResult>> funcs,
            IEnumerable<T3> arg3s, IEnumerable<T2> arg2s
        ) => funcs.ZipApplyBack(arg3s).ZipApplyBack(arg2s);

        public static IEnumerable<Func<T1, T2, TResult>> ZipApplyBack<T1, T2, T3, TResult>(
            this IEnumerable<Func<T1, T2, T3, TResult>> funcs,
            IEnumerable<T3> arg3s
        ) => funcs.Zip(arg3s, Func.ApplyBack);
        #endregion

        #region ZipInvoke
        /// <summary>
        /// Eager: binds each action to its argument and runs them all at once through EachInvoke.
        /// </summary>
        public static void ZipInvoke<T>(
            this IEnumerable<Action<T>> actions,
            IEnumerable<T> args
        ) => actions.ZipApply(args).EachInvoke();

        /// <summary>
        /// Reorders the lists for ZipApplyBack so the last parameter is bound first; the k-th
        /// action still runs with the k-th item of arg1s and of arg2s.
        /// </summary>
        public static void ZipInvoke<T1, T2>(
            this IEnumerable<Action<T1, T2>> actions,
            IEnumerable<T1> arg1s, IEnumerable<T2> arg2s
        ) => actions.ZipApplyBack(arg2s, arg1s).EachInvoke();

        /// <summary>
        /// Same reordering for three parameters; every action runs immediately.
        /// </summary>
        public static void ZipInvoke<T1, T2, T3>(
            this IEnumerable<Action<T1, T2, T3>> actions,
            IEnumerable<T1> arg1s, IEnumerable<T2> arg2s, IEnumerable<T3> arg3s
        ) => actions.ZipApplyBack(arg3s, arg2s, arg1s).EachInvoke();

        /// <summary>
        /// Returns lazily: each function is called only when its result is pulled, unlike the
        /// Action forms, which run at once.
        /// </summary>
        public static IEnumerable<TResult> ZipInvoke<T, TResult>(
            this IEnumerable<Func<T, TResult>> funcs,
            IEnumerable<T> args
        ) => funcs.ZipApplyBack(args).EachInvoke();

        /// <summary>
        /// The k-th function receives the k-th items of arg1s and arg2s once its result is pulled.
        /// </summary>
        public static IEnumerable<TResult> ZipInvoke<T1, T2, TResult>(
            this IEnumerable<Func<T1, T2, TResult>> funcs,
            IEnumerable<T1> arg1s, IEnumerable<T2> arg2s
        ) => funcs.ZipApplyBack(arg2s, arg1s).EachInvoke();

        public static IEnumerable<TResult> ZipInvoke<T1, T2, T3, TResult>(
            this IEnumerable<Func<T1, T2, T3, TResult>> funcs,
            IEnumerable<T1> arg1s, IEnumerable<T2> arg2s, IEnumerable<T3> arg3s
        ) => funcs.ZipApplyBack(arg3s, arg2s, arg1s).EachInvoke();
        #endregion

        #region Partition
        /// <summary>
        /// Reads source once, eagerly, into a lookup keyed by the predicate result. first holds the
        /// matching items and second the rest, each in source order. A key with no items gives an
        /// empty sequence, so if no item matches, first is empty.
        /// </summary>
        public static (IEnumerable<T> first, IEnumerable<T> second) Partition<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var lookup = source.ToLookup(predicate);
            return (lookup[true], lookup[false]);
        }
        #endregion

        #region Single/Where
        /// <summary>
        /// Single's rules apply to the filter that Compose builds from keySelector and predicate:
        /// no match or several matches throw.
        /// </summary>
        public static TSource SingleBy<TSource, TKey>(
           this IEnumerable<TSource> source,
           Func<TSource, TKey> keySelector, Func<TKey, bool> predicate
        ) => source.Single(keySelector.Compose(predicate));

        /// <summary>
        /// Lazy filter using the same predicate built by Compose.
        /// </summary>
        public static IEnumerable<TSource> WhereBy<TSource, TKey>(
           this IEnumerable<TSource> source,
           Func<TSource, TKey> keySelector, Func<TKey, bool> predicate
        ) => source.Where(keySelector.Compose(predicate));
        #endregion

        #region Distinct
        /// <summary>
        /// Returns the distinct projected values, not the source items.
        /// </summary>
        public static IEnumerable<TResult> Distinct<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector) => source.Select(selector).Distinct();

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) => source.DistinctBy(keySelector, EqualityComparer<TKey>.Default);

        /// <summary>
        /// Keeps the first item for each key, in source order. HashSet.Add returns true only the
        /// first time a key is added. Example: keys [k1,k2,k1] keep the first and second items.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            // The set is created inside the iterator, so each enumeration starts with no keys
            // seen.
            var keys = new HashSet<TKey>(comparer);
            foreach(var item in source.WhereBy(keySelector, keys.Add)) yield return item;
        }
        #endregion

        #region Max/Min
        /// <summary>
        /// Returns the first item with the largest key; replacement needs a strictly greater key,
        /// so ties keep the earlier item. An empty source throws from First. source is read twice,
        /// by First and by Skip(1), so both reads must produce the same items. Example: keys
        /// [3,5,5] return the item with the first 5.
        /// </summary>
        public static TSource MaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var first = source.First();

            var max = first;
            var maxKey = keySelector(max);

            foreach(var item in source.Skip(1))
            {
                var key = keySelector(item);
                // Keys are compared with the default comparer for TKey; there is no overload
                // taking a comparer.
                var result = Comparer<TKey>.Default.Compare(key, maxKey);

                if(result > 0)
                {
                    max = item;
                    maxKey = key;
                }
            }

            return max;
        }

        /// <summary>
        /// Mirror of MaxBy with a strict less-than test, so the first item with the smallest key
        /// wins; an empty source throws from First.
        /// </summary>
        public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var first = source.First();

            var min = first;
            var minKey = keySelector(min);

            foreach(var item in source.Skip(1))
            {
                var key = keySelector(item);
                var result = Comparer<TKey>.Default.Compare(key, minKey);

                if(result < 0)
                {
                    min = item;
                    minKey = key;
                }
            }

            return min;
        }
        #endregion

        #region IntersectBy
        public static IEnumerable<TSource> IntersectBy<TSource, TKey>(this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector) => outerSource.IntersectBy(innerSource, keySelector, EqualityComparer<TKey>.Default);

        /// <summary>
        /// Yields outer items whose key occurs in innerSource, at most one per key. Remove succeeds
        /// only while the key is still in the set, so the first outer item with a key takes it.
        /// Example: inner keys {1,2} and outer keys [1,1,3,2] yield the first 1 and the 2.
        /// </summary>
        public static IEnumerable<TSource> IntersectBy<TSource, TKey>(this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            // Built from innerSource when enumeration starts, because this is an iterator, and
            // rebuilt on each enumeration.
            var keys = innerSource.Select(keySelector).ToHashSet(comparer);
            foreach(var outer in outerSource)
                if(keys.Remove(keySelector(outer)))
                    yield return outer;
        }
        #endregion

        #region ExceptBy
        public static IEnumerable<TSource> ExceptBy<TSource, TKey>(this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector) => outerSource.ExceptBy(innerSource, keySelector, EqualityComparer<TKey>.Default);

        /// <summary>
        /// Yields outer items whose key is not in innerSource, and only the first outer item per
        /// key, because Add fails both for inner keys and for keys already yielded. Example: inner
        /// keys {1} and outer keys [1,2,2,3] yield the first 2 and the 3.
        /// </summary>
        public static IEnumerable<TSource> ExceptBy<TSource, TKey>(this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            var keys = innerSource.Select(keySelector).ToHashSet(comparer);
            foreach(var outer in outerSource.WhereBy(keySelector, keys.Add))
                yield return outer;
        }
        #endregion

        #region Each
        public static IEnumerable<T> EachExcept<T>(this IEnumerable<T> source, T item) => source.EachExcept(item, EqualityComparer<T>.Default);

        /// <summary>
        /// Drops every item equal to item under comparer and keeps the rest, duplicates included.
        /// </summary>
        public static IEnumerable<T> EachExcept<T>(this IEnumerable<T> source, T item, IEqualityComparer<T> comparer)
        {
            return source.Where(other => !comparer.Equals(other, item));
        }

        public static IEnumerable<T> EachExcept<T>(this IEnumerable<T> source, IEnumerable<T> items) => source.EachExcept(items, EqualityComparer<T>.Default);

        public static IEnumerable<T> EachExcept<T>(this IEnumerable<T> source, IEnumerable<T> items, IEqualityComparer<T> comparer)
        {
            // The exclusion set is built now, at call time; source itself is filtered lazily.
            var set = items.ToHashSet(comparer);
            return source.Where(a => !set.Contains(a));
        }

        public static IEnumerable<TSource> EachExceptBy<TSource, TKey>(this IEnumerable<TSource> source, TSource item, Func<TSource, TKey> keySelector) => source.EachExceptBy(item, keySelector, EqualityComparer<TKey>.Default);

        public static IEnumerable<TSource> EachExceptBy<TSource, TKey>(this IEnumerable<TSource> source, TSource item, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            // item's key is computed once, at call time; each source item whose key equals it is
            // dropped.
            var key = keySelector(item);
            return source.Where(a => !comparer.Equals(keySelector(a), key));
        }

        public static IEnumerable<TSource> EachExceptBy<TSource, TKey>(this IEnumerable<TSource> source, IEnumerable<TSource> items, Func<TSource, TKey> keySelector) => source.EachExceptBy(items, keySelector, EqualityComparer<TKey>.Default);

        public static IEnumerable<TSource> EachExceptBy<TSource, TKey>(this IEnumerable<TSource> source, IEnumerable<TSource> items, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            // The key set from items is built immediately; source items whose key is in it are
            // then dropped lazily.
            var set = items.Select(keySelector).ToHashSet(comparer);

            return source.Where(a => !set.Contains(keySelector(a)));
        }
        #endregion

        #region DisjointBy
        /// <summary>
        /// Identity element selector, so the groups hold the source items themselves.
        /// </summary>
        public static IEnumerable<TResult> DisjointBy<TSource, TKey, TResult>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TKey>> keysSelector, Func<IEnumerable<TKey>, IEnumerable<TSource>, TResult> resultSelector) => source.DisjointBy(keysSelector, a => a, resultSelector);

        public static IEnumerable<TResult> DisjointBy<TSource, TKey, TResult>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TKey>> keysSelector, Func<IEnumerable<TKey>, IEnumerable<TSource>, TResult> resultSelector, IEqualityComparer<TKey> comparer) => source.DisjointBy(keysSelector, a => a, resultSelector, comparer);

        public static IEnumerable<TResult> DisjointBy<TSource, TKey, TElement, TResult>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TKey>> keysSelector, Func<TSource, TElement> elementSelector, Func<IEnumerable<TKey>, IEnumerable<TElement>, TResult> resultSelector) => source.DisjointBy(keysSelector, elementSelector, resultSelector, EqualityComparer<TKey>.Default);

        /// <summary>
        /// Merges items whose key sets overlap into shared groups and passes each group's combined
        /// keys and elements to resultSelector. The checks run at call time. The local Do iterator
        /// holds the work, and nothing is yielded until source has been read in full.
        /// </summary>
        public static IEnumerable<TResult> DisjointBy<TSource, TKey, TElement, TResult>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TKey>> keysSelector, Func<TSource, TElement> elementSelector, Func<IEnumerable<TKey>, IEnumerable<TElement>, TResult> resultSelector, IEqualityComparer<TKey> comparer)
        {
            if(source == null) throw new ArgumentNullException(nameof(source));
            if(keysSelector == null) throw new ArgumentNullException(nameof(keysSelector));
            if(elementSelector == null) throw new ArgumentNullException(nameof(elementSelector));
            if(resultSelector == null) throw new ArgumentNullException(nameof(resultSelector));
            // A null comparer falls back to default key equality.
            comparer ??= EqualityComparer<TKey>.Default;

            return Do();

            IEnumerable<TResult> Do()
            {
                // Each entry pairs a group's key set with its elements; groups keep the order in
                // which they were created.
                var data = new List<(HashSet<TKey> keys, List<TElement>)>();
                foreach(var item in source)
                {
                    // Repeated keys from keysSelector collapse here, and comparer decides which
                    // keys count as equal.
                    var keys = keysSelector(item).ToHashSet(comparer);
                    var element = elementSelector(item);

                    // The overlap test uses the current item's keys only.
                    Predicate<(HashSet<TKey> keys, List<TElement>)> predicate = entry => entry.keys.Overlaps(keys);

                    // The first group sharing a key with the item receives it.
                    var index = data.FindIndex(predicate);
                    // No group shares a key, so the item starts a group of its own.
                    if(index < 0) data.Add((keys, new List<TElement> { element }));

                    else
                    {
                        // merged is a copy of the tuple, but its HashSet and List are shared with
                        // the stored entry, so the UnionWith and Add calls below change the group
                        // held in data. index is advanced so the search for further overlaps
                        // starts after this group.
                        var merged = data[index++];
                        // Later groups that TakeAll returns for the same overlap test are folded
                        // into merged. Example: groups {1,2} and {3}, followed by an item with
                        // keys {2,3}, give one group {1,2,3} once TakeAll returns the {3} group.
                        foreach(var entry in data.TakeAll(index, predicate))
                        {
                            merged.keys.UnionWith(entry.keys);
                            merged.Item2.AddRange(entry.Item2);
                        }

                        // The new item's own keys and element are added last, after any folded
                        // groups.
                        merged.keys.UnionWith(keys);
                        merged.Item2.Add(element);
                    }
                }

                // Groups are reported in data order, each with its merged key set.
                foreach(var (keys, elements) in data)
                {
                    yield return resultSelector(keys, elements);
                }
            }
        }
        #endregion

        #region Split
        /// <summary>
        /// Splits at items equal to separator, at most count times; later separators stay inside
        /// the last part. Separators are dropped, adjacent separators give an empty part, and a
        /// trailing empty part is not yielded. Example: [1,0,2,0,3] with separator 0 and count 1
        /// gives [1] and [2,0,3].
        /// </summary>
        public static IEnumerable<IEnumerable<TSource>> Split<TSource>(this IEnumerable<TSource> source, TSource separator, int count)
        {
            var items = new List<TSource>();
            foreach(var item in source)
                if(count > 0 && EqualityComparer<TSource>.Default.Equals(item, separator))
                {
                    yield return items;

                    --count;
                    // A fresh list is started rather than clearing the old one, because the caller
                    // still holds the list just yielded.
                    items = new List<TSource>();
                }
                else items.Add(item);

            // An empty source, or one that ends right after a separator, yields no final part.
            if(items.Count > 0) yield return items;
        }
        #endregion

        #region GroupJoin
        /// <summary>
        /// Both sides share one type and one key selector; there is one result per outer item.
        /// </summary>
        public static IEnumerable<TResult> GroupJoin<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, IEnumerable<TSource>, TResult> resultSelector
        )
            => outerSource.GroupJoin(innerSource, keySelector, resultSelector, EqualityComparer<TKey>.Default);

        /// <summary>
        /// Calls Enumerable.GroupJoin directly, using keySelector for both sides.
        /// </summary>
        public static IEnumerable<TResult> GroupJoin<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, IEnumerable<TSource>, TResult> resultSelector, IEqualityComparer<TKey> comparer
        ) => Enumerable.GroupJoin(outerSource, innerSource, keySelector, keySelector, resultSelector, comparer);

        public static IEnumerable<TResult> GroupJoin<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, IEnumerable<TSource>, TKey, TResult> resultSelector
        ) => outerSource.GroupJoin(innerSource, keySelector, resultSelector, EqualityComparer<TKey>.Default);

        public static IEnumerable<TResult> GroupJoin<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, IEnumerable<TSource>, TKey, TResult> resultSelector, IEqualityComparer<TKey> comparer)
            => outerSource.GroupJoin(innerSource, keySelector, keySelector, resultSelector, comparer);

        public static IEnumerable<TResult> GroupJoin<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, IEnumerable<TSource>, TKey, int, TResult> resultSelector
        ) => outerSource.GroupJoin(innerSource, keySelector, resultSelector, EqualityComparer<TKey>.Default);

        public static IEnumerable<TResult> GroupJoin<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, IEnumerable<TSource>, TKey, int, TResult> resultSelector, IEqualityComparer<TKey> comparer )
            => outerSource.GroupJoin(innerSource, keySelector, keySelector, resultSelector, comparer);

        public static IEnumerable<TResult> GroupJoin<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, IEnumerable<TInner>, TKey, TResult> resultSelector
        ) => outerSource.GroupJoin(innerSource, outerKeySelector, innerKeySelector, resultSelector, EqualityComparer<TKey>.Default);

        /// <summary>
        /// Each outer key is computed once and carried beside the item, so resultSelector receives
        /// it without a second call to outerKeySelector.
        /// </summary>
        public static IEnumerable<TResult> GroupJoin<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, IEnumerable<TInner>, TKey, TResult> resultSelector,
            IEqualityComparer<TKey> comparer
        )
            => outerSource.Select(Outer => (Outer, key: outerKeySelector(Outer)))
            .GroupJoin(
                innerSource, selected => selected.key, innerKeySelector,
                (selected, inners) => resultSelector(selected.Outer, inners, selected.key), comparer
            );

        public static IEnumerable<TResult> GroupJoin<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, IEnumerable<TInner>, TKey, int, TResult> resultSelector
        ) => outerSource.GroupJoin(innerSource, outerKeySelector, innerKeySelector, resultSelector, EqualityComparer<TKey>.Default);

        /// <summary>
        /// The index passed to resultSelector is the outer item's zero-based position, since
        /// GroupJoin produces exactly one result per outer item.
        /// </summary>
        public static IEnumerable<TResult> GroupJoin<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, IEnumerable<TInner>, TKey, int, TResult> resultSelector,
            IEqualityComparer<TKey> comparer
        ) => outerSource.GroupJoin(
                innerSource, outerKeySelector, innerKeySelector,
                (Outer, Inners, Key) => new
                {
                    Outer,
                    Inners,
                    Key
                }, comparer
            )
            .Select((joined, index) => resultSelector(joined.Outer, joined.Inners, joined.Key, index));
        #endregion

        #region Join
        /// <summary>
        /// Both sides share one type and one key selector; there is one result per matching pair.
        /// </summary>
        public static IEnumerable<TResult> Join<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, TSource, TResult> resultSelector
        ) => outerSource.Join(innerSource, keySelector, resultSelector, EqualityComparer<TKey>.Default);

        public static IEnumerable<TResult> Join<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, TSource, TResult> resultSelector, IEqualityComparer<TKey> comparer
        ) => outerSource.Join(innerSource, keySelector, keySelector, resultSelector, comparer);

        public static IEnumerable<TResult> Join<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, TSource, TKey, int, TResult> resultSelector
        ) => outerSource.Join(innerSource, keySelector, resultSelector, EqualityComparer<TKey>.Default);

        public static IEnumerable<TResult> Join<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, TSource, TKey, int, TResult> resultSelector, IEqualityComparer<TKey> comparer
        ) => outerSource.Join(innerSource, keySelector, keySelector, resultSelector, comparer);

        public static IEnumerable<TResult> Join<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, TSource, TKey, TResult> resultSelector
        ) => outerSource.Join(innerSource, keySelector, resultSelector, EqualityComparer<TKey>.Default);

        public static IEnumerable<TResult> Join<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, TSource, TKey, TResult> resultSelector, IEqualityComparer<TKey> comparer
        ) => outerSource.Join(innerSource, keySelector, keySelector, resultSelector, comparer);

        public static IEnumerable<TResult> Join<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, TInner, TKey, TResult> resultSelector
        ) => outerSource.Join(innerSource, outerKeySelector, innerKeySelector, resultSelector, EqualityComparer<TKey>.Default);

        /// <summary>
        /// Computes the outer key once per outer item and passes it to resultSelector for every
        /// inner match.
        /// </summary>
        public static IEnumerable<TResult> Join<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, TInner, TKey, TResult> resultSelector, IEqualityComparer<TKey> comparer
        ) => outerSource
        .Select(Outer => (Outer, key: outerKeySelector(Outer)))
        .Join(innerSource, selected => selected.key, innerKeySelector, (selected, inner) => resultSelector(selected.Outer, inner, selected.key), comparer);

        public static IEnumerable<TResult> Join<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, TInner, TKey, int, TResult> resultSelector
        ) => outerSource.Join(innerSource, outerKeySelector, innerKeySelector, resultSelector, EqualityComparer<TKey>.Default);

        /// <summary>
        /// The index counts result pairs, not outer items: an outer item with two matches uses two
        /// consecutive indices, and an outer item with no match uses none.
        /// </summary>
        public static IEnumerable<TResult> Join<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, TInner, TKey, int, TResult> resultSelector, IEqualityComparer<TKey> comparer
        ) => outerSource.Join(
                innerSource, outerKeySelector, innerKeySelector,
                (Outer, Inner, Key) => new
                {
                    Outer,
                    Inner,
                    Key
                }, comparer
            )
            .Select((join, index) => resultSelector(join.Outer, join.Inner, join.Key, index));
        #endregion

        #region FullJoin
        /// <summary>
        /// Full outer join where unmatched items pass through unchanged, through identity
        /// selectors.
        /// </summary>
        public static IEnumerable<TSource> FullJoin<TSource, TKey>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, TSource, TSource> resultSelector
        )
            => outerSource.FullJoin(innerSource, keySelector, resultSelector, EqualityComparer<TKey>.Default);

        public static IEnumerable<TSource> FullJoin<TSource, TKey>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, TSource, TSource> resultSelector, IEqualityComparer<TKey> comparer
        )
            => outerSource.FullJoin(
                innerSource, keySelector, keySelector, a => a, a => a,
                resultSelector, comparer
            );

        /// <summary>
        /// Lets unmatched outer and inner items be mapped separately while both sides share one key
        /// selector.
        /// </summary>
        public static IEnumerable<TResult> FullJoin<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, TResult> outerResultSelector, Func<TSource, TResult> innerResultSelector,
            Func<TSource, TSource, TResult> resultSelector
        ) => outerSource.FullJoin(
            innerSource, keySelector, keySelector, outerResultSelector,
            innerResultSelector, resultSelector
        );

        public static IEnumerable<TResult> FullJoin<TSource, TKey, TResult>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector, Func<TSource, TResult> outerResultSelector,
            Func<TSource, TResult> innerResultSelector, Func<TSource, TSource, TResult> resultSelector, IEqualityComparer<TKey> comparer
        ) => outerSource.FullJoin(
            innerSource, keySelector, keySelector,
            outerResultSelector, innerResultSelector, resultSelector,
            comparer
        );

        public static IEnumerable<TResult> FullJoin<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, TResult> outerResultSelector,
            Func<TInner, TResult> innerResultSelector, Func<TOuter, TInner, TResult> resultSelector
        ) => outerSource.FullJoin(
            innerSource, outerKeySelector, innerKeySelector, outerResultSelector,
            innerResultSelector, resultSelector, EqualityComparer<TKey>.Default
        );

        /// <summary>
        /// Yields results in outer order: a pair result for each inner match, or
        /// outerResultSelector for an outer item with no match. It then yields innerResultSelector
        /// for inner items whose key no outer item matched, grouped by key in first-seen order.
        /// Example: outer keys [1,2] and inner keys [2,3] give outer-only(1), pair(2),
        /// inner-only(3).
        /// </summary>
        public static IEnumerable<TResult> FullJoin<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector, Func<TInner, TKey> innerKeySelector,
            Func<TOuter, TResult> outerResultSelector, Func<TInner, TResult> innerResultSelector,
            Func<TOuter, TInner, TResult> resultSelector, IEqualityComparer<TKey> comparer
        )
        {
            // innerSource is read once, into the lookup, when enumeration starts. A missing key
            // returns an empty group rather than throwing.
            var innerLookup = innerSource.ToLookup(innerKeySelector, comparer);
            // Records matched keys so the second pass can skip inner groups already joined;
            // comparer gives the set the same equality as the lookup.
            var innerJoinKeys = new HashSet<TKey>(comparer);

            foreach(var outer in outerSource)
            {
                var outerKey = outerKeySelector(outer);
                var innerJoins = innerLookup[outerKey];

                // An outer item with several inner matches produces one pair per match, in inner
                // order.
                if(innerJoins.Any())
                {
                    innerJoinKeys.Add(outerKey);
                    foreach(var inner in innerJoins) yield return resultSelector(outer, inner);
                }
                else yield return outerResultSelector(outer);
            }

            // Second pass: inner groups that no outer key reached.
            foreach(var innerGroup in innerLookup)
            {
                if(innerJoinKeys.Contains(innerGroup.Key)) continue;
                foreach(var inner in innerGroup) yield return innerResultSelector(inner);
            }
        }
        #endregion

        #region RightJoin
        /// <summary>
        /// Right join with one shared type and key selector; unmatched inner items pass through
        /// unchanged.
        /// </summary>
        public static IEnumerable<TSource> RightJoin<TSource, TKey>(
            this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector,
            Func<TSource, TSource, TSource> resultSelector
        ) => outerSource.RightJoin(innerSource, keySelector, keySelector, resultSelector);

        public static IEnumerable<TInner> RightJoin<TOuter, TInner, TKey>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, TInner, TInner> resultSelector
        ) => outerSource.RightJoin(innerSource, outerKeySelector, innerKeySelector, a => a, resultSelector);

        public static IEnumerable<TResult> RightJoin<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TInner, TResult> innerResultSelector, Func<TOuter, TInner, TResult> resultSelector
        )
            => outerSource.RightJoin(
                innerSource, outerKeySelector, innerKeySelector, innerResultSelector,
                resultSelector, EqualityComparer<TKey>.Default
            );

        /// <summary>
        /// Implemented as LeftJoin with the roles swapped, so results follow innerSource order. The
        /// lambda swaps the arguments back, so resultSelector still receives (outer, inner).
        /// </summary>
        public static IEnumerable<TResult> RightJoin<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TInner, TResult> innerResultSelector, Func<TOuter, TInner, TResult> resultSelector,
            IEqualityComparer<TKey> comparer
        ) => innerSource.LeftJoin(
                outerSource, innerKeySelector, outerKeySelector, innerResultSelector,
                (inner, outer) => resultSelector(outer, inner), comparer
            );
        #endregion

        #region LeftJoin
        /// <summary>
        /// Left join whose unmatched outer items pass through unchanged.
        /// </summary>
        public static IEnumerable<TOuter> LeftJoin<TOuter, TInner, TKey>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, TInner, TOuter> resultSelector
        ) => outerSource.LeftJoin(innerSource, outerKeySelector, innerKeySelector, a => a, resultSelector);

        public static IEnumerable<TResult> LeftJoin<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, TResult> outerResultSelector, Func<TOuter, TInner, TResult> resultSelector
        )
            => outerSource.LeftJoin(
                innerSource, outerKeySelector, innerKeySelector, outerResultSelector,
                resultSelector, EqualityComparer<TKey>.Default
            );

        /// <summary>
        /// Each outer group is mapped through resultSelector once per match. An empty group becomes
        /// a single outerResultSelector(outer) through the factory DefaultIfEmpty, and the
        /// per-outer sequences are flattened in outer order. Example: outer [a,b], where only b
        /// matches x and y, gives outer-only(a), (b,x), (b,y).
        /// </summary>
        public static IEnumerable<TResult> LeftJoin<TOuter, TInner, TKey, TResult>(
            this IEnumerable<TOuter> outerSource, IEnumerable<TInner> innerSource, Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector, Func<TOuter, TResult> outerResultSelector, Func<TOuter, TInner, TResult> resultSelector,
            IEqualityComparer<TKey> comparer
        )
            => outerSource.GroupJoin(
                    innerSource, outerKeySelector, innerKeySelector,
                    (outer, group) => group
                        .Select(inner => resultSelector(outer, inner))
                        .DefaultIfEmpty(() => outerResultSelector(outer)),
                    comparer
                )
                .Flatten();
        #endregion

        #region CartesianProduct
        /// <summary>
        /// Materializes the outer sequence into an array and defers to the array overload, which
        /// returns a two-dimensional result.
        /// </summary>
        public static T[,] ToCartesianProduct<T>(this IEnumerable<IEnumerable<T>> source) => source.ToArray().ToCartesianProduct();

        public static IEnumerable<T[]> CartesianProduct<T>(this IEnumerable<IEnumerable<T>> source) => source.ToArray().CartesianProduct();

        /// <summary>
        /// Maps each source item to its sequence of choices and takes the product of those
        /// sequences.
        /// </summary>
        public static IEnumerable<TResult[]> CartesianProduct<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TResult>> selector) => source.Select(selector).CartesianProduct();
        #endregion

        #region ToCollection
        #region ToObservableCollection
        /// <summary>
        /// Copies all items into a new ObservableCollection at call time.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new System.Collections.ObjectModel.ObservableCollection<T>(source);
        #endregion
        #endregion

        #region ToEnumerable
        /// <summary>
        /// Wraps source in an iterator, so the result cannot be cast back to source's concrete
        /// type, and source is read afresh on each enumeration.
        /// </summary>
        public static IEnumerable<T> ToEnumerable<T>(this IEnumerable<T> source)
        {
            foreach(var item in source) yield return item;
        }
        #endregion

        #region Scan
        /// <summary>
        /// Running fold that yields every intermediate state, starting with the first item itself.
        /// Example with addition: [1,2,3] gives 1, 3, 6.
        /// </summary>
        public static IEnumerable<TSource> Scan<TSource>(this IEnumerable<TSource> source, Func<TSource, TSource, TSource> accumulator)
        {
            if(source is null) throw new ArgumentNullException(nameof(source));
            if(accumulator is null) throw new ArgumentNullException(nameof(accumulator));

            return source.Scan(a => a, accumulator);
        }

        /// <summary>
        /// The first item seeds the state through selector and is yielded before any accumulation;
        /// an empty source yields nothing. The checks run at call time because the iterator is the
        /// local Do.
        /// </summary>
        public static IEnumerable<TAccumulate> Scan<TSource, TAccumulate>(
            this IEnumerable<TSource> source,
            Func<TSource, TAccumulate> selector,
            Func<TAccumulate, TSource, TAccumulate> accumulator
        )
        {
            if(source is null) throw new ArgumentNullException(nameof(source));
            if(selector is null) throw new ArgumentNullException(nameof(selector));
            if(accumulator is null) throw new ArgumentNullException(nameof(accumulator));

            return Do();

            IEnumerable<TAccumulate> Do()
            {
                using var enumerator = source.GetEnumerator();
                if(!enumerator.MoveNext()) yield break;

                // Seeding through selector lets the state type differ from the item type.
                var state = selector(enumerator.Current);
                yield return state;

                while(enumerator.MoveNext())
                {
                    state = accumulator(state, enumerator.Current);
                    yield return state;
                }
            }
        }

        /// <summary>
        /// A state restarts from selector(current) whenever predicate(state, current) is false.
        /// Example: identity selector, predicate current &gt; 0 and a summing accumulator over
        /// [1,2,0,3] give 1, 3, 0, 3.
        /// </summary>
        public static IEnumerable<TAccumulate> Scan<TSource, TAccumulate>(
            this IEnumerable<TSource> source,
            Func<TSource, TAccumulate> selector, Func<TAccumulate, TSource, bool> predicate,
            Func<TAccumulate, TSource, TAccumulate> accumulator
        )
        {
            if(source is null) throw new ArgumentNullException(nameof(source));
            if(selector is null) throw new ArgumentNullException(nameof(selector));
            if(predicate is null) throw new ArgumentNullException(nameof(predicate));
            if(accumulator is null) throw new ArgumentNullException(nameof(accumulator));

            return source.Scan(
                selector,
                (state, current) => predicate(state, current) ?
                accumulator(state, current) : selector(current)
            );
        }
        #endregion

        #region Delta
        /// <summary>
        /// Pairs each item with the next. Scan seeds (first, first) and then shifts the later item
        /// into first place, and Skip(1) drops the seed pair. Example: [a,b,c] gives (a,b), (b,c);
        /// fewer than two items give nothing.
        /// </summary>
        public static IEnumerable<(TSource First, TSource Second)> Delta<TSource>(this IEnumerable<TSource> source)
        {
            return source.Scan(
                first => (first, first),
                (pair, next) => (pair.Item2, next)
            ).Skip(1);
        }

        public static IEnumerable<TResult> Delta<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TSource, TResult> resultSelector)
        {
            // Applies resultSelector to each adjacent pair through Let.
            return source.Delta().Select(delta => delta.Let(resultSelector));
        }
        #endregion

        #region Segment
        public static IEnumerable<TSource> Segment<TSource>(this IEnumerable<TSource> source,
            Func<TSource, TSource, bool> predicate, Func<TSource, TSource, TSource> accumulator)
        {
            if(source is null) throw new ArgumentNullException(nameof(source));
            if(predicate is null) throw new ArgumentNullException(nameof(predicate));
            if(accumulator is null) throw new ArgumentNullException(nameof(accumulator));

            // The item type doubles as the segment type, with each segment seeded by the item
            // itself.
            return source.Segment(a => a, predicate, accumulator);
        }

        /// <summary>
        /// Folds runs of consecutive items. While predicate(segment, next) holds, next is
        /// accumulated; otherwise the finished segment is yielded and next starts a new one.
        /// Example: predicate next &gt;= 0 and a sum over [1,2,-1,3] give 3, then 2.
        /// </summary>
        public static IEnumerable<TSegment> Segment<TSource, TSegment>(this IEnumerable<TSource> source,
            Func<TSource, TSegment> selector, Func<TSegment, TSource, bool> predicate, Func<TSegment, TSource, TSegment> accumulator)
        {
            if(source is null) throw new ArgumentNullException(nameof(source));
            if(selector is null) throw new ArgumentNullException(nameof(selector));
            if(predicate is null) throw new ArgumentNullException(nameof(predicate));
            if(accumulator is null) throw new ArgumentNullException(nameof(accumulator));

            return Do();

            IEnumerable<TSegment> Do()
            {
                using var enumerator = source.GetEnumerator();
                // An empty source yields no segment at all.
                if(!enumerator.MoveNext()) yield break;
                var segment = selector(enumerator.Current);

                while(enumerator.MoveNext())
                {
                    var next = enumerator.Current;

                    if(predicate(segment, next))
                        segment = accumulator(segment, next);

                    else
                    {
                        yield return segment;
                        segment = selector(next);
                    }
                }

                // The last segment is yielded after the loop, so a non-empty source always yields
                // at least one segment.
                yield return segment;
            }
        }
        #endregion

        #region SegmentBy
        public static IEnumerable<TResult> SegmentBy<TSource, TKey, TElement, TResult>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector, Func<TKey, IEnumerable<TElement>, TResult> resultSelector) => source.SegmentBy(keySelector, elementSelector, resultSelector, EqualityComparer<TKey>.Default);

        public static IEnumerable<TResult> SegmentBy<TSource, TKey, TElement, TResult>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector, Func<TKey, IEnumerable<TElement>, TResult> resultSelector, IEqualityComparer<TKey> comparer)
        {
            comparer ??= EqualityComparer<TKey>.Default;
            // Turns equality into a comparison: equal keys map to 0 and all others to -1, which is
            // safe because the IComparer overload only tests for 0.
            return source.SegmentBy(keySelector, elementSelector, resultSelector, (previous, current) => comparer.Equals(previous, current) ? 0 : -1);
        }

        public static IEnumerable<TResult> SegmentBy<TSource, TKey, TElement, TResult>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector, Func<TKey, IEnumerable<TElement>, TResult> resultSelector, Comparison<TKey> comparison)
        {
            if(comparison is null) throw new ArgumentNullException(nameof(comparison));
            // Wraps comparison as an IComparer through Comparer.Create.
            return source.SegmentBy(keySelector, elementSelector, resultSelector, Comparer<TKey>.Create(comparison));
        }

        /// <summary>
        /// Groups consecutive items with equal keys. Each key is compared with the previous item's
        /// key, not the run's first key, so equality chains along a run. Equal keys that are not
        /// adjacent stay in separate segments. Example: keys [1,1,2,1] give (1,[a,b]), (2,[c]),
        /// (1,[d]).
        /// </summary>
        public static IEnumerable<TResult> SegmentBy<TSource, TKey, TElement, TResult>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector, Func<TKey, IEnumerable<TElement>, TResult> resultSelector, IComparer<TKey> comparer)
        {
            if(source is null) throw new ArgumentNullException(nameof(source));
            if(keySelector is null) throw new ArgumentNullException(nameof(keySelector));
            if(elementSelector is null) throw new ArgumentNullException(nameof(elementSelector));
            if(resultSelector is null) throw new ArgumentNullException(nameof(resultSelector));
            comparer ??= Comparer<TKey>.Default;

            return Do();

            IEnumerable<TResult> Do()
            {
                using var enumerator = source.GetEnumerator();

                // An empty source yields no result.
                if(!enumerator.MoveNext()) yield break;

                var current = enumerator.Current;
                var segmentKey = keySelector(current);
                var segment = new List<TElement> { elementSelector(current) };

                while(enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    var key = keySelector(current);

                    if(comparer.Compare(segmentKey, key) == 0) segment.Add(elementSelector(current));

                    else
                    {
                        // A copy is handed out because segment is cleared and reused for the next
                        // run; without ToArray an earlier result would see later items. The key
                        // passed is the run's last key.
                        yield return resultSelector(segmentKey, segment.ToArray());
                        segment.Clear();
                        segment.Add(elementSelector(current));
                    }
                    // Updated on every step, so the next comparison is against this item's key.
                    segmentKey = key;
                }

                // The last run is passed as the working list itself, since it is no longer reused.
                yield return resultSelector(segmentKey, segment);
            }
        }

        /// <summary>
        /// Without an element selector, the items themselves make up the segments.
        /// </summary>
        public static IEnumerable<TResult> SegmentBy<TSource, TKey, TResult>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TKey, IEnumerable<TSource>, TResult> resultSelector) => source.SegmentBy(keySelector, a => a, resultSelector);

        public static IEnumerable<TResult> SegmentBy<TSource, TKey, TResult>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TKey, IEnumerable<TSource>, TResult> resultSelector, IEqualityComparer<TKey> comparer) => source.SegmentBy(keySelector, a => a, resultSelector, comparer);

        public static IEnumerable<TResult> SegmentBy<TSource, TKey, TResult>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TKey, IEnumerable<TSource>, TResult> resultSelector, Comparison<TKey> comparison) => source.SegmentBy(keySelector, a => a, resultSelector, comparison);

        public static IEnumerable<TResult> SegmentBy<TSource, TKey, TResult>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TKey, IEnumerable<TSource>, TResult> resultSelector, IComparer<TKey> comparer) => source.SegmentBy(keySelector, a => a, resultSelector, comparer);

        /// <summary>
        /// Each segment's results are concatenated into one flat sequence.
        /// </summary>
        public static IEnumerable<TResult> SegmentManyBy<TSource, TKey, TResult>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector,
            Func<TKey, IEnumerable<TSource>, IEnumerable<TResult>> resultSelector
        ) => source.SegmentBy(keySelector, a => a, resultSelector).Flatten();

        public static IEnumerable<TResult> SegmentManyBy<TSource, TKey, TResult>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector,
            Func<TKey, IEnumerable<TSource>, IEnumerable<TResult>> resultSelector,
            IEqualityComparer<TKey> comparer
        ) => source.SegmentBy(keySelector, a => a, resultSelector, comparer).Flatten();

        public static IEnumerable<TResult> SegmentManyBy<TSource, TKey, TResult>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector,
            Func<TKey, IEnumerable<TSource>, IEnumerable<TResult>> resultSelector,
            Comparison<TKey> comparison
         ) => source.SegmentBy(keySelector, a => a, resultSelector, comparison).Flatten();

        public static IEnumerable<TResult> SegmentManyBy<TSource, TKey, TResult>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector,
            Func<TKey, IEnumerable<TSource>, IEnumerable<TResult>> resultSelector,
            IComparer<TKey> comparer
         ) => source.SegmentBy(keySelector, a => a, resultSelector, comparer).Flatten();
        #endregion

        #region SegmentDistinct
        public static IEnumerable<TResult> SegmentDistinct<TSource, TResult>(this IEnumerable<TSource> source, Func<IEnumerable<TSource>, TResult> resultSelector) => source.SegmentDistinct(resultSelector, default);

        /// <summary>
        /// The items act as their own keys, and a null comparer falls back to default equality.
        /// </summary>
        public static IEnumerable<TResult> SegmentDistinct<TSource, TResult>(this IEnumerable<TSource> source, Func<IEnumerable<TSource>, TResult> resultSelector, IEqualityComparer<TSource> comparer)
        {
            if(source is null) throw new ArgumentNullException(nameof(source));
            if(resultSelector is null) throw new ArgumentNullException(nameof(resultSelector));
            comparer ??= EqualityComparer<TSource>.Default;

            return source.SegmentDistinctBy(a => a, resultSelector, comparer);
        }

        public static IEnumerable<TResult> SegmentDistinctBy<TSource, TKey, TResult>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<IEnumerable<TSource>, TResult> resultSelector) => source.SegmentDistinctBy(keySelector, resultSelector, default);

        /// <summary>
        /// Splits the sequence into runs in which no key repeats. When a key already in the current
        /// run appears, the run is yielded and that item starts the next one. Example: keys
        /// [1,2,1,3,3] give [1,2], [1,3], [3].
        /// </summary>
        public static IEnumerable<TResult> SegmentDistinctBy<TSource, TKey, TResult>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<IEnumerable<TSource>, TResult> resultSelector, IEqualityComparer<TKey> comparer)
        {
            if(source is null) throw new ArgumentNullException(nameof(source));
            if(keySelector is null) throw new ArgumentNullException(nameof(keySelector));
            if(resultSelector is null) throw new ArgumentNullException(nameof(resultSelector));
            comparer ??= EqualityComparer<TKey>.Default;

            return Do();

            IEnumerable<TResult> Do()
            {
                using var enumerator = source.GetEnumerator();
                if(!enumerator.MoveNext()) yield break;

                var current = enumerator.Current;
                // The set holds only the current run's keys.
                var keys = new HashSet<TKey>(comparer) { keySelector(current) };
                var segment = new List<TSource> { current };

                while(enumerator.MoveNext())
                {
                    current = enumerator.Current;

                    var key = keySelector(current);

                    // Add fails only for a key already in this run, which ends the run.
                    if(keys.Add(key)) segment.Add(current);

                    else
                    {
                        // Copied because segment and keys are cleared for the next run; the
                        // repeated key is re-added as the first key of the new run.
                        yield return resultSelector(segment.ToArray());
                        keys.Clear();
                        keys.Add(key);

                        segment.Clear();
                        segment.Add(current);
                    }
                }

                // The final run is passed as the working list, with no copy.
                yield return resultSelector(segment);
            }
        }

        public static IEnumerable<IEnumerable<TSource>> SegmentDistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) => source.SegmentDistinctBy(keySelector, default);

        /// <summary>
        /// Identity result selector, so each run is returned as its own segment sequence.
        /// </summary>
        public static IEnumerable<IEnumerable<TSource>> SegmentDistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
            => source.SegmentDistinctBy(keySelector, a => a, comparer);

        /// <summary>
        /// Flattens the per-run results into one sequence.
        /// </summary>
        public static IEnumerable<TResult> SegmentManyDistinctBy<TSource, TKey, TResult>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector,
            Func<IEnumerable<TSource>, IEnumerable<TResult>> resultSelector,
            IEqualityComparer<TKey> comparer
        ) => source.SegmentDistinctBy(keySelector, resultSelector, comparer).Flatten();

        public static IEnumerable<TResult> SegmentManyDistinctBy<TSource, TKey, TResult>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector,
            Func<IEnumerable<TSource>, IEnumerable<TResult>> resultSelector
        ) => source.SegmentManyDistinctBy(keySelector, resultSelector, default);
        #endregion

        #region Multiplex
        /// <summary>
        /// Merges the sequences selected from each source item by key and groups equal keys; the
        /// null comparer is replaced by the default further down.
        /// </summary>
        public static IEnumerable<TResult> Multiplex<TSource, TCollection, TKey, TResult>(
           this IEnumerable<TSource> source, Func<TSource, IEnumerable<TCollection>> collectionSelector,
           Func<TCollection, TKey> keySelector, Func<TKey, IEnumerable<TCollection>, TResult> resultSelector
        ) => source.Multiplex(collectionSelector, keySelector, resultSelector, default(IComparer<TKey>));

        public static IEnumerable<TResult> Multiplex<TSource, TCollection, TKey, TResult>(
           this IEnumerable<TSource> source, Func<TSource, IEnumerable<TCollection>> collectionSelector,
           Func<TCollection, TKey> keySelector, Func<TKey, IEnumerable<TCollection>, TResult> resultSelector, Comparison<TKey> comparison
        )
        {
            if(comparison is null) throw new ArgumentNullException(nameof(comparison));
            return source.Multiplex(collectionSelector, keySelector, resultSelector, Comparer<TKey>.Create(comparison));
        }

        /// <summary>
        /// Selects one sequence per source item, then merges and groups them.
        /// </summary>
        public static IEnumerable<TResult> Multiplex<TSource, TCollection, TKey, TResult>(
           this IEnumerable<TSource> source, Func<TSource, IEnumerable<TCollection>> collectionSelector,
           Func<TCollection, TKey> keySelector, Func<TKey, IEnumerable<TCollection>, TResult> resultSelector, IComparer<TKey> comparer
        )
        {
            if(collectionSelector == null) throw new ArgumentNullException(nameof(collectionSelector));
            return source.Select(collectionSelector).Multiplex(keySelector, resultSelector, comparer);
        }

        /// <summary>
        /// collectionSelector also receives the source item's zero-based position.
        /// </summary>
        public static IEnumerable<TCollection> Multiplex<TSource, TCollection, TKey>(
           this IEnumerable<TSource> source, Func<TSource, int, IEnumerable<TCollection>> collectionSelector,
           Func<TCollection, TKey> keySelector
        ) => source.Multiplex(collectionSelector, keySelector, default(IComparer<TKey>));

        public static IEnumerable<TCollection> Multiplex<TSource, TCollection, TKey>(
           this IEnumerable<TSource> source, Func<TSource, int, IEnumerable<TCollection>> collectionSelector,
           Func<TCollection, TKey> keySelector, Comparison<TKey> comparison
        )
        {
            if(comparison is null) throw new ArgumentNullException(nameof(comparison));
            return source.Multiplex(collectionSelector, keySelector, Comparer<TKey>.Create(comparison));
        }

        public static IEnumerable<TCollection> Multiplex<TSource, TCollection, TKey>(
           this IEnumerable<TSource> source, Func<TSource, int, IEnumerable<TCollection>> collectionSelector,
           Func<TCollection, TKey> keySelector, IComparer<TKey> comparer
        )
        {
            if(collectionSelector is null) throw new ArgumentNullException(nameof(collectionSelector));
            return source.Select(collectionSelector).Multiplex(keySelector, comparer);
        }

        public static IEnumerable<TCollection> Multiplex<TSource, TCollection, TKey>(
           this IEnumerable<TSource> source, Func<TSource, IEnumerable<TCollection>> collectionSelector,
           Func<TCollection, TKey> keySelector
        ) => source.Multiplex(collectionSelector, keySelector, default(IComparer<TKey>));

        public static IEnumerable<TCollection> Multiplex<TSource, TCollection, TKey>(
           this IEnumerable<TSource> source, Func<TSource, IEnumerable<TCollection>> collectionSelector,
           Func<TCollection, TKey> keySelector, Comparison<TKey> comparison
        )
        {
            if(comparison is null) throw new ArgumentNullException(nameof(comparison));
            return source.Multiplex(collectionSelector, keySelector, Comparer<TKey>.Create(comparison));
        }

        /// <summary>
        /// Merges the selected sequences by key without grouping.
        /// </summary>
        public static IEnumerable<TCollection> Multiplex<TSource, TCollection, TKey>(
           this IEnumerable<TSource> source, Func<TSource, IEnumerable<TCollection>> collectionSelector,
           Func<TCollection, TKey> keySelector, IComparer<TKey> comparer
        )
        {
            if(collectionSelector is null) throw new ArgumentNullException(nameof(collectionSelector));
            return source.Select(collectionSelector).Multiplex(keySelector, comparer);
        }

        public static IEnumerable<TCollection> Multiplex<TSource, TCollection>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TCollection>> collectionSelector) => source.Multiplex(collectionSelector, (IComparer<TCollection>)default);

        public static IEnumerable<TCollection> Multiplex<TSource, TCollection>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TCollection>> collectionSelector, Comparison<TCollection> comparison)
        {
            if(comparison is null) throw new ArgumentNullException(nameof(comparison));
            return source.Multiplex(collectionSelector, Comparer<TCollection>.Create(comparison));
        }

        /// <summary>
        /// Compares the selected items themselves.
        /// </summary>
        public static IEnumerable<TCollection> Multiplex<TSource, TCollection>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TCollection>> collectionSelector, IComparer<TCollection> comparer)
        {
            if(collectionSelector is null) throw new ArgumentNullException(nameof(collectionSelector));
            return source.Select(collectionSelector).Multiplex(comparer);
        }

        public static IEnumerable<TResult> Multiplex<TSource, TKey, TElement, TResult>(this IEnumerable<IEnumerable<TSource>> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector, Func<TKey, IEnumerable<TElement>, TResult> resultSelector)
        {
            return source.Multiplex(keySelector, elementSelector, resultSelector, Comparer<TKey>.Default);
        }

        public static IEnumerable<TResult> Multiplex<TSource, TKey, TElement, TResult>(this IEnumerable<IEnumerable<TSource>> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector, Func<TKey, IEnumerable<TElement>, TResult> resultSelector, Comparison<TKey> comparison)
        {
            if(comparison is null) throw new ArgumentNullException(nameof(comparison));
            return source.Multiplex(keySelector, elementSelector, resultSelector, Comparer<TKey>.Create(comparison));
        }

        /// <summary>
        /// Merges the inputs by key, then groups consecutive equal keys with SegmentBy using the
        /// same comparer. When every input is sorted by that comparer, equal keys from all inputs
        /// end up in one group. Example: inputs [1,3] and [1,2] with identity keys give (1,[1,1]),
        /// (2,[2]), (3,[3]).
        /// </summary>
        public static IEnumerable<TResult> Multiplex<TSource, TKey, TElement, TResult>(this IEnumerable<IEnumerable<TSource>> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector, Func<TKey, IEnumerable<TElement>, TResult> resultSelector, IComparer<TKey> comparer)
        {
            comparer ??= Comparer<TKey>.Default;

            return source.Multiplex(keySelector, comparer)
                         .SegmentBy(
                             keySelector, elementSelector,
                             resultSelector, comparer
                         );
        }

        /// <summary>
        /// Two-sequence form: the pair is merged as an array holding both inputs.
        /// </summary>
        public static IEnumerable<TResult> Multiplex<TSource, TKey, TResult>(
           this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource,
           Func<TSource, TKey> keySelector,
           Func<TKey, IEnumerable<TSource>, TResult> resultSelector
        ) => new[] { outerSource, innerSource }.Multiplex(keySelector, resultSelector);

        public static IEnumerable<TResult> Multiplex<TSource, TKey, TResult>(
           this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource,
           Func<TSource, TKey> keySelector,
           Func<TKey, IEnumerable<TSource>, TResult> resultSelector, Comparison<TKey> comparison
        ) => new[] { outerSource, innerSource }.Multiplex(keySelector, resultSelector, comparison);

        public static IEnumerable<TResult> Multiplex<TSource, TKey, TResult>(
           this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource,
           Func<TSource, TKey> keySelector,
           Func<TKey, IEnumerable<TSource>, TResult> resultSelector, IComparer<TKey> comparer
        ) => new[] { outerSource, innerSource }.Multiplex(keySelector, resultSelector, comparer);

        public static IEnumerable<TResult> Multiplex<TSource, TKey, TResult>(
           this IEnumerable<IEnumerable<TSource>> source, Func<TSource, TKey> keySelector,
           Func<TKey, IEnumerable<TSource>, TResult> resultSelector
        ) => source.Multiplex(keySelector, resultSelector, default(IComparer<TKey>));

        public static IEnumerable<TResult> Multiplex<TSource, TKey, TResult>(
           this IEnumerable<IEnumerable<TSource>> source, Func<TSource, TKey> keySelector,
           Func<TKey, IEnumerable<TSource>, TResult> resultSelector, Comparison<TKey> comparison
        )
        {
            if(comparison is null) throw new ArgumentNullException(nameof(comparison));
            return source.Multiplex(keySelector, resultSelector, Comparer<TKey>.Create(comparison));
        }

        /// <summary>
        /// Without an element selector, the groups hold the merged items themselves.
        /// </summary>
        public static IEnumerable<TResult> Multiplex<TSource, TKey, TResult>(
           this IEnumerable<IEnumerable<TSource>> source, Func<TSource, TKey> keySelector,
           Func<TKey, IEnumerable<TSource>, TResult> resultSelector, IComparer<TKey> comparer
        )
        {
            if(keySelector is null) throw new ArgumentNullException(nameof(keySelector));

            comparer ??= Comparer<TKey>.Default;

            return source.Multiplex(keySelector, comparer)
                         .SegmentBy(
                             keySelector, a => a,
                             resultSelector, comparer
                         );
        }

        public static IEnumerable<TSource> Multiplex<TSource, TKey>(this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector) => outerSource.Multiplex(innerSource, keySelector, default(IComparer<TKey>));

        public static IEnumerable<TSource> Multiplex<TSource, TKey>(this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector, Comparison<TKey> comparison) => outerSource.Multiplex(innerSource, keySelector, Comparer<TKey>.Create(comparison));

        public static IEnumerable<TSource> Multiplex<TSource, TKey>(this IEnumerable<TSource> outerSource, IEnumerable<TSource> innerSource, Func<TSource, TKey> keySelector, IComparer<TKey> comparer) => new[] { outerSource, innerSource }.Multiplex(keySelector, comparer);

        public static IEnumerable<TSource> Multiplex<TSource, TKey>(this IEnumerable<IEnumerable<TSource>> source, Func<TSource, TKey> keySelector) => source.Multiplex(keySelector, default(IComparer<TKey>));

        public static IEnumerable<TSource> Multiplex<TSource, TKey>(this IEnumerable<IEnumerable<TSource>> source, Func<TSource, TKey> keySelector, Comparison<TKey> comparison)
        {
            if(comparison is null) throw new ArgumentNullException(nameof(comparison));
            return source.Multiplex(keySelector, Comparer<TKey>.Create(comparison));
        }

        /// <summary>
        /// Turns the key comparison into an item comparison. Keys are recomputed for both sides on
        /// every comparison, so keySelector may run many times per item.
        /// </summary>
        public static IEnumerable<TSource> Multiplex<TSource, TKey>(this IEnumerable<IEnumerable<TSource>> source, Func<TSource, TKey> keySelector, IComparer<TKey> comparer)
        {
            if(keySelector is null) throw new ArgumentNullException(nameof(keySelector));

            comparer ??= Comparer<TKey>.Default;
            return source.Multiplex(new Comparison<TSource>((x, y) => comparer.Compare(keySelector(x), keySelector(y))));
        }

        public static IEnumerable<TSource> Multiplex<TSource>(this IEnumerable<IEnumerable<TSource>> source) => source.Multiplex(default(IComparer<TSource>));

        public static IEnumerable<TSource> Multiplex<TSource>(this IEnumerable<IEnumerable<TSource>> source, Comparison<TSource> comparison)
        {
            if(comparison is null) throw new ArgumentNullException(nameof(comparison));
            return source.Multiplex(Comparer<TSource>.Create(comparison));
        }

        /// <summary>
        /// Merges several sequences into one by repeatedly taking the smallest current head under
        /// comparer, so the result is sorted whenever every input is sorted by the same comparer.
        /// Equal heads are taken in input order: the minimum search keeps the earlier input. After
        /// each yield the loop looks only at later inputs for an equal head before searching again
        /// from the start.
        /// </summary>
        public static IEnumerable<TSource> Multiplex<TSource>(this IEnumerable<IEnumerable<TSource>> source, IComparer<TSource> comparer)
        {
            if(source is null) throw new ArgumentNullException(nameof(source));
            comparer ??= Comparer<TSource>.Default;

            // Holds the enumerators of inputs that still have items. An exhausted one is removed
            // and disposed at once, so the finally block does not dispose it a second time.
            var multiplexed = new List<IEnumerator<TSource>>();
            try
            {
                // All inputs are opened when enumeration starts, so the outer sequence is read in
                // full here.
                multiplexed.AddRange(source.Select(enumerable => enumerable.GetEnumerator()));

                var count = multiplexed.Count;
                // No inputs means nothing to merge; the finally block still runs.
                if(count <= 0) yield break;

                // Primes each enumerator and drops empty inputs; i steps back so the input shifted
                // into the same slot is not skipped.
                for(var i = 0; i < count; ++i)
                {
                    var enumerator = multiplexed[i];
                    if(!enumerator.MoveNext())
                    {
                        multiplexed.RemoveAt(i);
                        enumerator.Dispose();

                        --count;
                        --i;
                    }
                }

                while(count > 0)
                {
                    // Finds the input with the smallest head; the strict less-than keeps the
                    // earliest input among equal heads.
                    var index = 0;
                    var enumerator = multiplexed[index];

                    var current = enumerator.Current;
                    var other = current;

                    for(var i = index + 1; i < count; ++i)
                    {
                        other = multiplexed[i].Current;
                        if(comparer.Compare(other, current) < 0)
                        {
                            index = i;
                            enumerator = multiplexed[i];
                            current = other;
                        }
                    }

                    // Emits current, advances its input, then moves on to a later input whose head
                    // compares equal, if any. Example: inputs A [1,1] and B [1,2] give A's 1, then
                    // B's 1, then A's second 1 after a fresh search, then 2.
                    while(true)
                    {
                        yield return current;

                        // An exhausted input is removed and index steps back, so the ++index below
                        // lands on the input that moved into its slot.
                        if(!enumerator.MoveNext())
                        {
                            multiplexed.RemoveAt(index);
                            enumerator.Dispose();

                            --count;
                            --index;
                        }

                        var matched = false;
                        // Only inputs after the one just used are checked; equal heads in earlier
                        // inputs are reached by the next minimum search.
                        while(++index < count)
                        {
                            enumerator = multiplexed[index];
                            other = enumerator.Current;

                            if(comparer.Compare(current, other) == 0)
                            {
                                // current takes the other input's item, so that exact item is the
                                // one yielded next.
                                current = other;
                                matched = true;
                                break;
                            }
                        }

                        // No later input has an equal head, so the minimum is searched again from
                        // the first input.
                        if(!matched) break;
                    }
                }
            }
            finally { multiplexed.ForEach(enumerator => enumerator.Dispose()); }
        }

        /// <summary>
        /// Puts delimiter between adjacent items only, never before the first or after the last.
        /// Example: [a,b,c] gives a, d, b, d, c; a single item stays alone and an empty source
        /// stays empty.
        /// </summary>
        public static IEnumerable<TSource> Delimit<TSource>(this IEnumerable<TSource> source, TSource delimiter)
        {
            using var enumerator = source.GetEnumerator();
            if(enumerator.MoveNext())
            {
                yield return enumerator.Current;

                while(enumerator.MoveNext())
                {
                    yield return delimiter;
                    yield return enumerator.Current;
                }
            }
        }
        #endregion

        #region CollectionExtensions
        #region AddEachInto
        /// <summary>
        /// Adds all of source to collection at call time through AddEach.
        /// </summary>
        public static void AddEachInto<T>(this IEnumerable<T> source, ICollection<T> collection) => collection.AddEach(source);
        #endregion

        #region EnsureContainedBy
        /// <summary>
        /// Lazy: collection changes only as the result is enumerated, and only items for which
        /// EnsureContains returns true are yielded.
        /// </summary>
        public static IEnumerable<T> EnsureContainedBy<T>(this IEnumerable<T> source, ICollection<T> collection)
        {
            foreach(var item in source)
                if(collection.EnsureContains(item))
                    yield return item;
        }
        #endregion

        #region RemoveFrom
        /// <summary>
        /// Lazy: nothing is removed until the result is enumerated. An item is yielded only when
        /// Remove reports it was present, and each source item removes at most one occurrence.
        /// </summary>
        public static IEnumerable<T> RemoveFrom<T>(this IEnumerable<T> source, ICollection<T> collection)
        {
            foreach(var item in source)
                if(collection.Remove(item))
                    yield return item;
        }
        #endregion
        #endregion

        #region ListExtensions
        #region InsertEachOrderedInto
        /// <summary>
        /// Hands the items to the list's ordered-insertion helpers, descending here and ascending
        /// in the overloads below.
        /// </summary>
        public static void InsertEachOrderedDescendingInto<TSource, Tkey>(this IEnumerable<TSource> source, IList<TSource> list, Func<TSource, Tkey> keySelector) => list.InsertEachOrderedByDescending(source, keySelector);

        public static void InsertEachOrderedInto<TSource, TKey>(this IEnumerable<TSource> source, IList<TSource> list, Func<TSource, TKey> keySelector) => list.InsertEachOrderedBy(source, keySelector);

        public static void InsertEachOrderedInto<TSource, TKey>(this IEnumerable<TSource> source, IList<TSource> list, Func<TSource, TKey> keySelector, IComparer<TKey> comparer) => list.InsertEachOrderedBy(source, keySelector, comparer);
        #endregion
        #endregion

        #region Mean/Median
        /// <summary>
        /// Uses Enumerable.Average, which throws InvalidOperationException on an empty source.
        /// </summary>
        public static double Mean(this IEnumerable<double> source) => source.Average();

        public static double Mean<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector) => source.Average(selector);

        /// <summary>
        /// Copies and sorts the values, leaving source untouched, and returns the middle value, or
        /// the mean of the two middle values. Example: [4,1,3,2] sorts to [1,2,3,4], index is 2,
        /// and the result is (3 + 2) / 2 = 2.5; [5,1,3] gives 3.
        /// </summary>
        public static double Median(this IEnumerable<double> source)
        {
            var list = source.ToList();
            list.Sort();

            const string NoElements = "Sequence contains no elements";
            // An empty list would make the indexing below fail, so it throws with the same message
            // LINQ uses for empty sequences.
            if(list.Count == 0) throw new InvalidOperationException(NoElements);

            var index = list.Count / 2;
            var median = list[index];

            // With an even count, index is the upper of the two middle positions, so index - 1 is
            // the lower one.
            if(list.Count % 2 == 0) median = (median + list[index - 1]) / 2;

            return median;
        }

        public static double Median<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector) => source.Select(selector).Median();
        #endregion

        #region Chunk
        /// <summary>
        /// Yields windows of count items that start every skip items. A skip below count makes the
        /// windows overlap, a skip above count drops the items between them, and unfinished windows
        /// at the end are cut to the items they received. The checks run on first enumeration, not
        /// at call time, because this method is itself an iterator. Example: count 3 and skip 2
        /// over [a,b,c,d,e] give [a,b,c], [c,d,e], [e].
        /// </summary>
        public static IEnumerable<T[]> Chunk<T>(this IEnumerable<T> source, int count, int skip)
        {
            if(source is null) throw new ArgumentNullException(nameof(source));
            if(count < 0) throw new ArgumentOutOfRangeException(nameof(count), count, "Must be greater than 0.");
            if(skip < 0) throw new ArgumentOutOfRangeException(nameof(skip), skip, "Must be greater than 0.");

            // Open windows, oldest first; the capacity is the largest number of windows that can
            // overlap at once.
            var chunks = new Queue<T[]>((int)Math.Ceiling(count / (double)skip));

            // Next slot to fill in the oldest open window; each newer window started skip items
            // later, so its slot is skip lower.
            var head = 0;
            // Counts items since the last window opened; starting at skip makes the first item
            // open a window.
            var tail = skip;

            foreach(var item in source)
            {
                // A window opens on the first item and then every skip items.
                if(++tail >= skip)
                {
                    chunks.Enqueue(new T[count]);
                    tail = 0;
                }

                var index = head;
                foreach(var chunk in chunks)
                {
                    // Writes the item into every open window, starting at slot head in the oldest.
                    chunk[index] = item;
                    index -= skip;
                }

                // The oldest window is full once head reaches count, so it is yielded and head
                // drops by skip to point into the next window. With skip above count, head goes
                // negative, and items arriving while no window is open are dropped until head
                // climbs back to 0.
                if(++head >= count)
                {
                    yield return chunks.Dequeue();
                    head -= skip;
                }
            }

            // Any windows still open are partial; each is cut to its first head items through
            // Segment, and head drops by skip for the next, newer window.
            foreach(var chunk in chunks)
            {
                yield return chunk.Segment(0, head).ToArray();
                head -= skip;
            }
        }

        /// <summary>
        /// Non-overlapping chunks where the last one may be shorter. Example: count 2 over [1,2,3]
        /// gives [1,2] and [3].
        /// </summary>
        public static IEnumerable<T[]> Chunk<T>(this IEnumerable<T> source, int count) => source.Chunk(count, count);
        #endregion

        #region WhenAll
        /// <summary>
        /// Task.WhenAll reads the projected sequence right away, so selector runs for every item
        /// before this returns; the returned task completes when all of those tasks have completed.
        /// </summary>
        public static Task WhenAll<T>(this IEnumerable<T> source, Func<T, Task> selector) => Task.WhenAll(source.Select(selector));

        /// <summary>
        /// The results array follows source order, whatever order the tasks complete in.
        /// </summary>
        public static Task<TResult[]> WhenAll<T, TResult>(this IEnumerable<T> source, Func<T, Task<TResult>> selector) => Task.WhenAll(source.Select(selector));
        #endregion
    }
}
