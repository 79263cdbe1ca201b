/*
 * Event argument and delegate types for changes to persistent objects. They cover a single object,
 * a cancellable change of one object, a change of one named property with old and new values, a
 * batch of objects, and object state changes. Every value is set once in the constructor, except
 * the few flags a handler may write: Cancel, which starts false, and ShouldRaiseEvent, which
 * starts true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace DevExpress.PeldaTia {
	#region Persistent object events
	/// <summary>
	/// Object is fixed at construction; handlers can read it but not replace it.
	/// </summary>
	public class PersistentObjectEventArgs : EventArgs {
		public PersistentObjectEventArgs(IPersistentObject obj) {
			Object = obj;
		}
		public IPersistentObject Object { get; private set; }
	}
	/// <summary>
	/// Cancel starts false, so a change goes ahead unless a handler sets it.
	/// </summary>
	public class PersistentObjectCancelEventArgs : PersistentObjectEventArgs {
		public PersistentObjectCancelEventArgs(IPersistentObject obj) : base(obj) { }
		public bool Cancel { get; set; }
	}
	/// <summary>A cancellable change of one property of a persistent object.</summary>
	public class AdvPersistentObjectCancelEventArgs : PersistentObjectCancelEventArgs {
		public AdvPersistentObjectCancelEventArgs(IPersistentObject obj, string propertyName, object oldValue, object newValue) : base(obj) {
			PropertyName = propertyName;
			OldValue = oldValue;
			NewValue = newValue;
		}
		public string PropertyName { get; private set; }
		public object OldValue { get; private set; }
		public object NewValue { get; private set; }
	}
	/// <summary>
	/// Objects is an untyped IList, so handlers must cast its items.
	/// </summary>
	public class PersistentObjectsEventArgs : EventArgs {
		public PersistentObjectsEventArgs(System.Collections.IList objects) {
			Objects = objects;
		}
		public System.Collections.IList Objects { get; private set; }
	}
	public delegate void PersistentObjectEventHandler(object sender, PersistentObjectEventArgs e);
	public delegate void PersistentObjectCancelEventHandler(object sender, PersistentObjectCancelEventArgs e);
	public delegate void PersistentObjectsEventHandler(object sender, PersistentObjectsEventArgs e);
	#endregion
	#region Property changing events
	/// <summary>A property change that a handler may refuse by setting Cancel.</summary>
	public class CancellablePropertyChangingEventArgs : PropertyChangingEventArgs {
		/// <summary>
		/// The base PropertyChangingEventArgs carries only the name; this class adds the old and
		/// new values and a Cancel flag that starts false.
		/// </summary>
		public CancellablePropertyChangingEventArgs(string propertyName, object oldValue, object newValue) : base(propertyName) {
			OldValue = oldValue;
			NewValue = newValue;
		}
		public object OldValue { get; private set; }
		public object NewValue { get; private set; }
		public bool Cancel { get; set; }
	}
	public delegate void CancellablePropertyChangingEventHandler(object sender, CancellablePropertyChangingEventArgs e);
	/// <summary>A cancellable property change that also says whether storage events should be raised for it.</summary>
	public class AdvPropertyChangingEventArgs : CancellablePropertyChangingEventArgs {
		/// <summary>
		/// ShouldRaiseEvent starts true, so a handler has to clear it explicitly.
		/// </summary>
		public AdvPropertyChangingEventArgs(string propertyName, object oldValue, object newValue) : base(propertyName, oldValue, newValue) {
			ShouldRaiseEvent = true;
		}
		public bool ShouldRaiseEvent { get; set; }
	}
	#endregion
}
namespace DevExpress.PeldaTia.Native {
	/// <summary>
	/// These four values are what State carries in the two argument classes below.
	/// </summary>
	public enum PersistentObjectState { Modified, Changed, Deleted, ChildDeleted }
	public class PersistentObjectStateChangedEventArgs : EventArgs {
		public PersistentObjectStateChangedEventArgs(IPersistentObject obj, PersistentObjectState state) {
			Object = obj;
			State = state;
		}
		public IPersistentObject Object { get; private set; }
		public PersistentObjectState State { get; private set; }
	}
	/// <summary>
	/// Adds to the state the property name, its old and new values, and a Cancel flag that starts
	/// false.
	/// </summary>
	public class PersistentObjectStateChangingEventArgs : PersistentObjectStateChangedEventArgs {
		public PersistentObjectStateChangingEventArgs(IPersistentObject obj, PersistentObjectState state, string propertyName, object oldValue, object newValue) : base(obj, state) {
			PropertyName = propertyName;
			OldValue = oldValue;
			NewValue = newValue;
		}
		public string PropertyName { get; private set; }
		public object OldValue { get; private set; }
		public object NewValue { get; private set; }
		public bool Cancel { get; set; }
	}
	public delegate void PersistentObjectStateChangedEventHandler(object sender, PersistentObjectStateChangedEventArgs e);
	public delegate void PersistentObjectStateChangingEventHandler(object sender, PersistentObjectStateChangingEventArgs e);
}
