using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalvoMex.Extensions
{
    public static class ListExtensions
    {
        public static ReadOnlyCollection<T> AsReadOnly<T>(this IList<T> list) => new ReadOnlyCollection<T>(list);
    }
}
