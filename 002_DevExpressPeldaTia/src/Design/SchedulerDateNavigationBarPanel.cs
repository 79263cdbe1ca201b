/*
 * Shows the navigation strip above a scheduler: a Today button, back and forward buttons, an
 * interval caption with a calendar drop-down, and a view-selector drop-down. The host sets
 * SchedulerControl and then calls Recalculate with a view info; this sets visibility, captions and
 * colours, then StackLayout places the children in one horizontal row. In right-to-left mode each
 * rectangle is mirrored through a coordinate converter. Both drop-downs fill their content when
 * they open and empty it when they close, and a committed calendar date moves the scheduler to
 * that date.
 */
namespace DevExpress.PeldaTia.Design {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.Skins;
    using DevExpress.Utils;
    using DevExpress.Utils.Layout;
    using DevExpress.Utils.Menu;
    using DevExpress.Utils.Svg;
    using DevExpress.DalratraBars;
    using DevExpress.DalratraEditors;
    using DevExpress.PeldaTia.Accessibility;
    using DevExpress.PeldaTia.Commands;
    using DevExpress.PeldaTia.Drawing;
    using DevExpress.PeldaTia.Native;
    using DevExpress.Utils.DPI;
    using ScaleUtils = DevExpress.Utils.ScaleUtils;
    using DevExpress.Utils.Helpers;
    using DevExpress.LookAndFeel;
    using DevExpress.PeldaTia;
    using DevExpress.DalratraEditors.Repository;
    using DevExpress.DalratraEditors.Controls;

    [DXToolboxItem(DXToolboxItemKind.Hidden)]
    public class SchedulerDateNavigationBarPanel : DalratraUserControl, ISchedulerDateNavigationBarPanel {
        /// <summary>
        /// Cached right-to-left state, starting false. CheckRightToLeft compares against it, so
        /// arrows and the converter are rebuilt only on a real change.
        /// </summary>
        bool isRightToLeft;
        SchedulerControl scheduler;
        /// <summary>
        /// Built by UpdatePaneProperties, which the constructor calls, so it exists before any
        /// StackLayout call. Every rectangle StackLayout computes is passed through it against the
        /// current bounds.
        /// </summary>
        SchedulerCoordConverter coordConverter;
        /// <summary>
        /// Created on first accessibility request and reused afterwards.
        /// </summary>
        DevExpress.Accessibility.BaseAccessible dxAccessible;
        SchedulerPopupMenu schedulerPopupMenu;
        /// <summary>
        /// Passed as the container to BarManager.FindOrCreate and disposed in Dispose when
        /// non-null.
        /// </summary>
        IContainer components;
        SchedulerLabelControl lblInterval;
        SchedulerSimpleCommandButton btnPrev;
        SchedulerSimpleCommandButton btnNext;
        SchedulerSimpleCommandButton btnToday;
        DropDownButton btnViewSelector;
        DropDownButton btnDateNavigator;
        TablePanel tlpInterval;
        /// <summary>
        /// Ten pixels per side before DPI scaling; read only through ContentPadding.
        /// </summary>
        readonly Padding defaultPadding = new Padding(10);
        /// <summary>
        /// Loaded once per panel; UpdatePaneProperties decides which button shows which arrow.
        /// </summary>
        readonly DevExpress.Utils.Svg.SvgImage onRightArrow = ResourceImageHelperCore.CreateSvgImageFromResources("DevExpress.PeldaTia.SvgImages.Next.svg", typeof(ResourceImageLoader).Assembly);
        readonly DevExpress.Utils.Svg.SvgImage onLeftArrow = ResourceImageHelperCore.CreateSvgImageFromResources("DevExpress.PeldaTia.SvgImages.Prev.svg", typeof(ResourceImageLoader).Assembly);

        /// <summary>
        /// Holds each direct child's margin from InitializeComponent, keyed by Name. Add throws if
        /// two direct children share a Name; the five children here have distinct names.
        /// </summary>
        Dictionary<string, Padding> marginsCacheForPM2 = new Dictionary<string, Padding>();

