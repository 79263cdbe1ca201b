// Stand-in for DevExpress.Utils (outside assembly): the component that holds the behaviors
// attached to a form's controls (none are attached here), and the toolbox attribute with the kinds of
// toolbox items.
using System;
using System.ComponentModel;
namespace DevExpress.Utils.Behaviors {
	public partial class BehaviorManager : Component, ISupportInitialize {
		public BehaviorManager(IContainer container) {
			if (container != null)
				container.Add(this);
		}
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}
}
namespace DevExpress {
	public enum DXToolboxItemKind { Free, Regular, Hidden }
	/// <summary>Whether a control shows in the designer's toolbox (a hidden one does not).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DXToolboxItemAttribute : System.ComponentModel.DXToolboxItemAttribute {
		public DXToolboxItemAttribute(bool defaultType) : base(defaultType) { }
		public DXToolboxItemAttribute(DXToolboxItemKind kind) : base(kind != DXToolboxItemKind.Hidden) { }
	}
}
