/*
 * Lets a handler replace the resources offered in page setup; Resources starts as the collection
 * passed in.
 */
using System;
namespace DevExpress.PeldaTia {
	public class CustomizePageSetupResourcesEventArgs : EventArgs {
		internal CustomizePageSetupResourcesEventArgs(ResourceBaseCollection resources) {
			Resources = resources;
		}
		public ResourceBaseCollection Resources { get; set; }
	}
}
