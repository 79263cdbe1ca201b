/*
 * View info base for scheduler cells that carry four borders and an optional today highlight.
 * CalcBorderBounds asks a BorderObjectPainter for each side's thickness, choosing between its
 * border and no-border widths by the Has flags, and cuts strips off OriginalBounds.
 * CalculateTodayAdornerCore decides whether the cell's start date is today in client time. If so,
 * it derives fill and border colors from the skin and a clip rectangle from the view, and the
 * painter reads these when drawing.
 */
using System.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Paint;
using DevExpress.Skins;
using DevExpress.PeldaTia.Outlook;
using System.Drawing.Imaging;
namespace DevExpress.PeldaTia.Drawing {
	public abstract class BorderObjectViewInfo : SelectableIntervalViewInfo {
		#region Fields
		Rectangle leftBorderBounds;
		Rectangle rightBorderBounds;
		Rectangle topBorderBounds;
		Rectangle bottomBorderBounds;
		bool hasTopBorder, hasBottomBorder, hasLeftBorder, hasRightBorder;
		#endregion
		#region Properties
		public Rectangle LeftBorderBounds { get { return leftBorderBounds; } set { leftBorderBounds = value; } }
		public Rectangle RightBorderBounds { get { return rightBorderBounds; } set { rightBorderBounds = value; } }
		public Rectangle TopBorderBounds { get { return topBorderBounds; } set { topBorderBounds = value; } }
		public Rectangle BottomBorderBounds { get { return bottomBorderBounds; } set { bottomBorderBounds = value; } }
		/// <summary>
		/// The Scroll variants shift each border up by ScrollOffset. A left border at Y 100 with an
		/// offset of 30 is reported at Y 70.
		/// </summary>
		public Rectangle ScrollLeftBorderBounds { get { return new Rectangle(LeftBorderBounds.X, LeftBorderBounds.Y - ScrollOffset, LeftBorderBounds.Width, LeftBorderBounds.Height); } }
		public Rectangle ScrollTopBorderBounds { get { return new Rectangle(TopBorderBounds.X, TopBorderBounds.Y - ScrollOffset, TopBorderBounds.Width, TopBorderBounds.Height); } }
		public Rectangle ScrollRightBorderBounds { get { return new Rectangle(RightBorderBounds.X, RightBorderBounds.Y - ScrollOffset, RightBorderBounds.Width, RightBorderBounds.Height); } }
		public Rectangle ScrollBottomBorderBounds { get { return new Rectangle(BottomBorderBounds.X, BottomBorderBounds.Y - ScrollOffset, BottomBorderBounds.Width, BottomBorderBounds.Height); } }
		public bool HasTopBorder { get { return hasTopBorder; } set { hasTopBorder = value; } }
		public bool HasBottomBorder { get { return hasBottomBorder; } set { hasBottomBorder = value; } }
		public bool HasLeftBorder { get { return hasLeftBorder; } set { hasLeftBorder = value; } }
		public bool HasRightBorder { get { return hasRightBorder; } set { hasRightBorder = value; } }
		/// <summary>
		/// Hit testing uses ScrollBounds rather than Bounds.
		/// </summary>
		public override Rectangle HitTestBounds { get { return ScrollBounds; } }
		#endregion
		/// <summary>
		/// Must run after the Has flags are set, since each thickness depends on them. DrawBorders
		/// then skips any strip this leaves with zero thickness.
		/// </summary>
		protected internal virtual void CalcBorderBounds(BorderObjectPainter painter) {
			this.leftBorderBounds = CalcLeftBorderBounds(painter);
			this.rightBorderBounds = CalcRightBorderBounds(painter);
			this.topBorderBounds = CalcTopBorderBounds(painter);
			this.bottomBorderBounds = CalcBottomBorderBounds(painter);
		}
		/// <summary>
		/// A false flag does not mean zero thickness: the painter's no-border width is used
		/// instead.
		/// </summary>
		protected int GetLeftBorderWidth(BorderObjectPainter painter) {
			if (!HasLeftBorder)
				return painter.GetNoLeftBorderWidth(this);
			else
				return painter.GetLeftBorderWidth(this);
		}
		protected internal virtual Rectangle CalcLeftBorderBounds(BorderObjectPainter painter) {
			int width = GetLeftBorderWidth(painter);
			// Left and right strips pass through the painter's coordinate converter relative to
			// OriginalBounds, while top and bottom strips are returned as cut.
			Rectangle res = RectUtils.GetLeftSideRect(OriginalBounds, width);
			return painter.CoordConverter.Transform(OriginalBounds, res);
		}
		protected int GetRightBorderWidth(BorderObjectPainter painter) {
			if (!HasRightBorder)
				return painter.GetNoRightBorderWidth(this);
			else
				return painter.GetRightBorderWidth(this);
		}
		protected internal virtual Rectangle CalcRightBorderBounds(BorderObjectPainter painter) {
			int width = GetRightBorderWidth(painter);
			Rectangle res = RectUtils.GetRightSideRect(OriginalBounds, width);
			return painter.CoordConverter.Transform(OriginalBounds, res);
		}
		protected int GetTopBorderWidth(BorderObjectPainter painter) {
			if (!HasTopBorder)
				return painter.GetNoTopBorderWidth(this);
			else
				return painter.GetTopBorderWidth(this);
		}
		protected internal virtual Rectangle CalcTopBorderBounds(BorderObjectPainter painter) {
			int height = GetTopBorderWidth(painter);
			return RectUtils.GetTopSideRect(OriginalBounds, height);
		}
		int GetBottomBorderWidth(BorderObjectPainter painter) {
			if (!HasBottomBorder)
				return painter.GetNoBottomBorderWidth(this);
			else
				return painter.GetBottomBorderWidth(this);
		}
		protected internal virtual Rectangle CalcBottomBorderBounds(BorderObjectPainter painter) {
			int height = GetBottomBorderWidth(painter);
			return RectUtils.GetBottomSideRect(OriginalBounds, height);
		}
		protected internal virtual Rectangle GetHighlightTodayLeftBorderBounds(BorderObjectPainter painter) {
			return Bounds;
		}
		/// <summary>
		/// Top grows Bounds by one scaled pixel above and below, so with a scale of 1, (0,0,50,20)
		/// becomes (0,-1,50,22). Right grows by one pixel to the left and right in the same way,
		/// and left and bottom keep Bounds.
		/// </summary>
		protected internal virtual Rectangle GetHighlightTodayTopBorderBounds(BorderObjectPainter painter) {
			var inflateVal = painter.ScaleDPI.ScaleVertical(1);
			return Rectangle.Inflate(Bounds, 0, inflateVal);
		}
		protected internal virtual Rectangle GetHighlightTodayRightBorderBounds(BorderObjectPainter painter) {
			var inflateVal = painter.ScaleDPI.ScaleHorizontal(1);
			return Rectangle.Inflate(Bounds, inflateVal, 0);
		}
		protected internal virtual Rectangle GetHighlightTodayBottomBorderBounds(BorderObjectPainter painter) {
			return Bounds;
		}
		/// <summary>
		/// Set by CalculateTodayAdornerCore. The painter draws no highlight while it is false.
		/// </summary>
		public bool CanHighlightToday { get; set; }
		/// <summary>
		/// Subclasses can return false to stop the background fill while the highlight borders are
		/// still drawn.
		/// </summary>
		protected internal virtual bool AllowDrawBackgroundBelowHighlightToday { get { return true; } }
		protected internal virtual bool AllowDrawHighlightTodayBackground { get { return true; } }
		public Color TodayHighlightColor { get; set; }
		public Color TodayHighlightBorderColor { get; set; }
		public System.Drawing.Rectangle HighlightTodayClipBounds { get; set; }
		public virtual void CalculateTodayAdornerCore(SchedulerViewBase view) {
			// The flag is set before the early return, but the colors and clip bounds keep their
			// previous values when it is false.
			CanHighlightToday = CalcCanHighlightToday(view);
			if (!CanHighlightToday) 
			{
				return;
			}
			var userLaF = view.Control.LookAndFeel;
			var skin = SchedulerSkins.GetSkin(userLaF);
			// The hue is the resource's color when the view allows it. Otherwise it is the skin's
			// default highlight color, falling back to Color.Empty.
			var color = view.CanUseResourceColorForHighlightTodayDate ? view.GetResourceColor(Resource.Id) : SchedulerSkins.GetSkin(userLaF).Properties.GetColor(SchedulerSkins.DefaultHighlightTodayColor, Color.Empty);
			var baseColor = SchedulerSkins.GetSkin(userLaF).Properties.GetColor(SchedulerSkins.BaseHighlightTodayColor, Color.White);
			var maskColor = SchedulerSkins.GetSkin(userLaF).Properties.GetColor(SchedulerSkins.MaskHighlightTodayColor, Color.White);
			var maskBorderColor = SchedulerSkins.GetSkin(userLaF).Properties.GetColor(SchedulerSkins.MaskHighlightTodayBorderColor, Color.White);
			// Opacities default to 45 and 255 when the skin lacks them, so the fill is about 18
			// percent opaque while the border is solid.
			var maskAlpha = SchedulerSkins.GetSkin(userLaF).Properties.GetInteger(SchedulerSkins.MaskHighlightTodayOpacity, 45);
			var maskBorderAlpha = SchedulerSkins.GetSkin(userLaF).Properties.GetInteger(SchedulerSkins.MaskHighlightTodayBorderOpacity, 255);
			// Each mask color is recolored by the hue before its alpha is applied, so the fill and
			// the border are tinted the same way.
			TodayHighlightColor = Color.FromArgb(maskAlpha, CalcHighlightTodayColor(skin, baseColor, maskColor, color));
			TodayHighlightBorderColor = Color.FromArgb(maskBorderAlpha, CalcHighlightTodayColor(skin, baseColor, maskBorderColor, color));
			HighlightTodayClipBounds = view.GetHighlightTodayDateClipBounds(this);
		}
		/// <summary>
		/// Builds a color matrix from baseColor and color, then applies it to maskColor through the
		/// skin element colorer.
		/// </summary>
		protected Color CalcHighlightTodayColor(Skin skin, Color baseColor, Color maskColor, Color color) {
			ColorMatrix colorMatrix = XPaint.GetColorMatrix(baseColor, color);
			return SkinElementColorer.ApplyColorTransform(maskColor, colorMatrix);
		}
		protected virtual bool CalcCanHighlightToday(SchedulerViewBase view) {
			// Requires both the view's support flag and a start date equal to today.
			return view.SupportHighlightTodayDate && this.IsTodayDate(view);
		}
		protected bool IsTodayDate(SchedulerViewBase view) {
			// Only the interval start is compared, after converting now to client time, so a cell
			// that starts yesterday and runs into today is not highlighted.
			return view.Control.InnerControl.TimeZoneHelper.ToClientTime(DevExpress.PeldaTia.Native.DateTimeHelper.Now).Date == Interval.Start.Date;
		}
	}
}
