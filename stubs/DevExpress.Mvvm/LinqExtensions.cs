// Stand-in for DevExpress.Mvvm.Native (outside assembly, not served): the null-propagating and sequence helpers the Gantt control calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.Mvvm.Native {
    public static class MayBe {
        public static T Do<T>(this T input, Action<T> action) where T : class {
            if(input != null) action(input);
            return input;
        }
        public static TResult With<TInput, TResult>(this TInput input, Func<TInput, TResult> evaluator) where TInput : class where TResult : class {
            return input == null ? null : evaluator(input);
        }
        /// <summary>
        /// When input is null, a null fallback throws here; DevExpress.Mvvm's MayBe.Return gives
        /// default(TResult) for it instead.
        /// </summary>
        public static TResult Return<TInput, TResult>(this TInput input, Func<TInput, TResult> evaluator, Func<TResult> fallback) where TInput : class {
            return input != null ? evaluator(input) : fallback();
        }
        public static TResult Return<TInput, TResult>(this TInput? input, Func<TInput?, TResult> evaluator, Func<TResult> fallback) where TInput : struct {
            return input.HasValue ? evaluator(input) : fallback();
        }
    }
    public static class LinqExtensions {
        public static IEnumerable<T> Yield<T>(this T item) { yield return item; }
        public static IEnumerable<T> YieldIfNotNull<T>(this T item) {
            if(item != null) yield return item;
        }
        public static T[] YieldToArray<T>(this T item) => new[] { item };
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) {
            foreach(var item in source) action(item);
        }
        public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action) {
            int index = 0;
            foreach(var item in source) action(item, index++);
        }
        public static IOrderedEnumerable<T> OrderBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector, System.ComponentModel.ListSortDirection direction) =>
            direction == System.ComponentModel.ListSortDirection.Ascending ? source.OrderBy(keySelector) : source.OrderByDescending(keySelector);
        public static ReadOnlyCollection<T> ToReadOnlyCollection<T>(this IEnumerable<T> source) => new ReadOnlyCollection<T>(source.ToList());
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> create) {
            TValue value;
            if(!dictionary.TryGetValue(key, out value)) {
                value = create();
                dictionary.Add(key, value);
            }
            return value;
        }
        /// <summary>
        /// Depth first: each item, then everything under it.
        /// </summary>
        public static IEnumerable<T> Flatten<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> getItems) {
            var stack = new Stack<IEnumerator<T>>();
            stack.Push(source.GetEnumerator());
            try {
                while(stack.Count > 0) {
                    var enumerator = stack.Peek();
                    if(!enumerator.MoveNext()) {
                        stack.Pop().Dispose();
                        continue;
                    }
                    yield return enumerator.Current;
                    var children = getItems(enumerator.Current);
                    if(children != null) stack.Push(children.GetEnumerator());
                }
            } finally {
                while(stack.Count > 0) stack.Pop().Dispose();
            }
        }
        /// <summary>
        /// Hands the function a lazy reference to its own result, so a recursive lambda can call itself.
        /// </summary>
        public static T WithReturnValue<T>(Func<Lazy<T>, T> function) {
            T result = default(T);
            result = function(new Lazy<T>(() => result));
            return result;
        }
        public static void InsertMultiple(this IList list, IEnumerable<object> items, int index) {
            foreach(var item in items) list.Insert(index++, item);
        }
        /// <summary>
        /// Removes from the highest index down, so the lower indexes stay valid.
        /// </summary>
        public static void RemoveMultiple(this IList list, IEnumerable<int> indexes) {
            foreach(var index in indexes.OrderByDescending(x => x)) list.RemoveAt(index);
        }
    }
}
namespace DevExpress.Mvvm.Native {
    public static class BoxedValues {
        public static readonly object True = true;
        public static readonly object False = false;
    }
    public static class FrameworkElementExtensions {
        /// <summary>
        /// The element's left edge in its window's coordinates; null when it is not in a window.
        /// </summary>
        public static double? GetLeftRelativeToWindow(this System.Windows.FrameworkElement element) {
            var window = System.Windows.Window.GetWindow(element);
            return window == null ? (double?)null : element.TransformToAncestor(window).Transform(new System.Windows.Point()).X;
        }
    }
}
