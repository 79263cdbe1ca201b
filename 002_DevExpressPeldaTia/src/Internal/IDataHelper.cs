/*
 * A disposable internal helper that reads and writes between items of type T and the objects of a
 * data source. It enumerates the source and gives a count, with SupportsCount telling whether
 * Count is supported. It loads and saves properties through a mapping, gets and sets source
 * properties by name, reads a source object's id, and creates, adds, inserts, removes, compares
 * and ends edits of source objects.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;

#endregion

namespace DevExpress.PeldaTia.Internal {
	#region IDataHelper
	interface IDataHelper<T> : IDisposable where T : IPersistentObject {
		System.Collections.IEnumerable EnumerableSource { get; }
		bool SupportsCount { get; }
		int Count { get; }
		void SavePropertyValue(T item, MappingBase mapping);
		void LoadPropertyValue(T item, MappingBase mapping);
		object GetSourceObjectId(object sourceObject, MappingBase mapping);
		object GetSourceObjectPropertyValue(object sourceObject, string propertyName);
		void SetSourceObjectPropertyValue(object sourceObject, string propertyName, object value);
		/// <summary>
		/// Returns the created source object, along with an addNew flag through an out parameter
		/// that is assigned on every return.
		/// </summary>
		object CreateSourceObject(T item, Type sourceObjectType, out bool addNew);
		object AddToSource(object sourceObject);
		object InsertToSource(object sourceObject, int index);
		int RemoveFromSource(object sourceObject);
		DataFieldInfoCollection GetDataFields(Type sourceObjectType);
		bool AreSourceObjectsEquals(object item1, object item2);
		void EndEdit(object sourceObject);
	}
	#endregion
}
