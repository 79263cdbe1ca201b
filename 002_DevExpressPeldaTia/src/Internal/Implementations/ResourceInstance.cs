/*
 * Concrete ResourceBase with no members of its own; its id, caption and parent id constructors are
 * available only to derived and internal code.
 */
namespace DevExpress.PeldaTia.Internal.Implementations {
	#region ResourceInstance
	public class ResourceInstance : ResourceBase {
		public ResourceInstance() : base() { }
		protected internal ResourceInstance(object id, string caption) : base(id, caption) { }
		protected internal ResourceInstance(object id, string caption, object parentId) : base(id, caption, parentId) { }
	}
	#endregion
}
