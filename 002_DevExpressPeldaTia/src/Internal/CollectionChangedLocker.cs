/*
 * Runs a delegate while marking one or more NotifyCollectionChangedAction values as locked, and
 * does not run it if any of those values is already locked. Code that triggers the same kind of
 * collection change again while it is in progress is therefore skipped instead of re-entered.
 * Locks are a plain set with no counts; because a locked value blocks re-entry, the same value is
 * never locked twice by nested calls. Every overload releases its locks in a finally block, so an
 * exception from the delegate still unlocks. The Func overloads return default(TResult) when they
 * skip.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace DevExpress.PeldaTia.Internal {
    class CollectionChangedLocker {
        /// <summary>
        /// Holds the actions that are locked right now, each at most once. A value leaves the set
        /// as soon as the call that added it finishes.
        /// </summary>
        HashSet<NotifyCollectionChangedAction> lockedActions = new HashSet<NotifyCollectionChangedAction>();

        #region Action
        /// <summary>
        /// If the action is already locked, this returns without running anything. Otherwise it
        /// locks, runs the delegate and unlocks, even when the delegate throws.
        /// </summary>
        public void Lock(Action action, NotifyCollectionChangedAction collectionChangedAction) {
            if (IsLocked(collectionChangedAction))
                return;
            LockAction(collectionChangedAction);
            try {
                action();
            } finally {
                UnlockAction(collectionChangedAction);
            }
        }
        /// <summary>
        /// Every value is checked before any is locked. For example, with Add already locked, a
        /// call with Add and Remove does not run the delegate and does not lock Remove. An empty
        /// array checks and locks nothing, so the delegate always runs.
        /// </summary>
        public void Lock(Action action, params NotifyCollectionChangedAction[] collectionChangedActions) {
            if (IsLocked(collectionChangedActions))
                return;
            LockAction(collectionChangedActions);
            try {
                action();
            } finally {
                UnlockAction(collectionChangedActions);
            }
        }
        /// <summary>
        /// Same lock, run and unlock sequence, with the argument passed through to the delegate.
        /// </summary>
        public void Lock<T>(Action<T> action, T arg, NotifyCollectionChangedAction collectionChangedAction) {
            if (IsLocked(collectionChangedAction))
                return;
            LockAction(collectionChangedAction);
            try {
                action(arg);
            } finally {
                UnlockAction(collectionChangedAction);
            }
        }
        public void Lock<T>(Action<T> action, T arg, params NotifyCollectionChangedAction[] collectionChangedActions) {
            if (IsLocked(collectionChangedActions))
                return;
            LockAction(collectionChangedActions);
            try {
                action(arg);
            } finally {
                UnlockAction(collectionChangedActions);
            }
        }
        public void Lock<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2, NotifyCollectionChangedAction collectionChangedAction) {
            if (IsLocked(collectionChangedAction))
                return;
            LockAction(collectionChangedAction);
            try {
                action(arg1, arg2);
            } finally {
                UnlockAction(collectionChangedAction);
            }
        }
        /// <summary>
        /// Here the delegate runs only if none of the listed actions is locked; all of them are
        /// locked while it runs.
        /// </summary>
        public void Lock<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2, params NotifyCollectionChangedAction[] collectionChangedActions) {
            if (IsLocked(collectionChangedActions))
                return;
            LockAction(collectionChangedActions);
            try {
                action(arg1, arg2);
            } finally {
                UnlockAction(collectionChangedActions);
            }
        }
        #endregion
        #region Func
        /// <summary>
        /// When the call is skipped, the result is default(TResult), for example null, 0 or false.
        /// A caller cannot tell that apart from a real result equal to the default.
        /// </summary>
        public TResult Lock<TResult>(Func<TResult> func, NotifyCollectionChangedAction collectionChangedAction) {
            if (IsLocked(collectionChangedAction))
                return default(TResult);
            LockAction(collectionChangedAction);
            try {
                return func();
            } finally {
                UnlockAction(collectionChangedAction);
            }
        }
        public TResult Lock<TResult>(Func<TResult> func, params NotifyCollectionChangedAction[] collectionChangedActions) {
            if (IsLocked(collectionChangedActions))
                return default(TResult);
            LockAction(collectionChangedActions);
            try {
                return func();
            } finally {
                UnlockAction(collectionChangedActions);
            }
        }
        public TResult Lock<T, TResult>(Func<T, TResult> func, T arg, NotifyCollectionChangedAction collectionChangedAction) {
            if (IsLocked(collectionChangedAction))
                return default(TResult);
            LockAction(collectionChangedAction);
            try {
                return func(arg);
            } finally {
                UnlockAction(collectionChangedAction);
            }
        }
        /// <summary>
        /// The argument is passed only when the delegate actually runs; a skipped call returns
        /// default(TResult) without evaluating func.
        /// </summary>
        public TResult Lock<T, TResult>(Func<T, TResult> func, T arg, params NotifyCollectionChangedAction[] collectionChangedActions) {
            if (IsLocked(collectionChangedActions))
                return default(TResult);
            LockAction(collectionChangedActions);
            try {
                return func(arg);
            } finally {
                UnlockAction(collectionChangedActions);
            }
        }
        #endregion
        void LockAction(NotifyCollectionChangedAction collectionChangedAction) {
            lockedActions.Add(collectionChangedAction);
        }
        /// <summary>
        /// Duplicate values in the array collapse into one set entry.
        /// </summary>
        void LockAction(NotifyCollectionChangedAction[] collectionChangedActions) {
            for (int i = 0; i < collectionChangedActions.Length; i++) 
                lockedActions.Add(collectionChangedActions[i]);
        }
        void UnlockAction(NotifyCollectionChangedAction collectionChangedAction) {
            lockedActions.Remove(collectionChangedAction);
        }
        /// <summary>
        /// Removing a duplicate value a second time has no effect, so duplicates are harmless.
        /// </summary>
        void UnlockAction(NotifyCollectionChangedAction[] collectionChangedActions) {
            for (int i = 0; i < collectionChangedActions.Length; i++)
                lockedActions.Remove(collectionChangedActions[i]);
        }
        bool IsLocked(NotifyCollectionChangedAction changedAction) {
            return lockedActions.Contains(changedAction);
        }
        /// <summary>
        /// Stops at the first locked value and returns true; an empty array returns false.
        /// </summary>
        bool IsLocked(NotifyCollectionChangedAction[] changedActions) {
            for (int i = 0; i < changedActions.Length; i++)
                if (IsLocked(changedActions[i]))
                    return true;
            return false;
        }
    }
}