        /// <summary>
        /// Layout stays suspended while children are built, and the margin cache is filled right
        /// after InitializeComponent. UpdatePaneProperties must run last because it sets the arrows
        /// and creates coordConverter.
        /// </summary>
        public SchedulerDateNavigationBarPanel() {
            SuspendLayout();

            InitializeComponent();
            foreach (Control control in this.Controls) {
                marginsCacheForPM2.Add(control.Name, control.Margin);
            }
            ResumeLayout(false);
            PerformLayout();
            // OnDisposed unhooks and disposes the two popups when the panel goes away.
            Disposed += new EventHandler(OnDisposed);
            
            this.DoubleBuffered = true;
            // Each button is bound to a scheduler command here; it also needs its Scheduler, which
            // the SchedulerControl setter supplies.
            this.btnPrev.CommandId = SchedulerCommandId.NavigateViewBackward;
            this.btnNext.CommandId = SchedulerCommandId.NavigateViewForward;
            this.btnToday.CommandId = SchedulerCommandId.GotoToday;
            InitSwitchViewPopupMenu();
            InitDateNavigatorPopupControl();
            UpdatePaneProperties();
        }

        /// <summary>
        /// Passes the scheduler to the three command buttons; reassigning the same instance returns
        /// early. It must be set before Recalculate or a popup opens, since UpdateContent and the
        /// menu handlers read ActiveView and Views from it.
        /// </summary>
        public SchedulerControl SchedulerControl {
            get => scheduler;
            set {
                if (scheduler == value)
                    return;
                scheduler = value;
                btnNext.Scheduler = scheduler;
                btnPrev.Scheduler = scheduler;
                btnToday.Scheduler = scheduler;
            }
        }

        /// <summary>
        /// Uses the control's own DPI once a handle exists and the general scale before that. For
        /// example, at a 150% scale each 10-pixel side becomes 15.
        /// </summary>
        protected virtual Padding ContentPadding => IsHandleCreated ? ScaleDPI.ScalePadding(defaultPadding) : ScaleUtils.ScalePadding(defaultPadding);

        /// <summary>
        /// Refreshed on each Recalculate but read only when a calendar is created in the popup. A
        /// change therefore shows the next time the calendar opens.
        /// </summary>
        protected bool BoldAppointmentDates { get; private set; }

        PopupControlContainer DateNavigatorPopupControlContainer { get; set; }

        /// <summary>
        /// Marks each direct-child command button dirty, so the next CalcBestSize measures it at
        /// the new DPI.
        /// </summary>
        protected override void DoDpiChange(int deviceDpiOld, int deviceDpiNew) {
            base.DoDpiChange(deviceDpiOld, deviceDpiNew);
            foreach (Control control in this.Controls) {
                if (control is SchedulerSimpleCommandButton button) {
                    button.SetDirty();
                }
            }
        }

        /// <summary>
        /// The width is the best width of the widest single child and the height that of the
        /// tallest; the padding is then added. Under per-monitor DPI with a created handle,
        /// children without a handle are skipped. For example, a 120×30 largest child with 10-pixel
        /// padding gives 140×50.
        /// </summary>
        public Size CalcBestSize() {
            int width = 0;
            int maxButtonHeight = 0;
            int firstButtonHeight = 0;
            bool recalculateWidth = false;
            foreach (Control control in Controls) {
                BaseControl item = control as BaseControl;
                if (item != null) {
                    if (!DpiAwarenessHelper.Default.IsPerMonitor() || !IsHandleCreated || item.IsHandleCreated) {
                        Size size = item.CalcBestSize();
                        width = size.Width > width ? size.Width : width;
                        maxButtonHeight = size.Height > maxButtonHeight ?
                            size.Height : maxButtonHeight;
                        SchedulerSimpleCommandButton _button = control as SchedulerSimpleCommandButton;
                        if (_button != null) {
                            // The first command button's height is the reference; recalculateWidth
                            // turns on once any later button differs from it.
                            if (firstButtonHeight == 0)
                                firstButtonHeight = size.Height;
                            if (!recalculateWidth)
                                recalculateWidth = firstButtonHeight != size.Height;
                        }
                    }
                }
            }
            // When button heights disagree, each button is measured again with its minimum height
            // forced to the tallest height seen. For example, Today at 30 and Prev at 24 makes
            // Prev measure with a 30-pixel minimum.
            if (recalculateWidth) {
                foreach (Control control in Controls) {
                    SchedulerSimpleCommandButton item = control as SchedulerSimpleCommandButton;
                    if (item != null) {
                        if (!DpiAwarenessHelper.Default.IsPerMonitor() || !IsHandleCreated || item.IsHandleCreated) {
                            Size minSize = item.MinimumSize;
                            // Without SetDirty the button could return its cached size and ignore
                            // the temporary MinimumSize.
                            item.SetDirty();
                            item.MinimumSize = new Size(0, maxButtonHeight);
                            Size size = item.CalcBestSize();
                            width = size.Width > width ? size.Width : width;
                            maxButtonHeight = size.Height > maxButtonHeight ?
                                size.Height : maxButtonHeight;
                            // Restores the caller's minimum so this measurement leaves no lasting
                            // change.
                            item.MinimumSize = minSize;
                        }
                    }
                }
            }
            return new Size(width + ContentPadding.Left + ContentPadding.Right,
                maxButtonHeight + ContentPadding.Top + ContentPadding.Bottom);
        }

