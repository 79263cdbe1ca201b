/*
 * Builds Cartesian products of several sequences in three forms: a lazy stream of rows, a
 * two-dimensional array, or a CartesianProduct<T> that copies its inputs into lists. Rows come out
 * in odometer order, with the first sequence varying fastest. CartesianProduct<T> enumerates and
 * flattens through the static helpers. Its Collection views edit one input list in place and
 * return a separate product that holds only the combinations the edit added or removed. Views
 * compare equal when they refer to the same product's list array and slot.
 */
#nullable enable
namespace CalvoMex.Utils;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public sealed class CartesianProduct
{
    /// <summary>
    /// Fills one row per combination in Enumerable's order and one column per collection. The
    /// counts are multiplied first to size the array. Any empty collection, or a product that wraps
    /// to zero or below, returns a 0×count array, and no collections give a 1×0 array. Each
    /// collection is enumerated once by Count() and again while filling.
    /// </summary>
    public static T[,]?   Array<T>(params IEnumerable<T>[] collections)
    {
        var length =1;
        var count =collections.Length;

        for (var i =0; i < count; i++)
        {
            length *=collections[i].Count();
            if (length < 1) return new T[0, count];
        }

        var result = new T[length,count];
        var index =0;

        foreach (var array in Enumerable(collections))
        {
            var j =0;

            foreach (var item in array)
            {
                result[index,j++] =item;
            }

            index++;
        }

        return result;
    }

    /// <summary>
    /// Yields each combination as an array, advancing the enumerators like an odometer. Example:
    /// {1,2} and {a,b} give [1,a], [2,a], [1,b], [2,b]. Null or zero collections, or any empty one,
    /// yield nothing. The enumerators are created only on the first MoveNext and are disposed when
    /// enumeration ends or is disposed.
    /// </summary>
    public static IEnumerable<T[]> Enumerable<T>(params IEnumerable<T>[] collections)
    {
        var count =collections?.Length ?? 0;

        if (count <1) yield break;

        var i =0;
        var enumerators =new IEnumerator<T>[count];

        try
        {
            for (;i < count;i++)
            {
                enumerators[i] =collections![i].GetEnumerator();
            }
        }
        catch
        {
            // GetEnumerator failed at slot i, so only the earlier slots hold enumerators to
            // dispose.
            for (i--;i >=0;i--)
            {
                enumerators[i].Dispose();
            }

            throw;
        }

        try
        {
            // Moves every enumerator onto its first item; an empty collection means there are no
            // combinations.
            if (System.Array.Exists(enumerators,x => !x.MoveNext())) yield break;

            for (;;)
            {
                i =0;
                // ConvertAll allocates a fresh array per row, so callers may keep the rows they
                // receive.
                yield return System.Array.ConvertAll(enumerators,x => x.Current);

                // Carry step: the first enumerator that can advance stops this loop, and each
                // exhausted one before it restarts from its first item.
                for (;i < count;i++)
                {
                    if (enumerators[i].MoveNext()) break;

                    enumerators[i].Dispose();
                    enumerators[i] =collections![i].GetEnumerator();
                    enumerators[i].MoveNext();
                }

                // Every enumerator wrapped around, so all combinations have been produced.
                if (i >= count) yield break;
            }
        }
        finally
        {
            System.Array.ForEach(enumerators,x => x.Dispose());
        }
    }

    public static CartesianProduct<T> Create<T>(IEnumerable<IEnumerable<T>> collections)
        => new CartesianProduct<T>(collections);
}

public sealed class CartesianProduct<T> : IEnumerable<T[]>
{
    /// <summary>
    /// One list per input sequence, shared by reference with every Collection and List view of this
    /// product.
    /// </summary>
    private readonly List<T>[] collections;

    /// <summary>
    /// Product of the list sizes: lists of 2, 3 and 4 items give 24, and with no lists the seed 1
    /// is returned.
    /// </summary>
    public int Count => collections.Aggregate(1,(product,list) => product *list.Count);
    /// <summary>
    /// The null-forgiving operator holds because Try returns null only for a null product.
    /// </summary>
    public Collection.List Collections => Collection.List.Try(this)!;

    public CartesianProduct(int collectionCount)
    {
        if (collectionCount < 0)throw new ArgumentOutOfRangeException(nameof(collectionCount),collectionCount,"Cannot have negative number of collections.");

        collections = new List<T>[collectionCount];

        for (var i =0;i < collectionCount;i++)
            collections[i] =new List<T>();
    }
    public CartesianProduct(IEnumerable<IEnumerable<T>> collections)
    {
        if (collections == null)
            throw new ArgumentNullException(nameof(collections));
        if (collections.Any(x => x == null))
            throw new ArgumentException("Collection enumerables cannot be null.",nameof(collections));
        // Each input is copied with ToList, so later changes to the caller's sequences do not
        // reach this product. The outer sequence is enumerated twice, once by the null check and
        // once here.
        this.collections =collections.Select(Enumerable.ToList).ToArray();
    }
    public CartesianProduct(params IEnumerable<T>[] collections)
        : this(collections.AsEnumerable())
    { }

    public T[,] ToArray()
    {
        // Array covariance lets the live lists be passed as sequences, and Array returns an array
        // on every path.
        IEnumerable<T>[] collections = this.collections;
        return CartesianProduct.Array(collections)!;
    }

