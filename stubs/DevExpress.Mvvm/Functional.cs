// Stand-in for DevExpress.Mvvm.Native (outside assembly, not served): Option, Either, Stated, UnitT, EmptyArray.
using System;
using System.Collections.Generic;

namespace DevExpress.Mvvm.Native {
    public struct UnitT { }
    public static class EmptyArray<T> {
        public static readonly T[] Instance = new T[0];
    }
    public struct Option<T> {
        public static readonly Option<T> Empty = new Option<T>();
        public static Option<T> Default => Empty;
        readonly T value;
        public Option(T value) { this.value = value; HasValue = true; }
        public bool HasValue { get; }
        public T Value { get { if(!HasValue) throw new InvalidOperationException("Option has no value."); return value; } }
        public TResult Match<TResult>(Func<T, TResult> some, TResult none) => HasValue ? some(value) : none;
        /// <summary>
        /// The trailing optional parameter only ranks this overload after the one above, so that a null fallback takes the value form.
        /// </summary>
        public TResult Match<TResult>(Func<T, TResult> some, Func<TResult> none, bool evaluateLazily = true) => HasValue ? some(value) : none();
        public void Match(Action<T> some, Action none) { if(HasValue) some(value); else none(); }
        public T GetValueOrDefault(T defaultValue = default(T)) => HasValue ? value : defaultValue;
        public T ToValue() => Value;
        public void DoIfHasValue(Action<T> action) { if(HasValue) action(value); }
        public T GetValueOrDefault(Func<T> defaultValue) => HasValue ? value : defaultValue();
    }
    public static class OptionExtensions {

        public static Option<T> AsOption<T>(this T value) => new Option<T>(value);
        public static Option<T> ToOption<T>(this T value) where T : class => value == null ? Option<T>.Empty : new Option<T>(value);
        public static Option<T> ToOption<T>(this T? value) where T : struct => value.HasValue ? new Option<T>(value.Value) : Option<T>.Empty;
    }
    public struct Either<TLeft, TRight> {
        readonly TLeft left;
        readonly TRight right;
        Either(bool isRight, TLeft left, TRight right) { IsRight = isRight; this.left = left; this.right = right; }
        public bool IsRight { get; }
        public static Either<TLeft, TRight> Left(TLeft value) => new Either<TLeft, TRight>(false, value, default(TRight));
        public static Either<TLeft, TRight> Right(TRight value) => new Either<TLeft, TRight>(true, default(TLeft), value);
        public TResult Match<TResult>(Func<TLeft, TResult> left, Func<TRight, TResult> right) => IsRight ? right(this.right) : left(this.left);
        public void Match(Action<TLeft> left, Action<TRight> right) { if(IsRight) right(this.right); else left(this.left); }
        public TLeft LeftValue { get { if(IsRight) throw new InvalidOperationException("Either holds a right value."); return left; } }
        public TRight RightValue { get { if(!IsRight) throw new InvalidOperationException("Either holds a left value."); return right; } }
        public static implicit operator Either<TLeft, TRight>(Either.LeftValue<TLeft> value) => Left(value.Value);
        public static implicit operator Either<TLeft, TRight>(Either.RightValue<TRight> value) => Right(value.Value);
    }
    public static class Either {
        public struct LeftValue<T> { public readonly T Value; public LeftValue(T value) { Value = value; } }
        public struct RightValue<T> { public readonly T Value; public RightValue(T value) { Value = value; } }
        public static LeftValue<T> AsLeft<T>(T value) => new LeftValue<T>(value);
        public static RightValue<T> AsRight<T>(T value) => new RightValue<T>(value);
    }
    public static class EitherExtensions {
        public static bool IsLeft<TLeft, TRight>(this Either<TLeft, TRight> value) => !value.IsRight;
        public static bool IsRight<TLeft, TRight>(this Either<TLeft, TRight> value) => value.IsRight;
        public static TLeft ToLeft<TLeft, TRight>(this Either<TLeft, TRight> value) => value.LeftValue;
        public static TRight ToRight<TLeft, TRight>(this Either<TLeft, TRight> value) => value.RightValue;
        public static IEnumerable<TRight> Rights<TLeft, TRight>(this IEnumerable<Either<TLeft, TRight>> values) {
            foreach(var value in values) if(value.IsRight) yield return value.RightValue;
        }
        public static IEnumerable<TLeft> Lefts<TLeft, TRight>(this IEnumerable<Either<TLeft, TRight>> values) {
            foreach(var value in values) if(!value.IsRight) yield return value.LeftValue;
        }
    }
    public struct Stated<TState, TValue> {
        public readonly TState State;
        public readonly TValue Value;
        public Stated(TValue value, TState state) { Value = value; State = state; }
    }
    public static class StatedExtensions {
        public static Stated<TState, TValue> WithState<TValue, TState>(this TValue value, TState state) => new Stated<TState, TValue>(value, state);
        /// <summary>
        /// Folds the items into the state until stop says so; the result keeps the last state and the list built from the values taken.
        /// </summary>
        public static Stated<TState, TResult> SelectUntil<T, TState, TItem, TResult>(this Stated<TState, IEnumerable<T>> source, Func<T, TState, Stated<TState, TItem>> selector, Func<TState, bool> stop, Func<IEnumerable<TItem>, TResult> createResult) {
            var state = source.State;
            var items = new List<TItem>();
            foreach(var item in source.Value) {
                var next = selector(item, state);
                state = next.State;
                if(stop(state)) break;
                items.Add(next.Value);
            }
            return new Stated<TState, TResult>(createResult(items), state);
        }
    }
}
