/*
 * Supplies three agenda view painters, one per drawing style: skin-based (driven by a
 * UserLookAndFeel), ultra-flat and Windows XP. Each one overrides factory methods that build its
 * header (horizontal and vertical) and navigation button painters, passing on the right-to-left
 * flag it was built with. Each one also returns its own array of default appearance records from
 * style-specific helpers. The skin variant keeps its look-and-feel object for its lifetime and
 * hands it to every sub-painter and to most appearance helpers. The three classes share no state.
 */
#region Using Directives

using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.DalratraEditors;
using DevExpress.LookAndFeel;
using System.Drawing.Drawing2D;
using DevExpress.Utils.Text.Internal;

#endregion

namespace DevExpress.PeldaTia.Drawing.Internal {
	#region AgendaViewPainterSkin

	/// <summary>
	/// Every sub-painter this class creates, and most of its default appearances, are bound to the
	/// single look-and-feel object given at construction.
	/// </summary>
	public class AgendaViewPainterSkin : AgendaViewPainter {
		/// <summary>
		/// Set once in the constructor and then passed, unchecked, to each created sub-painter and
		/// to the skin appearance helpers.
		/// </summary>
		UserLookAndFeel lookAndFeel;
		public AgendaViewPainterSkin(bool isRightToLeft, UserLookAndFeel lookAndFeel)
			: base(isRightToLeft) {
			// The factory methods and GetDefaultAppearances pass lookAndFeel on without checking
			// it, so a null value has to be caught here, before the assignment.
			if (lookAndFeel == null)
				Exceptions.ThrowArgumentException("lookAndFeel", lookAndFeel);
			this.lookAndFeel = lookAndFeel;
		}


