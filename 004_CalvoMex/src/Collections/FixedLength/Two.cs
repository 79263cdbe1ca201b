/*
 * Gives a two-element value type over a ValueTuple pair that acts as a fixed-size list. Two.At
 * returns a ref to either field, and the indexer uses it for both get and set. Queries forward to
 * Fixed<T>, while members that would change the count throw.
 */
namespace CalvoMex.Collections.FixedLength
{
    using System;
    using System.Collections.Generic;
    using Extensions;
    using Delegates;

    public static class Two
    {
        /// <summary>
        /// Returns a ref to the chosen field, so At(ref p, 1) = x sets p.Tuple.Item2 in place. Only
        /// 0 and 1 are accepted; anything else throws ArgumentOutOfRangeException.
        /// </summary>
        public static ref T At <T> (this ref Two<T> two, int index)
        {
            switch (index)
            {
                case 0:
                    return ref two.Tuple.Item1;
                case 1:
                    return ref two.Tuple.Item2;
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, "Index must be within 0 and 1.");
            }
        }

        /// <summary>
        /// The pair becomes a Two&lt;T&gt; through Two&lt;T&gt;'s implicit conversion.
        /// </summary>
        public static Two<T> Repeat<T> (T item)
            => new ValueTuple<T, T>(item, item);

        public static Two<T> Create<T> (T item1, T item2)
            => new ValueTuple<T, T>(item1, item2);
    }
    

    public struct Two<T> : IFixed<T>, IList<T>, IReadOnlyList<T>
    {
        /// <summary>
        /// Holds the two items, Item1 at index 0 and Item2 at index 1, and is the struct's only
        /// state.
        /// </summary>
        public ValueTuple<T, T> Tuple;


        public int Count
            => 2;

        public T this[int index]
        {
            get => Two.At(ref this, index);
            // Passing ref this stores the value into this instance rather than a copy.
            set => Two.At(ref this, index) = value;
        }


        public Two (in ValueTuple<T, T> tuple) => Tuple = tuple;
        
        public Two (in Two<T> that)
        {
            // Replaces every field with those of that.
            this = that;
        }
        
        
        public static implicit operator Two<T> (ValueTuple<T, T> tuple)
            => new Two<T> (in tuple);

        public static implicit operator ValueTuple<T, T> (Two<T> two)
            => two.Tuple;
        
        
        public int IndexOf (T item)
            => Fixed<T>.IndexOf(in this, item);
        
        public bool Contains (T item)
            => Fixed<T>.Contains(in this, item);

        public void CopyTo (T[] array, int index)
            => Fixed<T>.CopyTo(in this, array, index);

        /// <summary>
        /// The struct is copied into the iterator when this is called, so later writes are not
        /// seen.
        /// </summary>
        public IEnumerator<T> GetEnumerator ()
            => Fixed<T>.Enumerator(this);



        /// <summary>
        /// Applies the converter to both items and casts the pair back via Two&lt;U&gt;'s implicit
        /// conversion.
        /// </summary>
        public Two<U> Convert<U> (System.Func<T, U> converter)
            => (Two<U>)Tuple.Convert(converter, converter);

        public Two<U>? ConvertOrNull<U> (Try<T, U> converter)
        {
            // Null is returned when the pair's TryConvert yields no value.
            if (Tuple.TryConvert(converter, converter) is var two && two.HasValue)
                return new Two<U>(two.GetValueOrDefault());

            return null;
        }
        
        public bool TryConvert<U> (Try<T, U> converter, out Two<U> two)
            => this.ConvertOrNull(converter).TryGet(out two);
        
        
        public T[] ToArray ()
            => Fixed<T>.ToArray(in this);


        /// <summary>
        /// Read-only as far as ICollection reports, and the members below throw
        /// NotSupportedException because the count stays two.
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
