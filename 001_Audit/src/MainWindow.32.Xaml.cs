using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Ribbon;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DevExpress.DalratraPrinting;
using Audit.Data.ViewModels;
using System.Collections.ObjectModel;
using Audit.Data.Models;
using Audit.Data;
using System.Timers;
using DevExpress.Mvvm;
using System.Threading;
using System.Windows.Input;
using DevExpress.Garsator.Grid;
using System.Collections.Generic;
using System.Windows.Media;
using CalvoMex.DRM;
using System.Windows.Controls.Primitives;
using MoreLinq;
using System.Data.SqlServerCe;
using DevExpress.Mvvm.UI;
using ClosedXML.Excel;
using CalvoMex.EZAnything;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Docking;
using CalvoMex;
using ComboBoxEdit = DevExpress.Garsator.Editors.ComboBoxEdit;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Editors.Settings;
using MahApps.Metro.Controls;
using System.Windows.Media.Effects;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Windows.Threading;
using System.Windows.Forms;

namespace Audit
{
    /// <summary>
    /// Main Window of the application.  Controls the presentation and interaction of all
    /// application related functionality.
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        #region private fields

        /// <summary>
        /// These three layout paths are readonly, so they can only be assigned in a constructor.
        /// After construction they stay fixed for the window's lifetime.
        /// </summary>
        private readonly string locationGridLayoutPath;
        private readonly string measurementGridLayoutPath;
        private readonly string dockLayoutPath;
        /// <summary>
        /// This is readonly and nullable, so a constructor must set it or it stays null. Code that
        /// reads it must allow for null.
        /// </summary>
        private readonly MainViewModel? mainViewModel;
        private readonly RoutedCommand deleteMeasurementCommand;
        private readonly RoutedCommand deleteLocationCommand;
        /// <summary>
        /// These flags all start as false. Each one stays false until code in this class sets it.
        /// </summary>
        private bool canDelete;
        private readonly XlsxExportOptions xlsxPrintOptions;
        private readonly CsvExportOptions csvPrintOptions;
        private bool firstTry;
        private bool continueCheckingHasp;
        private bool startup;
        private bool _deleting;

        /// <summary>
        /// This stays null until a timer is created. System.Timers.Timer raises Elapsed on a
        /// thread-pool thread, so any handler that touches controls or the brushes below must go
        /// through the Dispatcher.
        /// </summary>
        private System.Timers.Timer? alertTimer = null;
        /// <summary>
        /// This starts as false. Code that must wait for the window to finish loading can check it.
        /// </summary>
        private bool windowLoaded = false;

        #endregion

        #region public fields
        /// <summary>
        /// Queue&lt;T&gt; is not synchronized. If alerts are added from timer threads and read on
        /// the UI thread, all access must be guarded or marshalled to one thread. On an empty
        /// queue, Dequeue throws, so check Count or use TryDequeue first.
        /// </summary>
        public Queue<AlertInfo> AlertQueue = new();

        /// <summary>
        /// This is a public flag and starts as false. It does nothing by itself; it only matters
        /// where other code reads it.
        /// </summary>
        public bool SetToClose = false;

        /// <summary>
        /// These brushes are created unfrozen, so they belong to the thread that builds the window.
        /// Using them from another thread throws. Changing one changes every element that shares
        /// it.
        /// </summary>
        public SolidColorBrush PositiveColor = new SolidColorBrush() { Color = Colors.LightGreen, };
        public SolidColorBrush WarningColor = new SolidColorBrush() { Color = Colors.Gold, };
        public SolidColorBrush ErrorColor = new SolidColorBrush() { Color = Colors.Red, };

        /// <summary> An instance of Random to be used for a wide variety of random related activities. </summary>
        private Random _rng = new Random();

        /// <summary> Represents the manager of connected devices. </summary>
        private DeviceConnectionManager? DeviceManager;

        /// <summary> Timer for the application. </summary>
        /// <value> The timer. </value>
        private System.Timers.Timer timer;

        /// <summary> Window to count the down timer. </summary>
        private CountDownWindow countdownWin;
        /// <summary> Flag indicating if the active is manual. </summary>
        public bool IsManual;  // determines whether the device is in manual or auto mode

        private int abc;

