/*
 * Implements IBatchUpdateHandler with empty methods, so every batch begin, end and cancel
 * notification is ignored.
 */
using DevExpress.Utils;

namespace DevExpress.PeldaTia {
	internal class DummyBatchUpdateHandler : IBatchUpdateHandler {
		public void OnBeginUpdate() {
		}
		public void OnCancelUpdate() {
		}
		public void OnEndUpdate() {
		}
		public void OnFirstBeginUpdate() {
		}
		public void OnLastCancelUpdate() {
		}
		public void OnLastEndUpdate() {
		}
	}
}
