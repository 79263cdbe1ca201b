namespace DevExpress.PeldaTia.UI {
	/// <summary>A resource as an item of the resource selector's list, shown by its caption.</summary>
	class ResourceCheckedListBoxItem {
		public ResourceCheckedListBoxItem(Resource resource) {
			Resource = resource;
		}
		public Resource Resource { get; private set; }
		public override string ToString() {
			return Resource.Caption;
		}
	}
}
