using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region ViewInfoTextItem
	/// <summary>
	/// A text of a view info, measured and drawn with its own appearance; with an HTML text source
	/// it takes that source's settings.
	/// </summary>
	public class ViewInfoTextItem : ViewInfoAppearanceItem {
		string text = String.Empty;
		public ViewInfoTextItem() {
		}
		internal ViewInfoTextItem(ISupportHtmlText supportHtmlText) {
			SupportHtmlText = supportHtmlText;
		}
		public string Text { get { return text; } set { text = value ?? String.Empty; } }
		internal ISupportHtmlText SupportHtmlText { get; private set; }
		internal bool AllowHtmlText { get { return SupportHtmlText != null && SupportHtmlText.AllowHtmlText; } }
		/// <summary>The text measured for the item's size: its Text.</summary>
		protected internal virtual string GetMeasureText() {
			return Text;
		}
		/// <summary>
		/// The text's size in the appearance's font within the available width (wrapped where the
		/// appearance wraps); an empty text measures empty.
		/// </summary>
		protected internal override Size CalcContentSize(GraphicsCache cache, Rectangle availableBounds) {
			string measureText = GetMeasureText();
			if (String.IsNullOrEmpty(measureText))
				return Size.Empty;
			int width = Appearance.TextOptions.WordWrap == WordWrap.Wrap ? Math.Max(1, availableBounds.Width) : 0;
			return Appearance.CalcTextSizeInt(cache, measureText, width);
		}
		public override void Draw(GraphicsCache cache, IViewInfoItemPainter painter) {
			painter.DrawTextItem(cache, this);
		}
	}
	#endregion
}
