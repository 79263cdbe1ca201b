/*
 * Holds the view infos that scroll per pixel and maps their bounds to on-screen positions.
 */
using DevExpress.Utils.Extensions;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using System.Collections.Generic;
using System.Drawing;
namespace DevExpress.PeldaTia.Internal
{
	class ScrollViewInfoContainer
	{
		public IList<BorderObjectViewInfo> Items { get; } = new List<BorderObjectViewInfo>();
		public IPerPixelScrollInfo ScrollInfo { get; set; }
		public void AddRange(IEnumerable<BorderObjectViewInfo> items)
		{
			foreach (var item in items)
			{
				Items.Add(item);
			}
		}
		/// <summary>
		/// Items not in the list keep their own bounds. Contained items move vertically by the
		/// negated scroll offset: an offset Y of -30 gives 30, so a top of 100 becomes 70. Without
		/// ScrollInfo, the shift is 0.
		/// </summary>
		public Rectangle GetVisualBounds(BorderObjectViewInfo itemInfo)
		{
			if (!Items.Contains(itemInfo))
				return itemInfo.Bounds;
			var rectangle = itemInfo.Bounds;
			var scrollYOffset = -(ScrollInfo?.GetOffsetPoint().Y).GetValueOrDefault();
			return Rectangle.FromLTRB(rectangle.Left, rectangle.Top - scrollYOffset, rectangle.Right, rectangle.Bottom - scrollYOffset);
		}
		public bool Contains(BorderObjectViewInfo itemInfo)
		{
			return Items.Contains(itemInfo);
		}
	}
}
