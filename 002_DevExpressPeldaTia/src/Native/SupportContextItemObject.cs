/*
 * Base adapter that gives the context-item library what it needs for one scheduler object: its
 * items, options, bounds, fixed caption and glyph layout, and redraw and event callbacks routed to
 * the SchedulerControl. Subclasses provide the object-specific members. The collection view info
 * is built once in the constructor, and the mouse handler is created lazily from it.
 * CheckContextButtonsLayout keeps the laid-out buttons in step when the object's display bounds
 * move or resize.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.UI;

namespace DevExpress.PeldaTia.Native {
	public delegate SupportContextItemAppointment GetDefaultSupportContextButtonObject();
	public abstract class SupportContextItemObject : ISupportContextItems {
		readonly SchedulerControl scheduler;
		readonly ContextItemCollectionViewInfo contextItemCollectionViewInfo;
		ContextItemCollectionHandler contextButtonsHandler;
		protected abstract ObjectInfoArgs ObjectInfo { get; }
		protected abstract ContextItemCollection ContextItems { get; }
		protected abstract SchedulerContextItemCollectionOptions Options { get; }
		protected abstract Rectangle ActivationBounds { get; }
		protected abstract Rectangle DisplayBounds { get; }
		protected abstract Rectangle DrawBounds { get; }
		/// <summary>
		/// Only appointment view info is supported; anything else returns null, so no context
		/// buttons appear for it.
		/// </summary>
		public static SupportContextItemObject CreateSupportContextButtonObject(SchedulerControl control, ObjectInfoArgs viewInfo) {
			AppointmentViewInfo appointmentViewInfo = viewInfo as AppointmentViewInfo;
			if (appointmentViewInfo == null)
				return null;
			return new SupportContextItemAppointment(control, appointmentViewInfo);
		}
		protected SchedulerControl Scheduler { get { return scheduler; } }
		protected internal ContextItemCollectionViewInfo ContextButtonsViewInfo { get { return contextItemCollectionViewInfo; } }
		/// <summary>
		/// Created on first access and reused, so the mouse state it keeps persists across events
		/// for this object.
		/// </summary>
		protected internal ContextItemCollectionHandler ContextButtonsHandler {
			get {
				if (contextButtonsHandler == null && contextItemCollectionViewInfo != null)
					contextButtonsHandler = new ContextItemCollectionHandler(contextItemCollectionViewInfo);
				return contextButtonsHandler;
			}
		}
		protected virtual bool ShowOutsideDisplayBounds { get { return false; } }
		Rectangle CalculatedContextButtonDisplayBounds { get; set; }
		/// <summary>
		/// The scheduler field must be set before the view info is built, because the ContextItems
		/// and Options overrides read Scheduler. Subclass fields are not yet assigned at this
		/// point, so those overrides must not depend on them.
		/// </summary>
		protected SupportContextItemObject(SchedulerControl schedulerControl) {
			this.scheduler = schedulerControl;
			this.contextItemCollectionViewInfo = new ContextItemCollectionViewInfo(ContextItems, Options, this) { ScaleDpiProvider = scheduler };
		}
		/// <summary>
		/// A move with an unchanged size just shifts the existing layout. For example, bounds going
		/// from (10,10,100,20) to (10,40,100,20) call MakeOffset(0,30), while any size change
		/// forces a full relayout. The first call compares against the default empty rectangle, so
		/// non-empty bounds trigger a relayout.
		/// </summary>
		protected internal void CheckContextButtonsLayout() {
			Rectangle displayBounds = DisplayBounds;
			Rectangle previousContextButtonDisplayBounds = CalculatedContextButtonDisplayBounds;
			if (previousContextButtonDisplayBounds != displayBounds) {
				if (previousContextButtonDisplayBounds.Size == displayBounds.Size)
					contextItemCollectionViewInfo.MakeOffset(displayBounds.X - previousContextButtonDisplayBounds.X, displayBounds.Y - previousContextButtonDisplayBounds.Y);
				else
					contextItemCollectionViewInfo.InvalidateViewInfo();
				CalculatedContextButtonDisplayBounds = displayBounds;
			}
		}
		bool ISupportContextItems.CloneItems { get { return true; } }
		Control ISupportContextItems.Control { get { return scheduler; } }
		bool ISupportContextItems.DesignMode { get { return scheduler.IsDesignMode; } }
		UserLookAndFeel ISupportContextItems.LookAndFeel { get { return scheduler.LookAndFeel.ActiveLookAndFeel; } }
		ContextItemCollection ISupportContextItems.ContextItems { get { return ContextItems; } }
		ContextItemCollectionOptions ISupportContextItems.Options { get { return Options; } }
		Rectangle ISupportContextItems.ActivationBounds { get { return ActivationBounds; } }
		Rectangle ISupportContextItems.DisplayBounds { get { return DisplayBounds; } }
		Rectangle ISupportContextItems.DrawBounds { get { return DrawBounds; } }
		bool ISupportContextItems.ShowOutsideDisplayBounds { get { return ShowOutsideDisplayBounds; } }
		/// <summary>
		/// Captions and glyphs are centred, with the glyph above the caption and an indent of 3
		/// between them, whatever the button.
		/// </summary>
		ItemHorizontalAlignment ISupportContextItems.GetCaptionHorizontalAlignment(ContextButton btn) { return ItemHorizontalAlignment.Center; }
		ItemVerticalAlignment ISupportContextItems.GetCaptionVerticalAlignment(ContextButton btn) { return ItemVerticalAlignment.Center; }
		ItemHorizontalAlignment ISupportContextItems.GetGlyphHorizontalAlignment(ContextButton btn) { return ItemHorizontalAlignment.Center; }
		ItemLocation ISupportContextItems.GetGlyphLocation(ContextButton btn) { return ItemLocation.Top; }
		int ISupportContextItems.GetGlyphToCaptionIndent(ContextButton btn) { return 3; }
		ItemVerticalAlignment ISupportContextItems.GetGlyphVerticalAlignment(ContextButton btn) { return ItemVerticalAlignment.Center; }
		/// <summary>
		/// Redraws go through scheduler invalidation, so they are painted in the control's next
		/// paint pass.
		/// </summary>
		void ISupportContextItems.Redraw(Rectangle rect) {
			scheduler.Invalidate(rect);
		}
		void ISupportContextItems.Redraw() {
			scheduler.Invalidate();
		}
		void ISupportContextItems.Update() {
			scheduler.Update();
		}
		/// <summary>
		/// DataItem is set to ObjectInfo so click handlers receive the appointment view info.
		/// DefaultAppointmentContextButton items run their own click logic instead of raising the
		/// scheduler's ContextButtonClick event.
		/// </summary>
		void ISupportContextItems.RaiseContextItemClick(ContextItemClickEventArgs e) {
			e.DataItem = ObjectInfo;
			DefaultAppointmentContextButton defaultContextButton = e.Item as DefaultAppointmentContextButton;
			if (defaultContextButton == null) {
				scheduler.RaiseContextButtonClick(e);
				return;
			}
			defaultContextButton.OnContextButtonClick(scheduler, e);
		}
		void ISupportContextItems.RaiseCustomContextButtonToolTip(ContextButtonToolTipEventArgs e) {
			scheduler.RaiseCustomContextButtonToolTip(e);
		}
		void ISupportContextItems.RaiseCustomizeContextItem(ContextItem item) {
			// Customization handlers get the item together with the owning object's view info.
			scheduler.RaiseContextButtonCustomize(new SchedulerContextButtonCustomizeEventArgs(item, ObjectInfo));
		}
	}
}
