/*
 * Positions the image and the text inside a header's content bounds, with one calculator for each
 * image placement: bottom, left, right and top. Each override first settles the image coordinate
 * on its axis and then derives the text coordinate from it, so the text always sits one gap away
 * from the image. When the image overflows the content area, only UseImageSize mode moves the
 * image. When the image fits, any room left after image, gap and text is split so that the whole
 * block is centred.
 */
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	public class SchedulerHeaderComplexContentLayoutCalculatorBottomImageAlign : SchedulerHeaderComplexContentLayoutCalculatorVerticalImageAlign {
		public SchedulerHeaderComplexContentLayoutCalculatorBottomImageAlign(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) : base(header, preliminaryResult) {
		}
		protected internal override void AlignImageAndTextVertically() {
			int vSpace = Header.ContentBounds.Height - ImageHeight;
			// A negative vSpace means the image is taller than the content area. In UseImageSize
			// mode ImageY moves by half the overflow; integer division truncates toward zero, so
			// an overflow of -5 moves it by -2. In any other mode ImageY is left unchanged.
			if (vSpace < 0) {
				if (PreliminaryResult.ImageSizeMode == HeaderImageSizeMode.UseImageSize)
					ImageY = ImageY + vSpace / 2;
			} else {
				// Example: content height 60, image 20, gap 4 and text 16 give a summary of 40 and
				// a vSpace of 20. ImageY becomes Bottom-30 and TextY becomes Bottom-50, so the
				// block spans Bottom-50 to Bottom-10.
				int summaryHeight = ImageHeight + PreliminaryResult.ImageTextGapSize + TextHeight;
				vSpace = Header.ContentBounds.Height - summaryHeight;
				if (vSpace > 0)
					ImageY = Header.ContentBounds.Bottom - vSpace / 2 - ImageHeight;
				else
					ImageY = Header.ContentBounds.Bottom - ImageHeight;
			}
			// The text goes above the image, which is why ImageY has to be final before this line.
			TextY = ImageY - PreliminaryResult.ImageTextGapSize - TextHeight;
		}
	}
	public class SchedulerHeaderComplexContentLayoutCalculatorLeftImageAlign : SchedulerHeaderComplexContentLayoutCalculatorHorizontalImageAlign {
		public SchedulerHeaderComplexContentLayoutCalculatorLeftImageAlign(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) : base(header, preliminaryResult) {
		}
		protected internal override void AlignImageAndTextHorizontally() {
			int spareWidth = Header.ContentBounds.Width - ImageWidth;
			// This mirrors the vertical case: a negative width means the image is wider than the
			// content, and only UseImageSize mode shifts it.
			if (spareWidth < 0) {
				if (PreliminaryResult.ImageSizeMode == HeaderImageSizeMode.UseImageSize)
					ImageX = ImageX + spareWidth / 2;
			} else {
				int summaryWidth = ImageWidth + PreliminaryResult.ImageTextGapSize + TextWidth;
				spareWidth = Header.ContentBounds.Width - summaryWidth;
				if (spareWidth > 0)
					ImageX = ImageX + spareWidth / 2;
			}
			// The text starts one gap to the right of the image.
			TextX = ImageX + ImageWidth + PreliminaryResult.ImageTextGapSize;
		}
	}
	public class SchedulerHeaderComplexContentLayoutCalculatorRightImageAlign : SchedulerHeaderComplexContentLayoutCalculatorHorizontalImageAlign {
		public SchedulerHeaderComplexContentLayoutCalculatorRightImageAlign(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) : base(header, preliminaryResult) {
		}
		protected internal override void AlignImageAndTextHorizontally() {
			int spareWidth = Header.ContentBounds.Width - ImageWidth;
			if (spareWidth < 0) {
				if (PreliminaryResult.ImageSizeMode == HeaderImageSizeMode.UseImageSize)
					ImageX = ImageX + spareWidth / 2;
			} else {
				int summaryWidth = ImageWidth + PreliminaryResult.ImageTextGapSize + TextWidth;
				spareWidth = Header.ContentBounds.Width - summaryWidth;
				if (spareWidth > 0)
					ImageX = Header.ContentBounds.Right - spareWidth / 2 - ImageWidth;
				else 
					ImageX = Header.ContentBounds.Right - ImageWidth;
			}
			// The text goes to the left of the image, so it may start before the content's left
			// edge when space is short.
			TextX = ImageX - PreliminaryResult.ImageTextGapSize - TextWidth;
		}
	}
	public class SchedulerHeaderComplexContentLayoutCalculatorTopImageAlign : SchedulerHeaderComplexContentLayoutCalculatorVerticalImageAlign {
		public SchedulerHeaderComplexContentLayoutCalculatorTopImageAlign(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) : base(header, preliminaryResult) {
		}
		protected internal override void AlignImageAndTextVertically() {
			int vSpace = Header.ContentBounds.Height - ImageHeight;
			if (vSpace < 0) {
				if (PreliminaryResult.ImageSizeMode == HeaderImageSizeMode.UseImageSize)
					ImageY = ImageY + vSpace / 2;
			} else {
				int summaryHeight = ImageHeight + PreliminaryResult.ImageTextGapSize + TextHeight;
				vSpace = Header.ContentBounds.Height - summaryHeight;
				if (vSpace > 0)
					ImageY = ImageY + vSpace / 2;
			}
			// The text is placed one gap below the image.
			TextY = ImageY + ImageHeight + PreliminaryResult.ImageTextGapSize;
		}
	}
}
