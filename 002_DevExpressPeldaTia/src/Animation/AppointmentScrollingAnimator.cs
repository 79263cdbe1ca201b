/*
 * Animates a scheduler view's move to a new start date: a snapshot of the old view slides out of
 * the scroll area while a snapshot of the new view slides in. It also paints and ends an
 * appointment fade-in animation that runs under its own id. OnSetStartCore captures the old
 * picture and measures the scroll. AddDateTimeScrollAnimation, queued by OnDateTimeScroll, renders
 * the new picture and registers a 0-to-1 FloatAnimationInfo; DalratraAnimator then calls
 * OnAnimation on each frame and OnEndAnimation at the end. Each frame turns progress into
 * ScrollPosition, and the paint methods split both bitmaps into screen and source rectangles from
 * that position, copied with BitBlt under GDI or as WIC bitmaps under DirectX. View suppression
 * flags set while animating are cleared again by the end handlers, OnResize or StopAllAnimation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils;
using DevExpress.Utils.DirectXPaint;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Skins;
using DevExpress.PeldaTia.Animation;

namespace DevExpress.PeldaTia.Animation {
	#region AppointmentScrollingAnimator
	/// <summary>
	/// Drives the date-change scroll animation and the appointment fade-in through DalratraAnimator.
	/// The old view is kept in PrevScrollBitmap and the new one in CurrScrollBitmap, and both slide
	/// across ScrollAreaBounds as ScrollPosition goes from 0 to ScrollLength.
	/// </summary>
	public class AppointmentScrollingAnimator : ISupportDalratraAnimation, IDalratraAnimationListener {
		/// <summary>
		/// Duration of an eased scroll that starts from rest, and the upper limit for a retimed
		/// scroll in OnSetStartCoreDeferred.
		/// </summary>
		const int ScrollAnimationTimeStart = 300;
		/// <summary>
		/// Duration of a linear scroll chained after a deferred date change; OnSetStartCoreDeferred
		/// also multiplies it by the number of scroll rows.
		/// </summary>
		const int ScrollAnimationTimeContinuous = 90;
		/// <summary>
		/// Raster operation that DrawBufferedGraphics passes to BitBlt.
		/// </summary>
		const int SrcCopy = 0x00CC0020;
		/// <summary>
		/// The animation ids are plain object instances, so DalratraAnimator lookups match only this
		/// animator's own entries.
		/// </summary>
		readonly object AppointmentAppearAnimationId = new object();
		readonly object DateTimeScrollAnimationIdCore = new object();
		/// <summary>
		/// Key of the FloatAnimationInfo that drives ScrollPosition; GetIsContentScrollingAnimation
		/// reports whether an entry exists under it.
		/// </summary>
		readonly object DateTimeScrollAnimationId = new object();
		/// <summary>
		/// Backing flag that UseOptimizedScrolling combines with View.GetUseOptimizedScrolling;
		/// ForceDrawLastScrollingFrame turns it off around one full repaint.
		/// </summary>
		bool useOptimizedScrolling = true;
		public AppointmentScrollingAnimator(SchedulerViewBase view) {
			View = view;
			UseEasingFunction = true;
		}
		#region Properties
		public SchedulerViewBase View { get; private set; }
		public SchedulerViewInfoBase ViewInfo { get { return View.ViewInfo; } }
		public SchedulerControl Control { get { return View.Control; } }
		protected internal bool UseEasingFunction { get; set; }
		protected internal bool IsDeferredStartSet { get; set; }
		protected internal DateTime ScrollStartTime { get; set; }
		protected internal DateTime ScrollEndTime { get; set; }
		protected internal DateTime DeferredScrollEndTime { get; set; }
		protected SchedulerViewSelection DeferredSelection { get; set; }
		/// <summary>
		/// True when the target date is later than the current one, so the old picture leaves
		/// toward the left or top and the new one enters from the right or bottom edge.
		/// </summary>
		protected internal bool ScrollForward { get { return ScrollStartTime < ScrollEndTime; } }
		/// <summary>
		/// Total scroll distance in pixels, computed by ViewInfo.CalcScrollLength from the start
		/// and end dates.
		/// </summary>
		protected internal int ScrollLength { get; set; }
		/// <summary>
		/// Change in ScrollPosition during the last frame; with LastDeltaTicks it gives the current
		/// speed that OnSetStartCoreDeferred uses to retime a running scroll.
		/// </summary>
		protected internal float ScrollDelta { get; set; }
		protected internal long LastTicks { get; set; }
		protected internal long LastDeltaTicks { get; set; }
		protected internal float ScrollPosition { get; set; }
		/// <summary>
		/// Whole pixels already moved with View.ScrollWindow in optimized mode; the fractional rest
		/// of ScrollPosition waits for later frames.
		/// </summary>
		protected internal float LastWindowScrollPosition { get; set; }
		/// <summary>
		/// Offset at which linear interpolation in Scroll begins; a deferred restart sets it to the
		/// position reached so far.
		/// </summary>
		protected internal float ScrollStart { get; set; }
		protected bool UseDirectXPaint {
			get { return Control.UseDirectXPaintCore; }
		}
		protected SchedulerControlBitmapInfo PrevScrollBitmap { get; set; }
		protected SchedulerControlBitmapInfo CurrScrollBitmap { get; set; }
		protected SchedulerControlBitmapInfo AppointmentBitmap { get; set; } 
		bool IsAppointmentAppearAnimationPending {
			get { return false; }
		}
		#endregion
		/// <summary>
		/// Moves rect against the scroll direction by ScrollLength, so an area of the old picture
		/// lands where that content sits after the scroll. Example: forward, ScrollLength 200, X
		/// 500 becomes 300.
		/// </summary>
		protected Rectangle MoveRectHorizontal(Rectangle rect) {
			if (ScrollForward)
				rect.X -= ScrollLength;
			else
				rect.X += ScrollLength;
			return rect;
		}
		protected Rectangle MoveRectVertical(Rectangle rect) {
			if (ScrollForward)
				rect.Y -= ScrollLength;
			else
				rect.Y += ScrollLength;
			return rect;
		}
		/// <summary>
		/// Used by AddDateTimeScrollAnimation to carry a still-pending appear area along with the
		/// content it belongs to.
		/// </summary>
		protected Rectangle MoveRect(Rectangle rect) {
			if (View.ScrollOrientation == Orientation.Vertical)
				return MoveRectVertical(rect);
			else
				return MoveRectHorizontal(rect);
		}
		/// <summary>
		/// Smallest rectangle that holds both inputs. Example: (0,0,10,10) and (5,5,10,10) give
		/// (0,0,15,15).
		/// </summary>
		static Rectangle UnionRect(Rectangle rect, Rectangle rect2) {
			var x = Math.Min(rect.X, rect2.X);
			var y = Math.Min(rect.Y, rect2.Y);
			var right = Math.Max(rect.Right, rect2.Right);
			var bottom = Math.Max(rect.Bottom, rect2.Bottom);
			return new Rectangle(x, y, right - x, bottom - y);
		}
		/// <summary>
		/// Prepares a scroll to date without starting the motion. It first ends any running appear
		/// animation so its final state goes into the snapshot, then captures the old view in
		/// PrevScrollBitmap and measures the distance. It also sets the direction on the scroll
		/// controller and suppresses layout and drawing of chrome while the scroll runs. It does
		/// nothing when the view disallows scroll animation.
		/// </summary>
		public void OnSetStartCore(DateTime date) {
			if (View.GetAllowScrollAnimation()) {
				View.SuppressInvalidate = true;
				DeferredScrollEndTime = date;
				if (GetIsAppointmentAppearAnimation())
					ForceDrawLastAppointmentFrame();
				UpdatePrevScrollBitmap();
				// InnerView.VisibleStart still holds the old date here, so it becomes the scroll's
				// start point.
				ScrollStartTime = View.InnerView.VisibleStart;
				ScrollEndTime = date;
				ScrollStart = 0;
				ScrollLength = View.ViewInfo.CalcScrollLength(ScrollStartTime, ScrollEndTime);
				Control.DateTimeScrollController.CheckDirection = true;
				Control.DateTimeScrollController.Direction = ScrollForward ? 1 : -1;
				View.SuppressRecalcDateNavigationBarLayout = true;
				View.SuppressDrawNavigationButtons = true;
				View.SuppressDrawHeaders = SuppressDrawHeaders;
				View.SuppressDrawBorder = true;
				View.SuppressRecalcNavigationButtons = true;
				View.SuppressCalculateAppointments = true;
			}
		}
		/// <summary>
		/// Jumps the appear animation to its last frame and ends it with false, so the
		/// AnimationManager is not resumed. It casts without a null check and is only called after
		/// GetIsAppointmentAppearAnimation returned true.
		/// </summary>
		protected virtual void ForceDrawLastAppointmentFrame() {
			FloatAnimationInfo animationInfo = (FloatAnimationInfo)DalratraAnimator.Current.Get(this, AppointmentAppearAnimationId);
			animationInfo.ForceLastFrameStep();
			OnEndAppointmentAnimation(animationInfo, false);
		}
		#region ISupportDalratraAnimation Members
		public bool CanAnimate { get { return true; } }
		public Control OwnerControl { get { return Control; } }
		#endregion
		/// <summary>
		/// Maps animation progress info.Value (0 to 1) to a pixel offset, or 0 when no scroll
		/// animation exists. The linear form with ScrollStart 120, ScrollLength 400 and value 0.5
		/// gives 120 + 0.5 * 280 = 260. The eased form scales an exponential easing of the value by
		/// ScrollLength and ignores ScrollStart.
		/// </summary>
		protected internal virtual float Scroll() {
			FloatAnimationInfo info = (FloatAnimationInfo)DalratraAnimator.Current.Get(this, DateTimeScrollAnimationId);
			if (info == null)
				return 0;
			if (!UseEasingFunction)
				return ScrollStart + info.Value * (ScrollLength - ScrollStart);
			else
				return AppointmentPaintHelper.Default.CalcExponentialEasing(-5f, info.Value) * ScrollLength;
		}
		#region IDalratraAnimationListener Members
		/// <summary>
		/// Frame callback from DalratraAnimator, routed by animation id.
		/// </summary>
		public void OnAnimation(BaseAnimationInfo info) {
			if (info.AnimationId == DateTimeScrollAnimationId)
				OnDateTimeScrollAnimation(info);
			else
				if (info.AnimationId == AppointmentAppearAnimationId)
					OnAppointmentAppearAnimation(info);
		}
		/// <summary>
		/// Repaints only the appear area, limited along the scroll axis to the visible part of the
		/// scroll area; GDI repaints synchronously through Invalidate and Update.
		/// </summary>
		protected virtual void OnAppointmentAppearAnimation(BaseAnimationInfo info) {
			if (UseDirectXPaint) {
				Control.ForceRedraw(ClipRectangle(ScreenAreaBounds, AppointmentAppearBounds));
			} else {
				Control.Invalidate(ClipRectangle(ScreenAreaBounds, AppointmentAppearBounds));
				Control.Update();
			}
		}
		/// <summary>
		/// When true, each frame shifts the pixels already on screen with View.ScrollWindow instead
		/// of repainting the whole scroll area.
		/// </summary>
		protected virtual bool UseOptimizedScrolling { get { return useOptimizedScrolling && View.GetUseOptimizedScrolling(); } set { useOptimizedScrolling = value; } }
		/// <summary>
		/// Per-frame scroll step. It clamps the new offset to ScrollLength, records the offset and
		/// tick deltas, and stores ScrollPosition. A frame with no movement only clears
		/// SkipScrollingUntilPaint. Otherwise the area is repainted, or in optimized mode the
		/// window is shifted.
		/// </summary>
		protected virtual void OnDateTimeScrollAnimation(BaseAnimationInfo info) {
			if (ViewInfo == null || Control == null) return;
			// While the view sets SkipScrollingUntilPaint, frames are dropped without advancing
			// ScrollPosition.
			if (View.SkipScrollingUntilPaint) return;
			if (info.AnimationId == DateTimeScrollAnimationId) {
				float delta = Scroll();
				if (delta > ScrollLength)
					delta = ScrollLength;
				ScrollDelta = delta - ScrollPosition;
				LastDeltaTicks = info.CurrentTick - LastTicks;
				LastTicks = info.CurrentTick;
				ScrollPosition = delta;
				if (ScrollDelta == 0) {
					View.SkipScrollingUntilPaint = false;
					return;
				}
				if (!UseOptimizedScrolling) {
					if (UseDirectXPaint)
						Control.ForceRedraw(ScreenAreaBounds);
					else {
						Control.Invalidate(ScreenAreaBounds);
						Control.Update();
					}
				} else {
					// Only whole pixels are shifted once the gap exceeds one pixel. Example:
					// position 37.6 and last window position 30 shift the window by 7 and store
					// 37, so 0.6 is carried over.
					if(ScrollPosition - LastWindowScrollPosition > 1) {
						int deltaInt = (int)(ScrollPosition - LastWindowScrollPosition);
						View.ScrollWindow(ScrollForward ? deltaInt : -deltaInt);
						LastWindowScrollPosition += deltaInt;
					}
				}
			} 
		}
		/// <summary>
		/// End callback from DalratraAnimator. An ending appear animation passes true, so the
		/// AnimationManager may resume.
		/// </summary>
		public void OnEndAnimation(BaseAnimationInfo info) {
			if (info.AnimationId == DateTimeScrollAnimationId)
				OnEndDateTimeScrollAnimation(info);
			else
				if (info.AnimationId == AppointmentAppearAnimationId)
					OnEndAppointmentAnimation(info, true);
		}
		/// <summary>
		/// Finishes the appear phase; info may be null when called from
		/// OnEndDateTimeScrollAnimation. It clears the flags and releases the device contexts of
		/// all three bitmaps. It then re-renders CurrScrollBitmap with appointments, empties
		/// AppointmentAppearBounds and repaints the scroll area.
		/// </summary>
		protected virtual void OnEndAppointmentAnimation(BaseAnimationInfo info, bool resumeAnimationManager) {
			DalratraAnimator.Current.Animations.Remove(info);
			View.SuppressInvalidate = false;
			View.DrawOnlyAppointments = false;
			PrevScrollBitmap.ReleaseHdc();
			CurrScrollBitmap.ReleaseHdc();
			AppointmentBitmap.ReleaseHdc();
			UpdateCurrScrollBitmap(true);
			AppointmentAppearBounds = Rectangle.Empty;
			// The AnimationManager stays paused while a date scroll is still registered.
			if (resumeAnimationManager && !GetIsContentScrollingAnimation())
				Control.AnimationManager.Resume(View, false);
			if (UseDirectXPaint) {
				// Runs the deferred navigation button layout with a DirectX cache graphics or with
				// CurrScrollBitmap's GDI graphics, matching the paint mode.
				ViewInfo.DeferredExecuteNavigationButtonsLayoutCalculator(
					GraphicsCachePool.GetCache(ViewInfo.ScaleDPI, Control.DirectXProvider?.DirectXPaint, null).Graphics
				);
				Control.Invalidate(ScrollAreaBounds);
				Control.Update();
			} else {
				ViewInfo.DeferredExecuteNavigationButtonsLayoutCalculator(CurrScrollBitmap.Graphics.Graphics);
				Control.Invalidate(ScrollAreaBounds);
				Control.Update();
			}
		}
		#endregion
		/// <summary>
		/// If an appear animation is running, jumps it to its last frame and ends it with
		/// AnimationManager resume; otherwise does nothing.
		/// </summary>
		protected internal void RedrawScheduler() {
			if (GetIsAppointmentAppearAnimation()) {
				FloatAnimationInfo animInfo = (FloatAnimationInfo)DalratraAnimator.Current.Get(this, AppointmentAppearAnimationId);
				animInfo.ForceLastFrameStep();
				OnEndAppointmentAnimation(animInfo, true);
			}
		}
		/// <summary>
		/// Sets the scroll to its end and repaints the whole view with optimized scrolling turned
		/// off, so the paint path also draws the old bitmap. Control.Update makes the GDI paint run
		/// before the flag is turned back on.
		/// </summary>
		protected void ForceDrawLastScrollingFrame() {
			ScrollPosition = ScrollLength;
			View.SkipScrollingUntilPaint = false;
			UseOptimizedScrolling = false;
			if (ViewInfo != null)
				if (UseDirectXPaint)
					Control.ForceRedraw(ViewInfo.Bounds);
				else {
					Control.Invalidate(ViewInfo.Bounds);
					Control.Update();
				}
			UseOptimizedScrolling = true;
		}
		protected bool CalculatingAppointments { get; set; }
		/// <summary>
		/// Ends a scroll. If a date arrived during the scroll, the old bitmap's remaining part is
		/// merged into CurrScrollBitmap, and View.SetStartCore starts a linear follow-up scroll to
		/// the stored date. Otherwise every suppression flag is cleared and easing is turned back
		/// on. The appointment phase is then ended once the view's running threads finish.
		/// </summary>
		protected virtual void OnEndDateTimeScrollAnimation(BaseAnimationInfo info) {
			ForceDrawLastScrollingFrame();
			if (IsDeferredStartSet && ViewInfo != null) {
				// Taken after ForceDrawLastScrollingFrame, so ScrollPosition equals ScrollLength;
				// horizontally the old strip is then ScrollArea width minus ScrollLength wide.
				var prevScreenBounds = PrevScreenBounds;
				var prevSourceBounds = PrevSourceBounds;
				if (UseDirectXPaint) {
					// The old render bitmap is kept in temp and disposed once DrawToWicBitmap has
					// returned the merged replacement.
					var temp = CurrScrollBitmap.RenderBitmap;
					CurrScrollBitmap.RenderBitmap = Control.DrawToWicBitmap(CurrScrollBitmap.Size, Point.Empty, null, cache => {
						if (cache.Paint is DirectXPaint paint) {
							paint.DrawWicBitmap(CurrScrollBitmap.RenderBitmap, new Rectangle(Point.Empty, CurrScrollBitmap.Size), new Rectangle(Point.Empty, CurrScrollBitmap.Size));
							paint.DrawWicBitmap(PrevScrollBitmap.RenderBitmap, prevScreenBounds, prevSourceBounds);
						}
					});
					var disposable = (temp as IDisposable);
					if (disposable != null)
						disposable.Dispose();
				}
				else DrawBufferedGraphics(CurrScrollBitmap.GraphicsHdc, PrevScrollBitmap, prevScreenBounds, prevSourceBounds); 
			}
			CurrScrollBitmap.ReleaseHdc();
			PrevScrollBitmap.ReleaseHdc(); 
			if (ViewInfo != null)
				ViewInfo.OnEndScrollAnimation();
			DalratraAnimator.Current.Animations.Remove(info);
			Control.DateTimeScrollController.CheckDirection = false;
			if (IsDeferredStartSet) {
				UseEasingFunction = false;
				if (ViewInfo != null)
					View.SetStartCore(DeferredScrollEndTime, DeferredSelection);
				IsDeferredStartSet = false;
			}
			else {
				View.SuppressRecalcDateNavigationBarLayout = false;
				View.SuppressDrawNavigationButtons = false;
				View.SuppressDrawBorder = false;
				View.SuppressDrawHeaders = false;
				View.SuppressDrawMoreButtons = false;
				View.SuppressCalculateAppointments = false;
				View.SuppressRecalcNavigationButtons = false;
				// Invalidation stays suppressed until the queued OnEndAppointmentAnimation clears
				// it.
				View.SuppressInvalidate = true;
				UseEasingFunction = true;
				if (ViewInfo != null)
					View.ThreadManager.WhenAllRunningThreadsFinish(() => OnEndAppointmentAnimation(null, false));
			}
		}
		/// <summary>
		/// Renders only appointments into AppointmentBitmap while AppointmentPaintHelper records
		/// their paint info. Under GDI the buffer is first cleared to the skin's control color. The
		/// finally block stops recording, computes start rectangles against the scroll area and
		/// resets the view flags even if painting throws.
		/// </summary>
		protected virtual void UpdateAppointmentBitmap(Rectangle rect) {
			View.DrawOnlyAppointments = true;
			AppointmentPaintHelper.Default.Clear();
			AppointmentPaintHelper.Default.AllowSavePaintInfo = true;
			View.CacheImageState = true;
			try {
				if (UseDirectXPaint)
					Control.CreateControlBitmap(AppointmentBitmap);
				else {
					var color = CommonSkins.GetSkin((ISkinProvider)View.Control.LookAndFeel.ActiveLookAndFeel).GetSystemColor(SystemColors.Control);
					AppointmentBitmap.Graphics.Graphics.Clear(color);
					AppointmentBitmap.BitmapGraphics.Clear(color);
					PaintCore(AppointmentBitmap.Graphics.Graphics, rect); 
					AppointmentBitmap.CopyGraphicsToBitmap(AppointmentPaintHelper.Default);
				}
			} finally {
				AppointmentPaintHelper.Default.AllowSavePaintInfo = false;
				AppointmentPaintHelper.Default.CalcStartRects(ScrollAreaBounds);
				View.DrawOnlyAppointments = false;
				View.CacheImageState = false;
			}
		}
		protected virtual void UpdateAppointmentBitmap() {
			UpdateAppointmentBitmap(ClipRectangle(ScrollAreaBounds, AppointmentAppearBounds));
		}
		/// <summary>
		/// Trims rect to clip along the scroll axis only and leaves the other axis unchanged.
		/// Example, vertical: rect Y 50 height 100 and clip Y 80 bottom 120 give Y 80 height 40.
		/// Inputs that do not overlap give a negative size.
		/// </summary>
		public Rectangle ClipRectangle(Rectangle rect, Rectangle clip) {
			if (View.ScrollOrientation == Orientation.Vertical)
				return ClipRectangleVertical(rect, clip);
			else
				return ClipRectangleHorizontal(rect, clip);
		}
		static Rectangle ClipRectangleVertical(Rectangle rect, Rectangle clip) {
			if (rect.Y < clip.Y) {
				rect.Height -= clip.Y - rect.Y;
				rect.Y = clip.Y;
			}
			if (rect.Bottom > clip.Bottom) {
				rect.Height -= rect.Bottom - clip.Bottom;
			}
			return rect;
		}
		static Rectangle ClipRectangleHorizontal(Rectangle rect, Rectangle clip) {
			if (rect.X < clip.X) {
				rect.Width -= clip.X - rect.X;
				rect.X = clip.X;
			}
			if (rect.Right > clip.Right) {
				rect.Width -= rect.Right - clip.Right;
			}
			return rect;
		}
		/// <summary>
		/// Rounds ScrollPosition to the nearest pixel, so 37.5 gives 38.
		/// </summary>
		public Rectangle CurrScreenBounds(Rectangle clip) {
			return CurrScreenBoundsCore(clip, (int) (ScrollPosition + 0.5f));
		}
		public Rectangle CurrScreenBoundsCore(Rectangle clip, int length) {
			return CalcCurrScreenBounds(length);
		}
		public Rectangle CurrSourceBounds(Rectangle clip) {
			return CalcCurrSourceBounds(ScrollPosition);
		}
		/// <summary>
		/// Removes this animator's entries under all three ids.
		/// </summary>
		internal void StopAllAnimations() {
			DalratraAnimator.Current.Animations.Remove(this, AppointmentAppearAnimationId);
			DalratraAnimator.Current.Animations.Remove(this, DateTimeScrollAnimationId);
			DalratraAnimator.Current.Animations.Remove(this, DateTimeScrollAnimationIdCore);
		}
		/// <summary>
		/// Copies a screen-sized block from info's device context, starting at source's location,
		/// into hdc at screen. The device context from info.GetHdc is not released here; callers
		/// call ReleaseHdc afterwards.
		/// </summary>
		protected void DrawBufferedGraphics(IntPtr hdc, SchedulerControlBitmapInfo info, Rectangle screen, Rectangle source) {
			DevExpress.Utils.Drawing.Helpers.NativeMethods.BitBlt(hdc, screen.X, screen.Y, screen.Width, screen.Height, info.GetHdc(), source.X, source.Y, SrcCopy);
	   }
	   #region Animation Paint
		/// <summary>
		/// Paints one fade-in frame. It puts CurrScrollBitmap under the clip, then draws
		/// appointments from AppointmentBitmap with an opacity matrix built from info.Value. In
		/// overdose mode the whole clipped total area is drawn at once; otherwise each recorded
		/// rectangle is drawn moved into its animated actual rectangle. Under GDI everything is
		/// composed in AppointmentBitmap's buffer and then copied to the screen over
		/// AppointmentAppearBounds.
		/// </summary>
		protected internal virtual void PaintAppointmentAppear(GraphicsCache cache) {
			FloatAnimationInfo info = (FloatAnimationInfo)DalratraAnimator.Current.Get(this, AppointmentAppearAnimationId);
			PaintEventArgs e = cache.PaintArgs.PaintArgs;
			Rectangle clip = e.ClipRectangle;
			if (UseDirectXPaint) {
				Control.DrawWicBitmap(AppointmentBitmap.RenderBitmap, AppointmentBitmap.Size, Point.Empty, null);
				Control.DrawWicBitmap(CurrScrollBitmap.RenderBitmap, clip, clip, null);
			} else {
				GraphicsOptimizerEx.OptimizeForUnscaledTransparent(AppointmentBitmap.Graphics.Graphics);
				IntPtr hdc = AppointmentBitmap.GetHdc();
				DrawBufferedGraphics(hdc, CurrScrollBitmap, clip, clip);
				AppointmentBitmap.ReleaseHdc();
			}
			PointF[] points = new PointF[3];
			if (AppointmentPaintHelper.Default.Overdose) {
				clip.Intersect(AppointmentPaintHelper.Default.TotalBounds);
				if(UseDirectXPaint)
					Control.DrawWicBitmap(AppointmentBitmap.RenderBitmap, clip, clip, ImageColorizer.GetOpacityColorMatrix(info.Value));
				else
					using (GraphicsCache gCache = new GraphicsCache(new DXPaintEventArgs(AppointmentBitmap.Graphics.Graphics, clip), cache.ScaleDPI)) {
						gCache.DrawImage((Image)AppointmentBitmap.Bitmap, clip, clip, ImageColorizer.GetOpacityColorMatrix(info.Value));
				}
			} else {
				float maxOpacity = 0f; 
				for (int i = 0; i < AppointmentPaintHelper.Default.DrawRectCount; i++) {
					float animationValue = AppointmentPaintHelper.Default.CalcAnimationValue(i, info.Value), opacity = AppointmentPaintHelper.Default.CalcOpacity(i, animationValue);
					// Rectangles whose computed opacity is under 0.05 are skipped for this frame.
					if (opacity < 0.05f) continue;
					RectangleF actual = AppointmentPaintHelper.Default.CalcActualRect(i, animationValue);
					Rectangle rect = AppointmentPaintHelper.Default.DrawRects[i];
					if(clip.Contains(rect) || clip.IntersectsWith(rect)) {
						// The three points are the upper-left, upper-right and lower-left corners
						// of the destination, the form Graphics.DrawImage takes for a point array.
						points[0] = actual.Location;
						points[1] = new PointF(actual.Right, actual.Y);
						points[2] = new PointF(actual.X, actual.Bottom);
						RectangleF bitmapRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
						maxOpacity = Math.Max(opacity, maxOpacity);
						if(UseDirectXPaint)
							Control.DrawWicBitmap(AppointmentBitmap.RenderBitmap, actual, bitmapRect, ImageColorizer.GetOpacityColorMatrix(info.Value));
						else
							using(GraphicsCache gCache = new GraphicsCache(new DXPaintEventArgs(AppointmentBitmap.Graphics.Graphics, clip), cache.ScaleDPI))
								gCache.DrawImage((Image)AppointmentBitmap.Bitmap, points, bitmapRect, ImageColorizer.GetOpacityColorMatrix(info.Value));
					}
				}
			}
			if(!UseDirectXPaint) {
				IntPtr hdc = e.Graphics.GetHdc();
				DrawBufferedGraphics(hdc, AppointmentBitmap, AppointmentAppearBounds, AppointmentAppearBounds);
				AppointmentBitmap.ReleaseHdc();
				e.Graphics.ReleaseHdc(hdc);
			}
			// A paint of exactly the scroll area leaves headers and border alone; any other clip
			// redraws them over the bitmaps.
			if (e.ClipRectangle != ScrollAreaBounds)
				DrawHeadersAndBorder(cache);
		}
		/// <summary>
		/// Draws the control border without background and then the view headers, over the content
		/// already painted.
		/// </summary>
		protected void DrawHeadersAndBorder(GraphicsCache cache) {
			BorderPainter painter = this.View.Control.PaintStyle.CreateBorderPainter(this.View.Control.BorderStyle);
			painter.DrawObject(new SchedulerControlBorderInfoArgs(cache, this.View.Control.ClientRectangle, null, ObjectState.Normal) { DrawBackground = false });
			ViewInfo.Painter.DrawHeaders(cache, ViewInfo);
		}
		/// <summary>
		/// Same border pass as DrawHeadersAndBorder, followed by the today-highlight adorner
		/// borders instead of headers.
		/// </summary>
		protected void DrawHighlightTodayAdornerBorders(GraphicsCache cache) {
			BorderPainter painter = this.View.Control.PaintStyle.CreateBorderPainter(this.View.Control.BorderStyle);
			painter.DrawObject(new SchedulerControlBorderInfoArgs(cache, this.View.Control.ClientRectangle, null, ObjectState.Normal) { DrawBackground = false });
			ViewInfo.Painter.DrawHighlightTodayAdornerBorders(cache, ViewInfo);
		}
		/// <summary>
		/// Paints one scroll frame. Without optimization the visible part of the old bitmap and the
		/// entering strip of the new one are drawn. In optimized mode ScrollWindow has already
		/// moved the old pixels, so only the new strip is drawn.
		/// </summary>
		protected internal virtual void PaintAnimatedContentScrolling(GraphicsCache cache) {
			PaintEventArgs e = cache.PaintArgs.PaintArgs;
			Rectangle clip = e.ClipRectangle;
			if (clip != ScrollAreaBounds) {
				DrawHeadersAndBorder(cache);
				if(!UseOptimizedScrolling)
					DrawHighlightTodayAdornerBorders(cache);
			}
			if (UseDirectXPaint) {
				if (!UseOptimizedScrolling)
					Control.DrawWicBitmap(PrevScrollBitmap.RenderBitmap, PrevScreenBounds, PrevSourceBounds, null);
				Control.DrawWicBitmap(CurrScrollBitmap.RenderBitmap, CurrScreenBounds(clip), CurrSourceBounds(clip), null);
			}else {
				IntPtr hdc = e.Graphics.GetHdc();
				if (!UseOptimizedScrolling)
					DrawBufferedGraphics(hdc, PrevScrollBitmap, PrevScreenBounds, PrevSourceBounds);
				DrawBufferedGraphics(hdc, CurrScrollBitmap, CurrScreenBounds(clip), CurrSourceBounds(clip));
				e.Graphics.ReleaseHdc(hdc);
			}
		}
		#endregion
		protected Rectangle ScrollAreaBounds { get { return ViewInfo.PreliminaryLayoutResult.ScrollAreaBounds; } }
		/// <summary>
		/// Scroll area cut to the view's bounds, used as the repaint area.
		/// </summary>
		protected Rectangle ScreenAreaBounds { get { Rectangle result = ScrollAreaBounds; result.Intersect(ViewInfo.Bounds); return result; } }
		/// <summary>
		/// Area where newly shown appointments fade in; AddDateTimeScrollAnimation grows it and
		/// OnEndAppointmentAnimation empties it.
		/// </summary>
		protected Rectangle AppointmentAppearBounds { get; set; }
		/// <summary>
		/// Part of the screen still covered by the old picture. Example, forward: scroll area X 100
		/// width 600 and delta 150.4 round to 150, giving X 100 width 450; backward it starts at X
		/// 250.
		/// </summary>
		protected virtual Rectangle CalcPrevScreenBoundsHorizontal(float deltaF) {
			int delta = (int)(deltaF + 0.5f);
			if (ScrollForward)
				return new Rectangle(ScrollAreaBounds.X, ScrollAreaBounds.Y, ScrollAreaBounds.Width - delta, ScrollAreaBounds.Height);
			else
				return new Rectangle(ScrollAreaBounds.X + delta, ScrollAreaBounds.Y, ScrollAreaBounds.Width - delta, ScrollAreaBounds.Height);
		}
		/// <summary>
		/// Part of the old bitmap shown in that area. In the forward example the source starts at X
		/// 250, the old picture's right part, which appears shifted left by 150.
		/// </summary>
		protected virtual Rectangle CalcPrevSourceBoundsHorizontal(float deltaF) {
			int delta = (int)(deltaF + 0.5f);
			if (ScrollForward)
				return new Rectangle(ScrollAreaBounds.X + delta, ScrollAreaBounds.Y, ScrollAreaBounds.Width - delta, ScrollAreaBounds.Height);
			else
				return new Rectangle(ScrollAreaBounds.X, ScrollAreaBounds.Y, ScrollAreaBounds.Width - delta, ScrollAreaBounds.Height);
		}
		/// <summary>
		/// Strip where the new picture enters. In the forward example it is X 550 width 150 at the
		/// right edge; backward it is X 100 width 150 at the left edge.
		/// </summary>
		protected virtual Rectangle CalcCurrScreenBoundsHorizontal(float deltaF) {
			int delta = (int)(deltaF + 0.5f);
			if (ScrollForward)
				return new Rectangle(ScrollAreaBounds.Right - delta, ScrollAreaBounds.Y, delta, ScrollAreaBounds.Height);
			else
				return new Rectangle(ScrollAreaBounds.X, ScrollAreaBounds.Y, delta, ScrollAreaBounds.Height);
		}
		/// <summary>
		/// Source of the entering strip. Forward, it starts ScrollLength before the right edge and
		/// grows by delta; backward, it ends ScrollLength after the left edge. With ScrollLength
		/// 600 and delta 150: X 100, or X 550 backward.
		/// </summary>
		protected virtual Rectangle CalcCurrSourceBoundsHorizontal(float deltaF) {
			int delta = (int)(deltaF + 0.5f);
			if (ScrollForward)
				return new Rectangle(ScrollAreaBounds.Right - ScrollLength, ScrollAreaBounds.Y, delta, ScrollAreaBounds.Height);
			else
				return new Rectangle(ScrollAreaBounds.X + ScrollLength - delta, ScrollAreaBounds.Y, delta, ScrollAreaBounds.Height);
		}
		/// <summary>
		/// Vertical versions of the four horizontal calculations above, using Y, Height and Bottom
		/// in place of X, Width and Right.
		/// </summary>
		protected virtual Rectangle CalcPrevScreenBoundsVertical(float deltaF) {
			int delta = (int)(deltaF + 0.5f);
			if (ScrollForward)
				return new Rectangle(ScrollAreaBounds.X, ScrollAreaBounds.Y, ScrollAreaBounds.Width, ScrollAreaBounds.Height - delta);
			else
				return new Rectangle(ScrollAreaBounds.X, ScrollAreaBounds.Y + delta, ScrollAreaBounds.Width, ScrollAreaBounds.Height - delta);
		}
		protected virtual Rectangle CalcPrevSourceBoundsVertical(float deltaF) {
			int delta = (int)(deltaF + 0.5f);
			if (ScrollForward)
				return new Rectangle(ScrollAreaBounds.X, ScrollAreaBounds.Y + delta, ScrollAreaBounds.Width, ScrollAreaBounds.Height - delta);
			else
				return new Rectangle(ScrollAreaBounds.X, ScrollAreaBounds.Y, ScrollAreaBounds.Width, ScrollAreaBounds.Height - delta);
		}
		protected virtual Rectangle CalcCurrScreenBoundsVertical(float deltaF) {
			int delta = (int)(deltaF + 0.5f);
			if (ScrollForward)
				return new Rectangle(ScrollAreaBounds.X, ScrollAreaBounds.Bottom - delta, ScrollAreaBounds.Width, delta);
			else
				return new Rectangle(ScrollAreaBounds.X, ScrollAreaBounds.Y, ScrollAreaBounds.Width, delta);
		}
		protected virtual Rectangle CalcCurrSourceBoundsVertical(float deltaF) {
			int delta = (int)(deltaF + 0.5f);
			if (ScrollForward)
				return new Rectangle(ScrollAreaBounds.X, ScrollAreaBounds.Bottom - ScrollLength, ScrollAreaBounds.Width, delta);
			else
				return new Rectangle(ScrollAreaBounds.X, ScrollAreaBounds.Y + ScrollLength - delta, ScrollAreaBounds.Width, delta);
		}
		/// <summary>
		/// These four methods select the vertical or horizontal calculation from
		/// View.ScrollOrientation.
		/// </summary>
		protected virtual Rectangle CalcPrevScreenBounds(float deltaF) {
			if (View.ScrollOrientation == Orientation.Vertical)
				return CalcPrevScreenBoundsVertical(deltaF);
			else
				return CalcPrevScreenBoundsHorizontal(deltaF);
		}
		protected virtual Rectangle CalcPrevSourceBounds(float deltaF) {
			if (View.ScrollOrientation == Orientation.Vertical)
				return CalcPrevSourceBoundsVertical(deltaF);
			else
				return CalcPrevSourceBoundsHorizontal(deltaF);
		}
		protected virtual Rectangle CalcCurrScreenBounds(float deltaF) {
			if (View.ScrollOrientation == Orientation.Vertical)
				return CalcCurrScreenBoundsVertical(deltaF);
			else
				return CalcCurrScreenBoundsHorizontal(deltaF);
		}
		protected virtual Rectangle CalcCurrSourceBounds(float deltaF) {
			if (View.ScrollOrientation == Orientation.Vertical)
				return CalcCurrSourceBoundsVertical(deltaF);
			else
				return CalcCurrSourceBoundsHorizontal(deltaF);
		}
		/// <summary>
		/// Old-picture rectangles at the current ScrollPosition.
		/// </summary>
		protected Rectangle PrevScreenBounds { get { return CalcPrevScreenBounds(ScrollPosition); } }
		protected Rectangle PrevSourceBounds { get { return CalcPrevSourceBounds(ScrollPosition); } }
		/// <summary>
		/// Renders the control into CurrScrollBitmap with border and navigation buttons suppressed
		/// and headers as SuppressDrawHeaders says. With false, appointments are left out; they are
		/// added by the redraw with true in OnEndAppointmentAnimation. Flags are reset to false
		/// afterwards, not to their earlier values.
		/// </summary>
		protected virtual void UpdateCurrScrollBitmap(bool drawAppointments) {
			View.SuppressDrawBorder = true;
			View.SuppressDrawHeaders = SuppressDrawHeaders;
			View.SuppressDrawNavigationButtons = true;
			View.CacheImageState = true;
			View.SuppressDrawAppointments = !drawAppointments;
			try {
				Control.CreateControlBitmap(CurrScrollBitmap);
			} finally {
				View.CacheImageState = false;
				View.SuppressDrawBorder = false;
				View.SuppressDrawHeaders = false;
				View.SuppressDrawAppointments = false;
				View.SuppressDrawNavigationButtons = false;
			}
		}
		/// <summary>
		/// Makes the current screen the old picture. It captures the view into CurrScrollBitmap and
		/// swaps, so that image becomes PrevScrollBitmap and the former old buffer is reused as
		/// CurrScrollBitmap. In a deferred follow-up the capture is skipped, because
		/// CurrScrollBitmap already holds the merged picture.
		/// </summary>
		protected virtual void UpdatePrevScrollBitmap() {
			CheckCreateScrollBitmaps();
			if (!IsDeferredStartSet)
				UpdateCurrScrollBitmap(true);
			SwapScrollBitmaps();
		}
		/// <summary>
		/// Only CurrScrollBitmap is painted when it is newly created.
		/// </summary>
		protected virtual void CheckCreateScrollBitmaps() {
			PrevScrollBitmap = CheckCreateScrollBitmap(PrevScrollBitmap, false);
			CurrScrollBitmap = CheckCreateScrollBitmap(CurrScrollBitmap, true);
			AppointmentBitmap = CheckCreateScrollBitmap(AppointmentBitmap, false); 
		}
		protected virtual void SwapScrollBitmaps() {
			SchedulerControlBitmapInfo temp = PrevScrollBitmap;
			PrevScrollBitmap = CurrScrollBitmap;
			CurrScrollBitmap = temp;
		}
		protected virtual SchedulerControlBitmapInfo CheckCreateScrollBitmap(SchedulerControlBitmapInfo bitmapInfo, bool paint) {
			return CheckCreateScrollBitmap(bitmapInfo, paint, SchedulerDrawLayer.Both);
		}
		/// <summary>
		/// Reuses bitmapInfo when it has backing for the current paint mode and the right size.
		/// Otherwise it allocates a new one, painted when paint is true: Foreground draws only
		/// appointments on a transparent background, Background leaves appointments out, and Both
		/// draws everything. A reused bitmap is returned without painting.
		/// </summary>
		protected virtual SchedulerControlBitmapInfo CheckCreateScrollBitmap(SchedulerControlBitmapInfo bitmapInfo, bool paint, SchedulerDrawLayer drawLayer) {
			if (bitmapInfo != null)
				if(UseDirectXPaint && bitmapInfo.RenderBitmap == null || !UseDirectXPaint && bitmapInfo.Graphics == null)
					bitmapInfo = null;
			// Size covers both the client area and the scroll area. Example: client (0,0,800,600)
			// and scroll area (10,50,800,600) give 810 x 650.
			Rectangle r = UnionRect(Control.ClientRectangle, ScrollAreaBounds);
			if (bitmapInfo != null)
				if (bitmapInfo.Size == r.Size)
					return bitmapInfo;
			if (bitmapInfo == null)
				bitmapInfo = new SchedulerControlBitmapInfo();
			
			if(!UseDirectXPaint) {
				// Sizes are kept at least 1 x 1 so an empty area still yields a valid bitmap.
				bitmapInfo.Bitmap = new Bitmap(Math.Max(1, r.Width), Math.Max(1, r.Height), System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
				bitmapInfo.Graphics = DalratraBufferedGraphicsManager.Current.Allocate(bitmapInfo.BitmapGraphics, r);
			}
			bitmapInfo.Size = r.Size;
			if (!paint)
				return bitmapInfo;
			View.SuppressDrawBorder = true;
			View.CacheImageState = true;
			View.SuppressDrawHeaders = SuppressDrawHeaders;
			View.SuppressDrawNavigationButtons = true;
			if (drawLayer == SchedulerDrawLayer.Foreground)
				View.DrawOnlyAppointments = true;
			else if (drawLayer == SchedulerDrawLayer.Background)
				View.SuppressDrawAppointments = true;
			if (UseDirectXPaint)
				Control.CreateControlBitmap(bitmapInfo);
			else {
				if (drawLayer == SchedulerDrawLayer.Foreground) {
					bitmapInfo.Graphics.Graphics.Clear(Color.Transparent);
					bitmapInfo.BitmapGraphics.Clear(Color.Transparent);
				}
				PaintCore(bitmapInfo.Graphics.Graphics, ViewInfo.PreliminaryLayoutResult.ScrollAreaBounds);
			}
			View.SuppressDrawAppointments = false;
			View.DrawOnlyAppointments = false;
			View.SuppressDrawHeaders = false;
			View.SuppressDrawNavigationButtons = false;
			View.SuppressDrawBorder = false;
			View.CacheImageState = false;
			return bitmapInfo;
		}
		/// <summary>
		/// Headers are left out of the scroll snapshots unless a derived class returns false.
		/// </summary>
		protected virtual bool SuppressDrawHeaders { get { return true; } }
		/// <summary>
		/// Handles a new date requested during a scroll by storing it and its selection. The first
		/// such request retimes the running scroll and continues linearly from the current
		/// position. Example: ScrollLength 400 and row length 100 give 90 * 4 = 360. With 160000
		/// ticks over 20 pixels and 100 pixels left, the estimate is 80, the maximum is 360 and the
		/// cap makes it 300. Later requests only replace the date. IsDeferredStartSet makes
		/// OnEndDateTimeScrollAnimation chain the next scroll.
		/// </summary>
		protected internal virtual void OnSetStartCoreDeferred(DateTime date, SchedulerViewSelection schedulerViewSelection) {
			DeferredScrollEndTime = date;
			DeferredSelection = schedulerViewSelection;
			if (!IsDeferredStartSet) {
				FloatAnimationInfo info = (FloatAnimationInfo)DalratraAnimator.Current.Get(this, DateTimeScrollAnimationId);
				long time = ScrollAnimationTimeContinuous * (ScrollLength / ViewInfo.CalcScrollRowLength());
				if (LastDeltaTicks != 0 || ScrollDelta != 0) {
					float timePerPixel = (LastDeltaTicks == 0) ? (info.Ticks / ScrollLength) : LastDeltaTicks / ScrollDelta;
					time = Math.Max((long)((ScrollLength - ScrollPosition) * timePerPixel / 10000f), time);
				}
				time = Math.Min(time, ScrollAnimationTimeStart);
				if (info != null)
					info.Update(info.Start, info.End, (int)time, false);
				ScrollStart = ScrollPosition;
				UseEasingFunction = false;
				if (info == null)
					DalratraAnimator.Current.AddAnimation(new FloatAnimationInfo(this, DateTimeScrollAnimationId, (int)time, 0, 1, false));
			}
			else {
				UseEasingFunction = false;
			}
			IsDeferredStartSet = true;
		}
		/// <summary>
		/// Starts the motion once a scroll has been prepared, unless one is already running.
		/// AppointmentAppearBounds becomes the whole entering area, or a pending area shifted with
		/// the content and joined with it. Per-scroll counters are reset and the new picture is
		/// rendered without appointments. The eased form lasts 300 and the chained linear form 90.
		/// </summary>
		protected virtual void AddDateTimeScrollAnimation() {
			View.SuppressInvalidate = false;
			if (GetIsContentScrollingAnimation())
				return;
			if (AppointmentAppearBounds.IsEmpty)
				AppointmentAppearBounds = CalcCurrScreenBounds(ScrollLength);
			else {
				AppointmentAppearBounds = MoveRect(AppointmentAppearBounds);
				AppointmentAppearBounds = UnionRect(AppointmentAppearBounds, CalcCurrScreenBounds(ScrollLength));
			}
			ScrollPosition = 0;
			ScrollStart = 0;
			ScrollDelta = 0;
			LastDeltaTicks = 0;
			LastWindowScrollPosition = 0;
			UpdateCurrScrollBitmap(false);
			int time = UseEasingFunction ? ScrollAnimationTimeStart : ScrollAnimationTimeContinuous;
			FloatAnimationInfo info = new FloatAnimationInfo(this, DateTimeScrollAnimationId, time, 0, 1, false);
			DalratraAnimator.Current.AddAnimation(info);
		}
		/// <summary>
		/// Delays starting the scroll until the view's running threads have finished.
		/// </summary>
		protected internal virtual void OnDateTimeScroll() {
			View.ThreadManager.WhenAllRunningThreadsFinish(AddDateTimeScrollAnimation);
		}
		protected internal bool GetIsContentScrollingAnimation() {
			return DalratraAnimator.Current.Get(this, DateTimeScrollAnimationId) != null;
		}
		protected internal bool GetIsAppointmentAppearAnimation() {
			return DalratraAnimator.Current.Get(this, AppointmentAppearAnimationId) != null;
		}
		protected internal bool GetIsAppointmentAppearAnimationPending() {
			return IsAppointmentAppearAnimationPending;
		}
		/// <summary>
		/// Date changes are deferred while appointments are being calculated or a scroll is
		/// running.
		/// </summary>
		protected internal bool GetShouldSetDeferred() {
			if (CalculatingAppointments)
				return true;
			return GetIsContentScrollingAnimation();
		}
		/// <summary>
		/// Cancels scroll and appear animations and clears the drawing suppressions, so the next
		/// paint is a normal full paint. The AnimationManager resumes unless shouldResume is false.
		/// </summary>
		protected internal virtual void OnResize(bool shouldResume = true) {
			View.SuppressCalculateAppointments = false;
			View.SuppressDrawAppointments = false;
			View.SuppressDrawBorder = false;
			View.SuppressDrawHeaders = false;
			View.SuppressDrawMoreButtons = false;
			View.SuppressDrawNavigationButtons = false;
			View.SuppressInvalidate = false;
			if(shouldResume)
				Control.AnimationManager.Resume(null, false);
			View.SuppressRecalcDateNavigationBarLayout = false;
			View.DrawOnlyAppointments = false;
			DalratraAnimator.Current.Animations.Remove(this, DateTimeScrollAnimationId);
			DalratraAnimator.Current.Animations.Remove(this, AppointmentAppearAnimationId);
		}
		/// <summary>
		/// Stops every animation and clears the suppressions. If a scroll was running, appointment
		/// layout is recalculated, since SuppressCalculateAppointments was set while it ran; GDI
		/// mode uses CurrScrollBitmap's graphics for that.
		/// </summary>
		internal void StopAllAnimation() {
			FloatAnimationInfo info = (FloatAnimationInfo)DalratraAnimator.Current.Get(this, DateTimeScrollAnimationId);
			StopAllAnimations();
			View.SuppressCalculateAppointments = false;
			View.SuppressDrawAppointments = false;
			View.SuppressDrawBorder = false;
			View.SuppressDrawHeaders = false;
			View.SuppressDrawMoreButtons = false;
			View.SuppressDrawNavigationButtons = false;
			View.SuppressInvalidate = false;
			View.SuppressRecalcDateNavigationBarLayout = false;
			View.DrawOnlyAppointments = false;
			if (info != null && ViewInfo != null) {
				ViewInfo.CalcPreliminaryAppointments();
				if(UseDirectXPaint)
					ViewInfo.ExecuteAppointmentLayoutCalculator(
						GraphicsCachePool.GetCache(ViewInfo.ScaleDPI, Control.DirectXProvider?.DirectXPaint, null)
					);
				else {
					using (GraphicsCache cache = new GraphicsCache(CurrScrollBitmap.Graphics.Graphics, ViewInfo.ScaleDPI))
						ViewInfo.ExecuteAppointmentLayoutCalculator(cache);
				}
			}
			Control.AnimationManager.Resume(null, false);
		}
		/// <summary>
		/// Runs the control's own paint into the given graphics, clipped to rectangle.
		/// </summary>
		void PaintCore(Graphics graphics, Rectangle rectangle) {
			Control.PaintCore(new PaintEventArgs(graphics, rectangle));
		}
	}
	#endregion
}
