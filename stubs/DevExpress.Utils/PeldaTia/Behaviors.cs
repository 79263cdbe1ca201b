// Stand-in for DevExpress.Utils (outside assembly): the component that holds the behaviors
// attached to a form's controls (none are attached here), and the kinds of toolbox items.
using System.ComponentModel;
namespace DevExpress.Utils.Behaviors {
	public class BehaviorManager : Component, ISupportInitialize {
		public BehaviorManager(IContainer container) {
			if (container != null)
				container.Add(this);
		}
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}
}
namespace System.ComponentModel {
	public enum DXToolboxItemKind { Free, Regular, Hidden }
}
