/*
 * Defines three year-view painters that differ in look: one driven by a skin look-and-feel, one
 * ultra-flat and one styled like Windows XP. Each overrides the factories for its horizontal
 * header, vertical header and navigation button painters, and returns its own list of default
 * appearances keyed by name. The skin painter reads every size, flag, sub-painter and appearance
 * through its stored LookAndFeel, which only its two-argument constructor assigns. The other two
 * painters use fixed painter classes and system colours.
 */
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.Serializing;
namespace DevExpress.PeldaTia.Drawing {
	#region YearViewPainterSkin
	/// <summary>
	/// Skin-based year-view painter. Its separator sizes, overlap, border flag, sub-painters and
	/// appearance defaults all depend on LookAndFeel, through SkinPainterHelper,
	/// SchedulerSkinManager or the skin painter classes.
	/// </summary>
	public class YearViewPainterSkin : YearViewPainter {
		public YearViewPainterSkin(bool isRightToLeft, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel)
			: base(isRightToLeft) {
			// The null check runs before the assignment, so a null look-and-feel reaches the
			// exception helper instead of being stored.
			if(lookAndFeel == null)
				DevExpress.PeldaTia.Native.Exceptions.ThrowArgumentException("lookAndFeel", lookAndFeel);
			this.LookAndFeel = lookAndFeel;
		}
		/// <summary>
		/// This constructor leaves LookAndFeel unassigned, while all the skin-based members below
		/// read it.
		/// </summary>
		public YearViewPainterSkin(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// The today-cell highlight border is drawn by the cell painter of
		/// HorizontalSingleMonthPainter, not by this class.
		/// </summary>
		protected override void DrawHighlightTodayCellAdornerBordersCore(GraphicsCache cache, SchedulerViewInfoBase viewInfo, BorderObjectViewInfo cell) {
			HorizontalSingleMonthPainter.CellPainter.DrawHighlightTodayAdornerBorderCore(cache, viewInfo, cell);
		}
		/// <summary>
		/// Both separator sizes are read from the skin each time they are accessed; this class does
		/// not store them.
		/// </summary>
		public override int ViewAndScrollbarVerticalSeparatorWidth { get { return SkinPainterHelper.GetViewAndScrollbarVerticalSeparatorWidth(LookAndFeel); } }
		public override int ViewAndScrollbarHorizontalSeparatorHeight { get { return SkinPainterHelper.GetViewAndScrollbarHorizontalSeparatorHeight(LookAndFeel); } }
		/// <summary>
		/// Integer and boolean options are looked up by their SchedulerSkins option names.
		/// EnhancedBorderCalculation is also passed to the cell header appearance helpers in
		/// GetDefaultAppearances.
		/// </summary>
		public override int ViewAreaOverlap { get { return SkinPainterHelper.GetSkinIntegerProperty(LookAndFeel, SchedulerSkins.OptViewAreaOverlap); } }
		public override bool EnhancedBorderCalculation { get { return SkinPainterHelper.GetSkinBooleanProperty(LookAndFeel, SchedulerSkins.OptEnhancedBorderCalculation); } }
		/// <summary>
		/// The private setter means only the two-argument constructor can assign this.
		/// </summary>
		protected DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; private set; }
		public override void DrawViewAndScrollBarSeparator(GraphicsCache cache, Rectangle bounds) {
			SkinPainterHelper.DrawViewAndDateTimeSeparator(cache, LookAndFeel, bounds);
		}
		/// <summary>
		/// The header painter wraps HorizontalHeaderPainter and is given this painter's ScaleDPI
		/// before SingleMonthSkinPainter receives it. Without that copy, the month header would not
		/// share this painter's ScaleDPI.
		/// </summary>
		protected override SingleMonthPainter CreateHorizontalSingleMonthPainter() {
			HorizontalSingleMonthHeaderPainter headerPainter = new HorizontalSingleMonthHeaderPainter(IsRightToLeft, HorizontalHeaderPainter);
			headerPainter.ScaleDPI = ScaleDPI;
			return new SingleMonthSkinPainter(IsRightToLeft, headerPainter, LookAndFeel);
		}
		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderSkinPainter(IsRightToLeft, LookAndFeel);
		}
		/// <summary>
		/// Keeps the base week header painter; only the month header painter below is replaced with
		/// a skin version.
		/// </summary>
		protected override SchedulerHeaderPainter CreateHorizontalWeekHeaderPainter() {
			return base.CreateHorizontalWeekHeaderPainter();
		}
		protected override SchedulerHeaderPainter CreateHorizontalMonthHeaderPainter() {
			return new HorizontalMonthHeaderSkinPainter(IsRightToLeft, LookAndFeel);
		}
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalSkinPainter(IsRightToLeft, LookAndFeel);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonSkinPainter(IsRightToLeft, LookAndFeel);
		}
		/// <summary>
		/// Both gradient-area elements are fetched through SchedulerSkinManager.GetOrLoadSkinValue,
		/// whose lambda reads the element of the same name from the skin. The year-view skin
		/// painter is chosen only when both come back non-null; otherwise the timeline appointment
		/// painter is used. For example, a skin that defines the left gradient area but not the
		/// right one gets TimelineAppointmentSkinPainter.
		/// </summary>
		protected internal override AppointmentPainter CreateAppointmentPainter() {
			SkinElement skinAppointmentLeftGradientArea = DevExpress.PeldaTia.Native.SchedulerSkinManager.GetOrLoadSkinValue<SkinElement>(LookAndFeel, SchedulerSkins.SkinAppointmentLeftGradientArea, (skin) => skin[SchedulerSkins.SkinAppointmentLeftGradientArea]);
			SkinElement skinAppointmentRightGradientArea = DevExpress.PeldaTia.Native.SchedulerSkinManager.GetOrLoadSkinValue<SkinElement>(LookAndFeel, SchedulerSkins.SkinAppointmentRightGradientArea, (skin) => skin[SchedulerSkins.SkinAppointmentRightGradientArea]);
			if(skinAppointmentLeftGradientArea != null && skinAppointmentRightGradientArea != null)
				return new YearViewAppointmentSkinPainter(IsRightToLeft, LookAndFeel);
			return new TimelineAppointmentSkinPainter(IsRightToLeft, LookAndFeel);
		}
		/// <summary>
		/// Month and week caption entries start from Color.Empty and system colours, then pass
		/// through SkinPainterHelper.UpdateAppearance with the header or alternate header skin
		/// element and LookAndFeel. Month captions align near and top, and week captions align
		/// center and center. The selection and cell header caption entries align far, and the cell
		/// header entries also take EnhancedBorderCalculation.
		/// </summary>
		protected internal override DevExpress.Utils.AppearanceDefaultInfo[] GetDefaultAppearances() {
			return new AppearanceDefaultInfo[] { 
				new AppearanceDefaultInfo("MonthHeaderCaption", SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinHeader, new AppearanceDefault(System.Drawing.Color.Empty, System.Drawing.SystemColors.Control, System.Drawing.Color.Transparent, System.Drawing.SystemColors.Control, HorzAlignment.Near, VertAlignment.Top), LookAndFeel)),
				new AppearanceDefaultInfo("MonthAlternateHeaderCaption", SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinHeaderAlternate, new AppearanceDefault(System.Drawing.Color.Empty, System.Drawing.SystemColors.Control, System.Drawing.Color.Transparent, System.Drawing.SystemColors.Control, HorzAlignment.Near, VertAlignment.Top), LookAndFeel)),
				new AppearanceDefaultInfo("WeekHeaderCaption", SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinHeader, new AppearanceDefault(System.Drawing.Color.Empty, System.Drawing.SystemColors.Control, System.Drawing.Color.Transparent, System.Drawing.SystemColors.Control, HorzAlignment.Center, VertAlignment.Center), LookAndFeel)),
				new AppearanceDefaultInfo("WeekAlternateHeaderCaption", SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinHeaderAlternate, new AppearanceDefault(System.Drawing.Color.Empty, System.Drawing.SystemColors.Control, System.Drawing.Color.Transparent, System.Drawing.SystemColors.Control, HorzAlignment.Center, VertAlignment.Center), LookAndFeel)),
				HeaderAppearanceSkinHelper.CreateHeaderCaptionAppearance(HorzAlignment.Center, LookAndFeel),
				HeaderAppearanceSkinHelper.CreateHeaderCaptionLineAppearance(),
				HeaderAppearanceSkinHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Center, LookAndFeel),
				HeaderAppearanceSkinHelper.CreateAlternateHeaderCaptionLineAppearance(),
				HeaderAppearanceSkinHelper.CreateResourceHeaderCaptionAppearance(HorzAlignment.Center, LookAndFeel),
				HeaderAppearanceSkinHelper.CreateResourceHeaderCaptionLineAppearance(),
				HeaderAppearanceSkinHelper.CreateSelectionAppearance(LookAndFeel, HorzAlignment.Far),
				HeaderAppearanceSkinHelper.CreateMonthViewHeaderSelectionAppearance(LookAndFeel, HorzAlignment.Far, false),
				HeaderAppearanceSkinHelper.CreateMonthViewHeaderAlternateSelectionAppearance(LookAndFeel, HorzAlignment.Far, false),
				CellHeaderAppearanceSkinHelper.CreateHeaderCaptionAppearanceMonth(HorzAlignment.Far, LookAndFeel, EnhancedBorderCalculation),
				CellHeaderAppearanceSkinHelper.CreateHeaderCaptionLineAppearance(),
				CellHeaderAppearanceSkinHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Far, LookAndFeel, EnhancedBorderCalculation),
				CellHeaderAppearanceSkinHelper.CreateAlternateHeaderCaptionLineAppearance(),
				AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(VertAlignment.Default),
				NavigationButtonSkinAppearancesHelper.CreateNavigationButtonAppearance(HorzAlignment.Center, LookAndFeel),
				NavigationButtonSkinAppearancesHelper.CreateNavigationButtonDisabledAppearance(HorzAlignment.Center, LookAndFeel),
				MoreButtonAppearanceHelper.CreateSkinAppearance(LookAndFeel),
				MoreButtonAppearanceHelper.CreateSkinAppearanceHovered(LookAndFeel)
			};
		}
		/// <summary>
		/// The more button gets a skin painter that uses the same direction and look-and-feel.
		/// </summary>
		protected override MoreButtonPainter CreateMoreButtonPainter() {
			return new MoreButtonSkinPainter(IsRightToLeft, LookAndFeel);
		}
	}
	#endregion
	#region YearViewPainterUltraFlat
	/// <summary>
	/// Ultra-flat year-view painter with one-pixel separators and ultra-flat header and navigation
	/// button painters; it does not use a look-and-feel.
	/// </summary>
	public class YearViewPainterUltraFlat : YearViewPainter {
		public YearViewPainterUltraFlat(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// Both separator sizes are the constant 1 instead of a value taken from a skin.
		/// </summary>
		public override int ViewAndScrollbarVerticalSeparatorWidth { get { return 1; } }
		public override int ViewAndScrollbarHorizontalSeparatorHeight { get { return 1; } }
		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderUltraFlatPainter(IsRightToLeft);
		}
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalUltraFlatPainter(IsRightToLeft);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonUltraFlatPainter(IsRightToLeft);
		}
		/// <summary>
		/// Unlike the skin list, this one has no alternate month or week caption entries and no
		/// cell header entries, and every alignment argument here is Center. Month and week
		/// captions use ControlDarkDark as their third colour.
		/// </summary>
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return new AppearanceDefaultInfo[] { 
				new AppearanceDefaultInfo("MonthHeaderCaption", new AppearanceDefault(System.Drawing.SystemColors.ControlText, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlDarkDark, System.Drawing.SystemColors.Control, HorzAlignment.Center, VertAlignment.Center)),
				new AppearanceDefaultInfo("WeekHeaderCaption", new AppearanceDefault(System.Drawing.SystemColors.ControlText, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlDarkDark, System.Drawing.SystemColors.Control, HorzAlignment.Center, VertAlignment.Center)),
				HeaderAppearanceUltraFlatHelper.CreateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceUltraFlatHelper.CreateHeaderCaptionLineAppearance(),
				HeaderAppearanceUltraFlatHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceUltraFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
				HeaderAppearanceUltraFlatHelper.CreateResourceHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceUltraFlatHelper.CreateResourceHeaderCaptionLineAppearance(),
				HeaderAppearanceUltraFlatHelper.CreateSelectionAppearance(HorzAlignment.Center),
				HeaderAppearanceUltraFlatHelper.CreateHeaderSelectionAppearance(HorzAlignment.Center),
				HeaderAppearanceUltraFlatHelper.CreateHeaderAlternateSelectionAppearance(HorzAlignment.Center),
				AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(VertAlignment.Default),
				NavigationButtonUltraFlatAppearancesHelper.CreateNavigationButtonAppearance(),
				NavigationButtonUltraFlatAppearancesHelper.CreateNavigationButtonDisabledAppearance(),
				MoreButtonAppearanceHelper.CreateUltraFlatAppearance(),
				MoreButtonAppearanceHelper.CreateUltraFlatAppearanceHovered()
			};
		}
	}
	#endregion
	#region YearViewPainterWindowsXP
	/// <summary>
	/// Windows XP styled painter. It does not override the separator sizes, so those come from
	/// YearViewPainter.
	/// </summary>
	public class YearViewPainterWindowsXP : YearViewPainter {
		public YearViewPainterWindowsXP(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderWindowsXPPainter(IsRightToLeft);
		}
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalWindowsXPPainter(IsRightToLeft);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonWindowsXPPainter(IsRightToLeft);
		}
		/// <summary>
		/// Has the same entries as the ultra-flat list but built with the flat helpers. The month
		/// and week captions differ from the ultra-flat ones only in their third colour,
		/// Transparent instead of ControlDarkDark.
		/// </summary>
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return new AppearanceDefaultInfo[] { 
				new AppearanceDefaultInfo("MonthHeaderCaption", new AppearanceDefault(System.Drawing.SystemColors.ControlText, System.Drawing.SystemColors.Control, System.Drawing.Color.Transparent, System.Drawing.SystemColors.Control, HorzAlignment.Center, VertAlignment.Center)),
				new AppearanceDefaultInfo("WeekHeaderCaption", new AppearanceDefault(System.Drawing.SystemColors.ControlText, System.Drawing.SystemColors.Control, System.Drawing.Color.Transparent, System.Drawing.SystemColors.Control, HorzAlignment.Center, VertAlignment.Center)),
				HeaderAppearanceFlatHelper.CreateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateSelectionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateHeaderSelectionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateHeaderAlternateSelectionAppearance(HorzAlignment.Center),
				AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(VertAlignment.Default),
				NavigationButtonFlatAppearancesHelper.CreateNavigationButtonAppearance(),
				NavigationButtonFlatAppearancesHelper.CreateNavigationButtonDisabledAppearance(),
				MoreButtonAppearanceHelper.CreateFlatAppearance(),
				MoreButtonAppearanceHelper.CreateFlatAppearanceHovered()
			};
		}
	}
	#endregion
}
