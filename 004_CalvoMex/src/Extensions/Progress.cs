/*
 * Creates and composes IProgress reporters. Select returns a wrapper that transforms each value
 * and forwards it to the inner reporter. The Portional overloads chain Select calls, so sub-tasks
 * can report their own progress scaled into a share of the whole.
 */
using System;

namespace CalvoMex.Extensions
{
    public static class Progress
    {
        /// <summary>
        /// Calls its delegate directly on the reporting thread, unlike System.Progress, which posts
        /// to the captured context.
        /// </summary>
        private class Unsynchronized<T> : IProgress<T>
        {
            public Action<T> Report;

            public Unsynchronized(Action<T> report)
            {
                this.Report = report;
            }

            void IProgress<T>.Report(T value) => this.Report(value);
        }

        public static System.Progress<T> Create<T>(Action<T> action) => new System.Progress<T>(action);
        /// <summary>
        /// Inside, progress.Report binds to the interface method, not back to this extension.
        /// </summary>
        public static void Report<T>(this IProgress<T> progress, T value) => progress.Report(value);

        public static IProgress<TSource> Select<TSource, TResult>(this IProgress<TResult> progress, Func<TSource, TResult> selector)
                                => new Progress.Unsynchronized<TSource>(report => progress.Report(selector(report)))
                                ;

        public static IProgress<T> Select<T>(this IProgress<T> progress, Func<T, T> selector)
                                => Progress.Select<T, T>(progress, selector)
                                ;

        public static IProgress<double> Portional(this IProgress<double> progress, double portion)
                                => progress.Select(report => portion * report)
                                ;

        /// <summary>
        /// The outer Select adds index before the scaling wrapper multiplies. With portion 0.25,
        /// index 2 and report 0.5, the inner receives 0.25 × 2.5 = 0.625.
        /// </summary>
        public static IProgress<double> Portional(this IProgress<double> progress, double portion, int index)
                                => progress.Portional(portion).Select(report => index + report)
                                ;

        /// <summary>
        /// Uses 1/count as the portion, so count 4 gives 0.25 per part.
        /// </summary>
        public static IProgress<double> Portional(this IProgress<double> progress, int count, int index)
                                => progress.Portional(Math.Pow(count, -1.0), index)
                                ;

    }
}
