using System.Linq;
using System.Threading;
using System.Windows;

namespace CalvoMex
{
    /// <summary>
    /// Lets callers marshal work onto the owner's thread.
    /// </summary>
    public interface ISynchronizable
    {
        /// <summary>
        /// An instance of a <see cref="SynchronizationContext"/> which is used when
        /// executing from other threads.
        /// </summary>
        SynchronizationContext SynchronizationContext { get; }
    }
}
