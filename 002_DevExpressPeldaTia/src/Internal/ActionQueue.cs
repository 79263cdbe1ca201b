/*
 * Defers UI update actions and runs them in a batch when Windows Forms reports idle or when a
 * timer fires, whichever comes first. Enqueueing drops an earlier entry that ActionEquals treats
 * as the same delegate, so only the newest copy stays queued. The first enqueue hooks
 * Application.Idle and starts the timer, and the waitingIdle flag stops later enqueues from
 * hooking it again. When either event fires, waiting stops and the queue is drained. The timer
 * interval is the rounded mean of the values returned by earlier runs. Callers can flush with
 * ForceRunAllQueuedActions or Batch, or drop everything with CancelAll.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.PeldaTia.Internal {
	class ActionQueue {
		readonly LinkedList<ActionStorage> actionQueue = new LinkedList<ActionStorage>();
		readonly Stopwatch swIdleTime = new Stopwatch();
		Timer idleTimer;
		double totalActionTime;
		int totalActionNumber;
		/// <summary>
		/// True between PrepareDeferredActions and StopWaitingIdle, so OnIdle is subscribed to
		/// Application.Idle at most once.
		/// </summary>
		bool waitingIdle;
		public ActionQueue() {
			this.idleTimer = new Timer();
			this.idleTimer.Interval = 200;
			this.idleTimer.Tick += OnIdle;
		}
		public int Count { get { return actionQueue.Count; } }
		public bool IsDisposed { get; private set; }
		/// <summary>
		/// Mean of the values returned by RunAction, rounded, with 1 as the floor. For example, 450
		/// over 4 runs gives 112.5, which Math.Round takes to 112. A mean of 0.3 rounds to 0 and
		/// becomes 1. Before any run it is 200.
		/// </summary>
		int AvgActionTime {
			get {
				if (totalActionNumber != 0)
					return Math.Max((int)Math.Round(totalActionTime / totalActionNumber), 1);
				else
					return 200;
			}
		}
		public void EnqueueAction(Action updateAction) {
			if (IsDisposed)
				return;
			RemovePreviousAction(updateAction);
			actionQueue.AddLast(ActionStorage.Store(updateAction));
			PrepareDeferredActions();
		}
		public void EnqueueFirstAction(Action updateAction) {
			if (IsDisposed)
				return;
			RemovePreviousAction(updateAction);
			actionQueue.AddFirst(ActionStorage.Store(updateAction));
			PrepareDeferredActions();
		}
		public void EnqueueAction<T>(Action<T> updateAction, T arg) {
			if (IsDisposed)
				return;
			RemovePreviousAction(updateAction);
			actionQueue.AddLast(ActionStorage.Store<T>(updateAction, arg));
			PrepareDeferredActions();
		}
		public void EnqueueAction<T1, T2>(Action<T1, T2> updateAction, T1 arg1, T2 arg2) {
			if (IsDisposed)
				return;
			RemovePreviousAction(updateAction);
			actionQueue.AddLast(ActionStorage.Store<T1, T2>(updateAction, arg1, arg2));
			PrepareDeferredActions();
		}
		public void ForceRunAllQueuedActions() {
			StopWaitingIdle();
			RunQueuedActions();
		}
		/// <summary>
		/// Only when actions are already queued does this flush them after the action, and it does
		/// so even if the action throws. An action that enqueues into an empty queue stays
		/// deferred.
		/// </summary>
		public void Batch(Action action) {
			if (Count == 0) {
				action();
				return;
			}
			try {
				action();
			} finally {
				ForceRunAllQueuedActions();
			}
		}
		public void Batch<T>(Action<T> action, T arg) {
			if (Count == 0) {
				action(arg);
				return;
			}
			try {
				action(arg);
			} finally {
				ForceRunAllQueuedActions();
			}
		}
		public void CancelAll() {
			StopWaitingIdle();
			actionQueue.Clear();
		}
		/// <summary>
		/// Only the first match is removed, which is enough because every enqueue path calls this
		/// before adding.
		/// </summary>
		void RemovePreviousAction(Delegate updateAction) {
			ActionStorage previousSameUpdate = actionQueue.FirstOrDefault(a => a.ActionEquals(updateAction));
			if (previousSameUpdate != null)
				actionQueue.Remove(previousSameUpdate);
		}
		void PrepareDeferredActions() {
			if (waitingIdle)
				return;
			if (IsDisposed)
				return;
			Application.Idle += OnIdle;
			idleTimer.Interval = AvgActionTime;
			idleTimer.Start();
			waitingIdle = true;
		}
		void OnIdle(object sender, EventArgs e) {
			if (IsDisposed)
				return;
			StopWaitingIdle();
			RunQueuedActions();
		}
		void StopWaitingIdle() {
			if (IsDisposed)
				return;
			idleTimer.Stop();
			Application.Idle -= OnIdle;
			waitingIdle = false;
		}
		/// <summary>
		/// Takes one entry at a time, so an action that enqueues more work has it run in this same
		/// loop. If RunAction throws, the rest stay queued with no idle hook until the next enqueue
		/// or flush.
		/// </summary>
		void RunQueuedActions() {
			while (actionQueue.Count != 0 && !IsDisposed) {
				var action = actionQueue.First.Value;
				actionQueue.RemoveFirst();
				swIdleTime.Restart();
				totalActionTime += action.RunAction();
				totalActionNumber++;
			}
		}
		public void Dispose() {
			if (IsDisposed)
				return;
			// This runs before IsDisposed is set because StopWaitingIdle returns early once
			// disposed, and the Idle handler would then never be removed.
			CancelAll();
			IsDisposed = true;
			if (idleTimer != null) {
				idleTimer.Tick -= OnIdle;
				idleTimer.Dispose();
				idleTimer = null;
			}
		}
	}
}