    public IEnumerator<T[]> GetEnumerator()
    {
        IEnumerable<T>[] collections = this.collections;
        // Enumerates the live lists, so changing one through a Collection view during enumeration
        // makes List<T>'s enumerator throw InvalidOperationException.
        return CartesianProduct.Enumerable(collections).GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// A view of one input list, identified by the shared list array and a slot index.
    /// </summary>
    public sealed class Collection : IReadOnlyCollection<T>, IEquatable<Collection>
    {
        private readonly List<T>[] collections;
        private readonly int index;

        /// <summary>
        /// A ref to the slot in the shared array, so the view reads the product's current list
        /// rather than a copy.
        /// </summary>
        private ref List<T> Values => ref collections[index];

        private Collection(System.Collections.Generic.List<T>[] collections, int index)
        {
            this.collections =collections;
            this.index =index;
        }

        public int Count => Values.Count;

        /// <summary>
        /// Returns null instead of throwing for a null product or an out-of-range index.
        /// </summary>
        public static Collection? Try(CartesianProduct<T>? product, int index)
            => product == null || index < 0 || index >= product.collections.Length
                ? null
                : new Collection(product.collections,index);

        public IEnumerator<T> GetEnumerator() => Values.GetEnumerator();

        #region Modification
        /// <summary>
        /// Appends items to this product's list and returns a new product whose slot holds only
        /// those items, which are the rows just added. Example: adding {b} to slot 1 of {1,2}×{a}
        /// makes it {1,2}×{a,b} and returns {1,2}×{b}. A null input adds nothing and returns a
        /// product with Count 0.
        /// </summary>
        public CartesianProduct<T> AddMany(IEnumerable<T>? items)
        {
            var values =Values;
            items ??= Enumerable.Empty<T>();
            values.AddRange(items);
            return CreateCartesianProduct(items);
        }

        public CartesianProduct<T> RemoveMany(IEnumerable<T>? items)
        {
            // Where is lazy, so Values.Remove runs only while the new product's constructor copies
            // the filtered items. The returned slot holds only the items that were present and
            // removed, one occurrence per listed item. Example: removing {b,c} from {a,b} leaves
            // {a} and returns {b}.
            return CreateCartesianProduct(items!.Where(Values.Remove));
        }

        private CartesianProduct<T> CreateCartesianProduct(IEnumerable<T>? items)
        {
            // ConvertAll only retypes the list references; Create copies them into new lists, so
            // the result does not follow later edits.
            var collections =Array.ConvertAll(this.collections,Enumerable.AsEnumerable);
            collections[index] =items!;
            return CartesianProduct.Create(collections);
        }
        #endregion
        #region Stubs
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #region <Object>
        public override bool Equals(object? obj) => Equals(obj as Collection);
        /// <summary>
        /// The default comparer compares arrays by reference, so views are equal only for the same
        /// product's array and the same index.
        /// </summary>
        public bool Equals(Collection? other) =>
            !(other is null) &&
            EqualityComparer<List<T>[]>.Default.Equals(collections,other.collections) &&
            index == other.index;

        public override int GetHashCode()
        {
            var hashCode =1437165660;
            // Hashes the array reference and the index, in step with Equals.
            hashCode =hashCode * -1521134295 + EqualityComparer<List<T>[]>.Default.GetHashCode(collections);
            hashCode =hashCode * -1521134295 + index.GetHashCode();
            return hashCode;
        }
        #endregion

        #region <Static>
        public static bool operator ==(Collection? left, Collection? right)
            => EqualityComparer<Collection>.Default.Equals(left,right);
        public static bool operator !=(Collection? left, Collection? right)
            => !(left == right);
        #endregion
        #endregion

        /// <summary>
        /// Read-only view of every slot as a Collection. Each access creates a new view, which
        /// still compares equal to earlier views of the same slot.
        /// </summary>
        public sealed class List : IReadOnlyList<Collection>, IEquatable<List>
        {
            private readonly List<T>[] collections;

            private List(List<T>[] collections) => this.collections =collections;

            public int Count => collections.Length;

            public Collection this[int index]
            {
                get
                {
                    // Unlike Collection.Try, an out-of-range index throws here.
                    if (index < 0 || index >= Count)
                        throw new ArgumentOutOfRangeException(nameof(index));

                    return new Collection(collections,index);
                }
            }

            public static List? Try(CartesianProduct<T>? product) =>
                product == null
                    ? null
                    : new List(product.collections);

            public IEnumerator<Collection> GetEnumerator()
            {
                for (int i =0,n =Count;i < n;i++)
                    yield return new Collection(collections,i);
            }
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            #region <Object>
            public override bool Equals(object? obj) => Equals(obj as List);
            /// <summary>
            /// Views are equal only when both wrap the same list array.
            /// </summary>
            public bool Equals(List? other) =>
                !(other is null) &&
                EqualityComparer<List<T>[]>.Default.Equals(collections,other.collections);

            public override int GetHashCode() => 1285471921 + EqualityComparer<List<T>[]>.Default.GetHashCode(collections);
            #endregion

            #region <Static>
            public static bool operator ==(List? left, List? right)
                => EqualityComparer<List>.Default.Equals(left,right);
            public static bool operator !=(List? left, List? right)
                => !(left == right);
            #endregion
        }
    }
}
