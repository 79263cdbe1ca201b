using System;
using System.Threading.Tasks;

namespace CalvoMex.Utils
{
    /// <summary>
    /// Starts the asynchronous factory on first access to Value; every later access shares that
    /// one task.
    /// </summary>
    public class AsyncLazy<T> : Lazy<Task<T>>
    {
        public AsyncLazy(Func<Task<T>> taskFactory)
            : base(() => Task.Run(taskFactory))
        {
        }
    }
}
