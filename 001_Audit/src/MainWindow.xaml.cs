/*
 * Holds the state of a ribbon main window in one partial class: file paths for saved grid and dock
 * layouts, the main view model, delete commands, spreadsheet and CSV export options, a queue of
 * alerts, status colour brushes, device connection objects with timers, graph axis ranges and
 * device lists grouped by measurement kind. Only fields are declared here, with no methods, so
 * nothing here shows the order in which they are set or read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Audit.Data;
using Audit.Data.Models;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Ribbon;
using DevExpress.DalratraPrinting;
using CalvoMex.DRM;
using CalvoMex.DRM.EzKey;
using CalvoMex.EZAnything;
using Timer = System.Timers.Timer;


namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Being readonly, these three paths and the other readonly fields below can be set only in
        /// a field initializer or a constructor.
        /// </summary>
        private readonly string locationGridLayoutPath;
        private readonly string measurementGridLayoutPath;
        private readonly string dockLayoutPath;
        private readonly MainViewModel mainViewModel;
        private readonly RoutedCommand deleteMeasurementCommand, deleteLocationCommand;
        private bool canDelete;
        private readonly XlsxExportOptions xlsxPrintOptions;
        private readonly CsvExportOptions csvPrintOptions;

        private bool firstTry, continueCheckingHasp, startup;
        private Timer alertTimer;
        private bool windowLoaded;
        /// <summary>
        /// Starts empty and hands alerts back in the order they were enqueued.
        /// </summary>
        public Queue<AlertInfo> AlertQueue = new Queue<AlertInfo>();
        public bool SetToClose;

        /// <summary>
        /// Each window instance builds its own brushes, and the fields stay public and writable.
        /// </summary>
        public SolidColorBrush PositiveColor = new SolidColorBrush(Colors.LawnGreen);
        public SolidColorBrush WarningColor = new SolidColorBrush(Colors.Orange);
        public SolidColorBrush ErrorColor = new SolidColorBrush(Colors.Red);
        private DeviceConnectionManager DeviceManager;
        /// <summary>
        /// Because of the alias above, this is a System.Timers.Timer, which by default raises
        /// Elapsed on a thread-pool thread rather than the UI thread.
        /// </summary>
        private Timer timer;
        private CountDownWindow countdownWin;
        public bool IsManual = false;
        private int abc;
        public MainViewModel MVMCopy { get; set; }
        private int numConnectedDevices = 0;
        private bool populating;
        private bool StaticColumns = false;
        private string c;
        private bool PermaSplashScreen = false;

        private ArchiveImportManager archivemanager;

        private List<AuditFeature> listLicTypes;

        private List<EZSimpleDevice> connectedInPast;
        private EzKeyStatus productStatus;
        private int lmnop;

        #region graph ranges
        /// <summary>
        /// Each axis keeps its own minimum and maximum, one pair per axis for the plain graph and
        /// for the angle graph.
        /// </summary>
        private double xAxisRangeMax;
        private double xAxisRangeMin;

        private double yAxisRangeMax;

        private double yAxisRangeMin;

        private double anglexAxisRangeMax;
        private double anglexAxisRangeMin;

        private double angleyAxisRangeMax;
        private double angleyAxisRangeMin;
        #endregion

        private IInputElement Temp;

        /// <summary>
        /// Observable collections notify bound controls as items are added or removed, and each
        /// list starts empty.
        /// </summary>
        public ObservableCollection<EZSimpleDevice> SpeedList = new ObservableCollection<EZSimpleDevice>();
        public ObservableCollection<EZSimpleDevice> EnergyList = new ObservableCollection<EZSimpleDevice>();
        public ObservableCollection<EZSimpleDevice> PressureList = new ObservableCollection<EZSimpleDevice>();

        public bool NoDevices = false;
        /// <summary>
        /// Unlike the System.Timers timers above, a Windows Forms timer ticks on the thread that
        /// runs its message loop.
        /// </summary>
        private System.Windows.Forms.Timer ConnectionCheckTimer;

        private int activecount = 0;
    }
}
