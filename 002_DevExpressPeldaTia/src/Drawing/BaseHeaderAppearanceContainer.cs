/*
 * Builds a header appearance from the caption, caption line, today caption, selection and header
 * selection values of a week view appearance, and registers each under a string key in the base
 * Names table. It watches the parent's Disposed event. When that event fires, it detaches itself
 * and sets the parent reference and every taken value to null.
 */
using System;
using DevExpress.PeldaTia;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	#region BaseHeaderAppearance
	public class BaseHeaderAppearanceContainer : BaseHeaderAppearance {
		#region Initialization
		WeekViewAppearance parentAppearance;
		public BaseHeaderAppearanceContainer(WeekViewAppearance appearance) {
			this.parentAppearance = appearance;
			parentAppearance.Disposed += new EventHandler(OnParentDisposed);
			this.HeaderCaption = appearance.CellHeaderCaption;
			this.HeaderCaptionLine = appearance.CellHeaderCaptionLine;
			// The alternate caption and caption line come from the parent's today-cell values.
			this.AlternateHeaderCaption = appearance.TodayCellHeaderCaption;
			this.AlternateHeaderCaptionLine = appearance.TodayCellHeaderCaptionLine;
			this.Selection = appearance.Selection;
			this.HeaderSelection = appearance.HeaderSelection;
			this.HeaderAlternateSelection = appearance.HeaderAlternateSelection;
			base.Names["HeaderCaption"] = this.HeaderCaption;
			base.Names["HeaderCaptionLine"] = this.HeaderCaptionLine;
			base.Names["AlternateHeaderCaption"] = this.AlternateHeaderCaption;
			base.Names["AlternateHeaderCaptionLine"] = this.AlternateHeaderCaptionLine;
			base.Names["Selection"] = this.Selection;
			base.Names["HeaderSelection"] = this.HeaderSelection;
			base.Names["HeaderAlternateSelection"] = this.HeaderAlternateSelection;
		}
		#endregion
		/// <summary>
		/// Does nothing here, because every appearance value is assigned from the parent in the
		/// constructor.
		/// </summary>
		protected override void CreateAppearances() {
		}
		void OnParentDisposed(object sender, EventArgs a) {
			// A new delegate for the same target and method compares equal, so this removes the
			// handler added in the constructor.
			parentAppearance.Disposed -= new EventHandler(OnParentDisposed);
			this.parentAppearance = null;
			this.HeaderCaption = null;
			this.HeaderCaptionLine = null;
			this.AlternateHeaderCaption = null;
			this.AlternateHeaderCaptionLine = null;
			this.Selection = null;
			this.HeaderSelection = null;
			this.HeaderAlternateSelection = null;
		}

	}
	#endregion
}
