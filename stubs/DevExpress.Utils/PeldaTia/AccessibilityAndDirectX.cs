// Stand-in for DevExpress.Utils (outside assembly): the accessible-object base and the DirectX painting
// provider the scheduler's agenda names. No DirectX painting exists here: a control offers no provider.
using System.Windows.Forms;
namespace DevExpress.Accessibility {
	/// <summary>An accessible object of a suite control; AdditionalState adds to the states it reports.</summary>
	public partial class BaseAccessible {
		public AccessibleStates AdditionalState { get; set; }
	}
}
namespace DevExpress.Utils.DirectXPaint {
	/// <summary>Painting through DirectX; none is ever made here.</summary>
	public partial class DirectXPaint : DevExpress.Utils.Paint.XPaint {
	}
}
namespace DevExpress.Utils.Drawing.DirectX {
	public interface IDirectXProvider {
		DevExpress.Utils.DirectXPaint.DirectXPaint DirectXPaint { get; }
	}
}
