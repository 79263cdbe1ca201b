/*
 * Gives a three-element value type over a three-item ValueTuple, exposed as a fixed-size list.
 * Three.At hands the indexer a ref to one tuple field. Searching, copying and enumeration go to
 * Fixed<T>, while the explicit IList and ICollection members that would change the length throw.
 */
namespace CalvoMex.Collections.FixedLength
{
    using System;
    using System.Collections.Generic;
    using Extensions;
    using Delegates;

    public static class Three
    {
        /// <summary>
        /// Returns a ref into the tuple, so writing through it changes three directly: At(ref t, 1)
        /// = x sets t.Tuple.Item2. Any index other than 0, 1 or 2 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static ref T At <T> (this ref Three<T> three, int index)
        {
            switch (index)
            {
                case 0:
                    return ref three.Tuple.Item1;
                case 1:
                    return ref three.Tuple.Item2;
                case 2:
                    return ref three.Tuple.Item3;
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, "Index must be within 0 and 2.");
            }
        }

        /// <summary>
        /// The implicit conversion on Three&lt;T&gt; wraps this tuple.
        /// </summary>
        public static Three<T> Repeat<T> (T item)
            => new ValueTuple<T, T, T>(item, item, item);

        public static Three<T> Create<T> (T item1, T item2, T item3)
            => new ValueTuple<T, T, T>(item1, item2, item3);
    }
    

    public struct Three<T> : IFixed<T>, IList<T>, IReadOnlyList<T>
    {
        /// <summary>
        /// The only state of the struct, holding the items in index order with Item1 first.
        /// </summary>
        public ValueTuple<T, T, T> Tuple;


        public int Count
            => 3;

        public T this[int index]
        {
            get => Three.At(ref this, index);
            // At receives ref this, so the value is stored in this instance itself.
            set => Three.At(ref this, index) = value;
        }


        public Three (in ValueTuple<T, T, T> tuple) => Tuple = tuple;
        
        public Three (in Three<T> that)
        {
            // Overwrites all fields with those of that.
            this = that;
        }
        
        
        public static implicit operator Three<T> (ValueTuple<T, T, T> tuple)
            => new Three<T> (in tuple);

        public static implicit operator ValueTuple<T, T, T> (Three<T> three)
            => three.Tuple;
        
        
        public int IndexOf (T item)
            => Fixed<T>.IndexOf(in this, item);
        
        public bool Contains (T item)
            => Fixed<T>.Contains(in this, item);

        public void CopyTo (T[] array, int index)
            => Fixed<T>.CopyTo(in this, array, index);

        /// <summary>
        /// The struct is copied into the iterator at this call, so the enumerator does not see
        /// later changes.
        /// </summary>
        public IEnumerator<T> GetEnumerator ()
            => Fixed<T>.Enumerator(this);



        /// <summary>
        /// Applies the same converter to each of the three items and casts the result via
        /// Three&lt;U&gt;'s implicit conversion.
        /// </summary>
        public Three<U> Convert<U> (System.Func<T, U> converter)
            => (Three<U>)Tuple.Convert(converter, converter, converter);

        public Three<U>? ConvertOrNull<U> (Try<T, U> converter)
        {
            // Null is returned when the tuple-level TryConvert yields no value; otherwise the
            // converted tuple is wrapped.
            if (Tuple.TryConvert(converter, converter, converter) is var three && three.HasValue)
                return new Three<U>(three.GetValueOrDefault());

            return null;
        }
        
        public bool TryConvert<U> (Try<T, U> converter, out Three<U> three)
            => this.ConvertOrNull(converter).TryGet(out three);
        
        
        public T[] ToArray ()
            => Fixed<T>.ToArray(in this);


        /// <summary>
        /// Claims read-only to ICollection users, and the members below throw NotSupportedException
        /// because the count is fixed at three.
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
