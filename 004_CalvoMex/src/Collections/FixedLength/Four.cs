/*
 * Gives a four-element value type over a four-item ValueTuple that acts as a fixed-size list.
 * Four.At hands out a ref into the matching tuple field for the indexer. The list queries forward
 * to Fixed<T>, while size-changing IList and ICollection members throw.
 */
namespace CalvoMex.Collections.FixedLength
{
    using System;
    using System.Collections.Generic;
    using Extensions;
    using Delegates;

    public static class Four
    {
        /// <summary>
        /// Returns a ref to the field, so assigning through it updates four in place: At(ref f, 3)
        /// = x sets f.Tuple.Item4. Indexes below 0 or above 3 throw ArgumentOutOfRangeException.
        /// </summary>
        public static ref T At <T> (this ref Four<T> four, int index)
        {
            switch (index)
            {
                case 0:
                    return ref four.Tuple.Item1;
                case 1:
                    return ref four.Tuple.Item2;
                case 2:
                    return ref four.Tuple.Item3;
                case 3:
                    return ref four.Tuple.Item4;
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, "Index must be within 0 and 3.");
            }
        }

        /// <summary>
        /// The tuple is turned into a Four&lt;T&gt; by Four&lt;T&gt;'s implicit conversion.
        /// </summary>
        public static Four<T> Repeat<T> (T item)
            => new ValueTuple<T, T, T, T>(item, item, item, item);

        public static Four<T> Create<T> (T item1, T item2, T item3, T item4)
            => new ValueTuple<T, T, T, T>(item1, item2, item3, item4);
    }
    

    public struct Four<T> : IFixed<T>, IList<T>, IReadOnlyList<T>
    {
        /// <summary>
        /// Holds the four items in index order, Item1 at index 0, and is the struct's only state.
        /// </summary>
        public ValueTuple<T, T, T, T> Tuple;


        public int Count
            => 4;

        public T this[int index]
        {
            get => Four.At(ref this, index);
            // Passing ref this makes the assignment land in this instance, not in a temporary
            // copy.
            set => Four.At(ref this, index) = value;
        }


        public Four (in ValueTuple<T, T, T, T> tuple) => Tuple = tuple;
        
        public Four (in Four<T> that)
        {
            // Copies all of that into this in a single assignment.
            this = that;
        }
        
        
        public static implicit operator Four<T> (ValueTuple<T, T, T, T> tuple)
            => new Four<T> (in tuple);

        public static implicit operator ValueTuple<T, T, T, T> (Four<T> four)
            => four.Tuple;
        
        
        public int IndexOf (T item)
            => Fixed<T>.IndexOf(in this, item);
        
        public bool Contains (T item)
            => Fixed<T>.Contains(in this, item);

        public void CopyTo (T[] array, int index)
            => Fixed<T>.CopyTo(in this, array, index);

        /// <summary>
        /// The enumerator gets a by-value copy of the struct, so later writes through the indexer
        /// do not show up in it.
        /// </summary>
        public IEnumerator<T> GetEnumerator ()
            => Fixed<T>.Enumerator(this);



        /// <summary>
        /// Runs the one converter on each of the four items and casts the tuple back via
        /// Four&lt;U&gt;'s implicit conversion.
        /// </summary>
        public Four<U> Convert<U> (System.Func<T, U> converter)
            => (Four<U>)Tuple.Convert(converter, converter, converter, converter);

        public Four<U>? ConvertOrNull<U> (Try<T, U> converter)
        {
            // Null results when the tuple-level TryConvert yields no value; otherwise the
            // converted tuple is wrapped in a new Four<U>.
            if (Tuple.TryConvert(converter, converter, converter, converter) is var four && four.HasValue)
                return new Four<U>(four.GetValueOrDefault());

            return null;
        }
        
        public bool TryConvert<U> (Try<T, U> converter, out Four<U> four)
            => this.ConvertOrNull(converter).TryGet(out four);
        
        
        public T[] ToArray ()
            => Fixed<T>.ToArray(in this);


        /// <summary>
        /// Reports read-only, and the members that would add or remove items throw
        /// NotSupportedException because the count stays four.
        /// </summary>
        bool ICollection<T>.IsReadOnly
            => true;

        void IList<T>.Insert (int index, T item)
            => throw new NotSupportedException();

        void IList<T>.RemoveAt (int index)
            => throw new NotSupportedException();
        
        void ICollection<T>.Add (T item)
            => throw new NotSupportedException();

        void ICollection<T>.Clear ()
            => throw new NotSupportedException();

        bool ICollection<T>.Remove (T item)
            => throw new NotSupportedException();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
            => this.GetEnumerator();
    }
}
