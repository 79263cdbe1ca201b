/*
 * Event data carrying the resource that was added to a resource category.
 */
using DevExpress.PeldaTia.Internal;
using System;
namespace DevExpress.PeldaTia.Internal
{
	class ResourceAddedToCategoryEventArgs : EventArgs
	{
		public ResourceAddedToCategoryEventArgs(Resource resource)
		{
			Resource = resource;
		}
		public Resource Resource { get; }
	}
}
