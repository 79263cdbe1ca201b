/*
 * Holds small editor helpers: a duration combo-box item collection that shows TimeSpan items as
 * readable text, a factory for 16-pixel image lists and matching item image rectangles, and a cell
 * layer type that always reports itself collapsed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.DalratraEditors.Repository;
using DevExpress.DalratraEditors.Controls;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.UI;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Native {
	public class DurationItemCollection : ComboBoxItemCollection {
		public DurationItemCollection(RepositoryItemDuration properties)
			: base(properties) {
		}
		public new RepositoryItemDuration Properties { get { return (RepositoryItemDuration)base.Properties; } }
		public override string GetItemDescription(object item) {
			if (item is TimeSpan) {
				TimeSpan res = (TimeSpan)item;
				// TimeSpan.MinValue marks the empty item. It gets the localized empty message only
				// when the editor shows that item; otherwise it is formatted like any other span.
				if (res == TimeSpan.MinValue && this.Properties.ShowEmptyItem)
					return SchedulerLocalizer.GetString(SchedulerStringId.UI_Duration_EmptyItemMessage);
				return HumanReadableTimeSpanHelper.ToString(res);
			}
			// Items that are not a TimeSpan fall back to the base description.
			return base.GetItemDescription(item);
		}
	}
	public static class RepositoryImageComboBoxFillHelperBase {
		const int size = 16;
		const int offset = 0;
		public static ImageList CreateSmallImageList() {
			ImageList imageList = new ImageList();
			imageList.ColorDepth = ColorDepth.Depth24Bit;
			imageList.ImageSize = new Size(size, size);
			imageList.TransparentColor = Color.Transparent;
			return imageList;
		}
		public static Rectangle CreateItemImageRectangle() {
			// Matches the image list's 16 by 16 size, placed at the zero offset.
			return new Rectangle(offset, offset, size, size);
		}
	}
	public class CollapsedCellsLayerInfo : CellsLayerInfo {
		public CollapsedCellsLayerInfo(int collapsedResourceHeight, int bottomPadding, VisuallyContinuousCellsInfo cells)
			: base(collapsedResourceHeight, bottomPadding, cells) {
		}
		internal override bool IsExpanded {
			get { return false; }
		}
	}
}