        /// <summary> The measurement grid last valid offset. </summary>
        private double measurementGrid_LastValidOffset = 0;
        /// <summary>
        /// This counter starts at zero. It must go up and down in step with real connects and
        /// disconnects, or it will drift from the actual device count.
        /// </summary>
        private int numConnectedDevices = 0;
        /// <summary>
        /// This is stored as a decimal to match the decimal values the spin editors work with.
        /// Keeping it a decimal avoids rounding through double when it is written back.
        /// </summary>
        private decimal ezenergyRadiusEditor_LastValidValue = 0;
        /// <summary>
        /// This starts as false. Handlers that must not react to programmatic changes can check it
        /// while controls are being filled.
        /// </summary>
        private bool populating = false;

        private bool StaticColumns;
        private string c;
        /// <summary>
        /// This is read once from application settings when the window is constructed. If the
        /// setting changes later, this field does not change.
        /// </summary>
        private bool PermaSplashScreen = Properties.Settings.Default.Permasplashscreen;
        ArchiveImportManager? archivemanager;

        /// <summary>
        /// Both lists start empty, never null. An empty list means no feature has been recorded
        /// yet.
        /// </summary>
        private List<AuditFeature> listLicTypes = new List<AuditFeature>();
        private List<EZAnythingFeature> ezaLicTypes = new List<EZAnythingFeature>();

        /// <summary>
        /// This list starts empty. A device could be added more than once, since List&lt;T&gt; does
        /// not reject duplicates.
        /// </summary>
        private List<EZSimpleDevice> connectedInPast = new List<EZSimpleDevice>();

        /// <summary>
        /// This is public and settable, and it can be null.
        /// </summary>
        public MainViewModel? MVMCopy { get; set; }

        private EzKey.EzKeyStatus productStatus;

        int lmnop;
        #endregion

        #region Graph Constraints
        /// <summary>
        /// These graph limits all start at 0. Until they are set, an axis range built from them
        /// would be empty, with minimum equal to maximum.
        /// </summary>
        private double xAxisRangeMax;
        private double xAxisRangeMin;
        private double yAxisRangeMax;
        private double yAxisRangeMin;

        /// <summary>
        /// The angle axis limits follow the same rule. All four are 0 until assigned.
        /// </summary>
        private double anglexAxisRangeMax;
        private double anglexAxisRangeMin;
        private double angleyAxisRangeMax;
        private double angleyAxisRangeMin;
        #endregion

        #region Dragging overrides
        IInputElement Temp;

        /// <summary>
        /// These collections are declared but not created here, so they are null until assigned.
        /// Once bound to WPF views, they may only be changed on the UI thread unless collection
        /// synchronization is enabled.
        /// </summary>
        public ObservableCollection<EZSimpleDevice> SpeedList;
        public ObservableCollection<EZSimpleDevice> EnergyList;
        public ObservableCollection<EZSimpleDevice> PressureList;
        public ObservableCollection<EZSimpleDevice> NextGenList;
        public ObservableCollection<EZSimpleDevice> PinchList;

        /// <summary>
        /// This starts as true, meaning no devices. It has to be cleared when a device appears and
        /// set again when the last one goes away.
        /// </summary>
        public bool NoDevices = true;
        #endregion

        /// <summary>
        /// A Windows Forms timer raises Tick on the thread that created it, through that thread's
        /// message loop. Its handlers therefore run on the UI thread and must stay short so the
        /// window does not freeze.
        /// </summary>
        private System.Windows.Forms.Timer ConnectionCheckTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// This starts at zero.
        /// </summary>
        private int activecount = 0;

        #region layout elements

