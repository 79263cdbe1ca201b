using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.Extensions
{
    /// <summary>
    /// Building blocks for composing delegates: partial application (Apply from the first
    /// argument, ApplyBack from the last), sequencing (Before, After, Compose), and the small
    /// adapters the extension methods pass as method groups.
    /// </summary>
    public static class Func
    {
        #region Apply
        public static Action Apply<T>(Action<T> action, T arg) => () => action(arg);

        public static Action<T2> Apply<T1, T2>(Action<T1, T2> action, T1 arg1) => arg2 => action(arg1, arg2);

        public static Action<T2, T3> Apply<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1) => (arg2, arg3) => action(arg1, arg2, arg3);

        public static Func<TResult> Apply<T, TResult>(Func<T, TResult> func, T arg) => () => func(arg);

        public static Func<T2, TResult> Apply<T1, T2, TResult>(Func<T1, T2, TResult> func, T1 arg1) => arg2 => func(arg1, arg2);

        public static Func<T2, T3, TResult> Apply<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> func, T1 arg1) => (arg2, arg3) => func(arg1, arg2, arg3);

        /// <summary>
        /// The argument first: hands arg to a step that takes it, e.g. a continuation to a step
        /// waiting for its continuation, as a fold over such steps does.
        /// </summary>
        public static Action Apply<T>(T arg, Action<T> action) => () => action(arg);
        #endregion

        #region ApplyBack
        public static Action<T1> ApplyBack<T1, T2>(Action<T1, T2> action, T2 arg2) => arg1 => action(arg1, arg2);

        public static Action<T1, T2> ApplyBack<T1, T2, T3>(Action<T1, T2, T3> action, T3 arg3) => (arg1, arg2) => action(arg1, arg2, arg3);

        public static Func<T1, TResult> ApplyBack<T1, T2, TResult>(Func<T1, T2, TResult> func, T2 arg2) => arg1 => func(arg1, arg2);

        public static Func<T1, T2, TResult> ApplyBack<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> func, T3 arg3) => (arg1, arg2) => func(arg1, arg2, arg3);
        #endregion

        #region Before/After/Compose
        /// <summary>
        /// Each of funcs gets the result of first, which runs again for every call.
        /// </summary>
        public static IEnumerable<Func<TResult>> Before<TA, TResult>(this Func<TA> first, IEnumerable<Func<TA, TResult>> funcs)
            => funcs.Select(func => (Func<TResult>)(() => func(first())));

        public static IEnumerable<Func<T, TResult>> Before<T, TA, TResult>(this Func<T, TA> first, IEnumerable<Func<TA, TResult>> funcs)
            => funcs.Select(func => (Func<T, TResult>)(arg => func(first(arg))));

        /// <summary>
        /// then gets the result of each of funcs.
        /// </summary>
        public static IEnumerable<Func<TResult>> After<TA, TResult>(this Func<TA, TResult> then, IEnumerable<Func<TA>> funcs)
            => funcs.Select(func => (Func<TResult>)(() => then(func())));

        public static IEnumerable<Func<T, TResult>> After<T, TA, TResult>(this Func<TA, TResult> then, IEnumerable<Func<T, TA>> funcs)
            => funcs.Select(func => (Func<T, TResult>)(arg => then(func(arg))));

        /// <summary>
        /// first, then second on its result.
        /// </summary>
        public static Func<T, TResult> Compose<T, TA, TResult>(this Func<T, TA> first, Func<TA, TResult> second) => arg => second(first(arg));
        #endregion

        #region Adapters
        public static void Invoke(Action action) => action();

        public static TResult Invoke<TResult>(Func<TResult> func) => func();

        public static void Nothing() { }

        /// <summary>
        /// A function that returns value.
        /// </summary>
        public static Func<T> Return<T>(this T value) => () => value;

        /// <summary>
        /// A function that runs action and returns nothing useful (null).
        /// </summary>
        public static Func<object> Return(Action action) => () => { action(); return null; };

        /// <summary>
        /// The continuation-passing step of action for arg: given the next continuation, runs
        /// action(arg, next).
        /// </summary>
        public static Action<Action> Continuation<T>(Action<T, Action> action, T arg) => next => action(arg, next);
        #endregion

        #region Split
        /// <summary>
        /// One function that applies each converter to its own argument and returns the results
        /// as a tuple.
        /// </summary>
        public static Func<T1, T2, (U1, U2)> Split<T1, U1, T2, U2>(Func<T1, U1> converter1, Func<T2, U2> converter2)
            => (a1, a2) => (converter1(a1), converter2(a2));

        public static Func<T1, T2, T3, (U1, U2, U3)> Split<T1, U1, T2, U2, T3, U3>(Func<T1, U1> converter1, Func<T2, U2> converter2, Func<T3, U3> converter3)
            => (a1, a2, a3) => (converter1(a1), converter2(a2), converter3(a3));

        public static Func<T1, T2, T3, T4, (U1, U2, U3, U4)> Split<T1, U1, T2, U2, T3, U3, T4, U4>(Func<T1, U1> converter1, Func<T2, U2> converter2, Func<T3, U3> converter3, Func<T4, U4> converter4)
            => (a1, a2, a3, a4) => (converter1(a1), converter2(a2), converter3(a3), converter4(a4));

        public static Func<T1, T2, T3, T4, T5, (U1, U2, U3, U4, U5)> Split<T1, U1, T2, U2, T3, U3, T4, U4, T5, U5>(Func<T1, U1> converter1, Func<T2, U2> converter2, Func<T3, U3> converter3, Func<T4, U4> converter4, Func<T5, U5> converter5)
            => (a1, a2, a3, a4, a5) => (converter1(a1), converter2(a2), converter3(a3), converter4(a4), converter5(a5));
        #endregion
    }
}