		/// <summary>
		/// The header painter gets the same right-to-left flag and look-and-feel as this painter,
		/// so the headers follow both settings.
		/// </summary>
		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderSkinPainter(IsRightToLeft, lookAndFeel);
		}
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalSkinPainter(IsRightToLeft, lookAndFeel);
		}
		/// <summary>
		/// Of the three classes in this file, only this one overrides the more-button painter
		/// factory; the other two use whatever the base class creates.
		/// </summary>
		protected override MoreButtonPainter CreateMoreButtonPainter() {
			return new MoreButtonSkinPainter(IsRightToLeft, lookAndFeel);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonSkinPainter(IsRightToLeft, lookAndFeel);
		}
		/// <summary>
		/// Builds a new array on each call. Main and alternate captions use Near alignment,
		/// additional captions use Far, resource captions use Center, and selection entries use
		/// Far. The cell header caption takes the inherited EnhancedBorderCalculation flag, while
		/// its alternate is given false. The list ends with the appointment, navigation button and
		/// more-button (normal and hovered) entries.
		/// </summary>
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return new AppearanceDefaultInfo[] {
			  HeaderAppearanceSkinHelper.CreateHeaderCaptionAppearance(HorzAlignment.Near, lookAndFeel),
			  HeaderAppearanceSkinHelper.CreateAdditionalHeaderCaptionAppearance(HorzAlignment.Far, lookAndFeel),
			  HeaderAppearanceSkinHelper.CreateHeaderCaptionLineAppearance(),
			  HeaderAppearanceSkinHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Near, lookAndFeel),
			  HeaderAppearanceSkinHelper.CreateAlternateAdditionalHeaderCaptionAppearance(HorzAlignment.Far, lookAndFeel),
			  HeaderAppearanceSkinHelper.CreateAlternateHeaderCaptionLineAppearance(),
			  HeaderAppearanceSkinHelper.CreateResourceHeaderCaptionAppearance(HorzAlignment.Center, lookAndFeel),
			  HeaderAppearanceSkinHelper.CreateResourceHeaderCaptionLineAppearance(),
			  HeaderAppearanceSkinHelper.CreateSelectionAppearance(lookAndFeel, HorzAlignment.Far),
			  HeaderAppearanceSkinHelper.CreateHeaderSelectionAppearance(lookAndFeel, HorzAlignment.Far),
			  HeaderAppearanceSkinHelper.CreateHeaderAlternateSelectionAppearance(lookAndFeel, HorzAlignment.Far),
			  CellHeaderAppearanceSkinHelper.CreateHeaderCaptionAppearance(HorzAlignment.Far, lookAndFeel, EnhancedBorderCalculation),
			  CellHeaderAppearanceSkinHelper.CreateHeaderCaptionLineAppearance(),
			  CellHeaderAppearanceSkinHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Far, lookAndFeel, false),
			  CellHeaderAppearanceSkinHelper.CreateAlternateHeaderCaptionLineAppearance(),
			  AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(VertAlignment.Top),
			  NavigationButtonSkinAppearancesHelper.CreateNavigationButtonAppearance(HorzAlignment.Center, lookAndFeel),
			  NavigationButtonSkinAppearancesHelper.CreateNavigationButtonDisabledAppearance(HorzAlignment.Center, lookAndFeel),
			  MoreButtonAppearanceHelper.CreateSkinAppearance(lookAndFeel),
			  MoreButtonAppearanceHelper.CreateSkinAppearanceHovered(lookAndFeel)
			};
		}
	}
	#endregion

	#region AgendaViewPainterUltraFlat

	/// <summary>
	/// Needs no look-and-feel: its header and navigation painters take only the right-to-left flag,
	/// and its appearances come from the fixed ultra-flat helpers.
	/// </summary>
	public class AgendaViewPainterUltraFlat : AgendaViewPainter {
		public AgendaViewPainterUltraFlat(bool isRightToLeft)
			: base(isRightToLeft) {
		}

		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderUltraFlatPainter(this.IsRightToLeft);
		}
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalUltraFlatPainter(this.IsRightToLeft);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonUltraFlatPainter(this.IsRightToLeft);
		}
		/// <summary>
		/// Follows the same order as the skin variant, with two differences: the alternate header
		/// caption is centered rather than Near, and the navigation button appearances take no
		/// alignment argument.
		/// </summary>
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return new AppearanceDefaultInfo[] {
				HeaderAppearanceUltraFlatHelper.CreateHeaderCaptionAppearance(HorzAlignment.Near),
				HeaderAppearanceUltraFlatHelper.CreateAdditionalHeaderCaptionAppearance(HorzAlignment.Far),
				HeaderAppearanceUltraFlatHelper.CreateHeaderCaptionLineAppearance(),
				HeaderAppearanceUltraFlatHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceUltraFlatHelper.CreateAlternateAdditionalHeaderCaptionAppearance(HorzAlignment.Far),
				HeaderAppearanceUltraFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
				HeaderAppearanceUltraFlatHelper.CreateResourceHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceUltraFlatHelper.CreateResourceHeaderCaptionLineAppearance(),
				HeaderAppearanceUltraFlatHelper.CreateSelectionAppearance(HorzAlignment.Far),
				HeaderAppearanceUltraFlatHelper.CreateHeaderSelectionAppearance(HorzAlignment.Far),
				HeaderAppearanceUltraFlatHelper.CreateHeaderAlternateSelectionAppearance(HorzAlignment.Far),
				CellHeaderAppearanceUltraFlatHelper.CreateHeaderCaptionAppearance(HorzAlignment.Far),
				CellHeaderAppearanceUltraFlatHelper.CreateHeaderCaptionLineAppearance(),
				CellHeaderAppearanceUltraFlatHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Far),
				CellHeaderAppearanceUltraFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
				AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(VertAlignment.Top),
				NavigationButtonUltraFlatAppearancesHelper.CreateNavigationButtonAppearance(),
				NavigationButtonUltraFlatAppearancesHelper.CreateNavigationButtonDisabledAppearance(),
				MoreButtonAppearanceHelper.CreateUltraFlatAppearance(),
				MoreButtonAppearanceHelper.CreateUltraFlatAppearanceHovered()
			};
		}
	}
	#endregion

	#region AgendaViewPainterWindowsXP

	/// <summary>
	/// Uses Windows XP header and navigation painters, but its default appearances come from the
	/// flat helper classes.
	/// </summary>
	public class AgendaViewPainterWindowsXP : AgendaViewPainter {
		public AgendaViewPainterWindowsXP(bool isRightToLeft)
			: base(isRightToLeft) {
		}

		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderWindowsXPPainter(this.IsRightToLeft);
		}
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalWindowsXPPainter(this.IsRightToLeft);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonWindowsXPPainter(this.IsRightToLeft);
		}
		/// <summary>
		/// Holds eighteen entries in the same order as the skin variant, ending after the two
		/// navigation button entries, with no more-button appearances.
		/// </summary>
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return new AppearanceDefaultInfo[] {
				HeaderAppearanceFlatHelper.CreateHeaderCaptionAppearance(HorzAlignment.Near),
				HeaderAppearanceFlatHelper.CreateAdditionalHeaderCaptionAppearance(HorzAlignment.Far),
				HeaderAppearanceFlatHelper.CreateHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Near),
				HeaderAppearanceFlatHelper.CreateAlternateAdditionalHeaderCaptionAppearance(HorzAlignment.Far),
				HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateSelectionAppearance(HorzAlignment.Far),
				HeaderAppearanceFlatHelper.CreateHeaderSelectionAppearance(HorzAlignment.Far),
				HeaderAppearanceFlatHelper.CreateHeaderAlternateSelectionAppearance(HorzAlignment.Far),
				CellHeaderAppearanceFlatHelper.CreateHeaderCaptionAppearance(HorzAlignment.Far),
				CellHeaderAppearanceFlatHelper.CreateHeaderCaptionLineAppearance(),
				CellHeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Far),
				CellHeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
				AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(VertAlignment.Top),
				NavigationButtonFlatAppearancesHelper.CreateNavigationButtonAppearance(),
				NavigationButtonFlatAppearancesHelper.CreateNavigationButtonDisabledAppearance()
			};
		}
	}
	#endregion
}
