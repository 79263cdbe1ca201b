/*
 * Cuts a status bitmap to the shape of a skin mask element by rewriting pixel bytes in locked
 * bitmap memory. The mask skin element info is built lazily on first use. That step also records
 * the sizing margins and the near and far source rectangles, which the older path reads, so
 * MaskStatusBitmap must fetch the mask bitmap before it uses them. With the new engine, the mask
 * element is drawn at the status bitmap's size and its alpha is copied across. Otherwise, near and
 * far mask regions are applied, borders are cleared through the abstract MaskBorders hook, and a
 * selection outline widens cleared pixels.
 */
namespace DevExpress.PeldaTia.Drawing  
{
	#region using
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Security;
	using DevExpress.Skins;
	using DevExpress.LookAndFeel;
	using DevExpress.Data;
	using DevExpress.Utils;
	using DevExpress.Utils.Drawing;
	using DevExpress.Utils.DPI;
	using DevExpress.PeldaTia.Native;
	using System.Runtime.InteropServices;
	using DevExpress.DalratraGrid;
	using DevExpress.PeldaTia.Internal;
	#endregion using
	#region AppointmentStatusImageCalculator
	public abstract class AppointmentStatusImageCalculator {
		/// <summary>
		/// In Format32bppArgb each pixel takes four bytes, and byte 3 holds alpha, which is the
		/// only byte MaskStatus clears.
		/// </summary>
		const int SizeOfArgb = 4;
		const int ArgbAlphaOffset = 3;
		readonly bool isRightToLeft;
		UserLookAndFeel lookAndFeel;
		string maskSkinElementName;
		SkinElementInfo maskSkinElementInfo;
		Rectangle maskNearSourceBounds; 
		Rectangle maskFarSourceBounds;
		SkinPaddingEdges margins;
		/// <summary>
		/// Holds one lazily drawn mask per skin image index, so MaskImageIndex has to be 0 to 3.
		/// </summary>
		Bitmap[] maskBitmaps = new Bitmap[4];
		/// <summary>
		/// Subclasses split a rectangle of the given size into near and far regions using the skin
		/// sizing margins; the Actual* methods and MaskBorders are their other geometry hooks.
		/// </summary>
		protected internal abstract Rectangle CalculateNearBounds(Size size, SkinPaddingEdges margins);
		protected internal abstract Rectangle CalculateFarBounds(Size size, SkinPaddingEdges margins);
		protected internal abstract Rectangle CalculateActualNearMaskBounds(Rectangle maskBounds, Rectangle targetBounds);
		protected internal abstract Rectangle CalculateActualFarMaskBounds(Rectangle maskBounds, Rectangle targetBounds);
		protected internal abstract Rectangle CalculateActualNearTargetBounds(Rectangle maskBounds, Rectangle targetBounds);
		protected internal abstract Rectangle CalculateActualFarTargetBounds(Rectangle maskBounds, Rectangle targetBounds);
		protected internal abstract void MaskBorders(BitmapData statusBitmap, Rectangle targetNearBounds, Rectangle targetFarBounds, int maskOffset);
		protected AppointmentStatusImageCalculator(UserLookAndFeel lookAndFeel, string maskSkinElementName, bool isRightToLeft) {
			this.lookAndFeel = lookAndFeel;
			this.maskSkinElementName = maskSkinElementName;
			this.isRightToLeft = isRightToLeft;
		}
		/// <summary>
		/// The info is built on first access and then reused; building it also runs
		/// CalculateMaskSourceBounds, which fills margins and the source rectangles.
		/// </summary>
		internal SkinElementInfo MaskSkinElementInfo { get { if (maskSkinElementInfo == null) { maskSkinElementInfo = CreateMaskSkinElementInfo(); } return maskSkinElementInfo; } }
		internal SkinElementInfo CreateMaskSkinElementInfo() {
			SkinElementInfo info = SkinPainterHelper.UpdateObjectInfoArgs(lookAndFeel, maskSkinElementName);
			info.RightToLeft = isRightToLeft;
			SkinElement element = info.Element;
			if (element != null) {
				// The bounds become the size of the skin image's first frame, which is the size
				// each mask bitmap is drawn at.
				if (element.Image != null)
					info.Bounds = element.Image.GetImageBounds(0);
			}
			CalculateMaskSourceBounds(info);
			return info;
		}
		protected internal bool IsRightToLeft { get { return isRightToLeft; } }
		/// <summary>
		/// A null result is stored as well, but the null check makes the next call try again.
		/// </summary>
		internal Bitmap GetMaskBitmap(int index) {
			Bitmap bitmap = maskBitmaps[index];
			if (bitmap == null) {
				bitmap = CreateMaskBitmap(index);
				maskBitmaps[index] = bitmap;
			}
			return bitmap;
		}
		internal Bitmap CreateMaskBitmap(int index) {
			// Reuses the shared cached info and only switches ImageIndex, so the drawn frame
			// follows the index while the size comes from the info's current Bounds.
			SkinElementInfo info = MaskSkinElementInfo;
			info.RightToLeft = IsRightToLeft;
			Rectangle bounds = info.Bounds;
			// Empty bounds give no mask, and MaskStatusBitmap then leaves the status bitmap as it
			// is.
			if (bounds.IsEmpty)
				return null;
			Bitmap result = new Bitmap(bounds.Width, bounds.Height);
			using (Graphics g = Graphics.FromImage(result)) {
				info.ImageIndex = index;
				using (GraphicsCache cache = new GraphicsCache(g))
					ObjectPainter.DrawObject(cache, SkinElementPainter.Default, info);
			}
			return result;
		}
		#region Step 1
		protected internal virtual void CalculateMaskSourceBounds(SkinElementInfo info) {
			SkinElement element = info.Element;
			// Without a skin element or image, margins and source rectangles keep their previous
			// values, which are defaults on first use.
			if (element == null)
				return;
			SkinImage image = element.Image;
			if (image == null)
				return;
			this.margins = image.SizingMargins;
			Size size = info.Bounds.Size;
			maskNearSourceBounds = CalculateNearBounds(size, margins);
			maskFarSourceBounds = CalculateFarBounds(size, margins);
		}
		#endregion
		/// <summary>
		/// Draws the mask skin element stretched to the status bitmap's size into a transparent
		/// temporary bitmap. It then copies each pixel's alpha byte into the status bitmap and
		/// leaves the colour bytes as they are. For a 10×4 status bitmap, 40 alpha bytes are
		/// replaced.
		/// </summary>
		[SecuritySafeCritical]
		public void MaskStatusBitmapNewEngine(Bitmap statusBitmap, Bitmap maskBitmap, AppointmentViewInfoStatusItem statusItem) {
			SkinElementInfo statusInfo = MaskSkinElementInfo;
			using (Bitmap tempBitmap = new Bitmap(statusBitmap.Width, statusBitmap.Height, statusBitmap.PixelFormat)) {
				using (Graphics g = Graphics.FromImage(tempBitmap)) {
					using (GraphicsCache cache = new GraphicsCache(g)) {
						g.Clear(Color.Transparent);
						// This overwrites Bounds on the shared cached info, so a mask bitmap
						// created later for an uncached index is drawn at this size.
						statusInfo.Bounds = new Rectangle(0, 0, statusBitmap.Width, statusBitmap.Height);
						ObjectPainter.DrawObject(cache, SkinElementPainter.Default, statusInfo);
					}
				}
				// Both buffers are walked with the status bitmap's stride; offset + 3 is the alpha
				// byte of the current pixel.
				BitmapData bitmapData = statusBitmap.LockBits(new Rectangle(Point.Empty, statusBitmap.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
				BitmapData maskData = tempBitmap.LockBits(new Rectangle(Point.Empty, tempBitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				int height = bitmapData.Height;
				int width = bitmapData.Width;
				{
					int rowOffset = 0;
					for (int y = 0; y < height; y++) {
						int offset = rowOffset;
						for (int x = 0; x < width; x++) {
							byte maskValue = Marshal.ReadByte(maskData.Scan0, offset + 3);
							Marshal.WriteByte(bitmapData.Scan0, offset + 3, maskValue);
							offset += 4;
						}
						rowOffset += bitmapData.Stride;
					}
					statusBitmap.UnlockBits(bitmapData);
					tempBitmap.UnlockBits(maskData);
				}
			}
		}
		#region Step 2
		/// <summary>
		/// Returns without touching the bitmap when no mask exists for the item's MaskImageIndex.
		/// GetMaskBitmap has to run first because it builds the info that sets the margins and
		/// source rectangles used below.
		/// </summary>
		[SecuritySafeCritical]
		public void MaskStatusBitmap(Bitmap statusBitmap, AppointmentViewInfoStatusItem statusItem, bool useNewMaskEngine) {
			Bitmap mask = GetMaskBitmap(statusItem.MaskImageIndex);
			if (mask == null)
				return;
			if (useNewMaskEngine) {
				MaskStatusBitmapNewEngine(statusBitmap, mask, statusItem);
				return;
			}
			Size size = statusBitmap.Size;
			Rectangle nearTargetBounds = CalculateNearBounds(size, margins);
			Rectangle farTargetBounds = CalculateFarBounds(size, margins);
			Rectangle nearMaskBounds = CalculateActualNearMaskBounds(maskNearSourceBounds, nearTargetBounds);
			Rectangle farMaskBounds = CalculateActualFarMaskBounds(maskFarSourceBounds, farTargetBounds);
			Rectangle nearTargetBoundsForMask = CalculateActualNearTargetBounds(nearMaskBounds, nearTargetBounds);
			Rectangle farTargetBoundsForMask = CalculateActualFarTargetBounds(farMaskBounds, farTargetBounds);
			// When the appointment is selected, the skin's scaled SelectionMaskOffset, with a
			// default of 0, widens each cleared pixel by that many pixels; unselected items use 0.
			int outline = 0;
			if (statusItem.IsAppointmentSelected && lookAndFeel != null)
				outline = SkinPainterHelper.GetSkinRoundScaledIntegerProperty(lookAndFeel, "SelectionMaskOffset", 0, null);
			// The locks are nested in try/finally so each bitmap is unlocked even if locking the
			// mask or the masking itself throws.
			BitmapData bitmapData = statusBitmap.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try {
				BitmapData maskData = mask.LockBits(new Rectangle(0, 0, mask.Width, mask.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				try {
					// The near region is masked first, then the far region, and then the subclass
					// clears the borders.
					MaskStatus(bitmapData, maskData, nearTargetBounds, maskNearSourceBounds, outline);
					MaskStatus(bitmapData, maskData, farTargetBounds, maskFarSourceBounds, outline);
					MaskBorders(bitmapData, nearTargetBounds, farTargetBounds, outline);
				}
				finally {
					mask.UnlockBits(maskData);
				}
			}
			finally {
				statusBitmap.UnlockBits(bitmapData);
			}
		}
		/// <summary>
		/// Zeroes whole pixels, colour and alpha, along the first row from targetBounds.Left to
		/// Right-1, plus maskOffset rows below, stepping Width*4 bytes per row and skipping offsets
		/// past width*height pixels. For example, Left 2, Right 5 and offset 1 clear pixels 2 to 4
		/// in rows 0 and 1.
		/// </summary>
		[SecuritySafeCritical]
		protected internal virtual void MaskTop(BitmapData statusBitmap, Rectangle targetBounds, int maskOffset) {
			IntPtr statusPtr = statusBitmap.Scan0;
			int right = (targetBounds.Right - 1) * SizeOfArgb;
			int statusStride = statusBitmap.Width * SizeOfArgb;
			int statusOffsetForTop = statusStride * statusBitmap.Height;
			for (int position = targetBounds.Left * SizeOfArgb; position <= right; position += SizeOfArgb) {
				Marshal.WriteInt32(statusPtr, position, 0);
				for (int i = 0; i < maskOffset; i++) {
					int offsetIndex = position + statusStride * (i + 1);
					if (offsetIndex < statusOffsetForTop)
						Marshal.WriteInt32(statusPtr, offsetIndex, 0);
				}
			}
		}
		/// <summary>
		/// Zeroes whole pixels on row Bottom-1 from Left to Right-1, and the same columns in
		/// maskOffset rows above, stepping Width*4 bytes per row; offsets at 0 or below are
		/// skipped.
		/// </summary>
		[SecuritySafeCritical]
		protected internal virtual void MaskBottom(BitmapData statusBitmap, Rectangle targetBounds, int maskOffset) {
			IntPtr statusPtr = statusBitmap.Scan0;
			int offset = statusBitmap.Stride * (targetBounds.Bottom - 1);
			int right = offset + (targetBounds.Right - 1) * SizeOfArgb;
			int statusOffsetForBottom = statusBitmap.Width * SizeOfArgb;
			for (int position = offset + targetBounds.Left * SizeOfArgb; position <= right; position += SizeOfArgb) {
				Marshal.WriteInt32(statusPtr, position, 0);
				for (int i = 0; i < maskOffset; i++) {
					int offsetIndex = position - statusOffsetForBottom * (i + 1);
					if (offsetIndex > 0)
						Marshal.WriteInt32(statusPtr, offsetIndex, 0);
				}
			}
		}
		/// <summary>
		/// Zeroes the first pixel of each row from Top to Bottom-1, and the maskOffset pixels to
		/// its right, skipping offsets past width*height pixels.
		/// </summary>
		[SecuritySafeCritical]
		protected internal virtual void MaskLeft(BitmapData statusBitmap, Rectangle targetBounds, int maskOffset) {
			IntPtr statusPtr = statusBitmap.Scan0;
			int stride = statusBitmap.Stride;
			int bottom = (targetBounds.Bottom - 1) * stride;
			int statusOffsetForLeft = statusBitmap.Width * SizeOfArgb;
			int statusOffsetForRight = statusOffsetForLeft * statusBitmap.Height;
			for (int position = targetBounds.Top * stride; position <= bottom; position += stride) {
				Marshal.WriteInt32(statusPtr, position, 0);
				for (int i = 0; i < maskOffset; i++) {
					int offsetIndex = position + SizeOfArgb * (i + 1);
					if (offsetIndex < statusOffsetForRight)
						Marshal.WriteInt32(statusPtr, offsetIndex, 0);
				}
			}
		}
		/// <summary>
		/// Zeroes column Right-1 for rows Top to Bottom-1, and the maskOffset pixels to its left,
		/// skipping offsets at 0 or below.
		/// </summary>
		[SecuritySafeCritical]
		protected internal virtual void MaskRight(BitmapData statusBitmap, Rectangle targetBounds, int maskOffset) {
			IntPtr statusPtr = statusBitmap.Scan0;
			int stride = statusBitmap.Stride;
			int right = (targetBounds.Right - 1) * SizeOfArgb;
			int bottom = right + (targetBounds.Bottom - 1) * stride;
			int statusOffsetForRight = statusBitmap.Width * SizeOfArgb;
			for (int position = right + targetBounds.Top * stride; position <= bottom; position += stride) {
				Marshal.WriteInt32(statusPtr, position, 0);
				for (int i = 0; i < maskOffset; i++) {
					int offsetIndex = position - SizeOfArgb * (i + 1);
					if (offsetIndex > 0)
						Marshal.WriteInt32(statusPtr, offsetIndex, 0);
				}
			}
		}
		/// <summary>
		/// Walks the mask rectangle and the target rectangle in step, pixel by pixel. Where the
		/// first byte of a mask pixel is zero, it sets the matching status pixel's alpha to 0. The
		/// loops stop at the smaller of the two rectangles' last row and column.
		/// </summary>
		[SecuritySafeCritical]
		void MaskStatus(BitmapData status, BitmapData mask, Rectangle targetBounds, Rectangle maskBounds, int maskOffset) {
			int width = Math.Min(maskBounds.Right - 1, targetBounds.Right - 1);
			int height = Math.Min(maskBounds.Bottom - 1, targetBounds.Bottom - 1);
			// In right-to-left mode the mask is aligned to the target's right edge but never
			// starts left of it. For example, a target of 0 to 20 with a mask 6 wide starts at 14,
			// and a mask 30 wide starts at max(-10, 0) = 0.
			int statusStartX = IsRightToLeft ? Math.Max(targetBounds.Right - maskBounds.Width, targetBounds.Left) : targetBounds.Left;
			IntPtr maskPtr = mask.Scan0;
			int maskStride = mask.Stride;
			IntPtr statusPtr = status.Scan0;
			int statusStride = status.Stride;
			int statusOffsetForRight = status.Width * status.Height * SizeOfArgb;
			for (int y = maskBounds.Y, statusY = targetBounds.Y; y <= height; y++, statusY++) {
				for (int x = maskBounds.X, statusX = statusStartX; x <= width; x++, statusX++) {
					if (Marshal.ReadByte(maskPtr, y * maskStride + x * SizeOfArgb) == 0) {
						int statusPosition = statusY * statusStride + statusX * SizeOfArgb + ArgbAlphaOffset;
						Marshal.WriteByte(statusPtr, statusPosition, 0);
						// Each cleared pixel also clears maskOffset pixels horizontally toward the
						// far side, left in right-to-left mode and right otherwise, plus
						// maskOffset rows above and below; writes outside the buffer bounds are
						// skipped.
						for (int i = 0; i < maskOffset; i++) {
							int offsetIndex;
							#region Right
							if (IsRightToLeft) {
								offsetIndex = statusPosition - SizeOfArgb * (i + 1);
								if (offsetIndex > 0)
									Marshal.WriteByte(statusPtr, offsetIndex, 0);
							}
							else {
								offsetIndex = statusPosition + SizeOfArgb * (i + 1);
								if (offsetIndex < statusOffsetForRight)
									Marshal.WriteByte(statusPtr, offsetIndex, 0);
							}
							#endregion
							offsetIndex = statusPosition + statusStride * (i + 1);
							if (offsetIndex < statusOffsetForRight)
								Marshal.WriteByte(statusPtr, offsetIndex, 0);
							offsetIndex = statusPosition - statusStride * (i + 1);
							if (offsetIndex > 0)
								Marshal.WriteByte(statusPtr, offsetIndex, 0);
						}
					}
				}
			}
		}
		#endregion
	}
	#endregion
}
