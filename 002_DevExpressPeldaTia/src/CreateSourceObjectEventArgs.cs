/*
 * Hands a persistent object to handlers, which can set SourceObject to the matching source object.
 */
using System;

namespace DevExpress.PeldaTia {
	public class CreateSourceObjectEventArgs : EventArgs {
		public CreateSourceObjectEventArgs(IPersistentObject obj) {
			PersistentObject = obj;
		}
		public IPersistentObject PersistentObject { get; private set; }
		public object SourceObject { get; set; }
	}
}