        /// <summary>
        /// Visibility is applied first because StackLayout skips hidden children. Content and
        /// layout still run when viewInfo.Visible is false.
        /// </summary>
        public void Recalculate(DateNavigationBarViewInfo viewInfo) {
            Visible = viewInfo.Visible;
            btnToday.Visible = viewInfo.ShowTodayButton;
            btnViewSelector.Visible = viewInfo.ShowViewSelectorButton;
            btnDateNavigator.Visible = viewInfo.CalendarButtonOptions.Show;
            btnNext.Visible = viewInfo.ShowNavigationButtons;
            btnPrev.Visible = viewInfo.ShowNavigationButtons;
            BoldAppointmentDates = viewInfo.CalendarButtonOptions.BoldAppointmentDates;

            UpdateContent(viewInfo);
            CalculateContentLayout(viewInfo.ContentBounds, viewInfo.BackColor, viewInfo.ForeColor);
        }

        /// <summary>
        /// Bounds are set before StackLayout because StackLayout takes the panel height from Bounds
        /// for vertical centring.
        /// </summary>
        protected virtual void CalculateContentLayout(Rectangle bounds, Color backColor, Color foreColor) {
            SuspendLayout();
            Bounds = bounds;

            this.BackColor = backColor;
            this.tlpInterval.BackColor = backColor;
            CalcLabelControlAppearance(foreColor);

            StackLayout(bounds);
            ResumeLayout();
        }
        /// <summary>
        /// Tab and Shift+Tab cycle inside the panel. Ctrl+Shift+Tab focuses the scheduler, and
        /// Ctrl+Tab moves to the form control after this panel's last focusable child. Any other
        /// key goes to the base class.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData) {
            if (IsTabPressed(keyData)) {
                bool moveBackward = IsShiftPressed(keyData);
                if (IsControlPressed(keyData))
                    return ProcessControlTab(moveBackward);
                return ProcessTab(moveBackward);
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// The foreground colour always applies. The skin's font-size delta, default 0, applies
        /// only when LookAndFeel is present.
        /// </summary>
        protected void CalcLabelControlAppearance(Color foreColor) {
            this.lblInterval.ForeColor = foreColor;
            if (LookAndFeel == null)
                return;
            this.lblInterval.Appearance.FontSizeDelta = SkinPainterHelper.GetSkinIntegerProperty(LookAndFeel, SchedulerSkins.OptDateNavigationFontSizeDelta, 0);
        }

        /// <summary>
        /// The direction can depend on the parent, so it is checked again once the handle exists.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            CheckRightToLeft();
        }

        protected override void OnRightToLeftChanged(EventArgs e) {
            base.OnRightToLeftChanged(e);
            CheckRightToLeft();
        }

        /// <summary>
        /// When accessibility is disabled globally the standard object is returned; otherwise one
        /// scheduler-specific wrapper is built and reused.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance() {
            DXAccessibility.Activate();
            if (WindowsFormsSettings.DisableAccessibility == DevExpress.Utils.DefaultBoolean.True)
                return base.CreateAccessibilityInstance();
            return (dxAccessible ?? (dxAccessible = new SchedulerDateNavigationPaneAccessible(this))).Accessible;
        }
        /// <summary>
        /// Returns early when the direction is unchanged, so handle re-creation does not force a
        /// relayout.
        /// </summary>
        protected void CheckRightToLeft() {
            bool value = WindowsFormsSettings.GetIsRightToLeft(this);
            if (value == isRightToLeft)
                return;
            isRightToLeft = value;
            OnRightToLeftChanged();
        }

        /// <summary>
        /// Swaps the arrow images, rebuilds the converter, then re-lays out at the current bounds
        /// so the row is mirrored.
        /// </summary>
        protected virtual void OnRightToLeftChanged() {
            UpdatePaneProperties();
            StackLayout(Bounds);
        }

