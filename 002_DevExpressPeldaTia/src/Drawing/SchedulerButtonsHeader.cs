/*
 * Abstract scheduler header that owns a buttons panel and also serves as that panel's owner. The
 * panel is created in the constructor using the right-to-left setting of the view's control, or
 * false when there is no view or control. Painter lookup and invalidation both go through the
 * view's ViewInfo and do nothing when it is missing or disposed.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.DalratraEditors;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.DalratraEditors.ButtonsPanelControl;
using DevExpress.PeldaTia.Buttons;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.UI;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Buttons.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerButtonsHeader
	public abstract class SchedulerButtonsHeader : SchedulerHeader, IButtonsPanelOwner {
		public SchedulerButtonsHeader(BaseHeaderAppearance appearance, SchedulerViewBase view)
			: base(appearance) {
			// View must be assigned before CreateButtonsPanel, since that overridable factory
			// reads View.
			this.View = view;
			this.ButtonsPanel = CreateButtonsPanel();
		}
		public IButtonsPanel ButtonsPanel { get; private set; }
		protected internal SchedulerViewBase View { get; private set; }
		protected SchedulerViewInfoBase ViewInfo { get { return View.ViewInfo; } }
		#region IButtonsPanelOwner Members
		/// <summary>
		/// Fixed owner answers: no images or background images, always enabled, HTML and glyph
		/// skinning allowed, never selected.
		/// </summary>
		object IButtonsPanelOwner.ButtonBackgroundImages { get { return null; } }
		ButtonsPanelControlAppearance IButtonsPanelOwner.AppearanceButton { get { return null; } }
		bool IButtonsPanelOwner.Enabled { get { return true; } }
		bool IButtonsPanelOwner.AllowHtmlDraw { get { return true; } }
		bool IButtonsPanelOwner.AllowGlyphSkinning { get { return true; } }
		object IButtonsPanelOwner.Images { get { return null; } }
		bool IButtonsPanelOwner.IsSelected { get { return false; } }
		protected internal virtual BaseButtonsPanel CreateButtonsPanel() {
			return new SchedulerBaseButtonsPanelWithState(this, View?.Control?.IsRightToLeft ?? false);
		}
		protected internal virtual BaseButtonsPanelPainter GetPanelPainter() {
			// Returns null when there is no ViewInfo or it is disposed; otherwise returns the
			// header tab buttons panel painter from the view's painter.
			if (ViewInfo?.IsDisposed ?? true)
				return null;
			return ViewInfo.Painter.HeaderTabButtonsPanelPainter;
		}
		ObjectPainter IButtonsPanelOwner.GetPainter() {
			return GetPanelPainter();
		}
		/// <summary>
		/// Redraws only the panel's bounds on the view and is skipped when the panel has no view
		/// info.
		/// </summary>
		void IButtonsPanelOwner.Invalidate() {
			if (ViewInfo?.IsDisposed ?? true)
				return;
			if (this.ButtonsPanel != null && this.ButtonsPanel.ViewInfo != null)
				ViewInfo.View.Invalidate(this.ButtonsPanel.ViewInfo.Bounds);
		}
		#endregion
		/// <summary>
		/// These headers never highlight today.
		/// </summary>
		protected override bool CalcCanHighlightToday(SchedulerViewBase view) {
			return false;
		}
	}
	#endregion
}
