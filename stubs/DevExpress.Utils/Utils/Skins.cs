// Stand-in for the skin names of DevExpress.Utils (outside assembly): the element and property names part 002 asks skins for; every skin is the empty default skin (no skin images are shipped).
namespace DevExpress.Skins {
	public static class SchedulerSkins {
		public const string NoneLabelColor = "NoneLabelColor";
		public const string ImportantLabelColor = "ImportantLabelColor";
		public const string BusinessLabelColor = "BusinessLabelColor";
		public const string PersonalLabelColor = "PersonalLabelColor";
		public const string VacationLabelColor = "VacationLabelColor";
		public const string MustAttendLabelColor = "MustAttendLabelColor";
		public const string TravelRequiredLabelColor = "TravelRequiredLabelColor";
		public const string NeedsPreparationLabelColor = "NeedsPreparationLabelColor";
		public const string BirthdayLabelColor = "BirthdayLabelColor";
		public const string AnniversaryLabelColor = "AnniversaryLabelColor";
		public const string PhoneCallLabelColor = "PhoneCallLabelColor";
		public const string AppointmentAlternateForeColor = "AppointmentAlternateForeColor";
		public const string AppointmentAlternateForeColorThreshold = "AppointmentAlternateForeColorThreshold";
		public const string BaseHighlightTodayColor = "BaseHighlightTodayColor";
		public const string CellMinorBorderStyle = "CellMinorBorderStyle";
		public const string ColorResource = "ColorResource";
		public const string ColorResource01 = "ColorResource01";
		public const string DefaultHighlightTodayColor = "DefaultHighlightTodayColor";
		public const string HeaderAlternateForeColor = "HeaderAlternateForeColor";
		public const string HeaderAlternateForeColorThreshold = "HeaderAlternateForeColorThreshold";
		public const string HighlightColor = "HighlightColor";
		public const string MaskHighlightTodayBorderColor = "MaskHighlightTodayBorderColor";
		public const string MaskHighlightTodayBorderOpacity = "MaskHighlightTodayBorderOpacity";
		public const string MaskHighlightTodayColor = "MaskHighlightTodayColor";
		public const string MaskHighlightTodayOpacity = "MaskHighlightTodayOpacity";
		public const string OptAppointmentVerticalStatusLineWidth = "OptAppointmentVerticalStatusLineWidth";
		public const string OptCanAdjustAppointmentForeColor = "OptCanAdjustAppointmentForeColor";
		public const string OptCellFontSizeDelta = "OptCellFontSizeDelta";
		public const string OptDateNavigationFontSizeDelta = "OptDateNavigationFontSizeDelta";
		public const string OptDrawFullCellSelection = "OptDrawFullCellSelection";
		public const string OptEnhancedBorderCalculation = "OptEnhancedBorderCalculation";
		public const string OptHeaderRequireHorzOffset = "OptHeaderRequireHorzOffset";
		public const string OptHeaderRequireVertOffset = "OptHeaderRequireVertOffset";
		public const string OptHeaderTopBorderSize = "OptHeaderTopBorderSize";
		public const string OptMonthViewAppointmentBottomCellMargin = "OptMonthViewAppointmentBottomCellMargin";
		public const string OptMonthViewAppointmentInterspacing = "OptMonthViewAppointmentInterspacing";
		public const string OptMonthViewAppointmentLeftPadding = "OptMonthViewAppointmentLeftPadding";
		public const string OptMonthViewAppointmentRightPadding = "OptMonthViewAppointmentRightPadding";
		public const string OptMonthViewAppointmentTopCellMargin = "OptMonthViewAppointmentTopCellMargin";
		public const string OptMonthViewCellHeaderForeColor = "OptMonthViewCellHeaderForeColor";
		public const string OptMonthViewSelectedCellHeaderForeColor = "OptMonthViewSelectedCellHeaderForeColor";
		public const string OptOuterDayAlpha = "OptOuterDayAlpha";
		public const string OptPaintHotTrackedWithResourceColor = "OptPaintHotTrackedWithResourceColor";
		public const string OptPaintResourceHeaderWithResourceColor = "OptPaintResourceHeaderWithResourceColor";
		public const string OptSelectedStatusPadding = "OptSelectedStatusPadding";
		public const string OptStatusPadding = "OptStatusPadding";
		public const string OptTabAreaButtonInterval = "OptTabAreaButtonInterval";
		public const string OptTabHeaderButtonTextDistance = "OptTabHeaderButtonTextDistance";
		public const string OptTabHeaderDownGrow = "OptTabHeaderDownGrow";
		public const string OptTabHeaderHGrow = "OptTabHeaderHGrow";
		public const string OptTabMinWidth = "OptTabMinWidth";
		public const string OptTabRowIndentFar = "OptTabRowIndentFar";
		public const string OptTabRowIndentNear = "OptTabRowIndentNear";
		public const string OptTabSelectedHeaderDownGrow = "OptTabSelectedHeaderDownGrow";
		public const string OptTabSelectedHeaderHGrow = "OptTabSelectedHeaderHGrow";
		public const string OptTabSelectedHeaderUpGrow = "OptTabSelectedHeaderUpGrow";
		public const string OptUseAppointmentColorization = "OptUseAppointmentColorization";
		public const string OptUseButtonsTextColorization = "OptUseButtonsTextColorization";
		public const string OptUseHeaderAlternateColorization = "OptUseHeaderAlternateColorization";
		public const string OptUseNearCellAlignment = "OptUseNearCellAlignment";
		public const string OptViewAreaOverlap = "OptViewAreaOverlap";
		public const string OuterDayBackColor = "OuterDayBackColor";
		public const string PropAlternateColor = "PropAlternateColor";
		public const string PropBaseColor = "PropBaseColor";
		public const string PropContentVerticalGap = "PropContentVerticalGap";
		public const string SkinAllDayArea = "SkinAllDayArea";
		public const string SkinAllDayAreaSelected = "SkinAllDayAreaSelected";
		public const string SkinAllDayAreaToday = "SkinAllDayAreaToday";
		public const string SkinAllDayAreaTodaySelected = "SkinAllDayAreaTodaySelected";
		public const string SkinAppointment = "SkinAppointment";
		public const string SkinAppointmentContent = "SkinAppointmentContent";
		public const string SkinAppointmentLeftBorder = "SkinAppointmentLeftBorder";
		public const string SkinAppointmentLeftGradientArea = "SkinAppointmentLeftGradientArea";
		public const string SkinAppointmentRightBorder = "SkinAppointmentRightBorder";
		public const string SkinAppointmentRightGradientArea = "SkinAppointmentRightGradientArea";
		public const string SkinAppointmentSameDay = "SkinAppointmentSameDay";
		public const string SkinAppointmentSameDayLeftBorder = "SkinAppointmentSameDayLeftBorder";
		public const string SkinAppointmentSameDayRightBorder = "SkinAppointmentSameDayRightBorder";
		public const string SkinAppointmentStatusLeftMask = "SkinAppointmentStatusLeftMask";
		public const string SkinAppointmentStatusTopMask = "SkinAppointmentStatusTopMask";
		public const string SkinBorder = "SkinBorder";
		public const string SkinCommandButton = "SkinCommandButton";
		public const string SkinDateNavigationBar = "SkinDateNavigationBar";
		public const string SkinDefaultTimeLine = "SkinDefaultTimeLine";
		public const string SkinGroupSeparatorHorizontal = "SkinGroupSeparatorHorizontal";
		public const string SkinGroupSeparatorVertical = "SkinGroupSeparatorVertical";
		public const string SkinHeader = "SkinHeader";
		public const string SkinHeaderAlternate = "SkinHeaderAlternate";
		public const string SkinHeaderAlternateSelected = "SkinHeaderAlternateSelected";
		public const string SkinHeaderResource = "SkinHeaderResource";
		public const string SkinHeaderSelected = "SkinHeaderSelected";
		public const string SkinHeaderVertical = "SkinHeaderVertical";
		public const string SkinLabelCircle = "SkinLabelCircle";
		public const string SkinMoreButton = "SkinMoreButton";
		public const string SkinMoreButtonWithContent = "SkinMoreButtonWithContent";
		public const string SkinMoreResourcesButton = "SkinMoreResourcesButton";
		public const string SkinNavigationButtonNext = "SkinNavigationButtonNext";
		public const string SkinNavigationButtonPrev = "SkinNavigationButtonPrev";
		public const string SkinNavigationButtonNextArrow = "SkinNavigationButtonNextArrow";
		public const string SkinNavigationButtonPrevArrow = "SkinNavigationButtonPrevArrow";
		public const string SkinTabArea = "SkinTabArea";
		public const string SkinTabAreaButton = "SkinTabAreaButton";
		public const string SkinTabAreaSeparator = "SkinTabAreaSeparator";
		public const string SkinTabHeader = "SkinTabHeader";
		public const string SkinTabHeaderButton = "SkinTabHeaderButton";
		public const string SkinTabHeaderFirst = "SkinTabHeaderFirst";
		public const string SkinTimeIndicator = "SkinTimeIndicator";
		public const string SkinTimeIndicatorCircle = "SkinTimeIndicatorCircle";
		public const string SkinUpperLeftCorner = "SkinUpperLeftCorner";
		public const string SkinWeekCellHeader = "SkinWeekCellHeader";
		public const string SkinWeekCellHeaderAlternate = "SkinWeekCellHeaderAlternate";
		public const string SkinWeekCellHeaderAlternateSelected = "SkinWeekCellHeaderAlternateSelected";
		public const string SkinWeekCellHeaderSelected = "SkinWeekCellHeaderSelected";
		/// <summary>
		/// Ignores the provider and always returns the shared Skin.Default, whose only element is
		/// the label circle, so every other element name here looks up null and every property
		/// gives its default; DevExpress instead returns the skin for the provider's active skin
		/// name.
		/// </summary>
		public static Skin GetSkin(ISkinProvider provider) { return Skin.Default; }
	}
}
namespace DevExpress.Skins {
	public static class TabSkins {
		public const string SkinTabPageButton = "TabPageButton";
		/// <summary>
		/// Also returns Skin.Default, the same instance SchedulerSkins gives, so anything put into
		/// one of these skins shows up in all of them; DevExpress keeps a separate tab skin for
		/// each skin name.
		/// </summary>
		public static Skin GetSkin(ISkinProvider provider) { return Skin.Default; }
	}
	public static class CommonSkins {
		public const string SkinGlyph = "Glyph";
		public const string SkinGroupPanelNoBorder = "GroupPanelNoBorder";
		/// <summary>
		/// The provider is ignored here too and the shared default skin comes back; it has no Glyph
		/// or GroupPanelNoBorder element, so those lookups give null.
		/// </summary>
		public static Skin GetSkin(ISkinProvider provider) { return Skin.Default; }
	}
	public static class EditorsSkins {
		public const string SkinNavigator = "Navigator";
		public const string SkinNavigatorButton = "NavigatorButton";
		/// <summary>
		/// The same shared default skin, with the provider ignored; Navigator and NavigatorButton
		/// look up null in it.
		/// </summary>
		public static Skin GetSkin(ISkinProvider provider) { return Skin.Default; }
	}
}