        /// <summary>
        /// Going forward needs an active form; with none the key is reported unhandled.
        /// SelectNextControl starts after the last focusable child, uses tab stops only, includes
        /// nested controls and does not wrap.
        /// </summary>
        bool ProcessControlTab(bool moveBackward) {
            if (moveBackward)
                return SchedulerControl.Focus();
            Form form = ControlHelper.GetSafeActiveForm();
            if (form == null)
                return false;
            return form.SelectNextControl(GetLastFocusableControl(null), true, true, true, false);
        }

        /// <summary>
        /// Wrap is on, so Tab past the last child returns to the first one inside this panel.
        /// </summary>
        bool ProcessTab(bool moveBackward) {
            return SelectNextControl(ActiveControl, !moveBackward, true, true, true);
        }

        /// <summary>
        /// Searches recursively for the visible tab stop with the highest TabIndex. A control with
        /// no qualifying children returns itself, and a top-level call with nothing found returns
        /// null. For example, when all are visible tab stops, the view selector (5) wins over the
        /// date-navigator button (4) found inside the table panel.
        /// </summary>
        Control GetLastFocusableControl(Control parent) {
            Control last = null;
            int tabIndex = -1;
            Control.ControlCollection controls = parent == null ? Controls : parent.Controls;
            foreach (Control control in controls) {
                if (!control.Visible)
                    continue;
                if (IsContainer(control) || control.TabStop) {
                    Control alternative = GetLastFocusableControl(control);
                    if (alternative == null || !alternative.TabStop)
                        continue;
                    if (alternative.TabIndex > tabIndex) {
                        tabIndex = alternative.TabIndex;
                        last = alternative;
                    }
                }
            }
            return last == null ? parent : last;
        }
        /// <summary>
        /// Any child control counts, so controls with inner child controls are searched as well.
        /// </summary>
        bool IsContainer(Control control) {
            return control.Controls.Count > 0;
        }
        /// <summary>
        /// Masking with KeyCode strips the modifier bits, so Shift+Tab and Ctrl+Tab still count as
        /// Tab.
        /// </summary>
        bool IsTabPressed(Keys keys) {
            return (keys & Keys.KeyCode) == Keys.Tab;
        }
        bool IsShiftPressed(Keys keys) {
            return (keys & Keys.Shift) == Keys.Shift;
        }
        bool IsControlPressed(Keys keys) {
            return (keys & Keys.Control) == Keys.Control;
        }

        /// <summary>
        /// Works in Controls order: the view selector is added first, so its right-anchored slot is
        /// reserved before the others fill from the left. Each child is clipped to the width left
        /// and centred vertically.
        /// </summary>
        void StackLayout(Rectangle bounds) {
            bounds = coordConverter.Transform(bounds, RectUtils.CutFromLeft(bounds, ContentPadding.Left));
            // Centring uses the panel's Bounds height, not the shrinking layout rectangle.
            int panelHeight = Bounds.Height;

            // The label sits inside tlpInterval, not directly on the panel, so the loop never
            // visits it; it is measured here for the current caption.
            if (lblInterval.Visible)
                lblInterval.CalcBestSize();

            foreach (Control control in Controls) {
                // Hidden children and bar dock controls take no space in the row.
                if (!control.Visible || control is BarDockControl)
                    continue;

                BaseControl baseControl = control as BaseControl;
                Size bestSize = Size.Empty;
                if (baseControl != null)
                    bestSize = baseControl.CalcBestSize();
                else
                    bestSize = control.GetPreferredSize(bounds.Size);

                Padding margin = control.Margin;
                // Under per-monitor DPI the margin is rescaled from the cached designer value
                // instead of the live Margin.
                if (IsHandleCreated && DpiAwarenessHelper.Default.IsPerMonitor() && marginsCacheForPM2.ContainsKey(control.Name)) {
                    margin = ScaleDPI.ScalePadding(marginsCacheForPM2[control.Name]);
                }
                
                // For example, a 392-wide panel with a 60-wide selector and a right margin of 17
                // places the selector at X 315. The right edge then shrinks by 80 to 312.
                if (control.Anchor.HasFlag( AnchorStyles.Right)) {
                    control.Bounds = coordConverter.Transform(bounds, new Rectangle(new Point(bounds.Right - bestSize.Width - margin.Right, CalculateMiddleLocationY(bestSize.Height, panelHeight)), bestSize));
                    bounds = coordConverter.Transform(bounds, RectUtils.CutFromRight(bounds, control.Width + margin.Right + margin.Left));
                    continue;
                }

                bounds = coordConverter.Transform(bounds, RectUtils.CutFromLeft(bounds, margin.Left));
                Rectangle boundsCandidate = coordConverter.Transform(bounds, new Rectangle(
                    bounds.Left,
                    CalculateMiddleLocationY(bestSize.Height, panelHeight),
                    Math.Min(bestSize.Width, bounds.Width),
                    bestSize.Height));

                // Bounds are assigned only when they change, which avoids redundant layout passes.
                if (control.Bounds != boundsCandidate)
                    control.Bounds = boundsCandidate;

                // Advances by the control's width after assignment, which may differ from the best
                // width if the control adjusts it.
                bounds = coordConverter.Transform(bounds, RectUtils.CutFromLeft(bounds, margin.Right + control.Width));
            }
        }

