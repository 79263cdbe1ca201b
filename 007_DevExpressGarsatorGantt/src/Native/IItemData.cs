/*
 * Exposes an item's content and its editing-in-progress and data-invalidated flags.
 */
namespace DevExpress.Garsator.Gantt.Native {
	interface IItemData {
		object Content { get; }
		bool IsEditingInProgress { get; set; }
		bool DataInvalidated { get; set; }
	}
}
