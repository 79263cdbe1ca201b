/*
 * Defines the shared painting path for scheduler navigation buttons, with 1-pixel borders, 2-pixel
 * paddings and gap, and no skin caching as defaults that style painters override. Draw skips
 * invisible buttons and resolves the button's appearance once. It then raises the control's custom
 * draw event with a delegate wrapping DrawCore, and the default drawing runs only if no handler
 * marks the event handled. Each child item draws itself by calling back into this painter through
 * IViewInfoItemPainter.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using System;
using DevExpress.Skins;
using System.Threading;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	public abstract class NavigationButtonPainter : BorderObjectPainter, IViewInfoItemPainter {
		protected NavigationButtonPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		public virtual bool CanCacheSkinElementInfo { get { return false; } }
		public virtual int HorizontalOverlap { get { return 1; } }
		#region BorderObjectPainting
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetRightBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		#endregion
		#region Indents
		public virtual int GetContentLeftPadding(NavigationButton button) {
			return 2;
		}
		public virtual int GetContentRightPadding(NavigationButton button) {
			return 2;
		}
		public virtual int GetContentTopPadding(NavigationButton button) {
			return 2;
		}
		public virtual int GetContentBottomPadding(NavigationButton button) {
			return 2;
		}
		public virtual int GetContentVerticalGap(NavigationButton button) {
			return 2;
		}
		#endregion
		/// <summary>
		/// The base version builds nothing and returns null; the skin painter overrides it to
		/// return a colored skin element.
		/// </summary>
		public virtual SkinElementInfo PrepareCachedSkinElementInfo(string skinElementName, Rectangle bounds, Color color) {
			return null;
		}
		public virtual void Draw(GraphicsCache cache, NavigationButton button, SchedulerControl control) {
			if (!button.Visible)
				return;
			DefaultDrawDelegate drawDelegate = delegate() {
				this.DrawCore(cache, button);
			};
			// Appearance is resolved before the event is raised, so custom draw handlers and the
			// default delegate see the same combined colors.
			UpdateAppearance(button);
			if (RaiseCustomDrawNavigationButton(cache, button, control, drawDelegate))
				return;
			drawDelegate();
		}
		#region GetButton...
		protected internal virtual Color GetDisplayTextForeColor(NavigationButton button) {
			return button.Appearance.ForeColor;
		}
		/// <summary>
		/// Buttons without a display text item are left as they are. Otherwise the item's fore
		/// color is set from GetDisplayTextForeColor, which subclasses may base on skin data.
		/// </summary>
		protected internal virtual void CalculateDisplayTextForeColor(NavigationButton button) {
			ViewInfoVerticalTextItem item = button.DisplayTextItem;
			if (item == null)
				return;
			item.Appearance.ForeColor = GetDisplayTextForeColor(button);
		}
		protected internal virtual bool RaiseCustomDrawNavigationButton(GraphicsCache cache, NavigationButton button, SchedulerControl control, DefaultDrawDelegate defaultDrawDelegate) {
			// The cache is exposed on the button only for the duration of the event and is cleared
			// in finally, even if a handler throws.
			button.Cache = cache;
			try {
				CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(button, button.Bounds, defaultDrawDelegate);
				control.RaiseCustomDrawNavigationButton(e);
				return e.Handled;
			}
			finally {
				button.Cache = null;
			}
		}
		protected internal virtual Image GetButtonImage(NavigationButton button) {
			return button.DefaultImage;
		}
		protected internal virtual int GetButtonImageCount(NavigationButton button) {
			return 1;
		}
		protected internal virtual Size CalculateObjectMinSize(GraphicsCache cache, NavigationButton button, NavigationButtonPreliminaryLayoutResult preliminaryLayout) {
			return Size.Empty;
		}
		#endregion
		#region Drawing
		protected internal virtual void DrawVerticalTextItem(GraphicsCache cache, ViewInfoVerticalTextItem item) {
			AppearanceObject appearance = item.Appearance;
			// Text is drawn rotated by VerticalHeaderCaptionRotatedAngle, centered, and cut with
			// an ellipsis when it does not fit the item bounds.
			appearance.DrawVString(cache, item.Text, appearance.Font, appearance.GetForeBrush(cache),
				item.Bounds, appearance.GetStringFormat(TextOptions.DefaultOptionsCenteredWithEllipsis), VerticalHeaderCaptionRotatedAngle);
		}
		protected internal virtual void DrawImageItem(GraphicsCache cache, ViewInfoImageItem item) {
			// Clipping to the item bounds keeps an image larger than its slot from painting over
			// neighbours; disposing the clipper ends the clip.
			using (IntersectClipper clipper = new IntersectClipper(cache, item.Bounds)) {
				cache.DrawImage(item.Image, item.Bounds.Location);
			}
		}
		protected virtual void DrawCore(GraphicsCache cache, NavigationButton button) {
			// Order matters: the background goes first so that borders and items are painted over
			// it.
			DrawBackground(cache, button);
			DrawBorders(cache, button);
			DrawItems(cache, button.Items);
		}
		protected virtual void DrawBackground(GraphicsCache cache, NavigationButton button) {
			button.Appearance.DrawBackground(cache, button.Bounds);
		}
		protected virtual void DrawItems(GraphicsCache cache, ViewInfoItemCollection items) {
			for (int i = items.Count, j = 0; j < i; j++)
				items[j].Draw(cache, this);
		}
		#endregion
		#region Appearance
		void UpdateAppearance(NavigationButton button) {
			// CompareExchange flips the flag from 0 to 1 atomically, so only the first caller that
			// finds 0 resolves the appearance. Later draws skip this block while the flag stays 1.
			if (Interlocked.CompareExchange(ref button.IsAppearanceCalculated, 1, 0) == 0) {
				AppearanceObject actualAppearance = CalcActualButtonAppearance(button);
				button.Appearance.Combine(actualAppearance);
				// Items that carry an appearance are combined with the button's resolved
				// appearance; other items are skipped. The text color is set afterwards, so it
				// wins over the combined fore color.
				CalculateButtonItemsAppearance(button.Items, button.Appearance);
				CalculateDisplayTextForeColor(button);
			}
		}
		void CalculateButtonItemsAppearance(ViewInfoItemCollection items, AppearanceObject appearance) {
			for (int i = items.Count, j = 0; j < i; j++) {
				ViewInfoAppearanceItem item = items[j] as ViewInfoAppearanceItem;
				if (item != null)
					item.Appearance.Combine(appearance);
			}
		}
		AppearanceObject CalcActualButtonAppearance(NavigationButton button) {
			// Disabled buttons take DisabledAppearance; all others take EnabledAppearance.
			if (!button.Enabled)
				return button.DisabledAppearance;
			return button.EnabledAppearance;
		}
		#endregion
		#region IViewInfoItemPainter implementation
		/// <summary>
		/// Plain text items get no drawing from this painter.
		/// </summary>
		void IViewInfoItemPainter.DrawTextItem(GraphicsCache cache, ViewInfoTextItem item) {
		}
		void IViewInfoItemPainter.DrawVerticalTextItem(GraphicsCache cache, ViewInfoVerticalTextItem item) {
			DrawVerticalTextItem(cache, item);
		}
		void IViewInfoItemPainter.DrawImageItem(GraphicsCache cache, ViewInfoImageItem item) {
			DrawImageItem(cache, item);
		}
		/// <summary>
		/// Horizontal line items are ignored as well.
		/// </summary>
		void IViewInfoItemPainter.DrawHorizontalLineItem(GraphicsCache cache, ViewInfoHorizontalLineItem item) {
		}
		#endregion
	}
}