        /// <summary>
        /// UpdateUIState lets each command button refresh from its command. The selector's caption
        /// and image come from a SwitchViewCommand for the active view.
        /// </summary>
        void UpdateContent(DateNavigationBarViewInfo viewInfo) {
            this.lblInterval.Text = viewInfo.Caption;
            this.btnPrev.Text = viewInfo.BackButtonCaption;
            this.btnNext.Text = viewInfo.ForwardButtonCaption;
            this.btnToday.Text = viewInfo.TodayButtonCaption;
            btnPrev.UpdateUIState();
            btnNext.UpdateUIState();
            btnToday.UpdateUIState();
            SwitchViewCommand viewCommand = new SwitchViewCommand(SchedulerControl, this.SchedulerControl.ActiveView.InnerView);
            this.btnViewSelector.Text = viewCommand.MenuCaption;
            this.btnViewSelector.ImageOptions.SvgImage = viewCommand.SvgImage;
        }

        /// <summary>
        /// In right-to-left mode Next shows the left arrow and Prev the right arrow. Icons are
        /// fixed at 16×16, and the converter is rebuilt for the current direction.
        /// </summary>
        void UpdatePaneProperties() {
            if(isRightToLeft) {
                btnNext.ImageOptions.SvgImage = onLeftArrow;
                btnPrev.ImageOptions.SvgImage = onRightArrow;
            } else {
                btnNext.ImageOptions.SvgImage = onRightArrow;
                btnPrev.ImageOptions.SvgImage = onLeftArrow;
            }
            btnNext.ImageOptions.SvgImageSize = new Size(16, 16);
            btnPrev.ImageOptions.SvgImageSize = new Size(16, 16);
            btnViewSelector.ImageOptions.SvgImageSize = new Size(16, 16);
            coordConverter = SchedulerCoordConverter.CreateCoordConverter(isRightToLeft);
        }

        /// <summary>
        /// Returns 0 when the control is taller than the panel. For example, a 23-high button in a
        /// 43-high panel gets Y 10, and a 50-high one gets 0.
        /// </summary>
        int CalculateMiddleLocationY(int buttonHeight, int panelHeight) {
            int value = (panelHeight - buttonHeight) / 2;
            if (value < 0)
                return 0;
            return value;
        }

        /// <summary>
        /// Calling this again disposes the previous menu before making a new one.
        /// </summary>
        void InitSwitchViewPopupMenu() {
            if (schedulerPopupMenu != null)
                schedulerPopupMenu.Dispose();
            schedulerPopupMenu = new SchedulerPopupMenu();
            schedulerPopupMenu.BeforePopup += new System.EventHandler(OnMenuBeforePopup);
            schedulerPopupMenu.CloseUp += new System.EventHandler(OnMenuCloseUp);
            schedulerPopupMenu.ItemClick += new EventHandler<DXMenuItemEventArgs>(OnMenuItemClick);
            btnViewSelector.DropDownControl = schedulerPopupMenu;
        }

        /// <summary>
        /// Builds one check item per scheduler view on each open. Adapter results that are not
        /// SchedulerMenuCheckItem are dropped.
        /// </summary>
        void OnMenuBeforePopup(object sender, EventArgs e) {
            SchedulerPopupMenu popupMenu = sender as SchedulerPopupMenu;
            if (popupMenu == null)
                return;
            popupMenu.Items.Clear();
            foreach(SchedulerViewBase view in SchedulerControl.Views.Views) {
                SwitchViewCommand command = new SwitchViewCommand(SchedulerControl, view.InnerView);
                SchedulerMenuCheckItemCommandWinAdapter commandAdapter = new SchedulerMenuCheckItemCommandWinAdapter(command);
                SchedulerMenuCheckItem switchViewItem = commandAdapter.CreateMenuItem(String.Empty) as SchedulerMenuCheckItem;
                if (switchViewItem != null)
                    popupMenu.Items.Add(switchViewItem);
            }
        }

