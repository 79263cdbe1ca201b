using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CalvoMex.Utils
{
    /// <summary>
    /// A task that starts on its first await; every later await shares the same run.
    /// </summary>
    public class LazyTask : Lazy<Task>
    {
        public LazyTask(Func<Task> taskFactory)
            : base(() => Task.Run(taskFactory))
        {
        }

        public TaskAwaiter GetAwaiter() => Value.GetAwaiter();

        public ConfiguredTaskAwaitable ConfigureAwait(bool continueOnCapturedContext) => Value.ConfigureAwait(continueOnCapturedContext);
    }
}