        /// <summary>
        /// The fields from here on refer to elements named in the XAML. They are null until the
        /// XAML is loaded and connected, so no constructor code may use them before that happens.
        /// </summary>
        internal MainWindow mainWindow;
        internal System.Windows.Controls.Grid LoadingGrid;
        internal System.Windows.Controls.StackPanel loadingtxtandbtn;
        internal System.Windows.Controls.Label lbltxtandbtn;
        internal System.Windows.Controls.Button btnCancelImport;
        internal System.Windows.Controls.StackPanel LoadingTxt;
        internal System.Windows.Controls.Label lbljusttxt;
        internal System.Windows.Controls.Grid RealAuditGrid;
        internal DevExpress.Garsator.Ribbon.RibbonControl mainRibbonControl;
        internal RibbonPage pgDevices;
        internal RibbonPageGroup searchRibbonGroup;
        internal BarButtonItem searchForDevicesButton;
        internal BarButtonItem addWifiDeviceButton;
        internal BarButtonItem removeselected;
        internal RibbonPageGroup connectionRibbonGroup;
        internal BarButtonItem connectAllDevicesButton;
        internal BarCheckItem barcodeReaderButton;
        internal RibbonPage deviceRibbonPage;
        internal BarButtonItem createVehicleButton;
        internal BarSubItem doorLocationMenu;
        internal BarButtonItem leftFrontButton;
        internal BarButtonItem leftRearButton;
        internal BarButtonItem rightFrontButton;
        internal BarButtonItem rightRearButton;
        internal BarButtonItem hoodButton;
        internal BarButtonItem trunkButton;
        internal BarButtonItem leftFrontWindowButton;
        internal BarButtonItem leftRearWindowButton;
        internal BarButtonItem rightFrontWindowButton;
        internal BarButtonItem rightRearButtonWindow;
        internal BarCheckItem toggleSessionButton;
        internal BarButtonItem downloadDataButton;
        internal BarCheckItem recordDataButton;
        internal RibbonPage pgReporting;
        internal BarSubItem exportVehiclesButton;
        internal BarButtonItem exportVehiclesCsvButton;
        internal BarButtonItem exportVehiclesExcelButton;
        internal BarSubItem exportMeasurementsButton;
        internal BarButtonItem exportMeasurementsCsvButton;
        internal BarButtonItem exportMeasurementsExcelButton;
        internal BarSubItem exportCurrentGraphButton;
        internal BarButtonItem exportCurrentGraphPngButton;
        internal BarButtonItem exportCurrnetGraphCopyButton;
        internal BarButtonItem exportCurrnetGraphCsvButton;
        internal BarButtonItem exportCurrnetGraphExcelButton;
        internal RibbonPage pgDatabase;
        internal BarSubItem VehicleSelection;
        internal BarButtonItem selectAllVehiclesButton;
        internal BarButtonItem deselectAllVehiclesButton;
        internal BarButtonItem invertselectedvehicles;
        internal BarSubItem ManageVehicles;
        internal BarButtonItem BtnExportSelectedVehicles;
        internal BarButtonItem BtnArchiveSelectedVehicles;
        internal BarButtonItem BtnDeleteSelectedVehicles;
        internal BarButtonItem BtnImportVehicles;
        internal BarSubItem MeasurementSelection;
        internal BarButtonItem btnSelectAllMeasurements;
        internal BarButtonItem btnSelectNoMeasurements;
        internal BarButtonItem btnInvertSelected;
        internal BarSubItem managemeasurmentsbtn;
        internal BarButtonItem BtnEditSelectedMeasurements;
        internal BarButtonItem BtnDeleteSelectedMeasurements;
        internal RibbonPage pgView;
        internal BarButtonItem ToggleDevicesViewButton;
        internal BarButtonItem ToggleVehiclesViewButton;
        internal BarButtonItem ToggleMeasurementsViewButton;
        internal BarButtonItem ToggleGraphsViewButton;
        internal BarButtonItem ToggleActiveVehicleViewButton;
        internal BarButtonItem setDefaultLayoutButton;
        internal BarButtonItem ToggleshowActiveOnlyButton;
        internal BarButtonItem viewNoneButton;
        internal BarButtonItem viewAllButton;
        internal BarButtonItem ToggleAutoUpdateMeasurementsButton;
        internal RibbonPage pgSettings;
        internal BarButtonItem softwareButton;
        internal BarButtonItem HelpButton;
        internal DockLayoutManager dockManager;
        internal LayoutGroup DockLayout;
        internal LayoutPanel ezDevicesDock;
        internal DXTabControl devicesTabControl;
        internal DXTabItem devicesOverviewTab;
        internal System.Windows.Controls.ProgressBar connectionProgressBar;
        internal System.Windows.Controls.TextBlock connectionMessageTextBlock;
        internal System.Windows.Controls.ListView ezDevicesListView;
        internal DXTabItem devicesSettingsTab;
        internal System.Windows.Controls.StackPanel mainSettingsGrid;
        internal System.Windows.Controls.Grid generalGrid;
        internal ComboBoxEdit connectionTypeComboBox;
        internal CheckEdit hideSettingsCheckbox;
        internal System.Windows.Controls.Grid ezspeedSettingsGrid;
        internal SpinEdit ezspeedUpperToleranceEditor;
        internal SpinEdit ezspeedUpperWarningToleranceEditor;
        internal SpinEdit ezspeedLowerWarningToleranceEditor;
        internal SpinEdit ezspeedLowerToleranceEditor;
        internal System.Windows.Controls.CheckBox speedGapModeDisabledCheckbox;
        internal SpinEdit ezspeedGapToleranceEditor;
        internal ComboBoxEdit ezspeedUnitsCombobox;
        internal System.Windows.Controls.Grid ezpressureSettingsGrid;
        internal ComboBoxEdit ezpressureUnitsCombobox;
        internal System.Windows.Controls.Grid nextGenSettingsGrid;
        internal ComboBoxEdit nextGenGyroUnitsCombobox;
        internal ComboBoxEdit nextGenAccelUnitsCombobox;
        internal System.Windows.Controls.Grid ezpinchSettingsGrid;
        internal ComboBoxEdit ezPinchUnitsCombobox;
        internal System.Windows.Controls.Grid ezenergySettingsGrid;
        internal SpinEdit ezenergyUpperToleranceEditor;
        internal SpinEdit ezenergyUpperWarningToleranceEditor;
        internal SpinEdit ezenergyLowerWarningToleranceEditor;
        internal SpinEdit ezenergyLowerToleranceEditor;
        internal SpinEdit ezenergyMaxAngleEditor;
        internal System.Windows.Controls.CheckBox energyGapModeDisabledCheckbox;
        internal SpinEdit ezenergyGapToleranceEditor;
        internal SpinEdit ezenergyRadiusEditor;
        internal SpinEdit ezEnergyMultimodeEditor;
        internal ComboBoxEdit ezenergyModeCombobox;
        internal ComboBoxEdit ezenergyForceUnitsCombobox;
        internal ComboBoxEdit ezenergySpeedUnitsCombobox;
        internal LayoutPanel graphDock;
        internal DXTabControl graphTabControl;
        internal DXTabItem defaulttab;
        internal System.Windows.Controls.Grid defaulttabgrid;
        internal DXTabItem speedPointsGraphTab;
        internal System.Windows.Controls.Grid speedPointsGraphGrid;
        internal ComboBoxEdit ezSpeedAxisOptionComboBox;
        internal CheckEdit showToleranceLinesCheckbox;
        internal CheckEdit showActiveMeasurementsCheckbox;
        internal ChartControl ezSpeedChart;
        internal AxisLabel lblID2;
        internal AxisY2D ezSpeedChartAxisY2D;
        internal AxisTitle speedTitle;
        internal Strip SpeedGapToleranceStrip;
        internal ConstantLine upperToleranceSpeedLine;
        internal ConstantLine upperWarningSpeedLine;
        internal ConstantLine lowerWarningSpeedLine;
        internal ConstantLine lowerToleranceSpeedLine;
        internal ConstantLine SpeedCurrentGapLine;
        internal ConstantLine SpeedHighestNotClosedLine;
        internal ConstantLine SpeedLowestClosedLine;
        internal PointSeries2D assumedclosedpointseries;
        internal PointSeries2D closepointseries;
        internal PointSeries2D lowestclosedpointseries;
        internal PointSeries2D unclosedpointseries;
        internal DXTabItem pressureCurveGraphTab;
        internal ChartControl ezPressureChart;
        internal XYDiagram2D pressureDiagram;
        internal AxisTitle pressureTitle;
        internal ConstantLine pressurePeak1Line;
        internal ConstantLine pressureVacuum1Line;
        internal ConstantLine pressurePeak2Line;
        internal ConstantLine pressureVacuum2Line;
        internal ConstantLine pressurePeak3Line;
        internal ConstantLine pressureVacuum3Line;
        internal ConstantLine pressurePeak4Line;
        internal ConstantLine pressureVacuum4Line;
        internal LineSeries2D pressureSeries1;
        internal LineSeries2D pressureSeries2;
        internal LineSeries2D pressureSeries3;
        internal LineSeries2D pressureSeries4;
        internal DXTabItem energyPointsGraphTab;
        internal ComboBoxEdit ezenergyEnergyAxisOptionComboBox;
        internal CheckEdit showEnergyToleranceLinesCheckbox;
        internal CheckEdit showEnergyActiveMeasurementsCheckbox;
        internal ChartControl ezenergyEnergyChart;
        internal Strip energyGapToleranceStrip;
        internal ConstantLine upperToleranceEnergyLine;
        internal ConstantLine upperWarningEnergyLine;
        internal ConstantLine lowerWarningEnergyLine;
        internal ConstantLine lowerTolerenceEnergyLine;
        internal ConstantLine maxAngleEnergyLine;
        internal ConstantLine energyCurrentGapLine;
        internal ConstantLine energyHighestNotClosedLine;
        internal ConstantLine energyLowestClosedLine;
        internal PointSeries2D energyAssumedClosedSeries;
        internal PointSeries2D energyClosedSeries;
        internal PointSeries2D energyLowestClosedSeries;
        internal PointSeries2D energyUnclosedSeries;
        internal DXTabItem energyCurveGraphTab;
        internal SpinEdit averageForceSpeedEditor;
        internal System.Windows.Controls.Button btnresetforcecurvezoom;
        internal System.Windows.Controls.Label lblcurvetime;
        internal System.Windows.Controls.ComboBox cmbcurvetime;
        internal System.Windows.Controls.ComboBoxItem Time;
        internal System.Windows.Controls.ComboBoxItem Angle;
        internal ChartControl ezenergyEnergyForceChart;
        internal XYDiagram2D energyForceDiagram;
        internal SecondaryAxisY2D speedAxis;
        internal AxisTitle energySpeedTitle;
        internal AxisTitle forceTitle;
        internal AxisTitle bottomtitle;
        internal CrosshairAxisLabelOptions crosshairEnergyCurve;
        internal LineSeries2D energyForceSeries;
        internal LineSeries2D energySpeedSeries;
        internal LineSeries2D averagedForceSeries;
        internal LineSeries2D averageSpeedSeries;
        internal System.Windows.Controls.Image energyLoadingPanel;
        internal DXTabItem energyspeedgraphtab;
        internal System.Windows.Controls.Grid energySpeedPointsGraphGrid;
        internal ComboBoxEdit ezEnergySpeedAxisOptionComboBox;
        internal CheckEdit showESActiveMeasurementsCheckbox;
        internal ChartControl ezEnergySpeedChart;
        internal AxisTitle ezenergySpeedTitle;
        internal PointSeries2D ESassumedclosedpointseries;
        internal PointSeries2D ESclosepointseries;
        internal PointSeries2D ESlowestclosedpointseries;
        internal PointSeries2D ESunclosedpointseries;
        internal DXTabItem energyforcegraphtab;
        internal System.Windows.Controls.Grid energyForcePointsGraphGrid;
        internal ComboBoxEdit ezEnergyForceAxisOptionComboBox;
        internal CheckEdit showEFActiveMeasurementsCheckbox;
        internal ChartControl ezEnergyForceChart;
        internal AxisTitle ezenergyForceTitle;
        internal PointSeries2D EFassumedclosedpointseries;
        internal PointSeries2D EFclosepointseries;
        internal PointSeries2D EFlowestclosedpointseries;
        internal PointSeries2D EFunclosedpointseries;
        internal DXTabItem nextGenGraphTab;
        internal SpinEdit averageNextGenEditor;
        internal System.Windows.Controls.Button btnresetnextgencurvezoom;
        internal System.Windows.Controls.Label lblnextgenDimension;
        internal System.Windows.Controls.ComboBox cmbNextGenDimension;
        internal System.Windows.Controls.ComboBoxItem XGyro;
        internal System.Windows.Controls.ComboBoxItem YGyro;
        internal System.Windows.Controls.ComboBoxItem ZGyro;
        internal System.Windows.Controls.ComboBoxItem XAccel;
        internal System.Windows.Controls.ComboBoxItem YAccel;
        internal System.Windows.Controls.ComboBoxItem ZAccel;
        internal System.Windows.Controls.ComboBoxItem XYZGyro;
        internal System.Windows.Controls.ComboBoxItem XYZGAccel;
        internal System.Windows.Controls.ComboBoxItem GyroAccel;
        internal ChartControl nextGenChart;
        internal XYDiagram2D nextGenDiagram;
        internal AxisTitle nextGenGyroTitle;
        internal SecondaryAxisY2D nextgenAccelAxis;
        internal AxisTitle nextGenAccelTitle;
        internal AxisTitle nextgenbottomtitle;
        internal CrosshairAxisLabelOptions crosshairNextGenCurve;
        internal LineSeries2D nextGenGyroSeriesX;
        internal LineSeries2D nextGenGyroSeriesY;
        internal LineSeries2D nextGenGyroSeriesZ;
        internal LineSeries2D nextGenAccelSeriesX;
        internal LineSeries2D nextGenAccelSeriesY;
        internal LineSeries2D nextGenAccelSeriesZ;
        internal DXTabItem ezPinchPointsGraph;
        internal ComboBoxEdit ezpinchPinchAxisOptionComboBox;
        internal CheckEdit showPinchToleranceLinesCheckbox;
        internal CheckEdit showPinchActiveMeasurementsCheckbox;
        internal ChartControl ezpinchPinchChart;
        internal Strip pinchGapToleranceStrip;
        internal ConstantLine upperTolerancePinchLine;
        internal ConstantLine upperWarningPinchLine;
        internal ConstantLine lowerWarningPinchLine;
        internal ConstantLine lowerTolerencePinchLine;
        internal ConstantLine maxAnglePinchLine;
        internal ConstantLine pinchCurrentGapLine;
        internal ConstantLine pinchHighestNotClosedLine;
        internal ConstantLine pinchLowestClosedLine;
        internal PointSeries2D pinchAssumedClosedSeries;
        internal PointSeries2D pinchClosedSeries;
        internal PointSeries2D pinchLowestClosedSeries;
        internal PointSeries2D pinchUnclosedSeries;
        internal DXTabItem pinchgraphtab;
        internal SpinEdit averagePinchEditor;
        internal System.Windows.Controls.Button btnresetpinchcurvezoom;
        internal System.Windows.Controls.Label lblpinchDimension;
        internal System.Windows.Controls.ComboBox cmbpinchDimension;
        internal System.Windows.Controls.ComboBoxItem XForce;
        internal System.Windows.Controls.ComboBoxItem YForce;
        internal System.Windows.Controls.ComboBoxItem ZForce;
        internal System.Windows.Controls.ComboBoxItem Magnitude;
        internal ChartControl ezPinchForceChart;
        internal XYDiagram2D pinchForceDiagram;
        internal AxisTitle pinchforceTitle;
        internal AxisTitle pinchbottomtitle;
        internal CrosshairAxisLabelOptions crosshairPinchCurve;
        internal LineSeries2D pinchForceSeriesX;
        internal LineSeries2D pinchForceSeriesY;
        internal LineSeries2D pinchForceSeriesZ;
        internal LineSeries2D pinchForceSeriesMagnitude;
        internal LineSeries2D pinchAveragedForceSeriesX;
        internal LineSeries2D pinchAveragedForceSeriesY;
        internal LineSeries2D pinchAveragedForceSeriesZ;
        internal LineSeries2D pinchAveragedForceSeriesMagnitude;
        internal System.Windows.Controls.Image pinchLoadingPanel;
        internal LayoutPanel ActiveVehicleDock;
        internal System.Windows.Controls.Image ActiveDoorImage;
        internal System.Windows.Controls.TextBlock ActiveDoorVehicle;
        internal System.Windows.Controls.TextBlock ActiveDoorLocation;
        internal System.Windows.Controls.Label lblUserMessage;
        internal LayoutPanel measurementsDock;
        internal GridControl measurementGrid;
        internal TableView measurementTableView;
        internal GridColumn colDelete;
        internal ButtonInfo deleteMeasurementButton;
        internal LayoutPanel vehiclesDock;
        internal GridControl locationsGrid;
        internal TableView locationTableView;
        internal ButtonEditSettings deleteButton;
        internal ButtonInfo deleteLocationButton;
        /// <summary>
        /// This field's name matches the type name RibbonControl, but it holds the status bar
        /// control and not the ribbon. The ribbon itself is mainRibbonControl.
        /// </summary>
        internal RibbonStatusBarControl RibbonControl;
        internal System.Windows.Controls.Primitives.StatusBar StatusBarControl;
        internal System.Windows.Controls.TextBlock statusBarText;
        internal System.Windows.Controls.StackPanel progressControl;
        internal ProgressRing progressRing;
        internal System.Windows.Controls.TextBlock progressTextblock;
        internal System.Windows.Controls.Grid progressBarGrid;
        internal System.Windows.Controls.ProgressBar downloadProgressBar;
        internal System.Windows.Controls.TextBlock progressBarTextBlock;
        internal System.Windows.Controls.Grid manualBarGrid;
        internal System.Windows.Controls.ProgressBar manualProgressBar;
        internal System.Windows.Controls.TextBlock manualBarTextBlock;

        #endregion
    }
}