        /// <summary>
        /// Clearing on close means the menu holds items only while it is shown.
        /// </summary>
        void OnMenuCloseUp(object sender, EventArgs e) {
            SchedulerPopupMenu popupMenu = sender as SchedulerPopupMenu;
            if(popupMenu == null)
                return;
            popupMenu.Items.Clear();
        }

        /// <summary>
        /// Copies the clicked item's caption, tag and image onto the selector at once. The next
        /// UpdateContent replaces them with the active view's values.
        /// </summary>
        void OnMenuItemClick(object sender, DXMenuItemEventArgs e) {
            this.btnViewSelector.Text = e.Item.Caption;
            this.btnViewSelector.Tag = e.Item.Tag;
            this.btnViewSelector.ImageOptions.SvgImage = e.Item.ImageOptions.SvgImage;
        }

        /// <summary>
        /// The container sizes to its content and gets its BarManager on first show.
        /// </summary>
        void InitDateNavigatorPopupControl() {
            DateNavigatorPopupControlContainer = new PopupControlContainer();

            DateNavigatorPopupControlContainer.AutoSize = true;
            DateNavigatorPopupControlContainer.BorderStyle = BorderStyles.NoBorder;
            DateNavigatorPopupControlContainer.BeforePopup += new CancelEventHandler(OnPopupControlContainerBeforePopup);
            DateNavigatorPopupControlContainer.CloseUp += new EventHandler(OnPopupControlContainerCloseUp);

            btnDateNavigator.ShowDropDownControl += new ShowDropDownControlEventHandler(OnBtnDateNavigatorShowDropDownControl);
            btnDateNavigator.DropDownControl = DateNavigatorPopupControlContainer;
        }

        /// <summary>
        /// A manager is found or created only once; later shows return early because Manager is
        /// already set.
        /// </summary>
        void OnBtnDateNavigatorShowDropDownControl(object sender, ShowDropDownControlEventArgs e) {
            DropDownButton button = (DropDownButton)sender;
            PopupControlContainer container = (PopupControlContainer)button.DropDownControl;
            if (container.Manager != null)
                return;
            container.Manager = BarManager.FindOrCreate<SchedulerControl>(this.SchedulerControl, this.SchedulerControl.MenuManager, components);
        }

        /// <summary>
        /// A calendar is created only when the container lacks a single DateNavigator child. It
        /// allows single-day selection, has no Today button, and its commit handler is hooked.
        /// </summary>
        void OnPopupControlContainerBeforePopup(object sender, CancelEventArgs e) {
            DateNavigator dateNavigator = GetDateNavigator(DateNavigatorPopupControlContainer);
            if (dateNavigator == null) {
                dateNavigator = new DateNavigator();
                dateNavigator.Dock = DockStyle.Fill;
                dateNavigator.AutoSize = true;
                dateNavigator.ShowTodayButton = false;
                dateNavigator.BorderStyle = BorderStyles.NoBorder;
                dateNavigator.SelectionMode = CalendarSelectionMode.Single;
                dateNavigator.DateTimeCommit += new EventHandler(OnDateNavigatorDateTimeCommit);
                dateNavigator.BoldAppointmentDates = BoldAppointmentDates;
                DateNavigatorPopupControlContainer.Controls.Add(dateNavigator);
            }
            // Special dates are computed over the calendar's own start and end range, once the
            // selection has moved it to the scheduler's dates. When bolding is off, an empty list is
            // supplied.
            UpdateSelection(dateNavigator);
            UpdateSpecialDate(dateNavigator);
        }

        /// <summary>
        /// Removing, unhooking and disposing the calendar means each opening builds a fresh one
        /// with the current BoldAppointmentDates.
        /// </summary>
        void OnPopupControlContainerCloseUp(object sender, EventArgs e) {
            DateNavigator dateNavigator = GetDateNavigator(DateNavigatorPopupControlContainer);
            if (dateNavigator == null)
                return;
            DateNavigatorPopupControlContainer.Controls.Clear();
            dateNavigator.DateTimeCommit -= new EventHandler(OnDateNavigatorDateTimeCommit);
            dateNavigator.Dispose();
        }

