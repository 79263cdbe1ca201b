/*
 * Resource factory that returns a new ResourceInstance on each CreateResource call.
 */
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Internal.Implementations;

namespace DevExpress.PeldaTia {
	#region WinResourceFactory
	public class WinResourceFactory : IResourceFactory {
		public Resource CreateResource() {
			return new ResourceInstance();
		}
	}
	#endregion
}
