using System;
using System.Threading.Tasks;
using CalvoMex.Tasks;

namespace CalvoMex.Extensions
{
    /// <summary>Provides a set of extension methods for working with Task/Task{T} instances.</summary>
    public static class TaskExtensions
    {
        /// <summary>Converts a Task instance to be a hot task when passed through a fail-fast ContinueWith.</summary>
        /// <param name="task">The task to convert.</param>
        /// <returns>A hot task proxying the state of the target task.</returns>
        public static Task<VoidTaskResult> AsResultTask(this Task task)
        {
            // The source copies the task's AsyncState and AttachedToParent flag, so the proxy
            // keeps them.
            var tcs = task.ToCompletionSource();
            // ExecuteSynchronously completes the proxy on the thread that finished the task, with
            // no extra scheduling hop.
            task.ContinueWith(
                antecedent => {
                    switch (antecedent.Status)
                    {
                        case TaskStatus.RanToCompletion:
                            tcs.SetResult(VoidTaskResult.Default);
                            break;
                        case TaskStatus.Faulted:
                            // Passes the inner exceptions, so the proxy faults with the original
                            // exceptions.
                            tcs.SetException(antecedent.Exception.InnerExceptions);
                            break;
                        case TaskStatus.Canceled:
                            tcs.SetCanceled();
                            break;
                        default:
                            // Unreachable in practice, since a continuation runs only once its
                            // antecedent has reached a final state.
                            throw new ArgumentException("Task not finished as expected.", nameof(antecedent));
                    }
                },
                TaskContinuationOptions.ExecuteSynchronously);

            return tcs.Task;
        }

        /// <summary>Converts a Task instance to be a hot task when passed through a fail-fast ContinueWith.</summary>
        /// <param name="task">The task to convert.</param>
        /// <returns>A hot task proxying the state of the target task.</returns>
        public static Task<TResult> AsHotTask<TResult>(this Task<TResult> task)
        {
            // The returned task completes only through ForwardResult, taking the source task's
            // outcome.
            var tcs = task.ToCompletionSource();
            task.ForwardResult(tcs);
            return tcs.Task;
        }


        /// <summary>Forwards the result of a task to a provided TaskCompletionSource.</summary>
        /// <typeparam name="TResult">Specifies the type of data returned by the input task andplaced into the TaskCompletionSource.</typeparam>
        /// <param name="task">The task whose result should be forwarded to the TaskCompletionSource.</param>
        /// <param name="source">The TaskCompletionSource to which the result should be forwarded.</param>
        /// <returns>
        /// A task that represents the operation and whose Result will be false if setting a result fails,
        /// and true if it succeeds.
        /// </returns>
        public static Task<bool> ForwardResult<TResult>(this Task<TResult> task, TaskCompletionSource<TResult> source)
        {
            // The Try setters return false instead of throwing when the source was already
            // completed elsewhere; that flag is the returned task's result.
            return task.ContinueWith(
                antecedent => {
                    switch (antecedent.Status)
                    {
                        case TaskStatus.RanToCompletion:
                            return source.TrySetResult(antecedent.Result);
                        case TaskStatus.Faulted:
                            return source.TrySetException(antecedent.Exception.InnerExceptions);
                        case TaskStatus.Canceled:
                            return source.TrySetCanceled();
                        default:
                            throw new ArgumentException("Task not finished as expected.", nameof(antecedent));
                    }
                },
                TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>Transforms one task's completion state into a new TaskCompletionSource.</summary>
        /// <param name="task">The task to be transformed.</param>
        /// <returns>The resulting TaskCompletionSource.</returns>
        public static TaskCompletionSource<TResult> ToCompletionSource<TResult>(this Task task)
        {
            // Only AttachedToParent is kept from the creation options; the other flags are dropped
            // by the mask.
            return new TaskCompletionSource<TResult>(task.AsyncState, task.CreationOptions & TaskCreationOptions.AttachedToParent);
        }

        /// <summary>Transforms one task's completion state into a new TaskCompletionSource.</summary>
        /// <param name="task">The task to be transformed.</param>
        /// <returns>The resulting TaskCompletionSource.</returns>
        public static TaskCompletionSource<VoidTaskResult> ToCompletionSource(this Task task)
        {
            return ToCompletionSource<VoidTaskResult>(task);
        }

        /// <summary>Transforms one task's completion state into a new TaskCompletionSource.</summary>
        /// <param name="task">The task to be transformed.</param>
        /// <returns>The resulting TaskCompletionSource.</returns>
        public static TaskCompletionSource<TResult> ToCompletionSource<TResult>(this Task<TResult> task)
        {
            // The cast selects the non-generic Task overload, avoiding a call back into this same
            // method.
            return ToCompletionSource<TResult>((Task)task);
        }
    }
}
