using System;
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentStatusPainter
	/// <summary>
	/// Paints the status strip of appointments; its paddings are the space the strip keeps from the
	/// appointment's borders, normal and selected.
	/// </summary>
	public class AppointmentStatusPainter : ViewPainterBase {
		public AppointmentStatusPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>Set while the view is drawn into a bitmap, so that cached status images are made anew.</summary>
		internal bool IsInDirectXBitmapDrawing { get; set; }
		/// <summary>Whether strips are cut by the alpha of the skin's mask (the skin says so) rather than by its outline.</summary>
		protected internal bool NewMaskEngine { get; set; }
		protected internal virtual SkinPaddingEdges Padding { get { return new SkinPaddingEdges(); } }
		protected internal virtual SkinPaddingEdges SelectedPadding { get { return new SkinPaddingEdges(); } }
		/// <summary>The background strip in its back colour framed in its border colour, then the foreground strip in the status's brush.</summary>
		protected internal virtual void Draw(GraphicsCache cache, AppointmentViewInfoStatusItem item) {
			AppointmentStatusViewInfo background = item.BackgroundViewInfo;
			if (background.Bounds.Width <= 0 || background.Bounds.Height <= 0)
				return;
			cache.FillRectangle(background.ActualColor.IsEmpty ? Color.White : background.ActualColor, background.Bounds);
			AppointmentStatusViewInfo foreground = item.ForegroundViewInfo;
			if (foreground.Status != null && foreground.Bounds.Height > 0)
				cache.FillRectangle(foreground.Brush, foreground.Bounds);
			cache.FillRectangle(background.BorderColor, RectUtils.GetRightSideRect(background.Bounds, 1));
		}
		/// <summary>Keeps the status image of the item for the next paint; plain painters draw no images.</summary>
		protected internal virtual void CacheStatusImage(AppointmentViewInfoStatusItem statusItem) {
		}
	}
	#endregion
	#region AppointmentPainter
	/// <summary>
	/// Paints appointment boxes: background in the appointment's appearance, borders, and the items
	/// laid out inside (texts, images, lines); gives the paddings and spacings that the layout
	/// calculators keep around and between appointments.
	/// </summary>
	public class AppointmentPainter : BorderObjectPainter, IViewInfoItemPainter {
		static readonly Color DefaultBorderColor = Color.FromArgb(93, 140, 201);
		AppointmentStatusPainter statusPainter;
		public AppointmentPainter(bool isRightToLeft)
			: base(isRightToLeft) {
			this.statusPainter = CreateStatusPainter();
		}
		#region Properties
		public AppointmentStatusPainter StatusPainter { get { return statusPainter; } }
		/// <summary>The HTML text source lent to this painter while a caller draws through it; null otherwise.</summary>
		internal ISupportHtmlText SupportHtmlText { get; set; }
		/// <summary>The appointments source lent to this painter while a caller draws through it; null otherwise.</summary>
		internal ISupportAppointments SupportAppointments { get; set; }
		/// <summary>Space between a cell's left and right edges and the appointments in it.</summary>
		public virtual int LeftPadding { get { return 2; } }
		public virtual int RightPadding { get { return 2; } }
		/// <summary>Space above the first and below the last appointment of a cell.</summary>
		public virtual int TopPadding { get { return 1; } }
		public virtual int BottomPadding { get { return 1; } }
		/// <summary>Space between appointments placed one above the other, and side by side.</summary>
		public virtual int VerticalInterspacing { get { return 1; } }
		public virtual int HorizontalInterspacing { get { return 2; } }
		/// <summary>Least space kept between an appointment's edges and its content.</summary>
		public virtual int ContentHorizontalGap { get { return 2; } }
		/// <summary>Space kept free at the top and bottom of a time cell column.</summary>
		public virtual int TopCellMargin { get { return 0; } }
		public virtual int BottomCellMargin { get { return 0; } }
		public virtual bool ShowAppointmentShadow { get { return false; } }
		public virtual int RightShadowSize { get { return ShowAppointmentShadow ? 2 : 0; } }
		public virtual int BottomShadowSize { get { return ShowAppointmentShadow ? 2 : 0; } }
		public virtual bool HighlightLongAppointments { get { return false; } }
		/// <summary>Width of a status strip at an appointment's side, height of one along its top.</summary>
		public virtual int VerticalStatusLineWidth { get { return 5; } }
		public virtual int HorizontalStatusLineHeight { get { return 5; } }
		/// <summary>Whether boxes keep the skin elements they are painted with between paints; a plain painter paints none.</summary>
		public virtual bool ShouldCacheSkinElementInfos { get { return false; } }
		/// <summary>The skin elements the box is painted with, in its colours; a plain painter has none.</summary>
		internal virtual AppointmentViewInfoSkinElementInfoCache PrepareSkinElementInfoCache(AppointmentViewInfo viewInfo, DevExpress.PeldaTia.Native.ColoredSkinElementCache cache) {
			return null;
		}
		/// <summary>Whether the painter can recolour a box's text to stand out on its background.</summary>
		public virtual bool CanAdjustForeColor { get { return false; } }
		#endregion
		protected virtual AppointmentStatusPainter CreateStatusPainter() {
			return new AppointmentStatusPainter(IsRightToLeft);
		}
		#region Borders and paddings
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) { return 1; }
		public override int GetRightBorderWidth(BorderObjectViewInfo viewInfo) { return 1; }
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) { return 1; }
		public override int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) { return 1; }
		/// <summary>Space between the borders and the items inside, on each side.</summary>
		public virtual int GetLeftContentPadding(AppointmentViewInfo viewInfo) { return 2; }
		public virtual int GetRightContentPadding(AppointmentViewInfo viewInfo) { return 2; }
		public virtual int GetTopContentPadding(AppointmentViewInfo viewInfo) { return 1; }
		public virtual int GetBottomContentPadding(AppointmentViewInfo viewInfo) { return 1; }
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			cache.FillRectangle(GetBorderBrush(cache, viewInfo), viewInfo.LeftBorderBounds);
		}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			cache.FillRectangle(GetBorderBrush(cache, viewInfo), viewInfo.TopBorderBounds);
		}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			cache.FillRectangle(GetBorderBrush(cache, viewInfo), viewInfo.RightBorderBounds);
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			cache.FillRectangle(GetBorderBrush(cache, viewInfo), viewInfo.BottomBorderBounds);
		}
		/// <summary>The appearance's border colour; a selected appointment's border is drawn dark.</summary>
		protected virtual Brush GetBorderBrush(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			AppointmentViewInfo appointmentViewInfo = viewInfo as AppointmentViewInfo;
			if (viewInfo.Selected)
				return cache.GetSolidBrush(SystemColors.ControlText);
			Color color = appointmentViewInfo != null && appointmentViewInfo.Appearance != null ? appointmentViewInfo.Appearance.GetBorderColor() : Color.Empty;
			return cache.GetSolidBrush(color.IsEmpty ? DefaultBorderColor : color);
		}
		#endregion
		#region DrawAppointments
		/// <summary>Unselected appointments first, so that selected ones lie on top.</summary>
		protected internal virtual void DrawAppointments(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			DrawAppointments(cache, viewInfo, ProcessAppointmentType.NotSelected);
			DrawAppointments(cache, viewInfo, ProcessAppointmentType.Selected);
		}
		/// <summary>The appointments of the containers given, unselected ones first.</summary>
		protected internal virtual void DrawAppointments(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerViewCellContainerCollection containers) {
			ISupportCustomDraw customDrawProvider = viewInfo.View.Control;
			foreach (ProcessAppointmentType selection in new ProcessAppointmentType[] { ProcessAppointmentType.NotSelected, ProcessAppointmentType.Selected })
				foreach (SchedulerViewCellContainer container in containers) {
					lock (container.AppointmentViewInfos)
						DrawAppointmentsWithoutScrolling(cache, FilterBySelection(container.AppointmentViewInfos, selection), customDrawProvider);
				}
		}
		/// <summary>The appointments of each of the view's cell containers that match the selection kind.</summary>
		protected internal virtual void DrawAppointments(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ProcessAppointmentType selection) {
			ISupportCustomDraw customDrawProvider = viewInfo.View.Control;
			foreach (SchedulerViewCellContainer container in viewInfo.CellContainers) {
				lock (container.AppointmentViewInfos)
					DrawAppointmentsWithoutScrolling(cache, FilterBySelection(container.AppointmentViewInfos, selection), customDrawProvider);
			}
		}
		protected static AppointmentViewInfoCollection FilterBySelection(AppointmentViewInfoCollection viewInfos, ProcessAppointmentType selection) {
			AppointmentViewInfoCollection result = new AppointmentViewInfoCollection();
			int count = viewInfos.Count;
			for (int i = 0; i < count; i++) {
				AppointmentViewInfo viewInfo = viewInfos[i];
				if (selection == ProcessAppointmentType.All || viewInfo.Selected == (selection == ProcessAppointmentType.Selected))
					result.Add(viewInfo);
			}
			return result;
		}
		/// <summary>Draws the appointments at their bounds as laid out, each clipped to its box.</summary>
		protected internal virtual void DrawAppointmentsWithoutScrolling(GraphicsCache cache, AppointmentViewInfoCollection viewInfos, ISupportCustomDraw customDrawProvider) {
			int count = viewInfos.Count;
			for (int i = 0; i < count; i++)
				DrawAppointment(cache, viewInfos[i], customDrawProvider);
		}
		/// <summary>
		/// Raises the custom draw event first; where no handler draws the appointment, paints its
		/// background, borders and items. A box of no size is skipped.
		/// </summary>
		public virtual void DrawAppointment(GraphicsCache cache, AppointmentViewInfo viewInfo, ISupportCustomDraw customDrawProvider) {
			if (viewInfo.Bounds.Width <= 0 || viewInfo.Bounds.Height <= 0)
				return;
			DefaultDrawDelegate defaultDraw = () => DrawAppointmentCore(cache, viewInfo);
			if (viewInfo.RaiseCustomDrawEvent(cache, customDrawProvider, defaultDraw))
				return;
			defaultDraw();
		}
		/// <summary>Draws the appointment where its container scrolls it to with useScrolling, else at its laid-out bounds.</summary>
		public void DrawAppointment(GraphicsCache cache, AppointmentViewInfo viewInfo, ISupportCustomDraw customDrawProvider, bool useScrolling) {
			Rectangle visualBounds = viewInfo.GetVisualBounds();
			int dx = useScrolling ? visualBounds.X - viewInfo.Bounds.X : 0;
			int dy = useScrolling ? visualBounds.Y - viewInfo.Bounds.Y : 0;
			cache.TranslateTransform(dx, dy);
			try {
				DrawAppointment(cache, viewInfo, customDrawProvider);
			}
			finally {
				cache.TranslateTransform(-dx, -dy);
			}
		}
		protected virtual void DrawAppointmentCore(GraphicsCache cache, AppointmentViewInfo viewInfo) {
			GraphicsClipState clipState = cache.SaveAndSetClip(viewInfo.Bounds, true);
			try {
				DrawBackgroundContent(cache, viewInfo);
				DrawItems(cache, viewInfo.StatusItems);
				DrawBorders(cache, viewInfo);
				DrawItems(cache, viewInfo.Items);
			}
			finally {
				cache.RestoreClipRelease(clipState);
			}
		}
		/// <summary>Fills the box within its borders with the appearance's back colour (white where it has none).</summary>
		protected virtual void DrawBackgroundContent(GraphicsCache cache, AppointmentViewInfo viewInfo) {
			Color color = viewInfo.Appearance != null ? viewInfo.Appearance.GetBackColor() : Color.Empty;
			cache.FillRectangle(color.IsEmpty ? Color.White : color, viewInfo.Bounds);
		}
		protected virtual void DrawItems(GraphicsCache cache, ViewInfoItemCollection items) {
			if (items == null)
				return;
			int count = items.Count;
			for (int i = 0; i < count; i++)
				items[i].Draw(cache, this);
		}
		#endregion
		#region IViewInfoItemPainter implementation
		public virtual void DrawTextItem(GraphicsCache cache, ViewInfoTextItem item) {
			AppearanceObject appearance = item.Appearance;
			Color foreColor = appearance.GetForeColor();
			cache.DrawString(item.Text, appearance.GetFont(), cache.GetSolidBrush(foreColor.IsEmpty ? SystemColors.WindowText : foreColor), item.Bounds, appearance.GetStringFormat());
		}
		public virtual void DrawVerticalTextItem(GraphicsCache cache, ViewInfoVerticalTextItem item) {
			AppearanceObject appearance = item.Appearance;
			Color foreColor = appearance.GetForeColor();
			using (StringFormat format = new StringFormat(appearance.GetStringFormat()) { FormatFlags = StringFormatFlags.DirectionVertical })
				cache.DrawString(item.Text, appearance.GetFont(), cache.GetSolidBrush(foreColor.IsEmpty ? SystemColors.WindowText : foreColor), item.Bounds, format);
		}
		public virtual void DrawImageItem(GraphicsCache cache, ViewInfoImageItem item) {
			if (item.Image != null)
				cache.DrawImage(item.Image, item.Bounds.Location);
		}
		public virtual void DrawHorizontalLineItem(GraphicsCache cache, ViewInfoHorizontalLineItem item) {
			Color color = item.Appearance.GetForeColor();
			cache.FillRectangle(color.IsEmpty ? SystemColors.ControlDark : color, item.Bounds);
		}
		#endregion
	}
	#endregion
}
