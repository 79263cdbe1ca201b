/*
 * Builds the whole main window in code: the menu ribbon, five dockable panels (devices, graphs,
 * active vehicle, measurements, vehicles), two status bars and a loading overlay. Every control is
 * an internal field created by its initializer when the window is constructed, so all of them
 * exist before any layout code runs. InitializeComponent first calls InitializeLayout, which nests
 * the controls and subscribes the window's event handlers. It then gives each internal field that
 * is a FrameworkElement or FrameworkContentElement a Name equal to its field name, and finally
 * stacks ribbon, dock manager and status bars into the window's Content. The static helpers build
 * grids by appending rows, so the order of calls decides which row each control lands in.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Garsator.Ribbon;
using Bars = DevExpress.Garsator.Bars;
using Charts = DevExpress.Garsator.Charts;
using DxCore = DevExpress.Garsator.Core;
using Docking = DevExpress.Garsator.Docking;
using Editors = DevExpress.Garsator.Editors;
using DxGrid = DevExpress.Garsator.Grid;
using Metro = MahApps.Metro.Controls;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Set to this at the start of InitializeLayout, and all event subscriptions on the window
        /// itself go through it. Because it is an internal field whose value is a FrameworkElement,
        /// the naming loop in InitializeComponent also sets the window's own Name to "mainWindow".
        /// </summary>
        internal MainWindow mainWindow;

        /// <summary>
        /// Overlay for long operations. InitializeComponent adds it to the root Grid after
        /// RealAuditGrid, and both sit in the same single cell, so it is drawn over the whole
        /// working UI.
        /// </summary>
        internal Grid LoadingGrid = new Grid();
        /// <summary>
        /// Holds a message label together with the cancel button, so one overlay variant lets the
        /// user stop an import.
        /// </summary>
        internal StackPanel loadingtxtandbtn = new StackPanel();
        internal Label lbltxtandbtn = new Label();
        internal Button btnCancelImport = new Button();
        /// <summary>
        /// Holds a message label with no button. Both panels share LoadingGrid's only cell, and
        /// this one lies over loadingtxtandbtn because it is added after it.
        /// </summary>
        internal StackPanel LoadingTxt = new StackPanel();
        internal Label lbljusttxt = new Label();
        /// <summary>
        /// Holds the DockPanel with the ribbon, dock manager and status bars. It sits under
        /// LoadingGrid in the root Grid.
        /// </summary>
        internal Grid RealAuditGrid = new Grid();

        /// <summary>
        /// Docked at the top of the window's DockPanel. InitializeComponent adds its six pages in
        /// the order devices, device, reporting, database, view, settings.
        /// </summary>
        internal RibbonControl mainRibbonControl = new RibbonControl();
        /// <summary>
        /// The only page whose ribbon groups are named fields. The other pages get unnamed groups
        /// from AddGroup.
        /// </summary>
        internal RibbonPage pgDevices = new RibbonPage();
        internal RibbonPageGroup searchRibbonGroup = new RibbonPageGroup();
        internal Bars.BarButtonItem searchForDevicesButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem addWifiDeviceButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem removeselected = new Bars.BarButtonItem();
        internal RibbonPageGroup connectionRibbonGroup = new RibbonPageGroup();
        internal Bars.BarButtonItem connectAllDevicesButton = new Bars.BarButtonItem();
        /// <summary>
        /// A check item, not a plain button, so it keeps a pressed state between clicks.
        /// </summary>
        internal Bars.BarCheckItem barcodeReaderButton = new Bars.BarCheckItem();

        internal RibbonPage deviceRibbonPage = new RibbonPage();
        internal Bars.BarButtonItem createVehicleButton = new Bars.BarButtonItem();
        /// <summary>
        /// A drop-down that InitializeLayout fills with the ten door and window buttons below, in
        /// the order they are declared.
        /// </summary>
        internal Bars.BarSubItem doorLocationMenu = new Bars.BarSubItem();
        internal Bars.BarButtonItem leftFrontButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem leftRearButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem rightFrontButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem rightRearButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem hoodButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem trunkButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem leftFrontWindowButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem leftRearWindowButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem rightFrontWindowButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem rightRearButtonWindow = new Bars.BarButtonItem();
        /// <summary>
        /// A check item whose caption starts as "Start Session". It shares the second device group
        /// with the download and record buttons.
        /// </summary>
        internal Bars.BarCheckItem toggleSessionButton = new Bars.BarCheckItem();
        internal Bars.BarButtonItem downloadDataButton = new Bars.BarButtonItem();
        /// <summary>
        /// A check item, like toggleSessionButton, so recording shows as on or off.
        /// </summary>
        internal Bars.BarCheckItem recordDataButton = new Bars.BarCheckItem();

        internal RibbonPage pgReporting = new RibbonPage();
        /// <summary>
        /// The three export sub-items each open a short list: vehicles and measurements offer CSV
        /// and Excel, and the current graph offers PNG, copy, CSV and Excel.
        /// </summary>
        internal Bars.BarSubItem exportVehiclesButton = new Bars.BarSubItem();
        internal Bars.BarButtonItem exportVehiclesCsvButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem exportVehiclesExcelButton = new Bars.BarButtonItem();
        internal Bars.BarSubItem exportMeasurementsButton = new Bars.BarSubItem();
        internal Bars.BarButtonItem exportMeasurementsCsvButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem exportMeasurementsExcelButton = new Bars.BarButtonItem();
        /// <summary>
        /// Unlike the other two export drop-downs, this one also has its own ItemClick handler
        /// besides those of its four entries.
        /// </summary>
        internal Bars.BarSubItem exportCurrentGraphButton = new Bars.BarSubItem();
        internal Bars.BarButtonItem exportCurrentGraphPngButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem exportCurrnetGraphCopyButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem exportCurrnetGraphCsvButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem exportCurrnetGraphExcelButton = new Bars.BarButtonItem();

        internal RibbonPage pgDatabase = new RibbonPage();
        /// <summary>
        /// The four database drop-downs are split over two ribbon groups: vehicle selection with
        /// vehicle management, and measurement selection with measurement management.
        /// </summary>
        internal Bars.BarSubItem VehicleSelection = new Bars.BarSubItem();
        internal Bars.BarButtonItem selectAllVehiclesButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem deselectAllVehiclesButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem invertselectedvehicles = new Bars.BarButtonItem();
        internal Bars.BarSubItem ManageVehicles = new Bars.BarSubItem();
        internal Bars.BarButtonItem BtnExportSelectedVehicles = new Bars.BarButtonItem();
        internal Bars.BarButtonItem BtnArchiveSelectedVehicles = new Bars.BarButtonItem();
        internal Bars.BarButtonItem BtnDeleteSelectedVehicles = new Bars.BarButtonItem();
        /// <summary>
        /// Sits in the vehicle management drop-down but is wired to ImportDatabaseFile_Click.
        /// </summary>
        internal Bars.BarButtonItem BtnImportVehicles = new Bars.BarButtonItem();
        internal Bars.BarSubItem MeasurementSelection = new Bars.BarSubItem();
        internal Bars.BarButtonItem btnSelectAllMeasurements = new Bars.BarButtonItem();
        internal Bars.BarButtonItem btnSelectNoMeasurements = new Bars.BarButtonItem();
        internal Bars.BarButtonItem btnInvertSelected = new Bars.BarButtonItem();
        internal Bars.BarSubItem managemeasurmentsbtn = new Bars.BarSubItem();
        internal Bars.BarButtonItem BtnEditSelectedMeasurements = new Bars.BarButtonItem();
        internal Bars.BarButtonItem BtnDeleteSelectedMeasurements = new Bars.BarButtonItem();

        internal RibbonPage pgView = new RibbonPage();
        /// <summary>
        /// The first six view buttons form one ribbon group (panel toggles and default layout), and
        /// the last four form a second group.
        /// </summary>
        internal Bars.BarButtonItem ToggleDevicesViewButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem ToggleVehiclesViewButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem ToggleMeasurementsViewButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem ToggleGraphsViewButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem ToggleActiveVehicleViewButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem setDefaultLayoutButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem ToggleshowActiveOnlyButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem viewNoneButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem viewAllButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem ToggleAutoUpdateMeasurementsButton = new Bars.BarButtonItem();

        internal RibbonPage pgSettings = new RibbonPage();
        /// <summary>
        /// The settings page has a single group holding this button and HelpButton.
        /// </summary>
        internal Bars.BarButtonItem softwareButton = new Bars.BarButtonItem();
        internal Bars.BarButtonItem HelpButton = new Bars.BarButtonItem();

        /// <summary>
        /// Its LayoutRoot is DockLayout. InitializeComponent adds it as the last child of a
        /// DockPanel whose LastChildFill is left at its default of true, so it fills whatever space
        /// the ribbon and status bars leave.
        /// </summary>
        internal Docking.DockLayoutManager dockManager = new Docking.DockLayoutManager();
        /// <summary>
        /// Receives the five panels in the order devices, graphs, active vehicle, measurements,
        /// vehicles. This is the order they are laid out in before the user moves any of them.
        /// </summary>
        internal Docking.LayoutGroup DockLayout = new Docking.LayoutGroup();
        /// <summary>
        /// Its content is devicesTabControl, which holds the overview tab and the settings tab.
        /// </summary>
        internal Docking.LayoutPanel ezDevicesDock = new Docking.LayoutPanel();
        internal DxCore.DXTabControl devicesTabControl = new DxCore.DXTabControl();
        internal DxCore.DXTabItem devicesOverviewTab = new DxCore.DXTabItem();
        /// <summary>
        /// Row 0 of the overview tab's grid, with connectionMessageTextBlock in row 1. Both rows
        /// size to content, and ezDevicesListView takes the rest as a star row.
        /// </summary>
        internal ProgressBar connectionProgressBar = new ProgressBar();
        internal TextBlock connectionMessageTextBlock = new TextBlock();
        internal ListView ezDevicesListView = new ListView();
        internal DxCore.DXTabItem devicesSettingsTab = new DxCore.DXTabItem();
        /// <summary>
        /// A vertical stack of six settings grids: general, speed, pressure, next gen, pinch and
        /// energy. Each grid starts with a header row added by AddSettingsHeader.
        /// </summary>
        internal StackPanel mainSettingsGrid = new StackPanel();

        /// <summary>
        /// Header in row 0, connectionTypeComboBox in row 1, hideSettingsCheckbox in row 2.
        /// </summary>
        internal Grid generalGrid = new Grid();
        internal Editors.ComboBoxEdit connectionTypeComboBox = new Editors.ComboBoxEdit();
        internal Editors.CheckEdit hideSettingsCheckbox = new Editors.CheckEdit();

        /// <summary>
        /// Header in row 0, then the seven speed controls in rows 1 to 7, in the order declared
        /// here.
        /// </summary>
        internal Grid ezspeedSettingsGrid = new Grid();
        internal Editors.SpinEdit ezspeedUpperToleranceEditor = new Editors.SpinEdit();
        internal Editors.SpinEdit ezspeedUpperWarningToleranceEditor = new Editors.SpinEdit();
        internal Editors.SpinEdit ezspeedLowerWarningToleranceEditor = new Editors.SpinEdit();
        internal Editors.SpinEdit ezspeedLowerToleranceEditor = new Editors.SpinEdit();
        /// <summary>
        /// A plain WPF CheckBox, so it is wired through Click. The DevExpress editors in this grid
        /// are wired through edit and focus events instead.
        /// </summary>
        internal CheckBox speedGapModeDisabledCheckbox = new CheckBox();
        internal Editors.SpinEdit ezspeedGapToleranceEditor = new Editors.SpinEdit();
        internal Editors.ComboBoxEdit ezspeedUnitsCombobox = new Editors.ComboBoxEdit();

        internal Grid ezpressureSettingsGrid = new Grid();
        internal Editors.ComboBoxEdit ezpressureUnitsCombobox = new Editors.ComboBoxEdit();

        internal Grid nextGenSettingsGrid = new Grid();
        internal Editors.ComboBoxEdit nextGenGyroUnitsCombobox = new Editors.ComboBoxEdit();
        internal Editors.ComboBoxEdit nextGenAccelUnitsCombobox = new Editors.ComboBoxEdit();

        internal Grid ezpinchSettingsGrid = new Grid();
        internal Editors.ComboBoxEdit ezPinchUnitsCombobox = new Editors.ComboBoxEdit();

        /// <summary>
        /// Header in row 0 and twelve energy controls in rows 1 to 12, with
        /// ezenergySpeedUnitsCombobox last at row 12.
        /// </summary>
        internal Grid ezenergySettingsGrid = new Grid();
        internal Editors.SpinEdit ezenergyUpperToleranceEditor = new Editors.SpinEdit();
        internal Editors.SpinEdit ezenergyUpperWarningToleranceEditor = new Editors.SpinEdit();
        internal Editors.SpinEdit ezenergyLowerWarningToleranceEditor = new Editors.SpinEdit();
        internal Editors.SpinEdit ezenergyLowerToleranceEditor = new Editors.SpinEdit();
        internal Editors.SpinEdit ezenergyMaxAngleEditor = new Editors.SpinEdit();
        /// <summary>
        /// Another plain WPF CheckBox wired through Click, sitting between the max angle and gap
        /// tolerance editors.
        /// </summary>
        internal CheckBox energyGapModeDisabledCheckbox = new CheckBox();
        internal Editors.SpinEdit ezenergyGapToleranceEditor = new Editors.SpinEdit();
        internal Editors.SpinEdit ezenergyRadiusEditor = new Editors.SpinEdit();
        internal Editors.SpinEdit ezEnergyMultimodeEditor = new Editors.SpinEdit();
        internal Editors.ComboBoxEdit ezenergyModeCombobox = new Editors.ComboBoxEdit();
        internal Editors.ComboBoxEdit ezenergyForceUnitsCombobox = new Editors.ComboBoxEdit();
        internal Editors.ComboBoxEdit ezenergySpeedUnitsCombobox = new Editors.ComboBoxEdit();

        /// <summary>
        /// Its content is graphTabControl, with ten tabs at indexes 0 to 9 in the order
        /// InitializeLayout adds them.
        /// </summary>
        internal Docking.LayoutPanel graphDock = new Docking.LayoutPanel();
        internal DxCore.DXTabControl graphTabControl = new DxCore.DXTabControl();
        /// <summary>
        /// Index 0 of graphTabControl. Its content is defaulttabgrid, and it is given no Tag.
        /// </summary>
        internal DxCore.DXTabItem defaulttab = new DxCore.DXTabItem();
        internal Grid defaulttabgrid = new Grid();

        internal DxCore.DXTabItem speedPointsGraphTab = new DxCore.DXTabItem();
        /// <summary>
        /// Passed to LayOutGraph for the speed points tab. Since it is a field and not a new Grid,
        /// any rows it already had would sit above the toolbar row.
        /// </summary>
        internal Grid speedPointsGraphGrid = new Grid();
        internal Editors.ComboBoxEdit ezSpeedAxisOptionComboBox = new Editors.ComboBoxEdit();
        internal Editors.CheckEdit showToleranceLinesCheckbox = new Editors.CheckEdit();
        internal Editors.CheckEdit showActiveMeasurementsCheckbox = new Editors.CheckEdit();
        /// <summary>
        /// Gets a new XYDiagram2D whose Y axis is ezSpeedChartAxisY2D. That axis carries the gap
        /// strip, seven constant lines and the axis title.
        /// </summary>
        internal Charts.ChartControl ezSpeedChart = new Charts.ChartControl();
        internal Charts.AxisLabel lblID2 = new Charts.AxisLabel();
        internal Charts.AxisY2D ezSpeedChartAxisY2D = new Charts.AxisY2D();
        internal Charts.AxisTitle speedTitle = new Charts.AxisTitle();
        /// <summary>
        /// Added to the Y axis's Strips, so it marks a band of values, while the constant lines
        /// mark single values.
        /// </summary>
        internal Charts.Strip SpeedGapToleranceStrip = new Charts.Strip();
        /// <summary>
        /// The seven speed lines are drawn in front of the series: four tolerance and warning
        /// limits, then the current gap, highest not-closed and lowest-closed lines.
        /// </summary>
        internal Charts.ConstantLine upperToleranceSpeedLine = new Charts.ConstantLine();
        internal Charts.ConstantLine upperWarningSpeedLine = new Charts.ConstantLine();
        internal Charts.ConstantLine lowerWarningSpeedLine = new Charts.ConstantLine();
        internal Charts.ConstantLine lowerToleranceSpeedLine = new Charts.ConstantLine();
        internal Charts.ConstantLine SpeedCurrentGapLine = new Charts.ConstantLine();
        internal Charts.ConstantLine SpeedHighestNotClosedLine = new Charts.ConstantLine();
        internal Charts.ConstantLine SpeedLowestClosedLine = new Charts.ConstantLine();
        /// <summary>
        /// These four point series are added to the speed diagram in the order assumed closed,
        /// closed, lowest closed, unclosed. AddPointSeries gives them those display names.
        /// </summary>
        internal Charts.PointSeries2D assumedclosedpointseries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D closepointseries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D lowestclosedpointseries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D unclosedpointseries = new Charts.PointSeries2D();

        internal DxCore.DXTabItem pressureCurveGraphTab = new DxCore.DXTabItem();
        /// <summary>
        /// The pressure chart is the tab's whole content, with no toolbar. It is the one graph tab
        /// not built by LayOutGraph.
        /// </summary>
        internal Charts.ChartControl ezPressureChart = new Charts.ChartControl();
        /// <summary>
        /// Kept as a field, while its Y axis is a local object reachable only through
        /// pressureDiagram.AxisY.
        /// </summary>
        internal Charts.XYDiagram2D pressureDiagram = new Charts.XYDiagram2D();
        internal Charts.AxisTitle pressureTitle = new Charts.AxisTitle();
        /// <summary>
        /// Eight lines, one peak and one vacuum for each of four channels, drawn in front of the
        /// four pressure line series.
        /// </summary>
        internal Charts.ConstantLine pressurePeak1Line = new Charts.ConstantLine();
        internal Charts.ConstantLine pressureVacuum1Line = new Charts.ConstantLine();
        internal Charts.ConstantLine pressurePeak2Line = new Charts.ConstantLine();
        internal Charts.ConstantLine pressureVacuum2Line = new Charts.ConstantLine();
        internal Charts.ConstantLine pressurePeak3Line = new Charts.ConstantLine();
        internal Charts.ConstantLine pressureVacuum3Line = new Charts.ConstantLine();
        internal Charts.ConstantLine pressurePeak4Line = new Charts.ConstantLine();
        internal Charts.ConstantLine pressureVacuum4Line = new Charts.ConstantLine();
        internal Charts.LineSeries2D pressureSeries1 = new Charts.LineSeries2D();
        internal Charts.LineSeries2D pressureSeries2 = new Charts.LineSeries2D();
        internal Charts.LineSeries2D pressureSeries3 = new Charts.LineSeries2D();
        internal Charts.LineSeries2D pressureSeries4 = new Charts.LineSeries2D();

        internal DxCore.DXTabItem energyPointsGraphTab = new DxCore.DXTabItem();
        /// <summary>
        /// Energy points chart controls. They are placed left to right in the tab's toolbar: axis
        /// option, tolerance lines, active measurements.
        /// </summary>
        internal Editors.ComboBoxEdit ezenergyEnergyAxisOptionComboBox = new Editors.ComboBoxEdit();
        internal Editors.CheckEdit showEnergyToleranceLinesCheckbox = new Editors.CheckEdit();
        internal Editors.CheckEdit showEnergyActiveMeasurementsCheckbox = new Editors.CheckEdit();
        internal Charts.ChartControl ezenergyEnergyChart = new Charts.ChartControl();
        /// <summary>
        /// Belongs to the energy chart's local Y axis, which also carries eight constant lines, one
        /// more than the speed chart (the max angle line).
        /// </summary>
        internal Charts.Strip energyGapToleranceStrip = new Charts.Strip();
        internal Charts.ConstantLine upperToleranceEnergyLine = new Charts.ConstantLine();
        internal Charts.ConstantLine upperWarningEnergyLine = new Charts.ConstantLine();
        internal Charts.ConstantLine lowerWarningEnergyLine = new Charts.ConstantLine();
        internal Charts.ConstantLine lowerTolerenceEnergyLine = new Charts.ConstantLine();
        internal Charts.ConstantLine maxAngleEnergyLine = new Charts.ConstantLine();
        internal Charts.ConstantLine energyCurrentGapLine = new Charts.ConstantLine();
        internal Charts.ConstantLine energyHighestNotClosedLine = new Charts.ConstantLine();
        internal Charts.ConstantLine energyLowestClosedLine = new Charts.ConstantLine();
        internal Charts.PointSeries2D energyAssumedClosedSeries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D energyClosedSeries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D energyLowestClosedSeries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D energyUnclosedSeries = new Charts.PointSeries2D();

        internal DxCore.DXTabItem energyCurveGraphTab = new DxCore.DXTabItem();
        /// <summary>
        /// First item in the energy curve toolbar, followed by an unnamed update button, the zoom
        /// reset button, lblcurvetime and cmbcurvetime.
        /// </summary>
        internal Editors.SpinEdit averageForceSpeedEditor = new Editors.SpinEdit();
        internal Button btnresetforcecurvezoom = new Button();
        internal Label lblcurvetime = new Label();
        internal ComboBox cmbcurvetime = new ComboBox();
        /// <summary>
        /// Time is item 0 and Angle item 1 of cmbcurvetime.
        /// </summary>
        internal ComboBoxItem Time = new ComboBoxItem();
        internal ComboBoxItem Angle = new ComboBoxItem();
        internal Charts.ChartControl ezenergyEnergyForceChart = new Charts.ChartControl();
        /// <summary>
        /// Force is read on its primary Y axis and speed on speedAxis. Zoom and scroll on it go to
        /// their own handlers.
        /// </summary>
        internal Charts.XYDiagram2D energyForceDiagram = new Charts.XYDiagram2D();
        internal Charts.SecondaryAxisY2D speedAxis = new Charts.SecondaryAxisY2D();
        internal Charts.AxisTitle energySpeedTitle = new Charts.AxisTitle();
        internal Charts.AxisTitle forceTitle = new Charts.AxisTitle();
        internal Charts.AxisTitle bottomtitle = new Charts.AxisTitle();
        /// <summary>
        /// Set as the X axis's crosshair label options.
        /// </summary>
        internal Charts.CrosshairAxisLabelOptions crosshairEnergyCurve = new Charts.CrosshairAxisLabelOptions();
        /// <summary>
        /// The four energy curve series are added in the order raw force, raw speed, averaged
        /// force, averaged speed.
        /// </summary>
        internal Charts.LineSeries2D energyForceSeries = new Charts.LineSeries2D();
        internal Charts.LineSeries2D energySpeedSeries = new Charts.LineSeries2D();
        internal Charts.LineSeries2D averagedForceSeries = new Charts.LineSeries2D();
        internal Charts.LineSeries2D averageSpeedSeries = new Charts.LineSeries2D();
        /// <summary>
        /// Placed in the same grid row as ezenergyEnergyForceChart and added after it, so it covers
        /// the chart.
        /// </summary>
        internal Image energyLoadingPanel = new Image();

        internal DxCore.DXTabItem energyspeedgraphtab = new DxCore.DXTabItem();
        internal Grid energySpeedPointsGraphGrid = new Grid();
        internal Editors.ComboBoxEdit ezEnergySpeedAxisOptionComboBox = new Editors.ComboBoxEdit();
        internal Editors.CheckEdit showESActiveMeasurementsCheckbox = new Editors.CheckEdit();
        /// <summary>
        /// Its Y axis is created inline with ezenergySpeedTitle as its title. It has no strip or
        /// constant lines.
        /// </summary>
        internal Charts.ChartControl ezEnergySpeedChart = new Charts.ChartControl();
        internal Charts.AxisTitle ezenergySpeedTitle = new Charts.AxisTitle();
        internal Charts.PointSeries2D ESassumedclosedpointseries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D ESclosepointseries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D ESlowestclosedpointseries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D ESunclosedpointseries = new Charts.PointSeries2D();

        internal DxCore.DXTabItem energyforcegraphtab = new DxCore.DXTabItem();
        internal Grid energyForcePointsGraphGrid = new Grid();
        internal Editors.ComboBoxEdit ezEnergyForceAxisOptionComboBox = new Editors.ComboBoxEdit();
        internal Editors.CheckEdit showEFActiveMeasurementsCheckbox = new Editors.CheckEdit();
        /// <summary>
        /// Built like ezEnergySpeedChart, with ezenergyForceTitle on the Y axis and no strip or
        /// constant lines.
        /// </summary>
        internal Charts.ChartControl ezEnergyForceChart = new Charts.ChartControl();
        internal Charts.AxisTitle ezenergyForceTitle = new Charts.AxisTitle();
        internal Charts.PointSeries2D EFassumedclosedpointseries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D EFclosepointseries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D EFlowestclosedpointseries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D EFunclosedpointseries = new Charts.PointSeries2D();

        internal DxCore.DXTabItem nextGenGraphTab = new DxCore.DXTabItem();
        /// <summary>
        /// Unlike the energy and pinch curve tabs, the next gen toolbar has no update button. This
        /// editor's EditValueChanged handler is wired directly.
        /// </summary>
        internal Editors.SpinEdit averageNextGenEditor = new Editors.SpinEdit();
        internal Button btnresetnextgencurvezoom = new Button();
        internal Label lblnextgenDimension = new Label();
        internal ComboBox cmbNextGenDimension = new ComboBox();
        /// <summary>
        /// The nine items go into cmbNextGenDimension in this order, indexes 0 to 8: three gyro
        /// axes, three acceleration axes, then the combined XYZ gyro, XYZ acceleration and
        /// gyro-with-acceleration views.
        /// </summary>
        internal ComboBoxItem XGyro = new ComboBoxItem();
        internal ComboBoxItem YGyro = new ComboBoxItem();
        internal ComboBoxItem ZGyro = new ComboBoxItem();
        internal ComboBoxItem XAccel = new ComboBoxItem();
        internal ComboBoxItem YAccel = new ComboBoxItem();
        internal ComboBoxItem ZAccel = new ComboBoxItem();
        internal ComboBoxItem XYZGyro = new ComboBoxItem();
        internal ComboBoxItem XYZGAccel = new ComboBoxItem();
        internal ComboBoxItem GyroAccel = new ComboBoxItem();
        internal Charts.ChartControl nextGenChart = new Charts.ChartControl();
        internal Charts.XYDiagram2D nextGenDiagram = new Charts.XYDiagram2D();
        internal Charts.AxisTitle nextGenGyroTitle = new Charts.AxisTitle();
        /// <summary>
        /// A secondary Y axis for acceleration, next to the gyro primary axis.
        /// </summary>
        internal Charts.SecondaryAxisY2D nextgenAccelAxis = new Charts.SecondaryAxisY2D();
        internal Charts.AxisTitle nextGenAccelTitle = new Charts.AxisTitle();
        internal Charts.AxisTitle nextgenbottomtitle = new Charts.AxisTitle();
        internal Charts.CrosshairAxisLabelOptions crosshairNextGenCurve = new Charts.CrosshairAxisLabelOptions();
        /// <summary>
        /// Six series: gyro X, Y, Z and then acceleration X, Y, Z, in that order in the diagram.
        /// </summary>
        internal Charts.LineSeries2D nextGenGyroSeriesX = new Charts.LineSeries2D();
        internal Charts.LineSeries2D nextGenGyroSeriesY = new Charts.LineSeries2D();
        internal Charts.LineSeries2D nextGenGyroSeriesZ = new Charts.LineSeries2D();
        internal Charts.LineSeries2D nextGenAccelSeriesX = new Charts.LineSeries2D();
        internal Charts.LineSeries2D nextGenAccelSeriesY = new Charts.LineSeries2D();
        internal Charts.LineSeries2D nextGenAccelSeriesZ = new Charts.LineSeries2D();

        /// <summary>
        /// Pinch points tab at index 8 of graphTabControl. Its chart has a strip and eight constant
        /// lines like the energy points chart.
        /// </summary>
        internal DxCore.DXTabItem ezPinchPointsGraph = new DxCore.DXTabItem();
        internal Editors.ComboBoxEdit ezpinchPinchAxisOptionComboBox = new Editors.ComboBoxEdit();
        internal Editors.CheckEdit showPinchToleranceLinesCheckbox = new Editors.CheckEdit();
        internal Editors.CheckEdit showPinchActiveMeasurementsCheckbox = new Editors.CheckEdit();
        internal Charts.ChartControl ezpinchPinchChart = new Charts.ChartControl();
        internal Charts.Strip pinchGapToleranceStrip = new Charts.Strip();
        internal Charts.ConstantLine upperTolerancePinchLine = new Charts.ConstantLine();
        internal Charts.ConstantLine upperWarningPinchLine = new Charts.ConstantLine();
        internal Charts.ConstantLine lowerWarningPinchLine = new Charts.ConstantLine();
        internal Charts.ConstantLine lowerTolerencePinchLine = new Charts.ConstantLine();
        internal Charts.ConstantLine maxAnglePinchLine = new Charts.ConstantLine();
        internal Charts.ConstantLine pinchCurrentGapLine = new Charts.ConstantLine();
        internal Charts.ConstantLine pinchHighestNotClosedLine = new Charts.ConstantLine();
        internal Charts.ConstantLine pinchLowestClosedLine = new Charts.ConstantLine();
        internal Charts.PointSeries2D pinchAssumedClosedSeries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D pinchClosedSeries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D pinchLowestClosedSeries = new Charts.PointSeries2D();
        internal Charts.PointSeries2D pinchUnclosedSeries = new Charts.PointSeries2D();

        internal DxCore.DXTabItem pinchgraphtab = new DxCore.DXTabItem();
        internal Editors.SpinEdit averagePinchEditor = new Editors.SpinEdit();
        internal Button btnresetpinchcurvezoom = new Button();
        internal Label lblpinchDimension = new Label();
        internal ComboBox cmbpinchDimension = new ComboBox();
        /// <summary>
        /// The four items go into cmbpinchDimension in this order, indexes 0 to 3: X, Y, Z and
        /// Magnitude.
        /// </summary>
        internal ComboBoxItem XForce = new ComboBoxItem();
        internal ComboBoxItem YForce = new ComboBoxItem();
        internal ComboBoxItem ZForce = new ComboBoxItem();
        internal ComboBoxItem Magnitude = new ComboBoxItem();
        /// <summary>
        /// Not passed to AttachLegend, so this chart gets no Legend object or legend double-click
        /// handler in this layout.
        /// </summary>
        internal Charts.ChartControl ezPinchForceChart = new Charts.ChartControl();
        internal Charts.XYDiagram2D pinchForceDiagram = new Charts.XYDiagram2D();
        internal Charts.AxisTitle pinchforceTitle = new Charts.AxisTitle();
        internal Charts.AxisTitle pinchbottomtitle = new Charts.AxisTitle();
        internal Charts.CrosshairAxisLabelOptions crosshairPinchCurve = new Charts.CrosshairAxisLabelOptions();
        /// <summary>
        /// Eight series: the four raw force series (X, Y, Z, magnitude), then the four averaged
        /// ones in the same order.
        /// </summary>
        internal Charts.LineSeries2D pinchForceSeriesX = new Charts.LineSeries2D();
        internal Charts.LineSeries2D pinchForceSeriesY = new Charts.LineSeries2D();
        internal Charts.LineSeries2D pinchForceSeriesZ = new Charts.LineSeries2D();
        internal Charts.LineSeries2D pinchForceSeriesMagnitude = new Charts.LineSeries2D();
        internal Charts.LineSeries2D pinchAveragedForceSeriesX = new Charts.LineSeries2D();
        internal Charts.LineSeries2D pinchAveragedForceSeriesY = new Charts.LineSeries2D();
        internal Charts.LineSeries2D pinchAveragedForceSeriesZ = new Charts.LineSeries2D();
        internal Charts.LineSeries2D pinchAveragedForceSeriesMagnitude = new Charts.LineSeries2D();
        /// <summary>
        /// Lies over ezPinchForceChart in the same grid row, like energyLoadingPanel over the
        /// energy curve chart.
        /// </summary>
        internal Image pinchLoadingPanel = new Image();

        /// <summary>
        /// Its content is a vertical StackPanel: ActiveDoorImage, then ActiveDoorVehicle,
        /// ActiveDoorLocation and lblUserMessage.
        /// </summary>
        internal Docking.LayoutPanel ActiveVehicleDock = new Docking.LayoutPanel();
        internal Image ActiveDoorImage = new Image();
        internal TextBlock ActiveDoorVehicle = new TextBlock();
        internal TextBlock ActiveDoorLocation = new TextBlock();
        internal Label lblUserMessage = new Label();

        internal Docking.LayoutPanel measurementsDock = new Docking.LayoutPanel();
        /// <summary>
        /// Uses measurementTableView as its view. colDelete is the only column this layout adds to
        /// it.
        /// </summary>
        internal DxGrid.GridControl measurementGrid = new DxGrid.GridControl();
        internal DxGrid.TableView measurementTableView = new DxGrid.TableView();
        /// <summary>
        /// Its EditSettings is a ButtonEditSettings holding deleteMeasurementButton.
        /// </summary>
        internal DxGrid.GridColumn colDelete = new DxGrid.GridColumn();
        internal Editors.ButtonInfo deleteMeasurementButton = new Editors.ButtonInfo();

        internal Docking.LayoutPanel vehiclesDock = new Docking.LayoutPanel();
        /// <summary>
        /// Gets seven columns bound by FieldName, then one last column with no FieldName whose
        /// EditSettings is deleteButton.
        /// </summary>
        internal DxGrid.GridControl locationsGrid = new DxGrid.GridControl();
        internal DxGrid.TableView locationTableView = new DxGrid.TableView();
        /// <summary>
        /// Holds deleteLocationButton and is the EditSettings of the last locations column.
        /// </summary>
        internal Editors.Settings.ButtonEditSettings deleteButton = new Editors.Settings.ButtonEditSettings();
        internal Editors.ButtonInfo deleteLocationButton = new Editors.ButtonInfo();

        /// <summary>
        /// Despite its name, a status bar control, separate from mainRibbonControl. It is docked at
        /// the bottom after StatusBarControl, so it sits just above that bar.
        /// </summary>
        internal RibbonStatusBarControl RibbonControl = new RibbonStatusBarControl();
        /// <summary>
        /// The first bottom-docked child of the DockPanel, so it takes the bottom edge. Its four
        /// items, left to right: statusBarText, progressControl, progressBarGrid, manualBarGrid.
        /// </summary>
        internal StatusBar StatusBarControl = new StatusBar();
        internal TextBlock statusBarText = new TextBlock();
        internal StackPanel progressControl = new StackPanel();
        /// <summary>
        /// Shares progressControl, a vertical StackPanel, with progressTextblock below it.
        /// </summary>
        internal Metro.ProgressRing progressRing = new Metro.ProgressRing();
        internal TextBlock progressTextblock = new TextBlock();
        /// <summary>
        /// Its ProgressBar and TextBlock share one cell, so the text is drawn over the bar.
        /// manualBarGrid is laid out the same way.
        /// </summary>
        internal Grid progressBarGrid = new Grid();
        internal ProgressBar downloadProgressBar = new ProgressBar();
        internal TextBlock progressBarTextBlock = new TextBlock();
        internal Grid manualBarGrid = new Grid();
        internal ProgressBar manualProgressBar = new ProgressBar();
        internal TextBlock manualBarTextBlock = new TextBlock();

        /// <summary>
        /// The window's view: MainWindow.xaml is not shipped, so the layout built in code stands in for it.
        /// </summary>
        private void InitializeComponent()
        {
            InitializeLayout();
            // Each element is named after its field, as x:Name does: tabs, grid columns and dock
            // panels are found and saved by their names.
            foreach (FieldInfo field in typeof(MainWindow).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (!field.IsAssembly) continue;
                if (field.GetValue(this) is FrameworkElement element) element.Name = field.Name;
                else if (field.GetValue(this) is FrameworkContentElement contentElement) contentElement.Name = field.Name;
            }
            // The parts are put together as the XAML would: the ribbon above the dock layout and
            // the status bars below, with the loading overlay over all of them.
            foreach (RibbonPage page in new[] { pgDevices, deviceRibbonPage, pgReporting, pgDatabase, pgView, pgSettings })
                mainRibbonControl.Pages.Add(page);
            foreach (Docking.BaseLayoutItem panel in new Docking.BaseLayoutItem[] { ezDevicesDock, graphDock, ActiveVehicleDock, measurementsDock, vehiclesDock })
                DockLayout.Items.Add(panel);
            DockPanel layout = new DockPanel();
            DockPanel.SetDock(mainRibbonControl, Dock.Top);
            DockPanel.SetDock(StatusBarControl, Dock.Bottom);
            DockPanel.SetDock(RibbonControl, Dock.Bottom);
            layout.Children.Add(mainRibbonControl);
            layout.Children.Add(StatusBarControl);
            layout.Children.Add(RibbonControl);
            layout.Children.Add(dockManager);
            RealAuditGrid.Children.Add(layout);
            Grid root = new Grid();
            root.Children.Add(RealAuditGrid);
            root.Children.Add(LoadingGrid);
            Content = root;
        }

        /// <summary>
        /// Nests the controls into their parents and subscribes every handler. It does not add the
        /// ribbon pages to mainRibbonControl or the panels to DockLayout, and it does not build the
        /// window's Content; InitializeComponent does those after it returns.
        /// </summary>
        private void InitializeLayout()
        {
            // Must run before the three subscriptions below, which go through mainWindow.
            mainWindow = this;
            // Closing, KeyUp and Loaded are the window-level events this layout subscribes.
            mainWindow.Closing += DXRibbonWindow_Closing;
            mainWindow.KeyUp += mainWindow_KeyUp;
            mainWindow.Loaded += mainWindow_Loaded;

            // Loading overlay
            loadingtxtandbtn.Children.Add(lbltxtandbtn);
            // Neither panel gets a row, so both sit in LoadingGrid's only cell.
            loadingtxtandbtn.Children.Add(btnCancelImport);
            LoadingTxt.Children.Add(lbljusttxt);
            LoadingGrid.Children.Add(loadingtxtandbtn);
            LoadingGrid.Children.Add(LoadingTxt);
            btnCancelImport.Click += btnCancelImport_Click;

            // Ribbon
            mainRibbonControl.RibbonPopupMenuShowing += RibbonPopupWindowShow;
            // Raised when the user switches between the six ribbon pages.
            mainRibbonControl.SelectedPageChanged += RibbonControl_SelectionChanged;

            // The devices page is built by hand: three items in searchRibbonGroup, two in
            // connectionRibbonGroup, and the groups added in that order.
            searchRibbonGroup.Items.Add(searchForDevicesButton);
            searchRibbonGroup.Items.Add(addWifiDeviceButton);
            searchRibbonGroup.Items.Add(removeselected);
            connectionRibbonGroup.Items.Add(connectAllDevicesButton);
            connectionRibbonGroup.Items.Add(barcodeReaderButton);
            pgDevices.Groups.Add(searchRibbonGroup);
            pgDevices.Groups.Add(connectionRibbonGroup);

            // removeselected is wired to DeleteDeviceButton_Click, and barcodeReaderButton to
            // connectBarcodeReaderButton_ItemClick.
            searchForDevicesButton.ItemClick += searchForDevicesButton_ItemClick;
            addWifiDeviceButton.ItemClick += addWifiDevice_ItemClick;
            removeselected.ItemClick += DeleteDeviceButton_Click;
            connectAllDevicesButton.ItemClick += connectAllDevicesButton_ItemClick;
            barcodeReaderButton.ItemClick += connectBarcodeReaderButton_ItemClick;

            createVehicleButton.ItemClick += createVehicleButton_ItemClick;
            // The order of this array sets the order of the entries in doorLocationMenu.
            Bars.BarButtonItem[] doorButtons =
            {
                leftFrontButton, leftRearButton, rightFrontButton, rightRearButton, hoodButton, trunkButton,
                leftFrontWindowButton, leftRearWindowButton, rightFrontWindowButton, rightRearButtonWindow
            };
            // All ten entries share doorButton_ItemClick, so the handler has to tell them apart by
            // the clicked item.
            foreach (Bars.BarButtonItem doorButton in doorButtons)
            {
                doorLocationMenu.Items.Add(doorButton);
                doorButton.ItemClick += doorButton_ItemClick;
            }
            // doorButton_ItemClick takes the location's name from the clicked button's content.
            leftFrontButton.Content = "Left Front Door";
            // The captions are given after the items are added to the menu. Either order gives the
            // same menu.
            leftRearButton.Content = "Left Rear Door";
            rightFrontButton.Content = "Right Front Door";
            rightRearButton.Content = "Right Rear Door";
            hoodButton.Content = "Hood";
            trunkButton.Content = "Trunk";
            leftFrontWindowButton.Content = "Left Front Window";
            leftRearWindowButton.Content = "Left Rear Window";
            rightFrontWindowButton.Content = "Right Front Window";
            rightRearButtonWindow.Content = "Right Rear Window";
            // toggleSessionButton_ItemClick tells a start from an end by the button's content.
            toggleSessionButton.Content = "Start Session";
            toggleSessionButton.ItemClick += toggleSessionButton_ItemClick;
            downloadDataButton.ItemClick += downloadDataButton_ItemClick;
            recordDataButton.ItemClick += recordDataButton_ItemClick;
            // Each AddGroup call adds a new, unnamed group, so the device page gets two groups in
            // this order.
            AddGroup(deviceRibbonPage, createVehicleButton, doorLocationMenu);
            AddGroup(deviceRibbonPage, toggleSessionButton, downloadDataButton, recordDataButton);

            // Each export drop-down gets its entries in display order: CSV before Excel, and PNG,
            // copy, CSV, Excel for the graph.
            exportVehiclesButton.Items.Add(exportVehiclesCsvButton);
            exportVehiclesButton.Items.Add(exportVehiclesExcelButton);
            exportMeasurementsButton.Items.Add(exportMeasurementsCsvButton);
            exportMeasurementsButton.Items.Add(exportMeasurementsExcelButton);
            exportCurrentGraphButton.Items.Add(exportCurrentGraphPngButton);
            exportCurrentGraphButton.Items.Add(exportCurrnetGraphCopyButton);
            exportCurrentGraphButton.Items.Add(exportCurrnetGraphCsvButton);
            exportCurrentGraphButton.Items.Add(exportCurrnetGraphExcelButton);

            exportVehiclesCsvButton.ItemClick += exportVehiclesCsvButton_ItemClick;
            exportVehiclesExcelButton.ItemClick += exportVehiclesExcelButton_ItemClick;
            exportMeasurementsCsvButton.ItemClick += exportMeasurementsCsvButton_ItemClick;
            exportMeasurementsExcelButton.ItemClick += exportMeasurementsExcelButton_ItemClick;
            // The drop-down itself has a handler, while its four entries below have their own.
            exportCurrentGraphButton.ItemClick += exportCurrentGraphButton_ItemClick;
            exportCurrentGraphPngButton.ItemClick += exportCurrentGraphPngButton_ItemClick;
            exportCurrnetGraphCopyButton.ItemClick += exportCurrentGraphCopyButton_ItemClick;
            exportCurrnetGraphCsvButton.ItemClick += exportCurrentGraphCsvButton_ItemClick;
            exportCurrnetGraphExcelButton.ItemClick += exportCurrentGraphExcelButton_ItemClick;
            // One ribbon group on the reporting page holds all three export drop-downs.
            AddGroup(pgReporting, exportVehiclesButton, exportMeasurementsButton, exportCurrentGraphButton);

            // The database drop-downs receive three, four, three and two entries respectively.
            VehicleSelection.Items.Add(selectAllVehiclesButton);
            VehicleSelection.Items.Add(deselectAllVehiclesButton);
            VehicleSelection.Items.Add(invertselectedvehicles);
            ManageVehicles.Items.Add(BtnExportSelectedVehicles);
            ManageVehicles.Items.Add(BtnArchiveSelectedVehicles);
            ManageVehicles.Items.Add(BtnDeleteSelectedVehicles);
            ManageVehicles.Items.Add(BtnImportVehicles);
            MeasurementSelection.Items.Add(btnSelectAllMeasurements);
            MeasurementSelection.Items.Add(btnSelectNoMeasurements);
            MeasurementSelection.Items.Add(btnInvertSelected);
            managemeasurmentsbtn.Items.Add(BtnEditSelectedMeasurements);
            managemeasurmentsbtn.Items.Add(BtnDeleteSelectedMeasurements);

            // Selection entries act on vehicles here and on measurements below, with separate
            // handlers for each.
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
            // Vehicle drop-downs form the first database group and measurement drop-downs the
            // second.
            AddGroup(pgDatabase, VehicleSelection, ManageVehicles);
            AddGroup(pgDatabase, MeasurementSelection, managemeasurmentsbtn);

            ToggleDevicesViewButton.ItemClick += ToggleDevicesButton_ButtonClick;
            ToggleVehiclesViewButton.ItemClick += ToggleVehiclesButton_ButtonClick;
            ToggleMeasurementsViewButton.ItemClick += ToggleMeasurementsButton_ButtonClick;
            ToggleGraphsViewButton.ItemClick += ToggleGraphsButton_ButtonClick;
            ToggleActiveVehicleViewButton.ItemClick += ToggleActiveVehiclesButton_ButtonClick;
            setDefaultLayoutButton.ItemClick += setDefaultLayoutButton_ItemClick;
            // ToggleshowActiveOnlyButton is wired to viewActiveButton_Click, and
            // ToggleAutoUpdateMeasurementsButton to autoUpdateButton_Click.
            ToggleshowActiveOnlyButton.ItemClick += viewActiveButton_Click;
            viewNoneButton.ItemClick += viewNoneButton_Click;
            viewAllButton.ItemClick += viewAllButton_Click;
            ToggleAutoUpdateMeasurementsButton.ItemClick += autoUpdateButton_Click;
            // First view group: the five panel toggles and the default layout button.
            AddGroup(pgView, ToggleDevicesViewButton, ToggleVehiclesViewButton, ToggleMeasurementsViewButton, ToggleGraphsViewButton, ToggleActiveVehicleViewButton, setDefaultLayoutButton);
            // Second view group: the active-only, none and all view buttons and the auto update
            // toggle.
            AddGroup(pgView, ToggleshowActiveOnlyButton, viewNoneButton, viewAllButton, ToggleAutoUpdateMeasurementsButton);

            softwareButton.ItemClick += softwareButton_ItemClick;
            // HelpButton is wired to LaunchManual_Click.
            HelpButton.ItemClick += LaunchManual_Click;
            AddGroup(pgSettings, softwareButton, HelpButton);

            // Docking
            dockManager.LayoutRoot = DockLayout;
            // ShowingMenu goes to GridContextMenuShowing. Hiding and closing a panel are handled
            // by separate handlers.
            dockManager.ShowingMenu += GridContextMenuShowing;
            dockManager.DockItemHidden += dockManager_DockItemHidden;
            dockManager.DockItemClosed += dockManager_DockItemClosed;
            // dockManager_DockItemHidden knows the devices panel by its caption.
            ezDevicesDock.Caption = "Devices";
            // Each of the five panels gets exactly one content element.
            ezDevicesDock.Content = devicesTabControl;
            graphDock.Content = graphTabControl;
            // The StackPanel is not a field, so the naming loop leaves it unnamed.
            ActiveVehicleDock.Content = new StackPanel { Children = { ActiveDoorImage, ActiveDoorVehicle, ActiveDoorLocation, lblUserMessage } };
            measurementsDock.Content = measurementGrid;
            vehiclesDock.Content = locationsGrid;

            // Device settings
            devicesTabControl.Items.Add(devicesOverviewTab);
            // The overview tab comes first, at index 0, and the settings tab second.
            devicesTabControl.Items.Add(devicesSettingsTab);
            Grid overviewGrid = new Grid();
            // The progress bar goes to row 0 and the message to row 1, each in a row sized to its
            // content.
            AddRows(overviewGrid, connectionProgressBar, connectionMessageTextBlock);
            // The list view gets row 2, a star row that takes the remaining height. AddRow returns
            // the grid, which becomes the tab's content.
            devicesOverviewTab.Content = AddRow(overviewGrid, new GridLength(1, GridUnitType.Star), ezDevicesListView);
            // The settings tab shows the stacked settings grids.
            devicesSettingsTab.Content = mainSettingsGrid;
            // The general settings come first: InitializeConnectedDevice moves the settings of the
            // device that is set up to index 1, right below them.
            foreach (Grid settingsGrid in new[] { generalGrid, ezspeedSettingsGrid, ezpressureSettingsGrid, nextGenSettingsGrid, ezpinchSettingsGrid, ezenergySettingsGrid })
                mainSettingsGrid.Children.Add(settingsGrid);

            // Headers must be added before AddRows. AddRow puts each element at the current
            // RowDefinitions count, so the header takes row 0 only if it goes in first.
            AddSettingsHeader(generalGrid);
            AddSettingsHeader(ezspeedSettingsGrid);
            AddSettingsHeader(ezpressureSettingsGrid);
            AddSettingsHeader(nextGenSettingsGrid);
            AddSettingsHeader(ezpinchSettingsGrid);
            AddSettingsHeader(ezenergySettingsGrid);
            // With the header at row 0: connectionTypeComboBox goes to row 1 and
            // hideSettingsCheckbox to row 2.
            AddRows(generalGrid, connectionTypeComboBox, hideSettingsCheckbox);
            // Rows 1 to 7, in the order of the arguments.
            AddRows(ezspeedSettingsGrid, ezspeedUpperToleranceEditor, ezspeedUpperWarningToleranceEditor, ezspeedLowerWarningToleranceEditor,
                ezspeedLowerToleranceEditor, speedGapModeDisabledCheckbox, ezspeedGapToleranceEditor, ezspeedUnitsCombobox);
            AddRows(ezpressureSettingsGrid, ezpressureUnitsCombobox);
            AddRows(nextGenSettingsGrid, nextGenGyroUnitsCombobox, nextGenAccelUnitsCombobox);
            AddRows(ezpinchSettingsGrid, ezPinchUnitsCombobox);
            // Rows 1 to 12: four tolerance editors, max angle, gap checkbox, gap tolerance,
            // radius, multimode, mode, then the two units comboboxes.
            AddRows(ezenergySettingsGrid, ezenergyUpperToleranceEditor, ezenergyUpperWarningToleranceEditor, ezenergyLowerWarningToleranceEditor,
                ezenergyLowerToleranceEditor, ezenergyMaxAngleEditor, energyGapModeDisabledCheckbox, ezenergyGapToleranceEditor, ezenergyRadiusEditor,
                ezEnergyMultimodeEditor, ezenergyModeCombobox, ezenergyForceUnitsCombobox, ezenergySpeedUnitsCombobox);

            // Wired by hand instead of through WireUnitsCombobox. It gets SelectedIndexChanged as
            // well, and no KeyDown handler.
            connectionTypeComboBox.GotFocus += DeviceSettingsItems_GotFocus;
            connectionTypeComboBox.PopupClosed += ComboBoxEdit_PopupClosed;
            // EditValueChanged on the connection type goes to
            // ezpressureUnitsCombobox_EditValueChanged.
            connectionTypeComboBox.EditValueChanged += ezpressureUnitsCombobox_EditValueChanged;
            connectionTypeComboBox.SelectedIndexChanged += connectionTypeComboBox_SelectedIndexChanged;
            // A change to the hide settings checkbox goes to its own handler.
            hideSettingsCheckbox.EditValueChanged += hideSettingsCheckbox_EditValueChanged;

            // Each speed tolerance editor gets its own LostFocus handler. Focus, spin, key and
            // display-text handlers are shared, through WireSpeedToleranceEditor.
            WireSpeedToleranceEditor(ezspeedUpperToleranceEditor, ezspeedUpperToleranceEditor_LostFocus);
            WireSpeedToleranceEditor(ezspeedUpperWarningToleranceEditor, ezspeedUpperWarningEditor_LostFocus);
            WireSpeedToleranceEditor(ezspeedLowerWarningToleranceEditor, ezspeedLowerWarningEditor_LostFocus);
            WireSpeedToleranceEditor(ezspeedLowerToleranceEditor, ezspeedLowerToleranceEditor_LostFocus);
            // Subscribed between the lower tolerance editor and the gap editor, matching the
            // checkbox's row order.
            speedGapModeDisabledCheckbox.Click += speedGapModeDisableCheckBoxClick;
            WireSpeedToleranceEditor(ezspeedGapToleranceEditor, ezspeedGapToleranceEditor_LostFocus);
            // The gap editor is the only speed editor that also reacts to EditValueChanged.
            ezspeedGapToleranceEditor.EditValueChanged += ezspeedGapToleranceEditor_EditValueChanged;

            // Each units combobox shares the focus, popup and key handlers and has its own
            // EditValueChanged handler.
            WireUnitsCombobox(ezspeedUnitsCombobox, ezspeedUnitsCombobox_EditValueChanged);
            WireUnitsCombobox(ezpressureUnitsCombobox, ezpressureUnitsCombobox_EditValueChanged);
            WireUnitsCombobox(nextGenGyroUnitsCombobox, nextGenGyroUnitsCombobox_EditValueChanged);
            WireUnitsCombobox(nextGenAccelUnitsCombobox, nextGenAccelUnitsCombobox_EditValueChanged);
            WireUnitsCombobox(ezPinchUnitsCombobox, ezPinchUnitsCombobox_EditValueChanged);

            // The four tolerance editors and the gap editor share
            // ezenergyToleranceEditor_CustomDisplayText. Max angle, radius and multimode each have
            // their own display-text handler.
            WireEnergyEditor(ezenergyUpperToleranceEditor, ezenergyUpperToleranceEditor_LostFocus, ezenergyUpperToleranceEditor_EditValueChanged, ezenergyToleranceEditor_CustomDisplayText);
            WireEnergyEditor(ezenergyUpperWarningToleranceEditor, ezenergyUpperWarningEditor_LostFocus, ezenergyUpperWarningToleranceEditor_EditValueChanged, ezenergyToleranceEditor_CustomDisplayText);
            WireEnergyEditor(ezenergyLowerWarningToleranceEditor, ezenergyLowerWarningEditor_LostFocus, ezenergyLowerWarningToleranceEditor_EditValueChanged, ezenergyToleranceEditor_CustomDisplayText);
            WireEnergyEditor(ezenergyLowerToleranceEditor, ezenergyLowerToleranceEditor_LostFocus, ezenergyLowerToleranceEditor_EditValueChanged, ezenergyToleranceEditor_CustomDisplayText);
            WireEnergyEditor(ezenergyMaxAngleEditor, ezenergyMaxAngleEditor_LostFocus, ezenergyMaxAngleEditor_EditValueChanged, ezenergyMaxAngleEditor_CustomDisplayText);
            // Wired between max angle and gap tolerance, like speedGapModeDisabledCheckbox in the
            // speed grid.
            energyGapModeDisabledCheckbox.Click += energyGapModeDisableCheckBoxClick;
            WireEnergyEditor(ezenergyGapToleranceEditor, ezenergyGapToleranceEditor_LostFocus, ezenergyGapToleranceEditor_EditValueChanged, ezenergyToleranceEditor_CustomDisplayText);
            WireEnergyEditor(ezenergyRadiusEditor, ezenergyRadiusEditor_LostFocus, ezenergyRadiusEditor_EditValueChanged, ezenergyRadiusEditor_CustomDisplayText);
            WireEnergyEditor(ezEnergyMultimodeEditor, ezenergyMultimodeEditor_LostFocus, ezenergyMultimodeEditor_EditValueChanged, ezenergyMultimodeEditor_CustomDisplayText);

            // The mode combobox is wired the same way as the units comboboxes.
            WireUnitsCombobox(ezenergyModeCombobox, ezenergyModeCombobox_EditValueChanged);
            WireUnitsCombobox(ezenergyForceUnitsCombobox, ezenergyForceUnitsCombobox_EditValueChanged);
            WireUnitsCombobox(ezenergySpeedUnitsCombobox, ezenergySpeedUnitsCombobox_EditValueChanged);

            // Graphs
            graphTabControl.Items.Add(defaulttab);
            // Tab indexes follow this order: 1 speed points, 2 pressure, 3 energy points, 4 energy
            // curve, 5 energy speed, 6 energy force, 7 next gen, 8 pinch points, 9 pinch curve.
            graphTabControl.Items.Add(speedPointsGraphTab);
            graphTabControl.Items.Add(pressureCurveGraphTab);
            graphTabControl.Items.Add(energyPointsGraphTab);
            graphTabControl.Items.Add(energyCurveGraphTab);
            graphTabControl.Items.Add(energyspeedgraphtab);
            graphTabControl.Items.Add(energyforcegraphtab);
            graphTabControl.Items.Add(nextGenGraphTab);
            graphTabControl.Items.Add(ezPinchPointsGraph);
            graphTabControl.Items.Add(pinchgraphtab);
            // Subscribed after all ten tabs are added.
            graphTabControl.SelectionChanged += GraphTabControl_SelectionChanged;
            // HideorShowGraphFromMeasurements turns to the tab of the last measurement's kind
            // unless the selected tab's Tag already names that kind.
            speedPointsGraphTab.Tag = "Speed";
            // Four tabs share the Tag "Energy", so any of them counts as already showing an energy
            // measurement.
            pressureCurveGraphTab.Tag = "Pressure";
            energyPointsGraphTab.Tag = "Energy";
            energyCurveGraphTab.Tag = "Energy";
            energyspeedgraphtab.Tag = "Energy";
            energyforcegraphtab.Tag = "Energy";
            nextGenGraphTab.Tag = "NextGen";
            pinchgraphtab.Tag = "Pinch";
            // The default tab shows defaulttabgrid as it stands; nothing else is put into it here.
            defaulttab.Content = defaulttabgrid;
            pressureCurveGraphTab.Content = ezPressureChart;

            // Axis option changes, tolerance line toggling and active measurement toggling each
            // have their own handlers. Checked and Unchecked are wired separately.
            ezSpeedAxisOptionComboBox.SelectedIndexChanged += ezSpeedAxisOptionComboBox_SelectedIndexChanged;
            showToleranceLinesCheckbox.Checked += showToleranceLinesCheckbox_Checked;
            showToleranceLinesCheckbox.Unchecked += showToleranceLinesCheckbox_Unchecked;
            showActiveMeasurementsCheckbox.Checked += showActiveMeasurementsCheckbox_Checked;
            showActiveMeasurementsCheckbox.Unchecked += showActiveMeasurementsCheckbox_Unchecked;
            // Each chart gets a new Legend of its own, all wired to the same double-click handler.
            AttachLegend(ezSpeedChart);
            // The diagram is created inline, so later code reaches it through
            // ezSpeedChart.Diagram.
            ezSpeedChart.Diagram = new Charts.XYDiagram2D { AxisY = ezSpeedChartAxisY2D };
            // LayoutUpdated fires on every layout pass of the axis, and each pass runs the gap
            // title formatting handler.
            ezSpeedChartAxisY2D.LayoutUpdated += ezSpeedChartAxisY2D_FormatGapTitles;
            ezSpeedChartAxisY2D.Title = speedTitle;
            // The strip goes under Strips, and the seven lines below go in front of the series.
            ezSpeedChartAxisY2D.Strips.Add(SpeedGapToleranceStrip);
            AddLines(ezSpeedChartAxisY2D, upperToleranceSpeedLine, upperWarningSpeedLine, lowerWarningSpeedLine, lowerToleranceSpeedLine,
                SpeedCurrentGapLine, SpeedHighestNotClosedLine, SpeedLowestClosedLine);
            // Four point series named Assumed Closed, Closed, Lowest Closed and Unclosed.
            AddPointSeries(ezSpeedChart.Diagram, assumedclosedpointseries, closepointseries, lowestclosedpointseries, unclosedpointseries);
            // The toolbar holds three controls in row 0 of speedPointsGraphGrid, and the chart
            // fills row 1.
            speedPointsGraphTab.Content = LayOutGraph(speedPointsGraphGrid, new UIElement[] { ezSpeedAxisOptionComboBox, showToleranceLinesCheckbox, showActiveMeasurementsCheckbox }, ezSpeedChart);

            // The pressure series are drawn through a custom draw handler.
            ezPressureChart.CustomDrawSeries += ezPressureChart_CustomDrawSeries;
            AttachLegend(ezPressureChart);
            ezPressureChart.Diagram = pressureDiagram;
            // A local axis, so its LayoutUpdated handler is attached here, before it becomes the
            // diagram's Y axis.
            Charts.AxisY2D pressureAxisY = new Charts.AxisY2D();
            pressureAxisY.LayoutUpdated += ezPressureChartAxisY2D_FormatPeakVacuumTitles;
            pressureDiagram.AxisY = pressureAxisY;
            pressureAxisY.Title = pressureTitle;
            AddLines(pressureAxisY, pressurePeak1Line, pressureVacuum1Line, pressurePeak2Line, pressureVacuum2Line,
                pressurePeak3Line, pressureVacuum3Line, pressurePeak4Line, pressureVacuum4Line);
            // Channels 1 to 4 in order, matching the four peak and vacuum line pairs.
            pressureDiagram.Series.AddRange(new Charts.Series[] { pressureSeries1, pressureSeries2, pressureSeries3, pressureSeries4 });

            // Wired the same way as the speed points controls, with energy handlers.
            ezenergyEnergyAxisOptionComboBox.SelectedIndexChanged += ezenergyEnergyAxisOptionComboBox_SelectedIndexChanged;
            showEnergyToleranceLinesCheckbox.Checked += showEnergyToleranceLinesCheckbox_Checked;
            showEnergyToleranceLinesCheckbox.Unchecked += showEnergyToleranceLinesCheckbox_Unchecked;
            showEnergyActiveMeasurementsCheckbox.Checked += showEnergyActiveMeasurementsCheckbox_Checked;
            showEnergyActiveMeasurementsCheckbox.Unchecked += showEnergyActiveMeasurementsCheckbox_Unchecked;
            AttachLegend(ezenergyEnergyChart);
            // Local Y axis of the energy points chart. Its strip and eight lines are added through
            // energyAxisY.
            Charts.AxisY2D energyAxisY = new Charts.AxisY2D();
            energyAxisY.LayoutUpdated += ezenergyEnergyChartAxisY2D_FormatGapTitles;
            ezenergyEnergyChart.Diagram = new Charts.XYDiagram2D { AxisY = energyAxisY };
            energyAxisY.Strips.Add(energyGapToleranceStrip);
            AddLines(energyAxisY, upperToleranceEnergyLine, upperWarningEnergyLine, lowerWarningEnergyLine, lowerTolerenceEnergyLine,
                maxAngleEnergyLine, energyCurrentGapLine, energyHighestNotClosedLine, energyLowestClosedLine);
            // Same four series names as the speed chart.
            AddPointSeries(ezenergyEnergyChart.Diagram, energyAssumedClosedSeries, energyClosedSeries, energyLowestClosedSeries, energyUnclosedSeries);
            // A fresh Grid, so the toolbar is row 0 and the chart row 1.
            energyPointsGraphTab.Content = LayOutGraph(new Grid(), new UIElement[] { ezenergyEnergyAxisOptionComboBox, showEnergyToleranceLinesCheckbox, showEnergyActiveMeasurementsCheckbox }, ezenergyEnergyChart);

            // A local button, not a field, so it gets no Name. Only the toolbar holds it.
            Button updateForceSpeedAverageButton = new Button();
            updateForceSpeedAverageButton.Click += UpdateForceSpeedAverage_Click;
            btnresetforcecurvezoom.Click += btnResetForceCurveZoom_Click;
            cmbcurvetime.Items.Add(Time);
            cmbcurvetime.Items.Add(Angle);
            // The ComboBox SelectionChanged event is subscribed after its two items are added.
            cmbcurvetime.SelectionChanged += cmbangletime_changed;
            // The energy curve chart also uses a custom draw handler for its series.
            ezenergyEnergyForceChart.CustomDrawSeries += ezEnergyChart_CustomDrawSeries;
            AttachLegend(ezenergyEnergyForceChart);
            ezenergyEnergyForceChart.Diagram = energyForceDiagram;
            // Zoom and scroll on the curve diagram go to their own handlers.
            // btnresetforcecurvezoom has a separate Click handler.
            energyForceDiagram.Zoom += energyForceDiagram_Zoom;
            energyForceDiagram.Scroll += energyForceDiagram_Scroll;
            // Force is read on the diagram's Y axis, speed on its secondary axis (speedAxis).
            energyForceDiagram.AxisY = new Charts.AxisY2D { Title = forceTitle };
            // The X axis title is bottomtitle, and its crosshair labels use crosshairEnergyCurve.
            energyForceDiagram.AxisX = new Charts.AxisX2D { Title = bottomtitle, CrosshairAxisLabelOptions = crosshairEnergyCurve };
            speedAxis.Title = energySpeedTitle;
            // Without this call, speedAxis would not be part of the diagram.
            energyForceDiagram.SecondaryAxesY.Add(speedAxis);
            // Series order: raw force, raw speed, averaged force, averaged speed.
            energyForceDiagram.Series.AddRange(new Charts.Series[] { energyForceSeries, energySpeedSeries, averagedForceSeries, averageSpeedSeries });
            // The loading image lies over the chart while the curves are read.
            energyCurveGraphTab.Content = LayOutGraph(new Grid(), new UIElement[] { averageForceSpeedEditor, updateForceSpeedAverageButton, btnresetforcecurvezoom, lblcurvetime, cmbcurvetime },
                ezenergyEnergyForceChart, energyLoadingPanel);

            // Energy speed points tab: axis option and active measurements only, with no tolerance
            // line checkbox.
            ezEnergySpeedAxisOptionComboBox.SelectedIndexChanged += ezEnergySpeedAxisOptionComboBox_SelectedIndexChanged;
            showESActiveMeasurementsCheckbox.Checked += showEnergySpeedActiveMeasurementsCheckbox_Checked;
            showESActiveMeasurementsCheckbox.Unchecked += showEnergySpeedActiveMeasurementsCheckbox_unchecked;
            AttachLegend(ezEnergySpeedChart);
            ezEnergySpeedChart.Diagram = new Charts.XYDiagram2D { AxisY = new Charts.AxisY2D { Title = ezenergySpeedTitle } };
            // Same four series names as the other points charts.
            AddPointSeries(ezEnergySpeedChart.Diagram, ESassumedclosedpointseries, ESclosepointseries, ESlowestclosedpointseries, ESunclosedpointseries);
            // Built on energySpeedPointsGraphGrid, a field, instead of a new Grid.
            energyspeedgraphtab.Content = LayOutGraph(energySpeedPointsGraphGrid, new UIElement[] { ezEnergySpeedAxisOptionComboBox, showESActiveMeasurementsCheckbox }, ezEnergySpeedChart);

            // Energy force points tab, wired like the energy speed one.
            ezEnergyForceAxisOptionComboBox.SelectedIndexChanged += ezEnergyForceAxisOptionComboBox_SelectedIndexChanged;
            showEFActiveMeasurementsCheckbox.Checked += showEnergyForceActiveMeasurementsCheckbox_Checked;
            showEFActiveMeasurementsCheckbox.Unchecked += showEnergyForceActiveMeasurementsCheckbox_unchecked;
            AttachLegend(ezEnergyForceChart);
            ezEnergyForceChart.Diagram = new Charts.XYDiagram2D { AxisY = new Charts.AxisY2D { Title = ezenergyForceTitle } };
            AddPointSeries(ezEnergyForceChart.Diagram, EFassumedclosedpointseries, EFclosepointseries, EFlowestclosedpointseries, EFunclosedpointseries);
            // Built on energyForcePointsGraphGrid, a field.
            energyforcegraphtab.Content = LayOutGraph(energyForcePointsGraphGrid, new UIElement[] { ezEnergyForceAxisOptionComboBox, showEFActiveMeasurementsCheckbox }, ezEnergyForceChart);

            // Here the averaging editor's EditValueChanged is wired directly, since this tab has
            // no update button.
            averageNextGenEditor.EditValueChanged += averageNextGenEditor_EditValueChanged;
            btnresetnextgencurvezoom.Click += btnResetNextGenCurveZoom_Click;
            cmbNextGenDimension.Items.Add(XGyro);
            cmbNextGenDimension.Items.Add(YGyro);
            cmbNextGenDimension.Items.Add(ZGyro);
            cmbNextGenDimension.Items.Add(XAccel);
            cmbNextGenDimension.Items.Add(YAccel);
            cmbNextGenDimension.Items.Add(ZAccel);
            cmbNextGenDimension.Items.Add(XYZGyro);
            cmbNextGenDimension.Items.Add(XYZGAccel);
            cmbNextGenDimension.Items.Add(GyroAccel);
            // SelectionChanged is subscribed after all nine items are in place.
            cmbNextGenDimension.SelectionChanged += cmbNextGenDimension_changed;
            AttachLegend(nextGenChart);
            nextGenChart.Diagram = nextGenDiagram;
            // Zoom and scroll on the next gen diagram have their own handlers.
            nextGenDiagram.Zoom += nextGenDiagram_Zoom;
            nextGenDiagram.Scroll += nextGenDiagram_Scroll;
            // Gyro is read on the diagram's Y axis, acceleration on its secondary axis.
            nextGenDiagram.AxisY = new Charts.AxisY2D { Title = nextGenGyroTitle };
            // The X axis title is nextgenbottomtitle, and its crosshair labels use
            // crosshairNextGenCurve.
            nextGenDiagram.AxisX = new Charts.AxisX2D { Title = nextgenbottomtitle, CrosshairAxisLabelOptions = crosshairNextGenCurve };
            nextgenAccelAxis.Title = nextGenAccelTitle;
            // Adds the acceleration axis beside the gyro Y axis.
            nextGenDiagram.SecondaryAxesY.Add(nextgenAccelAxis);
            // Three gyro series first, then three acceleration series.
            nextGenDiagram.Series.AddRange(new Charts.Series[] { nextGenGyroSeriesX, nextGenGyroSeriesY, nextGenGyroSeriesZ, nextGenAccelSeriesX, nextGenAccelSeriesY, nextGenAccelSeriesZ });
            // Toolbar: averaging editor, zoom reset, label, dimension combobox, in a fresh Grid.
            nextGenGraphTab.Content = LayOutGraph(new Grid(), new UIElement[] { averageNextGenEditor, btnresetnextgencurvezoom, lblnextgenDimension, cmbNextGenDimension }, nextGenChart);

            // The pinch points tab follows the energy points pattern, with pinch handlers.
            ezpinchPinchAxisOptionComboBox.SelectedIndexChanged += ezpinchPinchAxisOptionComboBox_SelectedIndexChanged;
            showPinchToleranceLinesCheckbox.Checked += showPinchToleranceLinesCheckbox_Checked;
            showPinchToleranceLinesCheckbox.Unchecked += showPinchToleranceLinesCheckbox_Unchecked;
            showPinchActiveMeasurementsCheckbox.Checked += showPinchActiveMeasurementsCheckbox_Checked;
            showPinchActiveMeasurementsCheckbox.Unchecked += showPinchActiveMeasurementsCheckbox_Unchecked;
            AttachLegend(ezpinchPinchChart);
            Charts.AxisY2D pinchAxisY = new Charts.AxisY2D();
            // The local pinch axis gets its gap title handler before it becomes the diagram's Y
            // axis.
            pinchAxisY.LayoutUpdated += ezpinchPinchChartAxisY2D_FormatGapTitles;
            ezpinchPinchChart.Diagram = new Charts.XYDiagram2D { AxisY = pinchAxisY };
            pinchAxisY.Strips.Add(pinchGapToleranceStrip);
            AddLines(pinchAxisY, upperTolerancePinchLine, upperWarningPinchLine, lowerWarningPinchLine, lowerTolerencePinchLine,
                maxAnglePinchLine, pinchCurrentGapLine, pinchHighestNotClosedLine, pinchLowestClosedLine);
            // Same four series names as the other points charts.
            AddPointSeries(ezpinchPinchChart.Diagram, pinchAssumedClosedSeries, pinchClosedSeries, pinchLowestClosedSeries, pinchUnclosedSeries);
            ezPinchPointsGraph.Content = LayOutGraph(new Grid(), new UIElement[] { ezpinchPinchAxisOptionComboBox, showPinchToleranceLinesCheckbox, showPinchActiveMeasurementsCheckbox }, ezpinchPinchChart);

            // A local update button like the energy one, held only by the pinch toolbar.
            Button updatePinchAverageButton = new Button();
            updatePinchAverageButton.Click += UpdatePinchAverage_Click;
            btnresetpinchcurvezoom.Click += btnResetPinchCurveZoom_Click;
            cmbpinchDimension.Items.Add(XForce);
            cmbpinchDimension.Items.Add(YForce);
            cmbpinchDimension.Items.Add(ZForce);
            cmbpinchDimension.Items.Add(Magnitude);
            // SelectionChanged is subscribed after the four dimension items are added.
            cmbpinchDimension.SelectionChanged += cmbPinchDimension_changed;
            ezPinchForceChart.Diagram = pinchForceDiagram;
            pinchForceDiagram.Zoom += pinchForceDiagram_Zoom;
            // Scroll on the pinch diagram has its own handler, as zoom does.
            pinchForceDiagram.Scroll += pinchForceDiagram_Scroll;
            // The Y axis carries pinchforceTitle. The pinch force chart has no secondary axis.
            pinchForceDiagram.AxisY = new Charts.AxisY2D { Title = pinchforceTitle };
            pinchForceDiagram.AxisX = new Charts.AxisX2D { Title = pinchbottomtitle, CrosshairAxisLabelOptions = crosshairPinchCurve };
            // Raw X, Y, Z, magnitude, then the averaged series in the same order.
            pinchForceDiagram.Series.AddRange(new Charts.Series[] { pinchForceSeriesX, pinchForceSeriesY, pinchForceSeriesZ, pinchForceSeriesMagnitude,
                pinchAveragedForceSeriesX, pinchAveragedForceSeriesY, pinchAveragedForceSeriesZ, pinchAveragedForceSeriesMagnitude });
            // pinchLoadingPanel lies over the chart in the same row, like the energy curve tab.
            pinchgraphtab.Content = LayOutGraph(new Grid(), new UIElement[] { averagePinchEditor, updatePinchAverageButton, btnresetpinchcurvezoom, lblpinchDimension, cmbpinchDimension },
                ezPinchForceChart, pinchLoadingPanel);

            // Measurements and vehicles
            measurementGrid.View = measurementTableView;
            // The delete column is the only column added to the measurement grid here.
            measurementGrid.Columns.Add(colDelete);
            // The button is wrapped in new edit settings, so it shows as a button editor in that
            // column.
            colDelete.EditSettings = new Editors.Settings.ButtonEditSettings { Buttons = { deleteMeasurementButton } };
            // Unbound column data and display text are supplied by handlers.
            measurementGrid.CustomUnboundColumnData += measurementGrid_CustomUnboundColumnData;
            measurementGrid.CustomColumnDisplayText += measurementGrid_CustomColumnDisplayText;
            // Grid loading and cell value changes each have their own handler.
            measurementGrid.Loaded += MeasurementGrid_Loaded;
            measurementTableView.CellValueChanging += measurementTableView_CellValueChanging;

            // The locations grid uses locationTableView as its view.
            locationsGrid.View = locationTableView;
            // The columns that the location handlers, ShowWantedColumns and ResetLayout read by
            // field name, then the delete button's column.
            foreach (string fieldName in new[] { "IsSelected", "Vehicle.Name", "LowestClosedSpeed", "LowestClosedEnergy", "LowestClosedEnergySpeed", "SpeedGapValue", "EnergyGapValue" })
                locationsGrid.Columns.Add(new DxGrid.GridColumn { FieldName = fieldName });
            // The button goes into deleteButton before that settings object is set on the last
            // column.
            deleteButton.Buttons.Add(deleteLocationButton);
            // This column has no FieldName, and it is added last, after the seven bound columns.
            locationsGrid.Columns.Add(new DxGrid.GridColumn { EditSettings = deleteButton });
            locationsGrid.CustomColumnDisplayText += locationsGrid_CustomColumnDisplayText;
            // The view's CellValueChanged event is wired to locationTableView_CellValueChanging.
            locationTableView.CellValueChanged += locationTableView_CellValueChanging;

            // Status bar
            StatusBarControl.Items.Add(statusBarText);
            // The status items appear in this order after statusBarText.
            StatusBarControl.Items.Add(progressControl);
            StatusBarControl.Items.Add(progressBarGrid);
            StatusBarControl.Items.Add(manualBarGrid);
            // The ring is placed above progressTextblock in the vertical StackPanel.
            progressControl.Children.Add(progressRing);
            progressControl.Children.Add(progressTextblock);
            // The bar and text get no row or column, so the text is drawn over the bar.
            progressBarGrid.Children.Add(downloadProgressBar);
            progressBarGrid.Children.Add(progressBarTextBlock);
            // Laid out the same way as progressBarGrid.
            manualBarGrid.Children.Add(manualProgressBar);
            manualBarGrid.Children.Add(manualBarTextBlock);
        }

        /// <summary>
        /// Creates a header TextBlock and puts it, in a Border, in a row of its own below the given
        /// settings grid's rows so far. Calling it twice on one grid adds two headers.
        /// </summary>
        private void AddSettingsHeader(Grid settingsGrid)
        {
            // The header is given no text here.
            TextBlock header = new TextBlock();
            // The header reacts to a mouse-up for folding its grid.
            header.MouseUp += RowDefinition_MouseUp;
            // RowDefinition_MouseUp folds the grid of a header that sits in a Border.
            AddRows(settingsGrid, new Border { Child = header });
        }

        /// <summary>
        /// Puts each element in a row of its own, below the grid's rows so far.
        /// </summary>
        private static void AddRows(Grid grid, params UIElement[] elements)
        {
            // Each element gets its own row sized to its content, appended after the grid's
            // existing rows.
            foreach (UIElement element in elements)
                AddRow(grid, GridLength.Auto, element);
        }

        /// <summary>
        /// Puts the elements together in one new row of the given height, below the grid's rows so
        /// far; the later ones lie over the earlier ones.
        /// </summary>
        private static Grid AddRow(Grid grid, GridLength height, params UIElement[] elements)
        {
            // Every element of one call gets the same row index. For example, with two rows
            // already defined, all go to row 2, and a third RowDefinition is then added.
            foreach (UIElement element in elements)
            {
                // The index is read before the new definition is added, so it points at the row
                // about to be created.
                Grid.SetRow(element, grid.RowDefinitions.Count);
                // Children added later in the same cell are drawn over earlier ones. This is how
                // the loading images cover their charts.
                grid.Children.Add(element);
            }
            // Adding the definition last keeps the row count equal to the index of the next free
            // row.
            grid.RowDefinitions.Add(new RowDefinition { Height = height });
            // Returns the same grid so a caller can assign it straight to a Content property.
            return grid;
        }

        /// <summary>
        /// A graph tab's grid: its controls side by side on top, the chart (and what lies over it)
        /// in the rest.
        /// </summary>
        private static Grid LayOutGraph(Grid grid, UIElement[] controls, params UIElement[] chart)
        {
            // The toolbar's controls are placed left to right in the order of the controls array.
            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (UIElement control in controls)
                bar.Children.Add(control);
            // The toolbar row sizes to its content.
            AddRow(grid, GridLength.Auto, bar);
            // The chart row is a star row and gets whatever height is left. Any overlay passed
            // after the chart shares this row and lies over it.
            return AddRow(grid, new GridLength(1, GridUnitType.Star), chart);
        }

        /// <summary>
        /// Adds a ribbon group holding the given items to the page.
        /// </summary>
        private static void AddGroup(RibbonPage page, params Bars.BarItem[] items)
        {
            // A new, unnamed group each call, so groups appear on the page in call order.
            RibbonPageGroup group = new RibbonPageGroup();
            foreach (Bars.BarItem item in items)
                group.Items.Add(item);
            // The group is added to the page after it is filled.
            page.Groups.Add(group);
        }

        /// <summary>
        /// Puts the constant lines in front of the chart on the axis.
        /// </summary>
        private static void AddLines(Charts.Axis2D axis, params Charts.ConstantLine[] lines)
        {
            // Lines go into ConstantLinesInFront, so they are drawn over the series, in argument
            // order.
            foreach (Charts.ConstantLine line in lines)
                axis.ConstantLinesInFront.Add(line);
        }

        /// <summary>
        /// Adds a points chart's four series to its diagram under the names SetupChart finds them
        /// by.
        /// </summary>
        private static void AddPointSeries(Charts.XYDiagram2D diagram, Charts.PointSeries2D assumedClosed, Charts.PointSeries2D closed,
            Charts.PointSeries2D lowestClosed, Charts.PointSeries2D unclosed)
        {
            // The four display names are fixed, so every points chart shows the same legend
            // entries.
            assumedClosed.DisplayName = "Assumed Closed";
            closed.DisplayName = "Closed";
            lowestClosed.DisplayName = "Lowest Closed";
            unclosed.DisplayName = "Unclosed";
            // The series keep the argument order: assumed closed, closed, lowest closed, unclosed.
            diagram.Series.AddRange(new Charts.Series[] { assumedClosed, closed, lowestClosed, unclosed });
        }

        /// <summary>
        /// Gives the chart a new Legend with the shared double-click handler. The pinch force chart
        /// is the only chart not passed here.
        /// </summary>
        private void AttachLegend(Charts.ChartControl chart)
        {
            Charts.Legend legend = new Charts.Legend();
            legend.MouseDoubleClick += Legend_OnMouseDoubleClick;
            chart.Legend = legend;
        }

        /// <summary>
        /// Used for the five speed spin editors. They share focus, spin, key and display-text
        /// handlers, and only the LostFocus handler differs per editor.
        /// </summary>
        private void WireSpeedToleranceEditor(Editors.SpinEdit editor, RoutedEventHandler lostFocus)
        {
            editor.GotFocus += DeviceSettingsItems_GotFocus;
            editor.LostFocus += lostFocus;
            editor.Spin += EditArrows_click;
            editor.KeyDown += SpinEditTextBox_KeyDown;
            editor.CustomDisplayText += ezspeedToleranceEditor_CustomDisplayText;
        }

        /// <summary>
        /// Used for the eight energy spin editors. Each gets its own LostFocus and EditValueChanged
        /// handlers and a display-text handler chosen by the caller; unlike the speed editors, no
        /// Spin handler is attached.
        /// </summary>
        private void WireEnergyEditor(Editors.SpinEdit editor, RoutedEventHandler lostFocus,
            Editors.EditValueChangedEventHandler editValueChanged, Editors.CustomDisplayTextEventHandler customDisplayText)
        {
            editor.GotFocus += DeviceSettingsItems_GotFocus;
            editor.LostFocus += lostFocus;
            editor.KeyDown += SpinEditTextBox_KeyDown;
            editor.EditValueChanged += editValueChanged;
            editor.CustomDisplayText += customDisplayText;
        }

        /// <summary>
        /// Used for the units and energy mode comboboxes. They share the focus, popup-closed and
        /// key handlers, and each gets its own EditValueChanged handler.
        /// </summary>
        private void WireUnitsCombobox(Editors.ComboBoxEdit combobox, Editors.EditValueChangedEventHandler editValueChanged)
        {
            combobox.GotFocus += DeviceSettingsItems_GotFocus;
            combobox.PopupClosed += ComboBoxEdit_PopupClosed;
            combobox.KeyDown += ComboBoxEdit_KeyDown;
            // EditValueChanged is subscribed last, after the shared handlers.
            combobox.EditValueChanged += editValueChanged;
        }
    }
}
