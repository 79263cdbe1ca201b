/*
 * Guards against re-entrant changes to the same property of the same persistent object. Each Lock
 * overload runs its delegate only when that object and property name are not already locked, and
 * it unlocks in a finally block. Locked names are kept per object in a lazily created dictionary,
 * and an object's entry is removed once its last name is released. Locking the empty string locks
 * every property name of that object.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.PeldaTia.Internal {

    class PropertyNameLocker {
        Dictionary<IPersistentObject, HashSet<string>> lockedObjects;
        public bool HasAnyLocks { get { return LockedObjects.Count != 0; } }
        /// <summary>
        /// The dictionary is created on first access, so even HasAnyLocks or IsObjectLocked
        /// allocates it.
        /// </summary>
        Dictionary<IPersistentObject, HashSet<string>> LockedObjects { get { return lockedObjects ?? (lockedObjects = new Dictionary<IPersistentObject, HashSet<string>>()); } }

        public void Lock(Action action, IPersistentObject obj, string objPropertyName) {
            if (IsPropertyLocked(obj, objPropertyName))
                return;
            LockProperty(obj, objPropertyName);
            try {
                action();
            }
            finally {
                UnlockProperty(obj, objPropertyName);
            }
        }
        public void Lock<TArg>(Action<TArg> action, TArg arg, IPersistentObject obj, string objPropertyName) {
            if (IsPropertyLocked(obj, objPropertyName))
                return;
            LockProperty(obj, objPropertyName);
            try {
                action(arg);
            }
            finally {
                UnlockProperty(obj, objPropertyName);
            }
        }
        public void Lock<TArg1, TArg2>(Action<TArg1, TArg2> action, TArg1 arg1, TArg2 arg2, IPersistentObject obj, string objPropertyName) {
            if (IsPropertyLocked(obj, objPropertyName))
                return;
            LockProperty(obj, objPropertyName);
            try {
                action(arg1, arg2);
            }
            finally {
                UnlockProperty(obj, objPropertyName);
            }
        }
        /// <summary>
        /// A null result from Get means the object holds no locks. If the empty string is in the
        /// object's set, every name counts as locked; for example, a lock on "" makes
        /// IsPropertyLocked(obj, "Subject") true. The reverse does not hold: with only "Subject"
        /// locked, a lock on "" is still allowed.
        /// </summary>
        public bool IsPropertyLocked(IPersistentObject obj, string objPropertyName) {
            HashSet<string> properties = LockedObjects.Get(obj);
            if (properties == null)
                return false;
            return properties.Contains(objPropertyName) || properties.Contains(String.Empty);
        }
        public bool IsObjectLocked(IPersistentObject obj) {
            return LockedObjects.ContainsKey(obj);
        }

        void LockProperty(IPersistentObject obj, string propertyName) {
            HashSet<string> properties = LockedObjects.GetOrAdd(obj, () => new HashSet<string>());
            properties.Add(propertyName);
        }
        /// <summary>
        /// When the last name is released, the object's key is removed, so IsObjectLocked becomes
        /// false and HasAnyLocks can return to false.
        /// </summary>
        void UnlockProperty(IPersistentObject obj, string propertyName) {
            HashSet<string> properties = LockedObjects.Get(obj);
            if (properties == null)
                return;
            properties.Remove(propertyName);
            if (properties.Count == 0)
                LockedObjects.Remove(obj);
        }
    }
}
