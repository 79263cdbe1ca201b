using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerHeaderComplexContentLayoutCalculator
	/// <summary>
	/// Lays out the content of a header that shows an image with its caption: the first pass
	/// measures the image and caption together; the final pass sizes the image within the content
	/// (zoomed to fit, or at its own size), places the two as the alignment says and keeps the
	/// text within the content.
	/// </summary>
	public abstract class SchedulerHeaderComplexContentLayoutCalculator : SchedulerHeaderContentLayoutCalculator {
		protected SchedulerHeaderComplexContentLayoutCalculator(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) : base(header, preliminaryResult) {
		}
		public int ImageX { get; set; }
		public int ImageY { get; set; }
		public int TextX { get; set; }
		public int TextY { get; set; }
		public int ImageWidth { get; protected set; }
		public int ImageHeight { get; protected set; }
		public int TextWidth { get; protected set; }
		public int TextHeight { get; protected set; }
		/// <summary>The image's size before it is fitted: the options' fixed size where they give one, else its own.</summary>
		protected Size GetOriginalImageSize() {
			Size fixedSize = PreliminaryResult.FixedImageSize;
			return fixedSize.Width > 0 && fixedSize.Height > 0 ? fixedSize : PreliminaryResult.Image.Size;
		}
		/// <summary>The size the image and caption of the given sizes take together.</summary>
		protected abstract Size CalculateContentSize(Size imageSize, Size textSize);
		/// <summary>The room the image may be zoomed into within the content.</summary>
		protected abstract Size CalculateImageRoom(Rectangle contentBounds, Size textSize);
		/// <summary>Sets ImageX, ImageY, TextX and TextY within the content.</summary>
		protected abstract void AlignImageAndText();
		public override void CalcPreliminaryLayout(GraphicsCache cache) {
			Size textSize = CalculateUnclippedOutputTextSize(cache, new Size(Int32.MaxValue, Int32.MaxValue));
			Size contentSize = CalculateContentSize(GetOriginalImageSize(), textSize);
			SchedulerHeaderPainter painter = PreliminaryResult.Painter;
			int width = Header.AutoSizeWidth ? Math.Max(Header.Bounds.Width, CalculateHeaderWidth(contentSize.Width, painter, PreliminaryResult)) : Header.Bounds.Width;
			int height = PreliminaryResult.FixedHeaderHeight != 0 ? PreliminaryResult.FixedHeaderHeight : CalculateHeaderHeight(contentSize.Height, painter, PreliminaryResult);
			PreliminaryResult.TextSize = textSize;
			PreliminaryResult.Size = new Size(width, height);
		}
		public override void CalcLayout(GraphicsCache cache) {
			Rectangle content = Header.ContentBounds;
			Size textSize = PreliminaryResult.TextSize;
			Size imageSize = CalculateImageSize(CalculateImageRoom(content, textSize));
			ImageWidth = imageSize.Width;
			ImageHeight = imageSize.Height;
			TextWidth = textSize.Width;
			TextHeight = textSize.Height;
			ImageX = TextX = content.Left;
			ImageY = TextY = content.Top;
			AlignImageAndText();
			Header.ImageBounds = new Rectangle(ImageX, ImageY, ImageWidth, ImageHeight);
			Header.TextBounds = Rectangle.Intersect(new Rectangle(TextX, TextY, TextWidth, TextHeight), content);
			UpdateToolTipVisibility(cache);
		}
		/// <summary>The image's own size, or, zoomed, the largest size of its proportions within the room.</summary>
		Size CalculateImageSize(Size room) {
			Size size = GetOriginalImageSize();
			if (PreliminaryResult.ImageSizeMode == HeaderImageSizeMode.UseImageSize || size.Width <= 0 || size.Height <= 0)
				return size;
			double scale = Math.Max(0, Math.Min((double)room.Width / size.Width, (double)room.Height / size.Height));
			return new Size((int)(size.Width * scale), (int)(size.Height * scale));
		}
	}
	#endregion
	#region SchedulerHeaderComplexContentLayoutCalculatorHorizontalImageAlign
	/// <summary>The image beside the caption (left or right of it), both centred vertically.</summary>
	public abstract class SchedulerHeaderComplexContentLayoutCalculatorHorizontalImageAlign : SchedulerHeaderComplexContentLayoutCalculator {
		protected SchedulerHeaderComplexContentLayoutCalculatorHorizontalImageAlign(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) : base(header, preliminaryResult) {
		}
		protected override Size CalculateContentSize(Size imageSize, Size textSize) {
			return new Size(imageSize.Width + PreliminaryResult.ImageTextGapSize + textSize.Width, Math.Max(imageSize.Height, textSize.Height));
		}
		protected override Size CalculateImageRoom(Rectangle contentBounds, Size textSize) {
			return contentBounds.Size;
		}
		protected override void AlignImageAndText() {
			Rectangle content = Header.ContentBounds;
			TextWidth = Math.Max(0, Math.Min(TextWidth, content.Width - ImageWidth - PreliminaryResult.ImageTextGapSize));
			ImageY = content.Top + (content.Height - ImageHeight) / 2;
			TextY = content.Top + (content.Height - TextHeight) / 2;
			AlignImageAndTextHorizontally();
		}
		protected internal abstract void AlignImageAndTextHorizontally();
	}
	#endregion
	#region SchedulerHeaderComplexContentLayoutCalculatorVerticalImageAlign
	/// <summary>The image over or under the caption, both centred horizontally.</summary>
	public abstract class SchedulerHeaderComplexContentLayoutCalculatorVerticalImageAlign : SchedulerHeaderComplexContentLayoutCalculator {
		protected SchedulerHeaderComplexContentLayoutCalculatorVerticalImageAlign(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) : base(header, preliminaryResult) {
		}
		protected override Size CalculateContentSize(Size imageSize, Size textSize) {
			return new Size(Math.Max(imageSize.Width, textSize.Width), imageSize.Height + PreliminaryResult.ImageTextGapSize + textSize.Height);
		}
		protected override Size CalculateImageRoom(Rectangle contentBounds, Size textSize) {
			return new Size(contentBounds.Width, Math.Max(0, contentBounds.Height - PreliminaryResult.ImageTextGapSize - textSize.Height));
		}
		protected override void AlignImageAndText() {
			Rectangle content = Header.ContentBounds;
			TextWidth = Math.Min(TextWidth, content.Width);
			ImageX = content.Left + (content.Width - ImageWidth) / 2;
			TextX = content.Left + (content.Width - TextWidth) / 2;
			AlignImageAndTextVertically();
		}
		protected internal abstract void AlignImageAndTextVertically();
	}
	#endregion
}
