using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace DevExpress.PeldaTia.Internal {
	/// <summary>
	/// Runs work of a view on pool threads and lets callers wait until all of it has finished.
	/// </summary>
	public class ViewInfoThreadManager {
		readonly List<Task> runningTasks = new List<Task>();
		/// <summary>Starts the action with its argument on a pool thread and keeps track of it.</summary>
		public void Run<T1>(Action<T1> action, T1 arg1) {
			Run<T1, object, object>((a, b, c) => action(a), arg1, null, null);
		}
		public void Run<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2) {
			Run<T1, T2, object>((a, b, c) => action(a, b), arg1, arg2, null);
		}
		/// <summary>Starts the action with its arguments on a pool thread and keeps track of it.</summary>
		public void Run<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3) {
			Task task = Task.Run(() => action(arg1, arg2, arg3));
			lock(runningTasks) {
				runningTasks.RemoveAll(t => t.IsCompleted);
				runningTasks.Add(task);
			}
		}
		/// <summary>Runs the action with its argument once every action started so far has finished: at once when none is running.</summary>
		public void WhenAllRunningThreadsFinish<T>(Action<T> action, T arg) {
			Task[] tasks;
			lock(runningTasks) {
				runningTasks.RemoveAll(t => t.IsCompleted);
				tasks = runningTasks.ToArray();
			}
			if(tasks.Length == 0)
				action(arg);
			else
				Task.WhenAll(tasks).ContinueWith(t => action(arg));
		}
		public void WhenAllRunningThreadsFinish(Action action) {
			WhenAllRunningThreadsFinish<object>(arg => action(), null);
		}
		/// <summary>Blocks until every action started so far has finished.</summary>
		public void WaitForAllThreads() {
			Task[] tasks;
			lock(runningTasks) {
				tasks = runningTasks.ToArray();
				runningTasks.Clear();
			}
			if(tasks.Length != 0)
				Task.WaitAll(tasks);
		}
	}
}
