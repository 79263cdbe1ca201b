/*
 * Draws and lays out one tab header in a scheduler header strip, with a buttons panel beside its
 * caption. CalculateIntermediateParameters first copies the fixed height, image settings and
 * caption rotation from the resource header options into the preliminary result. The content
 * layout calculator then records text and button sizes there, and CalcLayout narrows Bounds to the
 * width those sizes need before running the base layout. CalcMinimumWidth and CalcDesiredWidth
 * return the same width sum without and with the content. IsFirst, IsSelected and hot tracking
 * choose the skin element and image index.
 */
#region Using Directives

using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.PeldaTia.Buttons;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;
using System;
using System.Drawing;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	public class SchedulerHeaderTab : SchedulerButtonsHeader {
		/// <summary>
		/// Set once in the constructor; read when intermediate parameters are calculated and handed
		/// unchanged to clones.
		/// </summary>
		readonly SchedulerResourceHeaderOptions options;
		public SchedulerHeaderTab(BaseHeaderAppearance appearance, SchedulerResourceHeaderOptions options, SchedulerViewBase view)
			: base(appearance, view) {
			this.options = options;
		}
		SchedulerResourceHeaderOptions Options { get { return options; } }
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.HeaderTab; } }
		/// <summary>
		/// Only a tab marked first gets the SkinTabHeaderFirst element, in
		/// CalcActualSkinElementName.
		/// </summary>
		internal bool IsFirst { get; set; }
		internal bool IsSelected { get; set; }
		/// <summary>
		/// Defaults to true; TabArea hit testing skips tabs set to false.
		/// </summary>
		internal bool IsVisible { get; set; } = true;
		public override SchedulerHitInfo CalculateHitInfo(Point pt, SchedulerHitInfo nextHitInfo) {
			SchedulerHitInfo info = base.CalculateHitInfo(pt, nextHitInfo);
			// The base returns the very same nextHitInfo object when the point is not on this tab,
			// so reference equality means "no hit here".
			if (info == nextHitInfo)
				return nextHitInfo;

			// Any button hit in the panel is reported as HeaderTabCloseButton, with the base tab
			// hit kept as the parent info.
			BaseButtonInfo buttonInfo = ButtonsPanel.ViewInfo.CalcHitInfo(pt);
			if (buttonInfo != null) {
				return new SchedulerHitInfo((buttonInfo.Button as SchedulerButton).ButtonInfo, SchedulerHitTest.HeaderTabCloseButton, info);
			} else {
				return info;
			}
		}

		public override void CalcLayout(GraphicsCache cache, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			if (cache == null)
				Exceptions.ThrowArgumentException("cache", cache);
			if (preliminaryResult == null)
				Exceptions.ThrowArgumentException("preliminaryResult", preliminaryResult);

			// The preliminary result must come from CreatePreliminaryLayoutResultObject; any other
			// type makes this cast throw.
			SchedulerHeaderTabPreliminaryLayoutResult tabPrelResult = (SchedulerHeaderTabPreliminaryLayoutResult)preliminaryResult;
			SchedulerHeaderPainter painter = tabPrelResult.Painter;

			Point tabLocation = Bounds.Location;
			// Example: buttons 16 + text 60 + borders 2 + 2 + separator 1 + paddings 4 + 4 gives
			// 89, and a current width of 80 clamps it to 80, so a tab never grows here.
			int width = tabPrelResult.ButtonsSize.Width + tabPrelResult.TextSize.Width +
				GetLeftBorderWidth(painter) + GetRightBorderWidth(painter) +
				GetFullSeparatorWidth(painter) +
				tabPrelResult.ContentLeftPadding + tabPrelResult.ContentRightPadding;
			width = Math.Min(width, Bounds.Width);

			// The original location is kept, and the narrowed rectangle passes through the
			// painter's coordinate converter relative to the old Bounds.
			Bounds = painter.CoordConverter.Transform(Bounds, new Rectangle(tabLocation, new Size(width, Bounds.Height)));
			// Runs after Bounds is narrowed, so the base content layout works in the final tab
			// width.
			base.CalcLayout(cache, tabPrelResult);
		}

		internal Color GetForeColor() {
			return Appearance.HeaderCaption.ForeColor;
		}

		protected internal override SchedulerHeaderPreliminaryLayoutResult CreatePreliminaryLayoutResultObject() {
			return new SchedulerHeaderTabPreliminaryLayoutResult();
		}

		/// <summary>
		/// Leaves base image initialization out; CreateContentLayoutCalculator picks the tab
		/// calculator only while Image is null.
		/// </summary>
		protected override void InitializeHeaderImage() {
			return;
		}

		public override void AssignAppearance(BaseHeaderAppearance appearance) {
			Appearance = appearance;
		}

		/// <summary>
		/// Returns only the frame width (borders, separator and paddings), with no room for text or
		/// buttons; cache is only null-checked.
		/// </summary>
		internal int CalcMinimumWidth(GraphicsCache cache, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			if (cache == null)
				Exceptions.ThrowArgumentException("cache", cache);
			if (preliminaryResult == null)
				Exceptions.ThrowArgumentException("preliminaryResult", preliminaryResult);
			SchedulerHeaderPainter painter = preliminaryResult.Painter;
			return GetLeftBorderWidth(painter) + GetRightBorderWidth(painter) + GetFullSeparatorWidth(painter) + preliminaryResult.ContentLeftPadding + preliminaryResult.ContentRightPadding;
		}
		internal int CalcDesiredWidth(GraphicsCache cache, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			if (cache == null)
				Exceptions.ThrowArgumentException("cache", cache);
			if (preliminaryResult == null)
				Exceptions.ThrowArgumentException("preliminaryResult", preliminaryResult);
			SchedulerHeaderTabPreliminaryLayoutResult tabPrelResult = (SchedulerHeaderTabPreliminaryLayoutResult)preliminaryResult;
			SchedulerHeaderPainter painter = tabPrelResult.Painter;
			// The same sum CalcLayout uses, before it is clamped to the current width.
			return tabPrelResult.ButtonsSize.Width + tabPrelResult.TextSize.Width + GetLeftBorderWidth(painter) + GetRightBorderWidth(painter) + GetFullSeparatorWidth(painter) + tabPrelResult.ContentLeftPadding + tabPrelResult.ContentRightPadding;
		}

		protected internal override SchedulerHeaderContentLayoutCalculator CreateContentLayoutCalculator(SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			if (this.Image == null)
				return new SchedulerHeaderTabContentLayoutCalculator(this, preliminaryResult);
			return base.CreateContentLayoutCalculator(preliminaryResult);
		}
		protected internal override string CalcActualSkinElementName(bool hideSelection) {
			// hideSelection does not affect the result; only the first-tab flag does.
			if (IsFirst)
				return Skins.SchedulerSkins.SkinTabHeaderFirst;
			else
				return Skins.SchedulerSkins.SkinTabHeader;
		}
		protected internal override void CalculateIntermediateParameters(SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			base.CalculateIntermediateParameters(preliminaryResult);
			preliminaryResult.FixedHeaderHeight = Options.Height;
			preliminaryResult.FixedImageSize = Options.ImageSize;
			preliminaryResult.ImageAlign = Options.ImageAlign;
			preliminaryResult.ImageSizeMode = Options.ImageSizeMode;
			preliminaryResult.RotateCaption = Options.RotateCaption;
		}
		protected internal override bool RaiseCustomDrawEvent(GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) {
			// Cache is set only while the event runs and is cleared in finally, even if a handler
			// throws; without a provider the result is false.
			this.Cache = cache;
			try {
				CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(this, Bounds, defaultDrawDelegate);
				if (customDrawProvider != null)
					customDrawProvider.RaiseCustomDrawTabHeader(e);
				return e.Handled;
			} finally {
				this.Cache = null;
			}
		}
		protected override void CalculateHeaderAppearances(SchedulerHeaderPainter painter) {
			// Always uses the SkinTabHeader element, even for the first tab.
			SetAppearanceParameters(painter, Appearance.HeaderCaption, Skins.SchedulerSkins.SkinTabHeader);
		}
		protected override SchedulerHeader CreateCloneInstance() {
			// The clone shares this tab's appearance, options and view objects.
			return new SchedulerHeaderTab(Appearance, Options, View);
		}
		protected internal virtual int CalculateImageIndex() {
			// Selection wins over hot tracking: selected gives 2, hot tracked but not selected
			// gives 1, otherwise 0.
			if (IsSelected)
				return 2;
			else if (HotTrackedInternal)
				return 1;
			return 0;
		}
		protected internal override bool AllowHotTrack { get { return true; } }
	}
}
