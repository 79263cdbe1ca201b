/*
 * Paints appointment status strips from skin images. When a status item is cached, the base
 * painter first renders it off-screen into a bitmap. That bitmap is split into horizontal stripes
 * if it is taller than 16384 pixels, masked with the skin's status mask unless the skin is flat,
 * and stored in the item's CachedImages under a global lock. Draw then blits those cached images
 * through Direct2D or GDI+. For busy, tentative and working-elsewhere statuses with a custom
 * appointment color, it recolors them through a combined grayscale-and-replace color matrix. Items
 * without cached images fall back to the base painter.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security;
using DevExpress.Utils;
using DevExpress.Skins;
using DevExpress.Utils.DirectXPaint;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.LookAndFeel;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	public class AppointmentStatusSkinPainter : AppointmentStatusPainter {
		#region Static Methods
		/// <summary>
		/// True only when the skin defines neither the left nor the top status mask element; the
		/// constructor uses this to decide whether the skin is flat.
		/// </summary>
		static bool IsStatusMaskEmpty(UserLookAndFeel lookAndFeel) {
			return SkinPainterHelper.GetSkinElement(lookAndFeel, SchedulerSkins.SkinAppointmentStatusLeftMask) == null &&
				SkinPainterHelper.GetSkinElement(lookAndFeel, SchedulerSkins.SkinAppointmentStatusTopMask) == null;
		}
		#endregion
		readonly AppointmentStatusImageCalculatorFactory statusImageCalculatorFactory;
		readonly SkinPaddingEdges padding;
		readonly SkinPaddingEdges selectedPadding;
		/// <summary>
		/// Flat skins skip bitmap masking, and with a solid foreground brush they skip caching
		/// altogether.
		/// </summary>
		bool isFlatSkin;
		public AppointmentStatusSkinPainter(bool isRightToLeft, UserLookAndFeel lookAndFeel)
			: base(isRightToLeft) {
			this.statusImageCalculatorFactory = new AppointmentStatusImageCalculatorFactory(lookAndFeel, isRightToLeft);
			// The skin's AlphaStatusMask property, defaulting to false, selects the mask engine;
			// with it on, both paddings stay empty and the skin never counts as flat.
			this.NewMaskEngine = SchedulerSkins.GetSkin(lookAndFeel).Properties.Get<bool>("AlphaStatusMask", false);
			if(!NewMaskEngine) {
				this.selectedPadding = SkinPainterHelper.GetSkinRoundScaledPaddingsProperty(lookAndFeel, SchedulerSkins.OptSelectedStatusPadding, SkinPaddingEdges.Empty, ScaleDPI);
				this.padding = SkinPainterHelper.GetSkinRoundScaledPaddingsProperty(lookAndFeel, SchedulerSkins.OptStatusPadding, SkinPaddingEdges.Empty, ScaleDPI);
			}
			else {
				this.selectedPadding = this.padding = new SkinPaddingEdges();
			}
			// Example: with the older engine, a non-empty status padding makes the skin flat even
			// when mask elements exist; with an empty padding it is flat only when both mask
			// elements are missing.
			this.isFlatSkin = !NewMaskEngine && (!padding.IsEmpty || IsStatusMaskEmpty(lookAndFeel));
		}
		protected internal override SkinPaddingEdges Padding { get { return padding; } }
		protected internal override SkinPaddingEdges SelectedPadding { get { return selectedPadding; } }
		/// <summary>
		/// Each cached entry maps a destination rectangle to its image, and the color matrix is
		/// null when no recoloring applies.
		/// </summary>
		protected internal override void Draw(GraphicsCache cache, AppointmentViewInfoStatusItem item) {
			Dictionary<Rectangle, Image> images = item.CachedImages;
			if(images != null && images.Count > 0) {
				foreach(var kvp in images) {
					Image image = kvp.Value;
					ColorMatrix colorMatrix = GetStatusColorMatrix(item);
					if(cache.UseDirectXPaint) {
						DirectXPaint directXPaint = cache.Paint as DirectXPaint;
						// A Direct2D bitmap is created per image and released right after it is
						// drawn, so no COM reference outlives this call.
						ID2D1Bitmap directXBitmap = directXPaint.CreateBitmapInternal((Bitmap)image);
						Size size = image.Size;
						directXPaint.DrawBitmapInternal(directXBitmap, size, kvp.Key, new Rectangle(Point.Empty, size), colorMatrix, System.Drawing.Drawing2D.InterpolationMode.Default);
						ReleaseDirectXBitmap(directXBitmap);
					}
					else {
						if(colorMatrix == null)
							cache.DrawImage(image, kvp.Key, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
						else
							cache.DrawImage(image, kvp.Key, 0, 0, image.Width, image.Height, colorMatrix);
					}
				}
			}
			else
				base.Draw(cache, item);
		}
		protected internal override void CacheStatusImage(AppointmentViewInfoStatusItem statusItem) {
			// Returning here leaves CachedImages as it was.
			if(statusItem.ForegroundViewInfo.Brush is SolidBrush && isFlatSkin)
				return;
			var bitmaps = CreateUnclippedStatusBitmap(statusItem);
			AppointmentStatusImageCalculator calculator = this.statusImageCalculatorFactory.GetStatusImageCalculator(statusItem.SkinElementName);
			// Masking the bitmaps and publishing them on the item both happen while holding
			// SchedulerSkinManager.GlobalLock.
			lock(SchedulerSkinManager.GlobalLock) {
				if(!isFlatSkin) {
					foreach(Bitmap bitmap in bitmaps.Values)
						calculator.MaskStatusBitmap(bitmap, statusItem, NewMaskEngine);
				}
				statusItem.CachedImages = bitmaps;
			}
		}
		[SecuritySafeCritical]
		void ReleaseDirectXBitmap(ID2D1Bitmap directXBitmap) {
			if(directXBitmap == null)
				return;
			Marshal.ReleaseComObject(directXBitmap);
		}
		/// <summary>
		/// Renders the whole item at once; for heights above 16384 it cuts the result into stripes
		/// of at most 16384 rows, keyed by their screen rectangles, and disposes the full bitmap.
		/// Example: Bounds.Y 100 and height 40000 give stripes at Y 100, 16484 and 32868 with
		/// heights 16384, 16384 and 7232.
		/// </summary>
		Dictionary<Rectangle, Image> CreateUnclippedStatusBitmap(AppointmentViewInfoStatusItem statusItem) {
			Dictionary<Rectangle, Image> result = new Dictionary<Rectangle, Image>();
			Rectangle targetRect = statusItem.Bounds;
			// Zero-sized bounds still yield a 1x1 bitmap.
			Size bitmapSize = new Size(Math.Max(1, targetRect.Width), Math.Max(1, targetRect.Height));
			Bitmap bitmap = ViewPainterBase.DrawToBitmap(bitmapSize, targetRect, ScaleDPI, (cache) => DrawUnclippedStatus(cache, statusItem));
			if(bitmapSize.Height > 16384) {
				int stripe = targetRect.Y;
				while(stripe < targetRect.Bottom) {
					Rectangle bitmapRect = new Rectangle(targetRect.X, stripe, bitmapSize.Width, Math.Min(targetRect.Bottom - stripe, 16384));
					result.Add(bitmapRect, bitmap.Clone(new Rectangle(0, stripe - targetRect.Y, bitmapRect.Width, bitmapRect.Height), bitmap.PixelFormat));
					stripe += bitmapRect.Height;
				}
				bitmap.Dispose();
			}
			else
				result.Add(targetRect, bitmap);
			return result;
		}
		/// <summary>
		/// Shifts the origin so the item, which the base painter draws at its own bounds, lands at
		/// the bitmap's top-left corner, then restores the transform.
		/// </summary>
		void DrawUnclippedStatus(GraphicsCache cache, AppointmentViewInfoStatusItem item) {
			Rectangle bounds = item.Bounds;
			ViewPainterBase.TranslateTransform(cache, -bounds.X, -bounds.Y);
			base.Draw(cache, item);
			ViewPainterBase.TranslateTransform(cache, bounds.X, bounds.Y);
		}
		/// <summary>
		/// Recoloring applies only when the appointment color is neither empty nor white (compared
		/// by ARGB) and the status is an AppointmentStatus of type Busy, Tentative or
		/// WorkingElsewhere.
		/// </summary>
		bool ShouldDrawSkinningStatus(AppointmentViewInfoStatusItem item) {
			if(item.AppointmentColor == Color.Empty || item.AppointmentColor.ToArgb() == Color.White.ToArgb())
				return false;
			AppointmentStatus status = item.ForegroundViewInfo.Status as AppointmentStatus;
			if(status == null)
				return false;
			return status.Type == AppointmentStatusType.Busy || status.Type == AppointmentStatusType.Tentative || status.Type == AppointmentStatusType.WorkingElsewhere;
		}
		ColorMatrix GetStatusColorMatrix(AppointmentViewInfoStatusItem item) {
			if(ShouldDrawSkinningStatus(item)) {
				AppointmentStatusType type = ((AppointmentStatus)item.ForegroundViewInfo.Status).Type;
				float[][] grayScaleMatrix = ImageColorizer.GetGrayscaleMatrix();
				Color newColor = item.AppointmentColor;
				Color baseColor = PersistentAppointmentStatusCollection.GetDefaultStatusColor(type);
				// Luminance of the status type's default color on a 0..1 scale using 0.3/0.59/0.11
				// weights; pure red (255, 0, 0) gives 0.3. Busy and Tentative then use a threshold
				// difference of 0.85, WorkingElsewhere uses 1.
				float threshold = (baseColor.R * 0.3f + baseColor.G * 0.59f + baseColor.B * 0.11f) / 255;
				float thresholdDiff = type == AppointmentStatusType.Tentative || type == AppointmentStatusType.Busy ? 0.85f : 1f;
				float[][] replaceColorMatrix = ImageColorizer.GetReplaceColorMatrix(newColor, threshold, thresholdDiff);
				// Combines the grayscale and replace matrices into the single matrix passed to the
				// drawing calls.
				float[][] result = ImageColorizer.MultiplyMatrices(grayScaleMatrix, replaceColorMatrix);
				return new ColorMatrix(result);
			}
			return null;
		}
	}
}
