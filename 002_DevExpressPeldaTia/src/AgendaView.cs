/*
 * Provides the agenda view of the scheduler, which hosts a grid control as a child of the
 * scheduler control instead of laying out its own cells. InitializeViewControls builds the grid,
 * gives it a SchedulerGridView as main view, runs AgendaGridBuilder on it, adds it to
 * Control.Controls and hooks its paint and mouse-wheel events; DisposeViewControls undoes these
 * steps and clears the field. DayCount is passed through to the InnerAgendaView that
 * CreateInnerView supplies. Grid painting is handed to RaiseCustomDraw in scheduler coordinates,
 * while Invalidate and PointToScreen convert between the scheduler's and the grid's coordinate
 * spaces. The scroll and scrollbar-orientation hooks do nothing, and DisposeViewControls expects a
 * grid already created by InitializeViewControls.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.DalratraGrid;
using DevExpress.DalratraGrid.Views.Base;
using DevExpress.DalratraGrid.Views.Grid;
using DevExpress.DalratraGrid.Views.Card;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraGrid.Columns;
using DevExpress.Skins;
#endregion
namespace DevExpress.PeldaTia {
	#region AgendaView
	public class AgendaView: SchedulerViewBase {
		#region Fields
		/// <summary>
		/// Assigned by CreateAndInitializeGridControl and reset to null by DisposeViewControls;
		/// Invalidate checks it for null because it can be called while no grid exists.
		/// </summary>
		GridControl gridControl;
		#endregion
		public AgendaView(SchedulerControl control)
			: base(control) {
		}
		#region Properties
		[Description(""), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.Cloneable)]
		public AgendaViewHtmlTemplates HtmlTemplates { get { return (AgendaViewHtmlTemplates)HtmlTemplatesBase; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SchedulerMenuItemId MenuItemId { get { return SchedulerMenuItemId.AgendaView; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SchedulerViewType Type { get { return SchedulerViewType.Agenda; } }
		[Description("Gets or sets the menu caption string to indicate the Agenda view." +
		"\n.")]
		public override string MenuCaption { get { return base.MenuCaption; } set { base.MenuCaption = value; } }
				
		[Description("Provides access to the properties that control the appearance of the AgendaView‘s elements."),
		Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AgendaViewAppearance Appearance { get { return (AgendaViewAppearance)base.Appearance; } }
		[Description("Gets or sets the number of days displayed in the view."),
		DefaultValue(1)]
		[DalratraSerializableProperty]
		public int DayCount {
			// Reads 0 whenever InnerView is null, so 0 can mean "no inner view yet" rather than a
			// real day count.
			get {
				if(InnerView != null) {
					// The cast relies on CreateInnerView producing an InnerAgendaView; any other
					// inner view type makes this throw InvalidCastException.
					InnerAgendaView innerAgendaView = (InnerAgendaView)InnerView;
					return innerAgendaView.DayCount;
				}
				return 0;
			}
			// When InnerView is null the value is dropped, so setting it before the inner view
			// exists has no effect and is not stored for later.
			set {
				if(InnerView != null) {
					InnerAgendaView innerAgendaView = (InnerAgendaView)InnerView;
					innerAgendaView.DayCount = value;
				}
			}
		}
		/// <summary>
		/// These `new` members forward to the base unchanged; they only hide the base settings from
		/// the property grid, IntelliSense and designer serialization.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int GroupSeparatorWidth { get { return base.GroupSeparatorWidth; } set { base.GroupSeparatorWidth = value; } }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int ResourcesPerPage { get { return base.ResourcesPerPage; } set { base.ResourcesPerPage = value; } }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool ShowMoreButtons { get { return base.ShowMoreButtons; } set { base.ShowMoreButtons = value; } }
		internal GridControl GridControl { get { return gridControl; } }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool DateTimeScrollbarVisible { get { return base.DateTimeScrollbarVisible; } set { base.DateTimeScrollbarVisible = value; } }
		[Description("Provides access to options that enable you to show or hide certain view elements."),
		Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.Cloneable)]
		public AgendaViewAppointmentDisplayOptions AppointmentDisplayOptions { get { return (AgendaViewAppointmentDisplayOptions)base.AppointmentDisplayOptions; } }
		/// <summary>
		/// Always None, so this view never groups by resource or date whatever the control's group
		/// type is.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected internal override SchedulerGroupType ActualGroupType { get { return SchedulerGroupType.None; } }
		internal override bool IsControlContainer { get { return true; } }
		#endregion
		public override void InitializeViewControls() {
			CreateAndInitializeGridControl();
		}
		/// <summary>
		/// Handlers are removed first so the disposed grid no longer calls into this view; clearing
		/// the field afterwards makes Invalidate skip the grid.
		/// </summary>
		public override void DisposeViewControls() {
			UnsubscribeGridEvents(GridControl);
			gridControl.Dispose();
			if(Control.Controls.Contains(gridControl))
				Control.Controls.Remove(gridControl);
			gridControl = null;
		}
		/// <summary>
		/// Bounds arrive in scheduler client coordinates and are mapped into grid client
		/// coordinates through screen space. Example: scheduler origin on screen (200,100), bounds
		/// at (100,50) give screen (300,150); with the grid's origin at screen (210,140) the grid
		/// invalidates at (90,10) with the same size.
		/// </summary>
		public override void Invalidate(Rectangle bounds) {
			base.Invalidate(bounds);
			if(GridControl == null || Control == null)
				return;
			Point screenLocation = Control.PointToScreen(bounds.Location);
			Point clientLocation = GridControl.PointToClient(screenLocation);
			GridControl.Invalidate(new Rectangle(clientLocation, bounds.Size));
		}
		/// <summary>
		/// Returning false leaves the scrollbar orientation as it is; the same holds for the
		/// resource navigator below.
		/// </summary>
		protected internal override bool ChangeDateTimeScrollBarOrientationIfNeeded(DevExpress.PeldaTia.Native.DateTimeScrollBar scrollBar) {
			return false;
		}
		protected internal override bool ChangeResourceScrollBarOrientationIfNeeded(ResourceNavigator navigator) {
			return false;
		}
		#region CreateAppearance
		protected internal override BaseViewAppearance CreateAppearance() {
			return new AgendaViewAppearance();
		}
		#endregion
		#region CreateFrozenAppearance
		protected internal override BaseViewAppearance CreateFrozenAppearance() {
			return new AgendaViewFrozenAppearance();
		}
		#endregion
		protected internal override ViewDateTimeScrollController CreateDateTimeScrollController() {
			return new AgendaViewDateTimeScrollController(this);
		}
		protected internal override ViewFactoryHelper CreateFactoryHelper() {
			return new AgendaViewFactoryHelper();
		}
		protected internal override InnerSchedulerViewBase CreateInnerView() {			
			return new InnerAgendaView(this, new AgendaViewProperties());
		}
		/// <summary>
		/// A null paint style throws an argument exception; otherwise the style builds the agenda
		/// painter, mirrored when the control is right-to-left.
		/// </summary>
		protected internal override ViewPainter CreatePainter(SchedulerPaintStyle paintStyle) {
			if (paintStyle == null)
				Exceptions.ThrowArgumentException("paintStyle", paintStyle);
			return paintStyle.CreateAgendaViewPainter(Control.IsRightToLeft);
		}
		protected internal override SchedulerViewInfoBase CreateViewInfoCore() {
			return new AgendaViewInfo(this);
		}
		protected internal override void InitializeViewInfo(SchedulerViewInfoBase viewInfo) {
		}
		/// <summary>
		/// The value passes through unconstrained, and GetScrollValue below always reports 0.
		/// </summary>
		protected internal override double ConstrainScrollValue(double value) {
			return value;
		}
		protected internal override double GetScrollValue() {
			return 0;
		}
		protected override ViewBaseHtmlTemplates CreateHtmlTemplates() {
			return new AgendaViewHtmlTemplates();
		}
		/// <summary>
		/// MainView is set before the builder runs, so Execute gets a grid that already has its
		/// SchedulerGridView; events are hooked only after the grid is in the control's collection.
		/// </summary>
		void CreateAndInitializeGridControl() {
			gridControl = CreateGridControl();
			GridView gridView = new SchedulerGridView(GridControl, Control);
			GridControl.MainView = gridView;
			AgendaGridBuilder builder = new AgendaGridBuilder();
			builder.Execute(GridControl);
			Control.Controls.Add(GridControl);
			SubscribeGridEvents(GridControl);
		}
		void UnsubscribeGridEvents(GridControl gridControl) {
			gridControl.PaintEx -= OnGridControlPaint;
			gridControl.MouseWheel -= OnGridControlMouseWheel;
		}
		void SubscribeGridEvents(GridControl gridControl) {
			gridControl.PaintEx += OnGridControlPaint;
			gridControl.MouseWheel += OnGridControlMouseWheel;
		}
		/// <summary>
		/// The transform is shifted by minus the grid's location so custom-draw handlers draw in
		/// scheduler coordinates; for a grid at (10,40) the origin moves by (-10,-40). The finally
		/// block shifts it back by (10,40) even if a handler throws.
		/// </summary>
		void OnGridControlPaint(object sender, PaintExEventArgs e) {
			GraphicsCache gCache = e.Cache;
			ViewPainterBase.TranslateTransform(gCache, -(GridControl.Location.X), -(GridControl.Location.Y));
			try {
				ObjectInfoArgs ea = new ObjectInfoArgs(gCache);
				CustomDrawObjectEventArgs args = new CustomDrawObjectEventArgs(ea, e.ClipRectangle);
				RaiseCustomDraw(sender, args);
			}
			finally {
				ViewPainterBase.TranslateTransform(gCache, GridControl.Location.X, GridControl.Location.Y);
			}
		}
		/// <summary>
		/// Any wheel scroll over the grid closes all open flyouts.
		/// </summary>
		void OnGridControlMouseWheel(object sender, MouseEventArgs e) {
			Control.CloseAllFlyouts(false);
		}
		/// <summary>
		/// Virtual, so a derived view can supply a different grid; CreateAndInitializeGridControl
		/// stores the result as the hosted grid.
		/// </summary>
		protected virtual GridControl CreateGridControl() {
			return new AgendaGridControl(Control);
		}		
		protected internal override AppointmentDisplayOptions CreateAppointmentDisplayOptionsCore() {
			return new AgendaViewAppointmentDisplayOptions();
		}
		/// <summary>
		/// HTML text support comes solely from the agenda display options' AllowHtmlText.
		/// </summary>
		protected internal override bool GetAllowHtmlText() {
			return AppointmentDisplayOptions.AllowHtmlText;
		}
		protected override LayoutContextBase CreateLayoutContext() {
			return new AgendaViewLayoutContext(this);
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SchedulerViewStatusDisplayType StatusDisplayType { get { return base.StatusDisplayType; } set { base.StatusDisplayType = value; } }
		/// <summary>
		/// The point is taken as grid client coordinates, not scheduler coordinates, and
		/// GridControl must not be null when this is called.
		/// </summary>
		protected internal override Point PointToScreen(Point point) {
			return GridControl.PointToScreen(point);
		}
	}
	#endregion
}
