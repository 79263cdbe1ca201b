// Stands in for DevExpress.Utils.Text.Internal (DevExpress.Utils assembly): a block of formatted
// text; the scheduler only keeps the hyperlink block a hit test found.
namespace DevExpress.Utils.Text.Internal {
	public class StringBlock {
	}
}