        /// <summary>
        /// Moves the scheduler to the committed date when the calendar is still present, then hides
        /// the drop-down either way.
        /// </summary>
        void OnDateNavigatorDateTimeCommit(object sender, EventArgs e) {
            DateNavigator dateNavigator = GetDateNavigator(DateNavigatorPopupControlContainer);
            if (dateNavigator != null)
                this.SchedulerControl.GoToDate(dateNavigator.DateTime);
            this.btnDateNavigator.HideDropDown();
        }

        /// <summary>
        /// The visible intervals are copied and added inside BeginUpdate/EndUpdate, with EndUpdate
        /// in finally so the update closes even if an add throws. Setting DateTime to
        /// SelectionStart shows the first visible day.
        /// </summary>
        void UpdateSelection(DateNavigator dateNavigator) {
            dateNavigator.SelectedRanges.BeginUpdate();
            try {
                dateNavigator.SelectedRanges.Clear();
                IList<TimeInterval> selectedIntervals = new List<TimeInterval>(this.SchedulerControl.ActiveView.GetVisibleIntervals());
                foreach (TimeInterval interval in selectedIntervals)
                    dateNavigator.SelectedRanges.Add(new DateRange(interval.Start, interval.End));
            } finally {
                dateNavigator.SelectedRanges.EndUpdate();
            }
            dateNavigator.DateTime = dateNavigator.SelectionStart;
        }

        /// <summary>
        /// The query uses the active view's filtered resources and passes the calendar as the last
        /// argument.
        /// </summary>
        void UpdateSpecialDate(DateNavigator dateNavigator) {
            IList<DateTime> appointments = new List<DateTime>();
            if(dateNavigator.BoldAppointmentDates) {
                appointments = this.SchedulerControl.InnerControl.GetAppointmentTreeFilteredAppointments(
                    new TimeInterval(dateNavigator.GetStartDate(), dateNavigator.GetEndDate()),
                    this.SchedulerControl.ActiveView.FilteredResources, dateNavigator);
            }
            dateNavigator.SpecialDateProvider = new SpecialDateProvider(appointments);
        }

        /// <summary>
        /// Returns null unless the container has exactly one child and that child is a
        /// DateNavigator.
        /// </summary>
        DateNavigator GetDateNavigator(PopupControlContainer container) {
            if (container.Controls.Count != 1)
                return null;
            return container.Controls[0] as DateNavigator;
        }

        /// <summary>
        /// The menu field is nulled after disposal, so a later InitSwitchViewPopupMenu skips
        /// disposing it again.
        /// </summary>
        void OnDisposed(object sender, EventArgs e) {
            if (DateNavigatorPopupControlContainer != null) {
                DateNavigatorPopupControlContainer.BeforePopup -= new CancelEventHandler(OnPopupControlContainerBeforePopup);
                DateNavigatorPopupControlContainer.CloseUp -= new EventHandler(OnPopupControlContainerCloseUp);
                DateNavigatorPopupControlContainer.Dispose();
            }
            if(schedulerPopupMenu != null) {
                schedulerPopupMenu.BeforePopup -= new System.EventHandler(OnMenuBeforePopup);
                schedulerPopupMenu.CloseUp -= new System.EventHandler(OnMenuCloseUp);
                schedulerPopupMenu.ItemClick -= new EventHandler<DXMenuItemEventArgs>(OnMenuItemClick);
                schedulerPopupMenu.Dispose();
                schedulerPopupMenu = null;
            }
        }

