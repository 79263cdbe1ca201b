using System;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;
using DevExpress.PeldaTia.Services;

namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentContentLayoutCalculator
	/// <summary>
	/// Works out what an appointment box shows inside its bounds, in two steps: the preliminary
	/// one gives the box its colours, status and items (the images InitAppointmentImages gives, the
	/// text its helper makes as InitAppointmentDisplayText leaves it), measured where the box has
	/// bounds already; the final one, once the box has its bounds, its borders and inner bounds,
	/// the status strip along the side StatusAlignment names, the images in a row and the text in
	/// the rest; then AppointmentViewInfoCustomizing may change the box. The continue-arrow images come from the product's image resources,
	/// which are not shipped: none is found.
	/// </summary>
	public abstract class AppointmentContentLayoutCalculator : IAppointmentContentCustomization {
		readonly ISupportAppointments viewInfo;
		readonly AppointmentPainter painter;
		AppointmentContentCalculatorHelper helper;
		protected AppointmentContentLayoutCalculator(ISupportAppointments viewInfo, AppointmentPainter painter) {
			Guard.ArgumentNotNull(viewInfo, "viewInfo");
			this.viewInfo = viewInfo;
			this.painter = painter;
		}
		public ISupportAppointments ViewInfo { get { return viewInfo; } }
		public AppointmentPainter Painter { get { return painter; } }
		SchedulerViewInfoBase SchedulerViewInfo { get { return viewInfo as SchedulerViewInfoBase; } }
		protected internal virtual AppointmentStatusDisplayType StatusDisplayType {
			get { return SchedulerViewInfo != null ? SchedulerViewInfo.AppointmentDisplayOptions.StatusDisplayType : AppointmentStatusDisplayType.Never; }
		}
		protected internal bool ShowAppointmentStatusVertically {
			get { return SchedulerViewInfo != null && SchedulerViewInfo.ShowHorizontalAppointmentStatusVertically; }
		}
		protected internal IAppointmentFormatStringService FormatProvider { get { return viewInfo.GetFormatStringProvider(); } }
		/// <summary>The side of the box its status strip runs along.</summary>
		protected internal virtual ViewInfoItemAlignment StatusAlignment { get { return ViewInfoItemAlignment.Left; } }
		protected internal AppointmentContentCalculatorHelper Helper {
			get {
				if (helper == null)
					helper = CreateContentLayoutCalculatorHelper();
				return helper;
			}
		}
		protected internal virtual AppointmentContentCalculatorHelper CreateContentLayoutCalculatorHelper() {
			return new AppointmentContentCalculatorHelper(viewInfo, StatusDisplayType, FormatProvider);
		}
		public static Image GetArrowImage(string name) {
			return null;
		}
		public static SvgImage GetArrowImageSvg(string name) {
			return null;
		}
		/// <summary>Both steps at once, for a box that already has its bounds.</summary>
		public virtual void CalculateContentLayout(AppointmentViewInfo viewInfo) {
			CalculatePreliminaryContentLayout(null, viewInfo);
			CalculateFinalContentLayout(null, viewInfo);
		}
		public event AppointmentImagesEventHandler InitAppointmentImages;
		public event AppointmentViewInfoCustomizingEventHandler AppointmentViewInfoCustomizing;
		public event AppointmentDisplayTextEventHandler InitAppointmentDisplayText;
		public virtual void CalculatePreliminaryContentLayout(GraphicsCache cache, AppointmentViewInfo aptViewInfo) {
			CalculateViewInfoProperties(aptViewInfo);
			aptViewInfo.Items.Clear();
			AppointmentImageInfoCollection images = new AppointmentImageInfoCollection(ViewInfo.AppointmentImageProvider);
			if (InitAppointmentImages != null)
				InitAppointmentImages(this, new AppointmentImagesEventArgs(aptViewInfo, images));
			AppointmentImageInfoCollection.FillImageItems(images, aptViewInfo.Items, null);
			ViewInfoTextItem textItem = Helper.CreateTextItem(aptViewInfo);
			if (InitAppointmentDisplayText != null) {
				AppointmentDisplayTextEventArgs e = new AppointmentDisplayTextEventArgs(aptViewInfo, textItem.Text);
				InitAppointmentDisplayText(this, e);
				textItem.Text = e.Text;
			}
			aptViewInfo.Items.Add(textItem);
			// A box that already has bounds gets its items measured within them, so that boxes as
			// high as their content can be measured from their items.
			if (cache != null && !aptViewInfo.Bounds.IsEmpty)
				CalculateItemsLayout(cache, aptViewInfo);
		}
		public virtual void CalculateFinalContentLayout(GraphicsCache cache, AppointmentViewInfo aptViewInfo) {
			CalculateItemsLayout(cache, aptViewInfo);
			if (AppointmentViewInfoCustomizing != null)
				AppointmentViewInfoCustomizing(this, new AppointmentViewInfoCustomizingEventArgs(aptViewInfo));
		}
		void CalculateItemsLayout(GraphicsCache cache, AppointmentViewInfo aptViewInfo) {
			CalculateViewInfoBounds(aptViewInfo);
			Rectangle contentBounds = aptViewInfo.CalcContentBounds(Painter);
			aptViewInfo.StatusItems.Clear();
			if (aptViewInfo.Status != null && CalculateAppointmentStatusSize(aptViewInfo) > 0) {
				AppointmentViewInfoStatusItem statusItem = CreateStatusItem(aptViewInfo);
				OffsetStatusItemVertically(aptViewInfo, statusItem);
				aptViewInfo.StatusItems.Add(statusItem);
				contentBounds = ExcludeStatusBounds(contentBounds, statusItem.Bounds);
			}
			foreach (ViewInfoItem item in aptViewInfo.Items) {
				if (item is ViewInfoTextItem)
					continue;
				item.ApplyLayout(item.CalculateLayout(cache, contentBounds));
				contentBounds = Rectangle.FromLTRB(Math.Min(contentBounds.Right, item.Bounds.Right + 2), contentBounds.Top, contentBounds.Right, contentBounds.Bottom);
			}
			foreach (ViewInfoTextItem textItem in aptViewInfo.Items.OfType<ViewInfoTextItem>())
				textItem.ApplyLayout(textItem.CalculateLayout(cache, contentBounds));
		}
		/// <summary>The box's appearance (the view's, in its label's colour), its resource's colour and its status.</summary>
		protected internal virtual void CalculateViewInfoProperties(AppointmentViewInfo aptViewInfo) {
			aptViewInfo.Appearance.Assign(ViewInfo.AppointmentAppearance);
			aptViewInfo.LabelColor = ViewInfo.GetLabelColor(aptViewInfo.Appointment.LabelKey);
			if (!aptViewInfo.LabelColor.IsEmpty)
				aptViewInfo.Appearance.BackColor = aptViewInfo.LabelColor;
			aptViewInfo.Status = ViewInfo.GetStatus(aptViewInfo.Appointment.StatusKey);
		}
		/// <summary>The box's border bounds as the painter draws them, and its inner bounds.</summary>
		protected internal virtual void CalculateViewInfoBounds(AppointmentViewInfo aptViewInfo) {
			aptViewInfo.CalcBorderBounds(Painter);
			RecalcInnerBounds(aptViewInfo);
		}
		/// <summary>The box less its borders.</summary>
		public void RecalcInnerBounds(AppointmentViewInfo aptViewInfo) {
			Rectangle bounds = aptViewInfo.Bounds;
			int left = aptViewInfo.LeftBorderBounds.IsEmpty ? bounds.Left : aptViewInfo.LeftBorderBounds.Right;
			int top = aptViewInfo.TopBorderBounds.IsEmpty ? bounds.Top : aptViewInfo.TopBorderBounds.Bottom;
			int right = aptViewInfo.RightBorderBounds.IsEmpty ? bounds.Right : aptViewInfo.RightBorderBounds.Left;
			int bottom = aptViewInfo.BottomBorderBounds.IsEmpty ? bounds.Bottom : aptViewInfo.BottomBorderBounds.Top;
			aptViewInfo.InnerBounds = Rectangle.FromLTRB(left, top, Math.Max(left, right), Math.Max(top, bottom));
		}
		/// <summary>How much room the status strip takes across the side it runs along; none when statuses are not shown.</summary>
		public int CalculateAppointmentStatusSize(AppointmentViewInfo aptViewInfo) {
			if (StatusDisplayType == AppointmentStatusDisplayType.Never || StatusDisplayType == AppointmentStatusDisplayType.None)
				return 0;
			if (StatusAlignment == ViewInfoItemAlignment.Left || StatusAlignment == ViewInfoItemAlignment.Right)
				return Painter.VerticalStatusLineWidth;
			return Painter.HorizontalStatusLineHeight;
		}
		/// <summary>Moves a strip along the box's height; a strip keeps where it was laid unless a view says otherwise.</summary>
		protected internal virtual void OffsetStatusItemVertically(AppointmentViewInfo aptViewInfo, AppointmentViewInfoStatusItem statusItem) {
		}
		/// <summary>
		/// The strip along the StatusAlignment side of the inner bounds; the foreground, in the
		/// status's colour, covers the whole strip, or (Appointment) only the part that stands for the
		/// appointment's own time within the box's interval.
		/// </summary>
		AppointmentViewInfoStatusItem CreateStatusItem(AppointmentViewInfo aptViewInfo) {
			Rectangle inner = aptViewInfo.InnerBounds;
			int size = CalculateAppointmentStatusSize(aptViewInfo);
			bool vertical = StatusAlignment == ViewInfoItemAlignment.Left || StatusAlignment == ViewInfoItemAlignment.Right;
			Rectangle strip;
			switch (StatusAlignment) {
				case ViewInfoItemAlignment.Right: strip = Rectangle.FromLTRB(Math.Max(inner.Left, inner.Right - size), inner.Top, inner.Right, inner.Bottom); break;
				case ViewInfoItemAlignment.Bottom: strip = Rectangle.FromLTRB(inner.Left, Math.Max(inner.Top, inner.Bottom - size), inner.Right, inner.Bottom); break;
				case ViewInfoItemAlignment.Top: strip = new Rectangle(inner.Left, inner.Top, inner.Width, Math.Min(inner.Height, size)); break;
				default: strip = new Rectangle(inner.Left, inner.Top, Math.Min(inner.Width, size), inner.Height); break;
			}
			Color borderColor = aptViewInfo.Appearance.GetBorderColor();
			AppointmentStatusViewInfo background = new AppointmentStatusViewInfo(aptViewInfo.Status, borderColor) { Bounds = strip, ActualColor = Color.White, IsVerticalStatus = vertical };
			AppointmentStatusViewInfo foreground = new AppointmentStatusViewInfo(aptViewInfo.Status, borderColor) { Bounds = strip, IsVerticalStatus = vertical };
			if (StatusDisplayType == AppointmentStatusDisplayType.Appointment)
				foreground.Bounds = vertical ? AppointmentTimeScaleHelper.ScaleRectangleVertically(strip, aptViewInfo.Interval, aptViewInfo.AppointmentInterval) : AppointmentTimeScaleHelper.ScaleRectangleHorizontally(strip, aptViewInfo.Interval, aptViewInfo.AppointmentInterval);
			return new AppointmentViewInfoStatusItem(background, foreground);
		}
		Rectangle ExcludeStatusBounds(Rectangle contentBounds, Rectangle status) {
			switch (StatusAlignment) {
				case ViewInfoItemAlignment.Right: return Rectangle.FromLTRB(contentBounds.Left, contentBounds.Top, Math.Max(contentBounds.Left, Math.Min(contentBounds.Right, status.Left - 2)), contentBounds.Bottom);
				case ViewInfoItemAlignment.Top: return Rectangle.FromLTRB(contentBounds.Left, Math.Min(contentBounds.Bottom, Math.Max(contentBounds.Top, status.Bottom)), contentBounds.Right, contentBounds.Bottom);
				case ViewInfoItemAlignment.Bottom: return Rectangle.FromLTRB(contentBounds.Left, contentBounds.Top, contentBounds.Right, Math.Max(contentBounds.Top, Math.Min(contentBounds.Bottom, status.Top)));
				default: return Rectangle.FromLTRB(Math.Min(contentBounds.Right, Math.Max(contentBounds.Left, status.Right + 2)), contentBounds.Top, contentBounds.Right, contentBounds.Bottom);
			}
		}
	}
	#endregion
	#region HorizontalAppointmentContentLayoutCalculator
	/// <summary>The content of boxes laid across a row of cells (weeks, months, timelines): the status runs along the top unless shown vertically.</summary>
	public class HorizontalAppointmentContentLayoutCalculator : AppointmentContentLayoutCalculator {
		public HorizontalAppointmentContentLayoutCalculator(ISupportAppointments viewInfo, AppointmentPainter painter)
			: base(viewInfo, painter) {
		}
		protected internal override ViewInfoItemAlignment StatusAlignment {
			get { return ShowAppointmentStatusVertically ? ViewInfoItemAlignment.Left : ViewInfoItemAlignment.Top; }
		}
	}
	#endregion
	#region AppointmentContentCalculatorHelper
	/// <summary>
	/// Makes the text a box shows: its subject, and its location in brackets where it has one; the
	/// text wraps within the box.
	/// </summary>
	public class AppointmentContentCalculatorHelper {
		public AppointmentContentCalculatorHelper(ISupportAppointments viewInfo, AppointmentStatusDisplayType statusDisplayType, IAppointmentFormatStringService formatProvider) {
			ViewInfo = viewInfo;
			StatusDisplayType = statusDisplayType;
			FormatProvider = formatProvider;
		}
		public ISupportAppointments ViewInfo { get; private set; }
		public AppointmentStatusDisplayType StatusDisplayType { get; private set; }
		public IAppointmentFormatStringService FormatProvider { get; private set; }
		protected internal virtual WordWrap TextWrap { get { return WordWrap.Wrap; } }
		protected internal virtual ViewInfoTextItem CreateTextItem(AppointmentViewInfo aptViewInfo) {
			Appointment appointment = aptViewInfo.Appointment;
			string text = appointment.Subject ?? string.Empty;
			if (!String.IsNullOrEmpty(appointment.Location))
				text = text.Length > 0 ? text + " (" + appointment.Location + ")" : appointment.Location;
			ViewInfoHorizontalTextItem item = new ViewInfoHorizontalTextItem { Text = text };
			item.Appearance.Assign(aptViewInfo.Appearance);
			item.Appearance.TextOptions.WordWrap = TextWrap;
			item.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
			return item;
		}
	}
	#endregion
	#region TimelineAppointmentContentLayoutCalculatorHelper
	/// <summary>The text of a timeline bar: one line, cut with an ellipsis where the bar is short.</summary>
	public class TimelineAppointmentContentLayoutCalculatorHelper : AppointmentContentCalculatorHelper {
		public TimelineAppointmentContentLayoutCalculatorHelper(ISupportAppointments viewInfo, AppointmentStatusDisplayType statusDisplayType, IAppointmentFormatStringService formatProvider)
			: base(viewInfo, statusDisplayType, formatProvider) {
		}
		protected internal override WordWrap TextWrap { get { return WordWrap.NoWrap; } }
	}
	#endregion
}
