/*
 * Peeks a queue without throwing when it is empty.
 */
using System.Collections.Generic;
namespace CalvoMex.Extensions
{
    public static class QueueExtensions
    {
        /// <summary>
        /// The nullable result tells an empty queue apart from a head item equal to default(T).
        /// </summary>
        public static T? PeekOrNull<T>(this Queue<T> queue) where T: struct
        {
            return queue.Count > 0
                 ? queue.Peek()
                 : (T?) null
                 ;
        }

        public static T PeekOrDefault<T>(this Queue<T> queue)
        {
            return queue.Count > 0
                 ? queue.Peek()
                 : default
                 ;
        }
    }
}
