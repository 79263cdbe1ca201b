/*
 * An internal contract that keeps items of type TItem in sync with source objects through
 * mappings. It loads objects and properties from the source, saves item properties back, adds and
 * removes source objects, and reports the data fields. It exposes its lockers and its batch mode,
 * readiness and event suppression flags as settable state. LockReset receives its work as an
 * Action, and IsResetLock reports the state of the reset lock.
 */
#region Using Directives

using System;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
#endregion

namespace DevExpress.PeldaTia {
	#region ISourceObjectManager
	interface ISourceObjectManager<TItem> where TItem : IPersistentObject {
		ActualMappingCollection ActualMappings { get; set; }
		CollectionChangedLocker CollectionChangedLocker { get; set; }
		PropertyNameLocker PropertyLocker { get; set; }
		ActualMappingCollection UnboundActualMappings { get; }
		bool BatchMode { get; set; }
		bool IsReady { get; set; }
		bool SuppressIngEvent { get; set; }
		bool IsResetLock { get; }
		DataFieldInfoCollection GetDataFields();
		object AddToSource(object sourceObject);
		bool AssignSourceObject(TItem item);
		void CreateCustomFields(TItem item);
		/// <summary>
		/// Returns a bool and passes the property value out through an out parameter. As C#
		/// requires, the parameter is assigned on every return.
		/// </summary>
		bool GetSourceObjectPropertyValue(IPersistentObject item, object sourceObject, string propertyName, out object propertyValue);
		void LoadObjects();
		void LoadPropertyValue(TItem item, string sourceObjectPropertyName);
		void LoadAllProperties(TItem item);
		void NotifySourceChanged(bool reload);
		void RemoveFromSource(object sourceObject);
		void SavePropertyValue(TItem item, string itemPropertyName);
		void SetSourceObjectPropertyValue(object sourceObject, string propertyName, object value);
		void LockReset(Action action);
	}
	#endregion
}
