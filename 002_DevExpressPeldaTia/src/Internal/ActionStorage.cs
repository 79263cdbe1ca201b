/*
 * Wraps a delegate together with its arguments so it can be run later and timed. The static Store
 * overloads choose the subclass by the number of arguments: none, one or two. RunAction is the
 * only public way to run the delegate, and it reports how long the run took. ActionEquals compares
 * two storages, or a storage and a delegate, by the delegate's target method alone.
 */
using System;

namespace DevExpress.PeldaTia.Internal {
    #region ActionStorage
    abstract class ActionStorage {
        public static ActionStorage Store(Action action) {
            return new VoidActionStorage(action);
        }
        public static ActionStorage Store<T>(Action<T> action, T arg) {
            return new Arg1ActionStorage<T>(action, arg);
        }
        public static ActionStorage Store<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2) {
            return new Arg2ActionStorage<T1, T2>(action, arg1, arg2);
        }
        /// <summary>
        /// Gives the base class the wrapped delegate, so ActionEquals can compare methods without
        /// knowing how many arguments the subclass stores.
        /// </summary>
        protected abstract Delegate ActionDelegate { get; }
        /// <summary>
        /// Only the MethodInfo is compared, not the delegate target or the stored arguments. For
        /// example, the same instance method bound to two different objects, or stored with
        /// different arguments, counts as equal.
        /// </summary>
        public virtual bool ActionEquals(Delegate action) { return object.Equals(ActionDelegate.Method, action.Method); }
        public virtual bool ActionEquals(ActionStorage storage) { return object.Equals(ActionDelegate.Method, storage.ActionDelegate.Method); }
        /// <summary>
        /// Returns the elapsed wall time in milliseconds. If RunActionCore throws, the finally
        /// block still stops the stopwatch, but the exception propagates and no time is returned.
        /// </summary>
        public double RunAction() {
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            try {
                RunActionCore();
            }
            finally {
                sw.Stop();
            }
            return sw.Elapsed.TotalMilliseconds;
        }
        protected abstract void RunActionCore();
    }
    class VoidActionStorage : ActionStorage {
        Action action;
        public VoidActionStorage(Action action) {
            this.action = action;
        }
        #region Overrides
        protected override Delegate ActionDelegate { get { return action; } }
        protected override void RunActionCore() {
            action();
        }
        #endregion
    }
    class Arg1ActionStorage<T> : ActionStorage {
        public Arg1ActionStorage(Action<T> action, T arg) {
            this.action = action;
            this.Arg = arg;
        }
        /// <summary>
        /// The argument is settable and is read when RunActionCore runs, so a stored argument can
        /// be replaced before the action executes.
        /// </summary>
        public T Arg { get; set; }
        Action<T> action;
        #region Overrides
        protected override Delegate ActionDelegate { get { return action; } }
        protected override void RunActionCore() {
            action(Arg);
        }
        #endregion
    }
    class Arg2ActionStorage<T1, T2> : ActionStorage {
        public Arg2ActionStorage(Action<T1, T2> action, T1 arg1, T2 arg2) {
            this.action = action;
            Arg1 = arg1;
            Arg2 = arg2;
        }
        public T1 Arg1 { get; set; }
        public T2 Arg2 { get; set; }
        Action<T1, T2> action;
        #region Overrides
        protected override Delegate ActionDelegate { get { return action; } }
        protected override void RunActionCore() {
            action(Arg1, Arg2);
        }
        #endregion
    }
    #endregion
}
