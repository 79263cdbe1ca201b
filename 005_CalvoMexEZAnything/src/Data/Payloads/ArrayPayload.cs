using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace CalvoMex.EZAnything.Data.Payloads
{
    /// <summary>
    /// Represents a serializable array.
    /// </summary>
    /// <typeparam name="TPayload">
    /// The type of the elements of <see cref="ArrayPayload{TPayload}"/>.
    /// </typeparam>
    public struct ArrayPayload<TPayload> :
        Interfaces.ISizedPayload,
        IEnumerable<TPayload>,
        IEquatable<ArrayPayload<TPayload>>
        where TPayload : struct, Interfaces.ISizedPayload
    {
        /// <summary>
        /// A default struct has a null _list; it is created lazily so default(ArrayPayload) acts as
        /// an empty array.
        /// </summary>
        private ImmutableList<TPayload> List
        {
            // A default struct value holds no list, so the first read makes one; because this is a
            // struct, copies made earlier do not share it.
            get => _list ?? (_list = ImmutableList.Create<TPayload>());
            set => _list = value;
        }
        private ImmutableList<TPayload> _list;

        /// <summary>
        /// Gets or sets the element at the specified index.<br/>
        ///     - Get returns the element at the specified index<br/>
        ///     - Set sets an element at the specified index, overwriting 
        ///     the element that is currently at that index.
        /// </summary>
        /// <param name="index">
        /// The index of the element of <see cref="ArrayPayload{TPayload}"/> 
        /// to get or set.
        /// </param>
        /// <returns>
        /// The element at the specified index.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is not less than <see cref="Length"/>.
        /// </exception>
        public TPayload this[Byte index]
        {
            get => List[index];
            // ImmutableList returns a new list, so a set is seen only by this struct value, not by
            // copies of it.
            set => List = List.SetItem(index, value);
        }

        /// <summary>
        /// Gets the length of the <see cref="ArrayPayload{TPayload}"/>.
        /// </summary>
        public Byte Length => (Byte)List.Count;


        /// <summary>
        /// Gets the index in the <see cref="ArrayPayload{TPayload}"/>
        /// of the first occurrence of a value.
        /// </summary>
        /// <param name="item">
        /// The object to locate in the <see cref="ArrayPayload{TPayload}"/>.
        /// </param>
        /// <returns>
        /// The index of <paramref name="item"/> in the <see cref="ArrayPayload{TPayload}"/>, 
        /// if it exists. 
        /// <br/>
        /// Otherwise, -1.
        /// </returns>
        public Int32 IndexOf(TPayload item) => List.IndexOf(item);

        /// <summary>
        /// Inserts an element into the <see cref="ArrayPayload{TPayload}"/>
        /// at the specified index.
        /// </summary>
        /// <param name="item">
        /// The element to insert.
        /// </param>
        /// <param name="index">
        /// The zero-based index at which <paramref name="item"/> should be inserted.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// <see cref="Length"/> is 255.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is not between 0 and <see cref="Length"/>.
        /// </exception>
        public void Insert(Int32 index, TPayload item)
        {
            AssertHasCapacity();
            List = List.Insert(index, item);
        }

        /// <summary>
        /// Removes the element at the specified index of the
        /// <see cref="ArrayPayload{TPayload}"/>.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the element to remove.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is not between 0 and <see cref="Length"/>.
        /// </exception>
        public void RemoveAt(Int32 index)
        {
            List = List.RemoveAt(index);
        }

        /// <summary>
        /// Adds an element at the end of the<see cref="ArrayPayload{TPayload}"/>.
        /// </summary>
        /// <param name="item">
        /// The element to add at the end of the <see cref="ArrayPayload{TPayload}"/>.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// <see cref="Length"/> is 255.
        /// </exception>
        public void Add(TPayload item)
        {
            AssertHasCapacity();
            List = List.Add(item);
        }


        /// <summary>
        /// Removes all elements from the <see cref="ArrayPayload{TPayload}"/>.
        /// </summary>
        public void Clear()
        {
            List = List.Clear();
        }

        /// <summary>
        /// Determines whether the <see cref="ArrayPayload{TPayload}"/> contains 
        /// a specific value.
        /// </summary>
        /// <param name="item">
        /// The object to locate in the <see cref="ArrayPayload{TPayload}"/>.
        /// </param>
        /// <returns>
        /// True if <paramref name="item"/> is found in the <see cref="ArrayPayload{TPayload}"/>, 
        /// otherwise false.
        /// </returns>
        public Boolean Contains(TPayload item)
        {
            return List.Contains(item);
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the 
        /// <see cref="ArrayPayload{TPayload}"/>.
        /// </summary>
        /// <param name="item">
        /// The object to locate in the <see cref="ArrayPayload{TPayload}"/>.
        /// </param>
        /// <returns>
        /// True if <paramref name="item"/> is successfully found and removed from the 
        /// <see cref="ArrayPayload{TPayload}"/>, otherwise false.
        /// </returns>
        public Boolean Remove(TPayload item)
        {
            var newList = List.Remove(item);
            // ImmutableList.Remove returns the same instance when nothing matched, so a reference
            // test tells whether anything was removed.
            if (!ReferenceEquals(newList, List))
            {
                List = newList;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the 
        /// <see cref="ArrayPayload{TPayload}"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate 
        /// through the collection.
        /// </returns>
        public IEnumerator<TPayload> GetEnumerator()
        {
            return List.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerator" /> object that can be used to iterate 
        /// through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator() => List.GetEnumerator();


        /// <summary>
        /// Returns the byte equivalent of the object.
        /// </summary>
        /// <returns>
        /// The byte equivalent of <see cref="Length"/>, followed by the 
        /// bytes of all elements of this <see cref="ArrayPayload{TPayload}"/>.
        /// </returns>
        public IEnumerable<Byte> GetPayloadBytes() =>
            ((BytePayload)Length).GetPayloadBytes()
            .Concat(this.SelectMany(pl => pl.GetPayloadBytes()));

        /// <summary>
        /// Coerces the specified <see cref="Byte"/>[] to an
        /// <see cref="ArrayPayload{TPayload}"/>.
        /// </summary>
        /// <param name="payload">
        /// The array to convert into <see cref="ArrayPayload{TPayload}"/>.
        /// </param>
        /// <param name="index">
        /// The location of the <see cref="Length"/> within 
        /// <paramref name="payload"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="payload"/> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is outside of the bounds of 
        /// <paramref name="payload"/>.
        /// 
        /// or
        /// 
        /// The encoded <see cref="Length"/> extends beyond the end of 
        /// <paramref name="payload"/>.
        /// </exception>
        /// <exception cref="Interfaces.ParsePayloadException">
        /// A problem occurred while parsing ArrayPayload.<br/>
        /// The inner <see cref="Exception"/> contains more information.
        /// </exception>
        public void ParsePayloadBytes(Byte[] payload, ref Int32 index)
        {
            var length = default(BytePayload);
            // Reads the count prefix and moves index past it; the elements follow directly after
            // it.
            length.ParsePayloadBytes(payload, ref index);

            // The count is a byte, so at most 255 elements are read; a count of 0 gives an empty
            // list.
            var items = new TPayload[length];
            for (var i = 0; i < items.Length; i++)
            {
                // items[i] is a variable array element, so parsing changes the stored struct
                // rather than a copy, and index advances by each element's size.
                items[i].ParsePayloadBytes(payload, ref index);
            }

            // The parsed list replaces the old content completely; nothing is appended.
            List = items.ToImmutableList();
        }

        /// <inheritdoc cref="ParsePayloadBytes(byte[], ref int)"/>
        public void ParsePayloadBytes(byte[] payload, int index)
        {
            // index is passed by value here, so the caller's position does not move.
            ParsePayloadBytes(payload, ref index);
        }


        /// <summary>
        /// Throws <see cref="InvalidOperationException"/> if this
        /// <see cref="ArrayPayload{TPayload}"/> cannot accommodate
        /// any additional elements.
        /// </summary>
        private void AssertHasCapacity()
        {
            // 255 is the largest count the one-byte length prefix can hold.
            if (Length >= 255)
            {
                throw new InvalidOperationException($"{nameof(ArrayPayload)} can only hold a maximum of {(Byte)255} elements.");
            }
        }

        /// <inheritdoc/>
        public override String ToString() => $"Length = {Length}";


        /// <inheritdoc/>
        public override Boolean Equals(Object obj)
        {
            return (obj is ArrayPayload<TPayload> other) ? Equals(other) : false;
        }

        /// <inheritdoc/>
        public Boolean Equals(ArrayPayload<TPayload> other) => 
            this.List == other.List || this.SequenceEqual(other);

        /// <inheritdoc/>
        public override Int32 GetHashCode()
        {
            var hash = 892647533;
            foreach (var item in List)
            {
                hash = unchecked(hash * 31 + EqualityComparer<TPayload>.Default.GetHashCode(item));
            }
            return hash;
        }

        /// <inheritdoc/>
        public static Boolean operator ==(ArrayPayload<TPayload> left, ArrayPayload<TPayload> right) => left.Equals(right);

        /// <inheritdoc/>
        public static Boolean operator !=(ArrayPayload<TPayload> left, ArrayPayload<TPayload> right) => !(left == right);
    }

    /// <summary>
    /// Provides factory methods that take as inputs values that can be automatically converted to members
    /// of type <see cref="ArrayPayload{TPayload}"/>.
    /// </summary>
    public static class ArrayPayload
    {
        /// <summary>
        /// Creates a new <see cref="ArrayPayload{TPayload}"/> from the specified 
        /// <paramref name="items"/>.
        /// </summary>
        /// <typeparam name="TPayload">
        /// The underlying type which backs the elements of 
        /// the <see cref="ArrayPayload{TPayload}"/>. This may be automatically inferred from 
        /// the values of the supplied <paramref name="items"/>.
        /// </typeparam>
        /// <param name="items">
        /// The initial content of the <see cref="ArrayPayload{TPayload}"/>.
        /// </param>
        /// <returns>
        /// The newly serialized <see cref="ArrayPayload{TPayload}"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="items"/> is <see cref="null"/>.
        /// </exception>
        public static ArrayPayload<TPayload> Create<TPayload>(IEnumerable<TPayload> items)
            where TPayload : struct, Interfaces.ISizedPayload
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            var arrayPayload = new ArrayPayload<TPayload>();
            foreach (var item in items)
            {
                // Add goes through the 255 limit, so more than 255 items throws partway through.
                arrayPayload.Add(item);
            }
            return arrayPayload;
        }

        /// <summary>
        /// Serializes the specified collection into a new <see cref="ArrayPayload{TPayload}"/>.
        /// </summary>
        /// <typeparam name="TPayload">
        /// The type of the elements of <see cref="ArrayPayload{TPayload}"/>.
        /// </typeparam>
        /// <param name="items">
        /// The collection to serialize into an <see cref="ArrayPayload{TPayload}"/>.
        /// </param>
        /// <returns>
        /// The serialized <see cref="ArrayPayload{TPayload}"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="items"/> is null.
        /// </exception>
        public static ArrayPayload<TPayload> ToArrayPayload<TPayload>(this IEnumerable<TPayload> items) 
            where TPayload : struct, Interfaces.ISizedPayload
        {
            return ArrayPayload.Create(items);
        }
    }
}
