// Stand-in for DevExpress.Utils (outside assembly): batch-update counting used by the scheduler model.
namespace DevExpress.Utils {
	public interface IBatchUpdateHandler {
		void OnFirstBeginUpdate();
		void OnBeginUpdate();
		void OnEndUpdate();
		void OnLastEndUpdate();
		void OnCancelUpdate();
		void OnLastCancelUpdate();
	}
	public interface IBatchUpdateable {
		void BeginUpdate();
		void EndUpdate();
		void CancelUpdate();
		bool IsUpdateLocked { get; }
		BatchUpdateHelper BatchUpdateHelper { get; }
	}
	/// <summary>Counts nested BeginUpdate calls and tells the handler about the first and the last.</summary>
	public class BatchUpdateHelper {
		readonly IBatchUpdateHandler handler;
		int suspendUpdateCount;
		public BatchUpdateHelper(IBatchUpdateHandler handler) {
			this.handler = handler;
		}
		public int SuspendUpdateCount { get { return suspendUpdateCount; } }
		public bool IsUpdateLocked { get { return suspendUpdateCount > 0; } }
		public void BeginUpdate() {
			if (suspendUpdateCount == 0)
				handler.OnFirstBeginUpdate();
			suspendUpdateCount++;
			handler.OnBeginUpdate();
		}
		public void EndUpdate() {
			if (suspendUpdateCount == 0)
				return;
			suspendUpdateCount--;
			handler.OnEndUpdate();
			if (suspendUpdateCount == 0)
				handler.OnLastEndUpdate();
		}
		public void CancelUpdate() {
			if (suspendUpdateCount == 0)
				return;
			suspendUpdateCount--;
			handler.OnCancelUpdate();
			if (suspendUpdateCount == 0)
				handler.OnLastCancelUpdate();
		}
	}
}
