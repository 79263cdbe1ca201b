/*
 * Wires the main window's controls to their event handlers in one method, grouped by window,
 * ribbon page, settings section, graph and grid. It also gives each collapsible settings section a
 * clickable header. The subscriptions only connect controls to handler methods defined elsewhere
 * in the partial class; no handler runs here and no state is read or written. Several handlers are
 * shared by many controls, so editing one of them changes the behaviour of every control wired to
 * it. ConnectLayoutEvents has to run once, after the window's named controls exist, and it calls
 * ConnectSectionHeader for each of the four settings grids.
 */
using System.Linq;
using System.Windows.Controls;
using DevExpress.Garsator.Ribbon;

namespace Audit
{
    public partial class MainWindow : DXRibbonWindow
    {
        #region Layout events

        /// <summary>
        /// Every line is a += subscription, so calling this a second time adds each handler again
        /// and every event then runs its handler twice; it has to run exactly once. The named
        /// controls are fields filled in when the XAML is loaded, so calling this before that
        /// throws NullReferenceException at the first subscription.
        /// </summary>
        private void ConnectLayoutEvents()
        {
            //Window
            Closing += DXRibbonWindow_Closing;
            // KeyUp is a bubbling routed event, so key releases in child controls that are not
            // marked handled also reach this window-level handler.
            KeyUp += mainWindow_KeyUp;
            // Loaded is raised after the element tree has been built and laid out, so work that
            // needs the window on screen belongs in its handler rather than in this wiring method.
            Loaded += mainWindow_Loaded;

            //Loading overlay
            btnCancelImport.Click += btnCancelImport_Click;

            //Ribbon
            mainRibbonControl.RibbonPopupMenuShowing += RibbonPopupWindowShow;
            mainRibbonControl.SelectedPageChanged += RibbonControl_SelectionChanged;

            //Devices page
            searchForDevicesButton.ItemClick += searchForDevicesButton_ItemClick;
            addWifiDeviceButton.ItemClick += addWifiDevice_ItemClick;
            removeselected.ItemClick += DeleteDeviceButton_Click;
            connectAllDevicesButton.ItemClick += connectAllDevicesButton_ItemClick;
            barcodeReaderButton.ItemClick += connectBarcodeReaderButton_ItemClick;

            //Vehicle page
            createVehicleButton.ItemClick += createVehicleButton_ItemClick;
            // The ten door, hood, trunk and window buttons all share doorButton_ItemClick, so a
            // change to that handler affects every one of them; a further button of this kind
            // needs its own line here to be wired at all.
            leftFrontButton.ItemClick += doorButton_ItemClick;
            leftRearButton.ItemClick += doorButton_ItemClick;
            rightFrontButton.ItemClick += doorButton_ItemClick;
            rightRearButton.ItemClick += doorButton_ItemClick;
            hoodButton.ItemClick += doorButton_ItemClick;
            trunkButton.ItemClick += doorButton_ItemClick;
            leftFrontWindowButton.ItemClick += doorButton_ItemClick;
            leftRearWindowButton.ItemClick += doorButton_ItemClick;
            rightFrontWindowButton.ItemClick += doorButton_ItemClick;
            rightRearButtonWindow.ItemClick += doorButton_ItemClick;
            toggleSessionButton.ItemClick += toggleSessionButton_ItemClick;
            downloadDataButton.ItemClick += downloadDataButton_ItemClick;
            recordDataButton.ItemClick += recordDataButton_ItemClick;

            //Reporting page
            exportVehiclesCsvButton.ItemClick += exportVehiclesCsvButton_ItemClick;
            exportVehiclesExcelButton.ItemClick += exportVehiclesExcelButton_ItemClick;
            exportMeasurementsCsvButton.ItemClick += exportMeasurementsCsvButton_ItemClick;
            exportMeasurementsExcelButton.ItemClick += exportMeasurementsExcelButton_ItemClick;
            exportCurrentGraphButton.ItemClick += exportCurrentGraphButton_ItemClick;
            exportCurrentGraphPngButton.ItemClick += exportCurrentGraphPngButton_ItemClick;
            exportCurrnetGraphCopyButton.ItemClick += exportCurrentGraphCopyButton_ItemClick;
            exportCurrnetGraphCsvButton.ItemClick += exportCurrentGraphCsvButton_ItemClick;
            exportCurrnetGraphExcelButton.ItemClick += exportCurrentGraphExcelButton_ItemClick;

            //Database page
            selectAllVehiclesButton.ItemClick += selectAllVehicles_Click;
            deselectAllVehiclesButton.ItemClick += selectNoVehicles_Click;
            invertselectedvehicles.ItemClick += invertSelectedVehicles_Click;
            BtnExportSelectedVehicles.ItemClick += ExportSelectedVehicles_Click;
            BtnArchiveSelectedVehicles.ItemClick += ArchiveSelectedVehicles_Click;
            BtnDeleteSelectedVehicles.ItemClick += DeleteSelectedVehicles_Click;
            BtnImportVehicles.ItemClick += ImportDatabaseFile_Click;
            btnSelectAllMeasurements.ItemClick += selectAllMeasurements_Click;
            btnSelectNoMeasurements.ItemClick += selectNoMeasurements_Click;
            btnInvertSelected.ItemClick += invertSelectedMeasurements_Click;
            BtnEditSelectedMeasurements.ItemClick += editSelectedMeasurements_Click;
            BtnDeleteSelectedMeasurements.ItemClick += deleteSelectedMeasurements_Click;

            //View page
            ToggleDevicesViewButton.ItemClick += ToggleDevicesButton_ButtonClick;
            ToggleVehiclesViewButton.ItemClick += ToggleVehiclesButton_ButtonClick;
            ToggleMeasurementsViewButton.ItemClick += ToggleMeasurementsButton_ButtonClick;
            ToggleGraphsViewButton.ItemClick += ToggleGraphsButton_ButtonClick;
            ToggleActiveVehicleViewButton.ItemClick += ToggleActiveVehiclesButton_ButtonClick;
            setDefaultLayoutButton.ItemClick += setDefaultLayoutButton_ItemClick;
            ToggleshowActiveOnlyButton.ItemClick += viewActiveButton_Click;
            viewNoneButton.ItemClick += viewNoneButton_Click;
            viewAllButton.ItemClick += viewAllButton_Click;
            ToggleAutoUpdateMeasurementsButton.ItemClick += autoUpdateButton_Click;

            //Settings page
            softwareButton.ItemClick += softwareButton_ItemClick;
            HelpButton.ItemClick += LaunchManual_Click;

            //Dock manager
            dockManager.ShowingMenu += GridContextMenuShowing;
            // DockItemHidden and DockItemClosed are separate dock-manager events, so a hidden
            // panel and a closed panel reach different handlers, Trythishandler and
            // dockManager_DockItemClosed.
            dockManager.DockItemHidden += Trythishandler;
            dockManager.DockItemClosed += dockManager_DockItemClosed;

            //General settings
            ConnectSectionHeader(generalGrid);
            // DeviceSettingsItems_GotFocus is attached to every settings editor and combo box in
            // the sections below, but not to any of the checkboxes.
            connectionTypeComboBox.GotFocus += DeviceSettingsItems_GotFocus;
            connectionTypeComboBox.PopupClosed += ComboBoxEdit_PopupClosed;
            // This shares its EditValueChanged handler with ezpressureUnitsCombobox in the
            // pressure section, so both controls run the same code when their value changes.
            connectionTypeComboBox.EditValueChanged += ezpressureUnitsCombobox_EditValueChanged;
            connectionTypeComboBox.SelectedIndexChanged += connectionTypeComboBox_SelectedIndexChanged;
            // Unlike the two gap-mode checkboxes further down, which use Click, this checkbox
            // reacts through EditValueChanged.
            hideSettingsCheckbox.EditValueChanged += hideSettingsCheckbox_EditValueChanged;

            //Speed settings
            ConnectSectionHeader(ezspeedSettingsGrid);

            // Each speed tolerance editor gets focus, lost-focus, spin, key-down and display-text
            // handlers. Only the LostFocus handler differs per editor, while Spin, KeyDown and
            // CustomDisplayText go to the same methods for all five speed editors.
            ezspeedUpperToleranceEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezspeedUpperToleranceEditor.LostFocus += ezspeedUpperToleranceEditor_LostFocus;
            ezspeedUpperToleranceEditor.Spin += EditArrows_click;
            ezspeedUpperToleranceEditor.KeyDown += SpinEditTextBox_KeyDown;
            // CustomDisplayText only changes the text the editor shows; the EditValue held by the
            // editor is not altered by that handler.
            ezspeedUpperToleranceEditor.CustomDisplayText += ezspeedToleranceEditor_CustomDisplayText;

            ezspeedUpperWarningToleranceEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezspeedUpperWarningToleranceEditor.Spin += EditArrows_click;
            ezspeedUpperWarningToleranceEditor.LostFocus += ezspeedUpperWarningEditor_LostFocus;
            ezspeedUpperWarningToleranceEditor.KeyDown += SpinEditTextBox_KeyDown;
            ezspeedUpperWarningToleranceEditor.CustomDisplayText += ezspeedToleranceEditor_CustomDisplayText;

            ezspeedLowerWarningToleranceEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezspeedLowerWarningToleranceEditor.Spin += EditArrows_click;
            ezspeedLowerWarningToleranceEditor.LostFocus += ezspeedLowerWarningEditor_LostFocus;
            ezspeedLowerWarningToleranceEditor.KeyDown += SpinEditTextBox_KeyDown;
            ezspeedLowerWarningToleranceEditor.CustomDisplayText += ezspeedToleranceEditor_CustomDisplayText;

            ezspeedLowerToleranceEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezspeedLowerToleranceEditor.LostFocus += ezspeedLowerToleranceEditor_LostFocus;
            ezspeedLowerToleranceEditor.Spin += EditArrows_click;
            ezspeedLowerToleranceEditor.KeyDown += SpinEditTextBox_KeyDown;
            ezspeedLowerToleranceEditor.CustomDisplayText += ezspeedToleranceEditor_CustomDisplayText;

            // This checkbox is wired through Click, not through the Checked and Unchecked pair
            // used by the graph checkboxes.
            speedGapModeDisabledCheckbox.Click += speedGapModeDisableCheckBoxClick;

            ezspeedGapToleranceEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezspeedGapToleranceEditor.LostFocus += ezspeedGapToleranceEditor_LostFocus;
            ezspeedGapToleranceEditor.Spin += EditArrows_click;
            ezspeedGapToleranceEditor.KeyDown += SpinEditTextBox_KeyDown;
            // Of the speed editors only the gap editor also reacts to EditValueChanged; the other
            // four act through LostFocus, Spin and KeyDown alone.
            ezspeedGapToleranceEditor.EditValueChanged += ezspeedGapToleranceEditor_EditValueChanged;
            ezspeedGapToleranceEditor.CustomDisplayText += ezspeedToleranceEditor_CustomDisplayText;

            // Each units and mode combo box shares the GotFocus, PopupClosed and
            // ComboBoxEdit_KeyDown handlers and has its own EditValueChanged handler;
            // connectionTypeComboBox above is the only combo box without the KeyDown handler.
            ezspeedUnitsCombobox.GotFocus += DeviceSettingsItems_GotFocus;
            ezspeedUnitsCombobox.PopupClosed += ComboBoxEdit_PopupClosed;
            ezspeedUnitsCombobox.KeyDown += ComboBoxEdit_KeyDown;
            ezspeedUnitsCombobox.EditValueChanged += ezspeedUnitsCombobox_EditValueChanged;

            //Pressure settings
            ConnectSectionHeader(ezpressureSettingsGrid);
            ezpressureUnitsCombobox.GotFocus += DeviceSettingsItems_GotFocus;
            ezpressureUnitsCombobox.PopupClosed += ComboBoxEdit_PopupClosed;
            ezpressureUnitsCombobox.KeyDown += ComboBoxEdit_KeyDown;
            ezpressureUnitsCombobox.EditValueChanged += ezpressureUnitsCombobox_EditValueChanged;

            //Energy settings
            ConnectSectionHeader(ezenergySettingsGrid);

            // Unlike the speed editors, none of the energy editors has a Spin handler, and each
            // one has its own EditValueChanged handler in addition to LostFocus.
            ezenergyUpperToleranceEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezenergyUpperToleranceEditor.LostFocus += ezenergyUpperToleranceEditor_LostFocus;
            ezenergyUpperToleranceEditor.KeyDown += SpinEditTextBox_KeyDown;
            ezenergyUpperToleranceEditor.EditValueChanged += ezenergyUpperToleranceEditor_EditValueChanged;
            ezenergyUpperToleranceEditor.CustomDisplayText += ezenergyToleranceEditor_CustomDisplayText;

            ezenergyUpperWarningToleranceEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezenergyUpperWarningToleranceEditor.LostFocus += ezenergyUpperWarningEditor_LostFocus;
            ezenergyUpperWarningToleranceEditor.KeyDown += SpinEditTextBox_KeyDown;
            ezenergyUpperWarningToleranceEditor.EditValueChanged += ezenergyUpperWarningToleranceEditor_EditValueChanged;
            ezenergyUpperWarningToleranceEditor.CustomDisplayText += ezenergyToleranceEditor_CustomDisplayText;

            ezenergyLowerWarningToleranceEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezenergyLowerWarningToleranceEditor.LostFocus += ezenergyLowerWarningEditor_LostFocus;
            ezenergyLowerWarningToleranceEditor.KeyDown += SpinEditTextBox_KeyDown;
            ezenergyLowerWarningToleranceEditor.EditValueChanged += ezenergyLowerWarningToleranceEditor_EditValueChanged;
            ezenergyLowerWarningToleranceEditor.CustomDisplayText += ezenergyToleranceEditor_CustomDisplayText;

            ezenergyLowerToleranceEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezenergyLowerToleranceEditor.LostFocus += ezenergyLowerToleranceEditor_LostFocus;
            ezenergyLowerToleranceEditor.KeyDown += SpinEditTextBox_KeyDown;
            ezenergyLowerToleranceEditor.EditValueChanged += ezenergyLowerToleranceEditor_EditValueChanged;
            ezenergyLowerToleranceEditor.CustomDisplayText += ezenergyToleranceEditor_CustomDisplayText;

            // The max angle editor, and likewise the radius and multimode editors below, have
            // their own CustomDisplayText handlers instead of the tolerance one shared by the
            // other energy editors.
            ezenergyMaxAngleEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezenergyMaxAngleEditor.LostFocus += ezenergyMaxAngleEditor_LostFocus;
            ezenergyMaxAngleEditor.KeyDown += SpinEditTextBox_KeyDown;
            ezenergyMaxAngleEditor.EditValueChanged += ezenergyMaxAngleEditor_EditValueChanged;
            ezenergyMaxAngleEditor.CustomDisplayText += ezenergyMaxAngleEditor_CustomDisplayText;

            // Wired through Click in the same way as the speed gap-mode checkbox.
            energyGapModeDisabledCheckbox.Click += energyGapModeDisableCheckBoxClick;

            ezenergyGapToleranceEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezenergyGapToleranceEditor.LostFocus += ezenergyGapToleranceEditor_LostFocus;
            ezenergyGapToleranceEditor.KeyDown += SpinEditTextBox_KeyDown;
            ezenergyGapToleranceEditor.EditValueChanged += ezenergyGapToleranceEditor_EditValueChanged;
            ezenergyGapToleranceEditor.CustomDisplayText += ezenergyToleranceEditor_CustomDisplayText;

            ezenergyRadiusEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezenergyRadiusEditor.EditValueChanged += ezenergyRadiusEditor_EditValueChanged;
            ezenergyRadiusEditor.KeyDown += SpinEditTextBox_KeyDown;
            ezenergyRadiusEditor.CustomDisplayText += ezenergyRadiusEditor_CustomDisplayText;
            ezenergyRadiusEditor.LostFocus += ezenergyRadiusEditor_LostFocus;

            ezEnergyMultimodeEditor.GotFocus += DeviceSettingsItems_GotFocus;
            ezEnergyMultimodeEditor.EditValueChanged += ezenergyMultimodeEditor_EditValueChanged;
            ezEnergyMultimodeEditor.KeyDown += SpinEditTextBox_KeyDown;
            ezEnergyMultimodeEditor.CustomDisplayText += ezenergyMultimodeEditor_CustomDisplayText;
            ezEnergyMultimodeEditor.LostFocus += ezenergyMultimodeEditor_LostFocus;

            ezenergyModeCombobox.GotFocus += DeviceSettingsItems_GotFocus;
            ezenergyModeCombobox.PopupClosed += ComboBoxEdit_PopupClosed;
            ezenergyModeCombobox.KeyDown += ComboBoxEdit_KeyDown;
            ezenergyModeCombobox.EditValueChanged += ezenergyModeCombobox_EditValueChanged;

            ezenergyForceUnitsCombobox.GotFocus += DeviceSettingsItems_GotFocus;
            ezenergyForceUnitsCombobox.KeyDown += ComboBoxEdit_KeyDown;
            ezenergyForceUnitsCombobox.PopupClosed += ComboBoxEdit_PopupClosed;
            ezenergyForceUnitsCombobox.EditValueChanged += ezenergyForceUnitsCombobox_EditValueChanged;

            ezenergySpeedUnitsCombobox.GotFocus += DeviceSettingsItems_GotFocus;
            ezenergySpeedUnitsCombobox.KeyDown += ComboBoxEdit_KeyDown;
            ezenergySpeedUnitsCombobox.PopupClosed += ComboBoxEdit_PopupClosed;
            ezenergySpeedUnitsCombobox.EditValueChanged += ezenergySpeedUnitsCombobox_EditValueChanged;

            //Graphs
            graphTabControl.SelectionChanged += GraphTabControl_SelectionChanged;

            //Speed points graph
            ezSpeedAxisOptionComboBox.SelectedIndexChanged += ezSpeedAxisOptionComboBox_SelectedIndexChanged;
            // Checked and Unchecked are separate events, so each display checkbox needs both
            // lines; dropping one would leave its handler reacting to only one direction of the
            // toggle.
            showToleranceLinesCheckbox.Checked += showToleranceLinesCheckbox_Checked;
            showToleranceLinesCheckbox.Unchecked += showToleranceLinesCheckbox_Unchecked;
            showActiveMeasurementsCheckbox.Checked += showActiveMeasurementsCheckbox_Checked;
            showActiveMeasurementsCheckbox.Unchecked += showActiveMeasurementsCheckbox_Unchecked;
            // Legend_OnMouseDoubleClick is attached to the legends of all six charts, ezSpeedChart
            // through ezEnergyForceChart, so any change to it affects every chart's legend.
            ezSpeedChart.Legend.MouseDoubleClick += Legend_OnMouseDoubleClick;

            //Pressure curve graph
            pressureSeries1ColorPicker.ColorChanged += pressureSeries1ColorPicker_ColorChanged;
            pressureSeries2ColorPicker.ColorChanged += pressureSeries2ColorPicker_ColorChanged;
            pressureSeries3ColorPicker.ColorChanged += pressureSeries3ColorPicker_ColorChanged;
            pressureSeries4ColorPicker.ColorChanged += pressureSeries4ColorPicker_ColorChanged;
            togglePressureLinesCheckbox.Checked += togglePressureLinesCheckbox_Checked;
            togglePressureLinesCheckbox.Unchecked += togglePressureLinesCheckbox_Unchecked;
            ResetDefaulZoom.Click += btnResetPressureCurveZoom_Click;
            ezPressureChart.Legend.MouseDoubleClick += Legend_OnMouseDoubleClick;

            //Energy points graph
            ezenergyEnergyAxisOptionComboBox.SelectedIndexChanged += ezenergyEnergyAxisOptionComboBox_SelectedIndexChanged;
            showEnergyToleranceLinesCheckbox.Checked += showEnergyToleranceLinesCheckbox_Checked;
            showEnergyToleranceLinesCheckbox.Unchecked += showEnergyToleranceLinesCheckbox_Unchecked;
            showEnergyActiveMeasurementsCheckbox.Checked += showEnergyActiveMeasurementsCheckbox_Checked;
            showEnergyActiveMeasurementsCheckbox.Unchecked += showEnergyActiveMeasurementsCheckbox_Unchecked;
            ezenergyEnergyChart.Legend.MouseDoubleClick += Legend_OnMouseDoubleClick;

            //Energy curve graph
            averageForceSpeedEditor.EditValueChanged += averageForceSpeedEditor_EditValueChanged;
            btnresetforcecurvezoom.Click += btnResetForceCurveZoom_Click;
            cmbcurvetime.SelectionChanged += cmbangletime_changed;
            ezenergyEnergyForceChart.Legend.MouseDoubleClick += Legend_OnMouseDoubleClick;
            // Zooming and scrolling both change which part of energyForceDiagram is visible and
            // are raised as separate events, each with its own handler.
            energyForceDiagram.Zoom += energyForceDiagram_Zoom;
            energyForceDiagram.Scroll += energyForceDiagram_Scroll;

            //Energy / speed graph
            ezEnergySpeedAxisOptionComboBox.SelectedIndexChanged += ezEnergySpeedAxisOptionComboBox_SelectedIndexChanged;
            showESActiveMeasurementsCheckbox.Checked += showEnergySpeedActiveMeasurementsCheckbox_Checked;
            showESActiveMeasurementsCheckbox.Unchecked += showEnergySpeedActiveMeasurementsCheckbox_unchecked;
            ezEnergySpeedChart.Legend.MouseDoubleClick += Legend_OnMouseDoubleClick;

            //Energy / force graph
            ezEnergyForceAxisOptionComboBox.SelectedIndexChanged += ezEnergyForceAxisOptionComboBox_SelectedIndexChanged;
            showEFActiveMeasurementsCheckbox.Checked += showEnergyForceActiveMeasurementsCheckbox_Checked;
            showEFActiveMeasurementsCheckbox.Unchecked += showEnergyForceActiveMeasurementsCheckbox_unchecked;
            ezEnergyForceChart.Legend.MouseDoubleClick += Legend_OnMouseDoubleClick;

            //Measurements grid
            measurementGrid.CustomUnboundColumnData += measurementGrid_CustomUnboundColumnData;
            measurementGrid.CustomColumnDisplayText += measurementGrid_CustomColumnDisplayText;
            // CellValueChanging is raised while a cell is still being edited, before the new value
            // is posted to the row.
            measurementTableView.CellValueChanging += measurementTableView_CellValueChanging;

            //Vehicles grid
            locationsGrid.CustomColumnDisplayText += locationsGrid_CustomColumnDisplayText;
            // CellValueChanged is raised only after the edited value has been posted, so
            // locationTableView_CellValueChanging sees committed values here, unlike the
            // measurement table's CellValueChanging handler above.
            locationTableView.CellValueChanged += locationTableView_CellValueChanging;
        }

        /// <summary>
        /// Looks only at the grid's direct children and takes the first TextBlock among them;
        /// TextBlocks nested deeper, or any after the first, get no handler.
        /// </summary>
        private void ConnectSectionHeader(Grid section)
        {
            TextBlock header = section.Children.OfType<TextBlock>().FirstOrDefault();
            // A grid with no TextBlock child is left as it is without error, and its section then
            // simply has no clickable header.
            if (header != null)
            {
                // This is a += subscription too, so calling ConnectSectionHeader twice for one
                // grid makes RowDefinition_MouseUp run twice for each click on the header.
                header.MouseUp += RowDefinition_MouseUp;
            }
        } //Header of a settings section that collapses its rows

        #endregion
    }
}
