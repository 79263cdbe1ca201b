/*
 * Keeps an ordered list of payload items that parse back to back from one byte array and serialize
 * by concatenation. The struct stores an ImmutableList, and each mutating IList call replaces it
 * with the new list the immutable call returns, so a copy of the struct keeps the items it had
 * when copied. Parsing reads items until the bytes run out, each item advancing a shared index.
 * Equality and hashing work on the elements in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct SequencePayload<TPayload> : IPayload, IList<TPayload>, IEquatable<SequencePayload<TPayload>>
        where TPayload : struct, ISizedPayload
    {
        /// <summary>
        /// This is null until first read; the List getter then stores an empty list, so a default
        /// SequencePayload acts as an empty sequence.
        /// </summary>
        private ImmutableList<TPayload> _list;

        private ImmutableList<TPayload> List
        {
            get
            {
                return _list ?? (_list = ImmutableList.Create<TPayload>());
            }
            set
            {
                _list = value;
            }
        }

        public TPayload this[int index]
        {
            get
            {
                return List[index];
            }
            set
            {
                List = List.SetItem(index, value);
            }
        }

        public int Count
        {
            get
            {
                return List.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public int IndexOf(TPayload item)
        {
            return List.IndexOf(item);
        }

        public void Insert(int index, TPayload item)
        {
            List = List.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            List = List.RemoveAt(index);
        }

        public void Add(TPayload item)
        {
            List = List.Add(item);
        }

        public void Clear()
        {
            List = List.Clear();
        }

        public bool Contains(TPayload item)
        {
            return List.Contains(item);
        }

        public bool Remove(TPayload item)
        {
            var newValue = List.Remove(item);
            // ImmutableList.Remove returns the same instance when the item isn't present, so a
            // reference comparison tells whether anything was removed.
            if (newValue != List)
            {
                List = newValue;
                return true;
            }
            else
            {
                return false;
            }
        }

        public void CopyTo(TPayload[] array, int arrayIndex)
        {
            List.CopyTo(array, arrayIndex);
        }

        public IEnumerator<TPayload> GetEnumerator()
        {
            return List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)List).GetEnumerator();
        }

        public IEnumerable<byte> GetPayloadBytes()
        {
            // Emits each item's bytes in list order with nothing between them, which is the layout
            // ParsePayloadItems reads back. The result is produced lazily, on enumeration.
            return this.SelectMany(pl => pl.GetPayloadBytes());
        }

        public void ParsePayloadBytes(byte[] payload, int index)
        {
            // ToImmutableList runs the whole lazy parse here, so if an item throws
            // ParsePayloadException the previous list is kept.
            List = ParsePayloadItems(payload, index).ToImmutableList();
        }

        internal static IEnumerable<TPayload> ParsePayloadItems(byte[] pl, int i)
        {
            var item = default(TPayload);
            // Each item parse advances i by that item's size. For example, UShortPayload items
            // over 6 bytes from index 0 read offsets 0, 2 and 4 and stop at 6, while 5 bytes throw
            // on the third item. An index at or past the end gives no items.
            while (i < pl.Length)
            {
                item.ParsePayloadBytes(pl, ref i);
                // TPayload is a struct, so yield returns a copy, and reusing item for the next
                // parse leaves items already returned unchanged.
                yield return item;
            }
        }

        public override string ToString()
        {
            return string.Format("Count = {0}", this.Count);
        }

        public override bool Equals(object obj)
        {
            if (obj is SequencePayload<TPayload>)
            {
                var other = (SequencePayload<TPayload>)obj;
                return Equals(other);
            }
            else return false;
        }

        public bool Equals(SequencePayload<TPayload> other)
        {
            // The reference check is a shortcut; otherwise items are compared pairwise in order,
            // so two empty sequences, default ones included, are equal.
            return List == other.List || this.SequenceEqual(other);
        }

        public override int GetHashCode()
        {
            // Combines the item hashes in list order, so equal sequences get equal hash codes.
            var hash = 17;
            foreach (var item in List)
            {
                hash = unchecked(hash * 31 + EqualityComparer<TPayload>.Default.GetHashCode(item));
            }
            return hash;
        }


        public static bool operator ==(SequencePayload<TPayload> left, SequencePayload<TPayload> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SequencePayload<TPayload> left, SequencePayload<TPayload> right)
        {
            return !(left == right);
        }
    }

    public static class SequencePayload
    {
        public static SequencePayload<TPayload> Create<TPayload>(IEnumerable<TPayload> items)
            where TPayload : struct, ISizedPayload
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            // Starts from the default struct, whose list is created empty on first use; each Add
            // then stores a new immutable list.
            var sequence = new SequencePayload<TPayload>();
            foreach (var item in items)
            {
                sequence.Add(item);
            }
            return sequence;
        }

        public static SequencePayload<TPayload> ToSequencePayload<TPayload>(this IEnumerable<TPayload> items)
            where TPayload : struct, ISizedPayload
        {
            return Create(items);
        }
    }
}
