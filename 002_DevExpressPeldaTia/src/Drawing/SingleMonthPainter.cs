/*
 * Painters for the month blocks of a year view. SingleMonthPainter creates one
 * SingleMonthCellPainter in its constructor and draws every cell of a month through it, passing
 * along the header painter it was given. SingleMonthSkinPainter derives the back colour for
 * out-of-scope days from the skin. HorizontalSingleMonthHeaderPainter derives from the single-week
 * header painter but routes padding, font weight and fore colours to the painter it wraps.
 */
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;
using System.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	public class SingleMonthPainter : ViewPainterBase {
		public SingleMonthPainter(bool isRightToLeft, SchedulerHeaderPainter headerPainter)
			: base(isRightToLeft) {
			HeaderPainter = headerPainter;
			CellPainter = CreateCellPainter();
		}
		internal SchedulerHeaderPainter HeaderPainter { get; private set; }
		internal SingleMonthCellPainter CellPainter { get; private set; }
		public void Draw(GraphicsCache cache, SingleMonthViewInfo viewInfo, ISupportCustomDraw customDrawProvider) {
			SchedulerViewCellBaseCollection cells = viewInfo.Cells;
			// Every cell is cast to SingleMonthCellBase, and the same header painter serves all of
			// them.
			for (int i = 0; i < cells.Count; i++)
				this.CellPainter.Draw(cache, (SingleMonthCellBase)cells[i], this.HeaderPainter, customDrawProvider);
		}
		/// <summary>
		/// The base version returns the schema's plain cell colour; the skin subclass overrides it.
		/// </summary>
		public virtual Color GetOutOfScopeDaysBackColor(SchedulerColorSchema colorSchema) {
			return colorSchema.Cell;
		}
		SingleMonthCellPainter CreateCellPainter() {
			return new SingleMonthCellPainter(IsRightToLeft);
		}
	}
	public class HorizontalSingleMonthHeaderPainter : HorizontalSingleWeekHeaderPainter {
		public HorizontalSingleMonthHeaderPainter(bool isRightToLeft, SchedulerHeaderPainter wrappedPainter) :
			base(isRightToLeft, wrappedPainter) {
		}
		/// <summary>
		/// Each override below forwards to the wrapped painter instead of using the base class's
		/// own computation, so month cell headers share that painter's metrics and colours.
		/// </summary>
		public override int GetContentLeftPadding(SchedulerHeader header) {
			return WrappedPainter.GetContentLeftPadding(header);
		}
		public override int GetContentRightPadding(SchedulerHeader header) {
			return WrappedPainter.GetContentRightPadding(header);
		}
		public override int GetContentBottomPadding(SchedulerHeader header) {
			return WrappedPainter.GetContentBottomPadding(header);
		}
		public override int GetContentTopPadding(SchedulerHeader header) {
			return WrappedPainter.GetContentTopPadding(header);
		}
		protected internal override bool GetHeaderFontBold(string skinElementName, bool defaultFontBold) {
			return WrappedPainter.GetHeaderFontBold(skinElementName, defaultFontBold);
		}
		protected internal override Color GetCellHeaderForeColor(string skinElementName, Color defaultColor) {
			return WrappedPainter.GetCellHeaderForeColor(skinElementName, defaultColor);
		}
		protected internal override Color GetHeaderForeColor(string skinElementName, Color defaultColor) {
			return WrappedPainter.GetHeaderForeColor(skinElementName, defaultColor);
		}
	}
	public class SingleMonthSkinPainter : SingleMonthPainter {
		public SingleMonthSkinPainter(bool isRightToLeft, SchedulerHeaderPainter headerPainter,
			DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel)
			: base(isRightToLeft, headerPainter) {
			this.LookAndFeel = lookAndFeel;
		}
		public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; private set; }
		public override Color GetOutOfScopeDaysBackColor(SchedulerColorSchema colorSchema) {
			// When the skin has no OptOuterDayAlpha value, the alpha falls back to the alpha of
			// the schema's cell colour.
			int alpha = SkinPainterHelper.GetSkinIntegerProperty(LookAndFeel, SchedulerSkins.OptOuterDayAlpha, colorSchema.Cell.A);
			Color color = SkinPainterHelper.GetSkinColorProperty(LookAndFeel, SchedulerSkins.OuterDayBackColor, Color.Empty);
			// When the skin defines no outer-day colour, the plain schema cell colour from the
			// base class is used.
			if (color.IsEmpty)
				return base.GetOutOfScopeDaysBackColor(colorSchema);
			// Otherwise the skin colour, carrying the skin alpha, is blended with the schema's
			// CellLight colour.
			return DevExpress.Utils.DXColor.Blend(Color.FromArgb(alpha, color), colorSchema.CellLight);
		}
	}
}
