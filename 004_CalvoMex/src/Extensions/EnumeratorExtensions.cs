/*
 * Adapters over IEnumerator<T>. One is a try-style MoveNext with an out value. Another wraps an
 * enumerator so it can be enumerated just once. The last caches items, so several enumerations
 * share one underlying enumerator and read each item from it only once.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;

namespace CalvoMex.Extensions
{
    public static class EnumeratorExtensions
    {
        /// <summary>
        /// Gives default(T) in next when the enumerator is exhausted, so callers must check the
        /// returned bool.
        /// </summary>
        public static bool MoveNext<T>(this System.Collections.Generic.IEnumerator<T> enumerator, out T next)
        {
            if (enumerator.MoveNext())
            {
                next = enumerator.Current;
                return true;
            }
            else
            {
                next = default(T);
                return false;
            }
        }

        public static IEnumerable<T> AsOneShotEnumerable<T>(this IEnumerator<T> enumerator)
        {
            var state = 0;

            IEnumerable<T> Func()
            {
                // The check runs on the first MoveNext of an enumeration, not on GetEnumerator. A
                // second enumeration therefore fails only when it starts reading.
                if (Interlocked.Exchange(ref state, 1) == 1)
                    throw new System.InvalidOperationException("One-shot enumerable already enumerated!");

                // Disposes the wrapped enumerator when the loop ends or the consumer disposes the
                // iterator early.
                using var e = enumerator;
                while (e.MoveNext())
                {
                    yield return e.Current;
                }
            }

            return Func();
        }

        public static IEnumerable<T> AsMemoizedEnumerable<T>(this IEnumerator<T> enumerator)
        {
            var memo = new List<T>();

            IEnumerable<T> Func()
            {
                // Get next T from memo, if from current or past enumrable.
                for (var i = 0; ; i++)
                {
                    T current;
                    List<T> memo_ = memo;
                    bool taken = false;
                    try
                    {
                        // The lock covers only the fetch. The yield below runs outside it, so a
                        // slow consumer does not block other enumerations.
                        Monitor.Enter(memo_, ref taken);
                        if(i < memo.Count)
                        {
                            current = memo[i];
                        }
                        else
                        {
                            // After exhaustion the enumerator is nulled, so moved has no value and
                            // later enumerations stop after replaying memo.
                            var moved = enumerator?.MoveNext();
                            if(moved.HasValue && moved.GetValueOrDefault( ))
                            {
                                memo.Add(current = enumerator.Current);
                            }
                            else
                            {
                                // Disposes the source exactly once, even if several enumerations
                                // reach the end.
                                Interlocked.Exchange(ref enumerator, null)?.Dispose( );
                                break;
                            }
                        }
                    }
                    finally { if(taken) Monitor.Exit(memo_); }
                    
                    yield return current;
                }
            }

            return Func();
        }
    }
}