        /// <summary>
        /// base.Dispose raises Disposed, so OnDisposed runs after the components container is
        /// released.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls. The label and date-navigator button go inside tlpInterval;
        /// the other four sit directly on the panel, and Controls.Add order sets StackLayout order.
        /// Only the view selector is anchored right, and StackLayout replaces the Location values.
        /// </summary>
        void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SchedulerDateNavigationBarPanel));
            this.lblInterval = new SchedulerLabelControl();
            this.btnViewSelector = new DropDownButton();
            this.btnDateNavigator = new DropDownButton();
            this.btnToday = new SchedulerSimpleCommandButton();
            this.btnPrev = new SchedulerSimpleCommandButton();
            this.btnNext = new SchedulerSimpleCommandButton();
            this.tlpInterval = new TablePanel();
            ((ISupportInitialize)this.tlpInterval).BeginInit();
            this.tlpInterval.SuspendLayout();
            this.SuspendLayout();

            this.lblInterval.Appearance.Options.UseTextOptions = true;
            this.lblInterval.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
            this.lblInterval.AutoSizeMode = LabelAutoSizeMode.Horizontal;
            this.tlpInterval.SetColumn(this.lblInterval, 0);
            this.lblInterval.Dock = DockStyle.Fill;
            this.lblInterval.Location = new Point(0, 3);
            this.lblInterval.Margin = new Padding(0, 3, 3, 3);
            this.lblInterval.Name = "lblInterval";
            this.tlpInterval.SetRow(this.lblInterval, 0);
            this.lblInterval.Size = new Size(63, 23);
            this.lblInterval.TabIndex = 3;
            this.lblInterval.Text = "labelControl1";

            this.btnViewSelector.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnViewSelector.AutoSize = true;
            this.btnViewSelector.DropDownArrowStyle = DropDownArrowStyle.Hide;
            this.btnViewSelector.Location = new Point(360, 10);
            this.btnViewSelector.Margin = new Padding(3, 3, 17, 3);
            this.btnViewSelector.Name = "btnViewSelector";
            this.btnViewSelector.PaintStyle = PaintStyles.Light;
            this.btnViewSelector.Size = new Size(19, 22);
            this.btnViewSelector.TabIndex = 5;

            this.tlpInterval.SetColumn(this.btnDateNavigator, 1);
            this.btnDateNavigator.Dock = DockStyle.Right;
            this.btnDateNavigator.DropDownArrowStyle = DropDownArrowStyle.Hide;
            this.btnDateNavigator.Location = new Point(69, 3);
            this.btnDateNavigator.Name = "btnDateNavigator";
            this.btnDateNavigator.PaintStyle = PaintStyles.Light;
            this.tlpInterval.SetRow(this.btnDateNavigator, 0);
            this.btnDateNavigator.Size = new Size(19, 23);
            this.btnDateNavigator.TabIndex = 4;

            this.btnToday.Location = new Point(12, 8);
            this.btnToday.Margin = new Padding(0, 3, 5, 3);
            this.btnToday.Name = "btnToday";
            this.btnToday.Padding = new Padding(5, 0, 5, 0);
            this.btnToday.Scheduler = null;
            this.btnToday.Size = new Size(36, 36);
            this.btnToday.TabIndex = 0;
            this.btnToday.Text = "Today";

            this.btnPrev.BackgroundImageLayout = ImageLayout.Center;
            this.btnPrev.ImageOptions.Image = (Image)resources.GetObject("btnPrev.ImageOptions.Image");
            this.btnPrev.ImageOptions.Location = ImageLocation.MiddleLeft;
            this.btnPrev.Location = new Point(65, 3);
            this.btnPrev.Margin = new Padding(0, 3, 5, 3);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Scheduler = null;
            this.btnPrev.Size = new Size(16, 16);
            this.btnPrev.TabIndex = 1;
            this.btnPrev.Text = "simpleButton1";

            this.btnNext.BackgroundImageLayout = ImageLayout.Center;
            this.btnNext.ImageOptions.Image = (Image)resources.GetObject("btnNext.ImageOptions.Image");
            this.btnNext.ImageOptions.Location = ImageLocation.MiddleLeft;
            this.btnNext.Location = new Point(105, 3);
            this.btnNext.Margin = new Padding(0, 3, 10, 3);
            this.btnNext.Name = "btnNext";
            this.btnNext.Scheduler = null;
            this.btnNext.Size = new Size(16, 16);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "simpleButton2";

            this.tlpInterval.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Relative, 100f),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 55f)});
            this.tlpInterval.Controls.Add(this.lblInterval);
            this.tlpInterval.Controls.Add(this.btnDateNavigator);
            this.tlpInterval.Location = new Point(156, 8);
            this.tlpInterval.Name = "tlpInterval";
            this.tlpInterval.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 100f)});
            this.tlpInterval.Size = new Size(91, 29);
            this.tlpInterval.TabIndex = 4;

            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.btnViewSelector);
            this.Controls.Add(this.btnToday);
            this.Controls.Add(this.btnPrev);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.tlpInterval);
            this.Name = "FolderBar";
            this.Size = new Size(392, 43);
            ((ISupportInitialize)this.tlpInterval).EndInit();
            this.tlpInterval.ResumeLayout(false);
            this.tlpInterval.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
