/*
 * Extensions that spread value-tuple items into delegate parameters. Convert maps each item with
 * its own converter. TryConvert runs try-style converters in item order and gives null at the
 * first failure. Tuples are taken by in reference; the Let methods copy them to a local before
 * reading items. Convert builds its combined delegate with Func.Split and applies it through the
 * Func-returning Let overloads.
 */
using System;

namespace CalvoMex.Extensions
{
    public static class ValueTupleExtensions
    {
        /// <summary>
        /// Action overloads return nothing; the Func overloads from two items up return the
        /// delegate's result.
        /// </summary>
        public static void Let<T1, T2>(this in (T1, T2) args, Action<T1, T2> action)
        {
            var t = args;
            action(t.Item1, t.Item2);
        }

        public static void Let<T1, T2, T3>(this in (T1, T2, T3) args, Action<T1, T2, T3> action)
        {
            var t = args;
            action(t.Item1, t.Item2, t.Item3);
        }

        public static void Let<T1, T2, T3, T4>(this in (T1, T2, T3, T4) args, Action<T1, T2, T3, T4> action)
        {
            var t = args;
            action(t.Item1, t.Item2, t.Item3, t.Item4);
        }

        public static TResult Let<T1, T2, TResult>(this in (T1, T2) args, Func<T1, T2, TResult> func)
        {
            var t = args;
            return func(t.Item1, t.Item2);
        }

        public static TResult Let<T1, T2, T3, TResult>(this in (T1, T2, T3) args, Func<T1, T2, T3, TResult> func)
        {
            var t = args;
            return func(t.Item1, t.Item2, t.Item3);
        }

        public static TResult Let<T1, T2, T3, T4, TResult>(this in (T1, T2, T3, T4) args, Func<T1, T2, T3, T4, TResult> func)
        {
            var t = args;
            return func(t.Item1, t.Item2, t.Item3, t.Item4);
        }

        public static TResult Let<T1, T2, T3, T4, T5, TResult>(this in (T1, T2, T3, T4, T5) args, Func<T1, T2, T3, T4, T5, TResult> func)
        {
            var t = args;
            return func(t.Item1, t.Item2, t.Item3, t.Item4, t.Item5);
        }

        /// <summary>
        /// Reverses item order, so (1, "a", 2.0, 'x') becomes ('x', 2.0, "a", 1) with the types
        /// following.
        /// </summary>
        public static (T4, T3, T2, T1) Reverse<T1, T2, T3, T4>(this in (T1, T2, T3, T4) tuple)
        {
            var t = tuple;
            return (t.Item4, t.Item3, t.Item2, t.Item1);
        }

        /// <summary>
        /// The delegate that Func.Split builds from the two converters is passed to the two-item
        /// Func Let. Each converter receives the item in the matching position.
        /// </summary>
        public static (U1, U2) Convert<T1, U1, T2, U2>(this in (T1, T2) tuple, Func<T1, U1> converter1, Func<T2, U2> converter2)
        {
            return tuple.Let(Func.Split(converter1, converter2));
        }

        public static (U1, U2, U3) Convert<T1, U1, T2, U2, T3, U3>(this in (T1, T2, T3) tuple, Func<T1, U1> converter1, Func<T2, U2> converter2, Func<T3, U3> converter3)
        {
            return tuple.Let(Func.Split(converter1, converter2, converter3));
        }

        public static (U1, U2, U3, U4) Convert<T1, U1, T2, U2, T3, U3, T4, U4>(this in (T1, T2, T3, T4) tuple, Func<T1, U1> converter1, Func<T2, U2> converter2, Func<T3, U3> converter3, Func<T4, U4> converter4)
        {
            return tuple.Let(Func.Split(converter1, converter2, converter3, converter4));
        }

        /// <summary>
        /// Same pattern for five items; the converters must be given in item order.
        /// </summary>
        public static (U1, U2, U3, U4, U5) Convert<T1, U1, T2, U2, T3, U3, T4, U4, T5, U5>(this in (T1, T2, T3, T4, T5) tuple, Func<T1, U1> converter1, Func<T2, U2> converter2, Func<T3, U3> converter3, Func<T4, U4> converter4, Func<T5, U5> converter5)
        {
            return tuple.Let(Func.Split(converter1, converter2, converter3, converter4, converter5));
        }

        /// <summary>
        /// The converters are Delegates.Try delegates that write their result to an out parameter
        /// and return success.
        /// </summary>
        public static (U1, U2)? TryConvert<T1, U1, T2, U2>(this in (T1, T2) tuple,
                                                                   Delegates.Try<T1, U1> converter1, 
                                                                   Delegates.Try<T2, U2> converter2)
        {
            (U1 u1, U2 u2) args = default;
            // && stops at the first failed converter, so later converters never run. For example,
            // if int parsers are given ("12", "x"), the first gives 12, the second fails, and the
            // result is null.
            return converter1(tuple.Item1, out args.u1) && converter2(tuple.Item2, out args.u2)
                 ? args : (((U1, U2)?)null)
                 ;
        }

        public static (U1, U2, U3)? TryConvert<T1, U1, T2, U2, T3, U3>(this in (T1, T2, T3) tuple,
                                                                   Delegates.Try<T1, U1> converter1, 
                                                                   Delegates.Try<T2, U2> converter2, 
                                                                   Delegates.Try<T3, U3> converter3)
        {
            (U1 u1, U2 u2, U3 u3) args = default;
            // Converters run in order; any failure returns null and discards the values already
            // converted.
            return converter1(tuple.Item1, out args.u1) && converter2(tuple.Item2, out args.u2) && converter3(tuple.Item3, out args.u3)
                 ? args : (((U1, U2, U3)?) null)
                 ;
        }

        public static (U1, U2, U3, U4)? TryConvert<T1, U1, T2, U2, T3, U3, T4, U4>(this in (T1, T2, T3, T4) tuple, 
                                                                                   Delegates.Try<T1, U1> converter1, 
                                                                                   Delegates.Try<T2, U2> converter2, 
                                                                                   Delegates.Try<T3, U3> converter3, 
                                                                                   Delegates.Try<T4, U4> converter4)
        {
            (U1 u1, U2 u2, U3 u3, U4 u4) args = default;
            // All four must succeed for args to be returned; otherwise the result is null.
            return converter1(tuple.Item1, out args.u1) && converter2(tuple.Item2, out args.u2) && converter3(tuple.Item3, out args.u3) && converter4(tuple.Item4, out args.u4)
                 ? args : (((U1, U2, U3, U4)?) null)
                 ;
        }

        public static (U1, U2, U3, U4, U5)? TryConvert<T1, U1, T2, U2, T3, U3, T4, U4, T5, U5>(this in (T1, T2, T3, T4, T5) tuple,
                                                                                               Delegates.Try<T1, U1> converter1,
                                                                                               Delegates.Try<T2, U2> converter2,
                                                                                               Delegates.Try<T3, U3> converter3,
                                                                                               Delegates.Try<T4, U4> converter4,
                                                                                               Delegates.Try<T5, U5> converter5)
        {
            (U1 u1, U2 u2, U3 u3, U4 u4, U5 u5) args = default;
            // Same short-circuit rule for five items: the first false result skips the remaining
            // converters and gives null.
            return converter1(tuple.Item1, out args.u1) && converter2(tuple.Item2, out args.u2) && converter3(tuple.Item3, out args.u3) && converter4(tuple.Item4, out args.u4) && converter5(tuple.Item5, out args.u5)
                 ? args : (((U1, U2, U3, U4, U5)?) null)
                 ;
        }
    }
}
