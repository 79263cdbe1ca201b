/*
 * Gives a single-item value type around ValueTuple<T> with the same fixed-list surface as the
 * two-to-five element structs. Implicit conversions run both ways between One<T>, T and
 * ValueTuple<T>, so a bare value can stand in for the list and back. The indexer goes through
 * One.At with a ref to this, and the list queries forward to Fixed<T>.
 */
namespace CalvoMex.Collections
{
    using System;
    using System.Collections.Generic;
    using FixedLength;
    using Extensions;
    using Delegates;

    public struct One<T> : IFixed<T>, IList<T>, IReadOnlyList<T>
    {
        /// <summary>
        /// The struct's only state; Item1 is the single item at index 0.
        /// </summary>
        public ValueTuple<T> Tuple;


        public int Count
            => 1;

        public T this[int index]
        {
            get => One.At(ref this, index);
            set => One.At(ref this, index) = value;
        }

        
        /// <summary>
        /// Setting Item1 fills the tuple's only field, which leaves the struct fully assigned.
        /// </summary>
        public One(in T item1) => Tuple.Item1 = item1;

        public One(in ValueTuple<T> tuple) => Tuple = tuple;

        public One(in One<T> that)
        {
            this = that;
        }
        
        
        /// <summary>
        /// Lets a bare T stand where a One&lt;T&gt; is expected: One&lt;int&gt; o = 7 gives
        /// o.Tuple.Item1 == 7.
        /// </summary>
        public static implicit operator One<T> (T item1)
            => new One<T> (in item1);

        public static implicit operator One<T> (ValueTuple<T> tuple)
            => new One<T> (in tuple);

        public static implicit operator ValueTuple<T> (One<T> one)
            => one.Tuple;

        /// <summary>
        /// Unwraps to the single item, the reverse of the conversion from T.
        /// </summary>
        public static implicit operator T (One<T> one)
            => one.Tuple.Item1;
        
        
        public int IndexOf (T item)
            => Fixed<T>.IndexOf(in this, item);
        
        public bool Contains (T item)
            => Fixed<T>.Contains(in this, item);

        public void CopyTo (T[] array, int index)
            => Fixed<T>.CopyTo(in this, array, index);

        public IEnumerator<T> GetEnumerator ()
            => Fixed<T>.Enumerator(this);



        public One<U> Convert<U> (System.Func<T, U> converter)
            => (One<U>)converter(this);

        public One<U>? ConvertOrNull<U> (Try<T, U> converter)
        {
            // The item goes to the delegate by in reference; on false the out value is dropped and
            // null is returned.
            if (converter(in this.Tuple.Item1, out var item)) 
                return new One<U>(item);
            
            return null;
        }
        
        public bool TryConvert<U> (Try<T, U> converter, out One<U> one)
            => this.ConvertOrNull(converter).TryGet(out one);
        
        
        public T[] ToArray ()
            => Fixed<T>.ToArray(in this);


        /// <summary>
        /// Reports read-only, and the size-changing members below throw NotSupportedException.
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
