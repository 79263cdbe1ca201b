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
        private DeviceConnectionManager? DeviceManager = new DeviceConnectionManager();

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
        private string viewMode;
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
        IInputElement lastRefocusedElement;

        /// <summary>
        /// Once bound to WPF views, these collections may only be changed on the UI thread unless
        /// collection synchronization is enabled.
        /// </summary>
        public ObservableCollection<EZSimpleDevice> SpeedList = new ObservableCollection<EZSimpleDevice>();
        public ObservableCollection<EZSimpleDevice> EnergyList = new ObservableCollection<EZSimpleDevice>();
        public ObservableCollection<EZSimpleDevice> PressureList = new ObservableCollection<EZSimpleDevice>();
        public ObservableCollection<EZSimpleDevice> NextGenList = new ObservableCollection<EZSimpleDevice>();
        public ObservableCollection<EZSimpleDevice> PinchList = new ObservableCollection<EZSimpleDevice>();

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

        /// <summary>
        /// Alert info for modal operation
        /// </summary>
        public class AlertInfo
        {
            public string Title;
            public string Caption;
            public MessageBoxButton ButtonOptions;
            public Action<MessageBoxResult> CallBack;
        }

    }
}
