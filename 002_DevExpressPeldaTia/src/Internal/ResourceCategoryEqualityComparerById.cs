using DevExpress.PeldaTia.Internal;
using System.Collections.Generic;
namespace DevExpress.PeldaTia.Internal
{
	class ResourceCategoryEqualityComparerById : IEqualityComparer<ResourceCategory>
	{
		public bool Equals(ResourceCategory x, ResourceCategory y)
		{
			if (x == null && y == null)
				return true;
			if (x == null || y == null)
				return false;
			// Ids are compared by value, consistent with the hash from Id.GetHashCode. GetHashCode
			// throws on a null argument or a null Id.
			return object.Equals(x.Id, y.Id);
		}
		public int GetHashCode(ResourceCategory obj)
		{
			return obj.Id.GetHashCode();
		}
	}
}
