/*
 * Ribbon handlers for the main window: exports of the graph on the selected tab, barcode reader
 * connection, dock toggle icons, help, layout reset, startup and license changes. The export
 * handlers map graphTabControl.SelectedIndex to one of six chart controls or to a measurement
 * export, then render, save or copy that chart. On load the window checks the license key, builds
 * listLicTypes from the enabled features and either loads the core mode or applies privileges.
 * OnKeyChanged later rebuilds that state and disconnects or reconnects devices on the UI thread.
 * Several methods use shared fields such as listLicTypes, connectedInPast, firstTry and canDelete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Audit.Data;
using Audit.Data.Events;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Ribbon;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using Microsoft.Win32;
using MoreLinq;
using CalvoMex.DRM.EzKey;
using CalvoMex.DRM;
using DevExpress.Garsator.Core;
using System.Drawing.Imaging;
using DevExpress.Garsator.Docking;
using DevExpress.Garsator.Layout.Core;
using DevExpress.Garsator.Grid;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        //export the selected graph's data as CSV
        private async void exportCurrentGraphCsvButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            var SelectedChartTab = new ChartControl();
            // Only tab 4 (energy-force) and tab 2 (pressure) have a data export here; any other
            // selected tab does nothing and shows no message.
            var SelectedGraph = graphTabControl.SelectedIndex;
            if (SelectedGraph == 4) //Energy Force Graph to CSV
            {
                // Only the first filtered measurement whose curve is shown is exported, so with
                // several curves visible the others are ignored.
                CompleteMeasurement cm =
                    mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.FirstOrDefault(m => m.ShowCurve);

                if (cm != null && cm.GetNumberOfEnergyMeasurements() > 0)
                {
                    SaveFileDialog dlg = new SaveFileDialog { Title = "Export As...", Filter = "CSV File (*.csv)|*.csv" };
                    if (dlg.ShowDialog() == true)
                    {
                        // The first argument is true here and false in the Excel handler, which is
                        // the only difference between the two export calls.
                        await mainViewModel.ExportEnergyData(true, dlg.FileName, cm.Id);
                    }
                }
                else
                {
                    SetStatusText(WarningColor, "No data to export");
                }
            }
            else if (SelectedGraph == 2)
            {
                // Unlike the energy branch, the pressure branch also requires HasCurveData before
                // it counts the pressure measurements.
                CompleteMeasurement cm =
                    mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.FirstOrDefault(m => m.HasCurveData && m.ShowCurve);
                if (cm != null && cm.GetNumberOfPressureMeasurements() > 0)
                {
                    SaveFileDialog dlg = new SaveFileDialog { Title = "Export As...", Filter = "CSV File (*.csv)|*.csv" };
                    if (dlg.ShowDialog() == true)
                    {
                        await mainViewModel.ExportPressureData(true, dlg.FileName, cm.Id);
                    }
                }
                else
                {
                    SetStatusText(WarningColor, "No data to export");
                }
            }
        }

        //export the selected graph's data as Excel
        private async void exportCurrentGraphExcelButton_ItemClick(object sender, ItemClickEventArgs e)

        {
            var SelectedChartTab = new ChartControl();
            var SelectedGraph = graphTabControl.SelectedIndex;
            CompleteMeasurement cm;

            // Same selection rules as the CSV handler, but the dialog asks for an .xlsx file and
            // the export flag is false.
            if (SelectedGraph == 4) //Energy Force Graph to Excel
            {
                cm =
                    mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.FirstOrDefault(m => m.ShowCurve);

                if (cm != null && cm.GetNumberOfEnergyMeasurements() > 0)
                {
                    SaveFileDialog dlg = new SaveFileDialog { Title = "Export As...", Filter = "Excel File (*.xlsx)|*.xlsx" };
                    if (dlg.ShowDialog() == true)
                    {

                        await mainViewModel.ExportEnergyData(false, dlg.FileName, cm.Id);
                    }
                }
                else
                {
                    SetStatusText(WarningColor, "No data to export");

                }
            }
            else if (SelectedGraph == 2)
            {
                cm =
                    mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.FirstOrDefault(m => m.HasCurveData && m.ShowCurve);
                if (cm != null && cm.GetNumberOfPressureMeasurements() > 0)
                {
                    SaveFileDialog dlg = new SaveFileDialog { Title = "Export As...", Filter = "Excel File (*.xlsx)|*.xlsx" };
                    if (dlg.ShowDialog() == true)
                    {
                        await mainViewModel.ExportPressureData(false, dlg.FileName, cm.Id);
                    }
                }
                else
                {
                    SetStatusText(WarningColor, "No data to export");
                }
            }
        }

        //export graph as PNG
        private void exportCurrentGraphPngButton_ItemClick(object sender, ItemClickEventArgs e)

        {
            var SelectedChartTab = new ChartControl();
            var selectedGraph = graphTabControl.SelectedIndex;
            // The tab index picks the chart: 1 speed, 2 pressure, 3 energy, 4 energy-force, 5
            // energy-speed, 6 ezEnergyForceChart. Any other index, such as 0, exports nothing.
            switch (selectedGraph)
            {
                case 1:
                    ExportChartPNG(1, ezSpeedChart);
                    break;
                case 3:
                    ExportChartPNG(3, ezenergyEnergyChart);
                    break;
                case 4:
                    ExportChartPNG(4, ezenergyEnergyForceChart);
                    break;
                case 2:
                    ExportChartPNG(2, ezPressureChart);
                    break;
                case 6:
                    ExportChartPNG(6, ezEnergyForceChart);
                    break;
                case 5:
                    ExportChartPNG(5, ezEnergySpeedChart);
                    break;
            }
            if (SelectedChartTab == null)
            {
                SetStatusText(WarningColor, "No curve selected to export");
            }

        }
        /// <summary>
        /// Lends the tab at tabindex to a temporary window so its chart is laid out and shown. It
        /// then renders the chart to PNG in memory, opens a print preview of that image, and puts
        /// the tab back at the same index. The tab is removed before it is added to the new control
        /// because a WPF element can have only one logical parent at a time.
        /// </summary>
        private async void ExportChartPNG(int tabindex, ChartControl SelectedChartTab)
        {
            var tab = graphTabControl.GetTabItem(tabindex);
            graphTabControl.RemoveTabItem(tabindex);
            var newtabcontrol = new DXTabControl();
            newtabcontrol.Items.Add(tab);
            // The temporary window is 1100 high and 800 wide, which sets the layout size the chart
            // has when it is exported.
            var window = new Window { Height = 1100, Width = 800 };
            window.Content = newtabcontrol;
            window.Show();

            using (Stream s = new MemoryStream())
            {

                var chart = SelectedChartTab;

                // During the export the chart uses the export theme and axis navigation is off.
                // Both are restored below once the image is written.
                ThemeManager.SetThemeName(chart, "Office 2013");

                if (chart.Diagram is XYDiagram2D)
                {
                    ((XYDiagram2D)chart.Diagram).EnableAxisXNavigation = false;
                    ((XYDiagram2D)chart.Diagram).EnableAxisYNavigation = false;
                }

                // The export is queued on the UI dispatcher and awaited, so the theme is not
                // restored until the image is in the stream.
                await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    chart.ExportToImage(s, new DevExpress.DalratraPrinting.ImageExportOptions(ImageFormat.Png));
                }));

                ThemeManager.SetThemeName(chart, "DRADAVO");

                if (chart.Diagram is XYDiagram2D)
                {
                    ((XYDiagram2D)chart.Diagram).EnableAxisXNavigation = true;
                    ((XYDiagram2D)chart.Diagram).EnableAxisYNavigation = true;
                }
                // A print preview is built only when the export wrote bytes. GraphReport receives
                // the stream and is set to portrait.
                if (s.Length > 0)
                {
                    var graph = new GraphReport(s);
                    graph.Landscape = false;
                    var printTool = new DevExpress.DalratraReports.UI.ReportPrintTool(graph);
                    // The document is created before the preview dialog is shown, so the preview
                    // has pages to display.
                    printTool.Report.CreateDocument(false);
                    printTool.ShowPreviewDialog();

                }
            }
            // Cleanup runs in the reverse order of the setup. The tab leaves the temporary control
            // and the window is closed with its content cleared, so the tab can be reinserted at
            // its old index.
            newtabcontrol.Items.Remove(tab);
            window.Close();
            window.Content = null;
            graphTabControl.Items.Insert(tabindex, tab);

        }

        //used to copy graph PNG to Clipboard
        private async void exportCurrentGraphCopyButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            var SelectedChartTab = new ChartControl();
            // Same index-to-chart mapping as the PNG export. An index outside 1 to 6 leaves the
            // freshly created empty ChartControl selected.
            var SelectedGraph = graphTabControl.SelectedIndex;
            if (SelectedGraph == 1)
            {
                SelectedChartTab = ezSpeedChart;
            }
            else if (SelectedGraph == 3)
            {
                SelectedChartTab = ezenergyEnergyChart;
            }
            else if (SelectedGraph == 4)
            {
                SelectedChartTab = ezenergyEnergyForceChart;
            }
            else if (SelectedGraph == 2)
            {
                SelectedChartTab = ezPressureChart;
            }
            else if (SelectedGraph == 6)
            {
                SelectedChartTab = ezEnergyForceChart;
            }
            else if (SelectedGraph == 5)
            {
                SelectedChartTab = ezEnergySpeedChart;
            }
            if (SelectedChartTab != null)
            {
                try
                {
                    // The casts assume an XYDiagram2D. Any other diagram type, or a missing
                    // diagram, throws and ends in the catch below with a status message.
                    ThemeManager.SetThemeName(SelectedChartTab, "Office 2013");
                    ((XYDiagram2D)SelectedChartTab.Diagram).EnableAxisXNavigation = false;
                    ((XYDiagram2D)SelectedChartTab.Diagram).EnableAxisYNavigation = false;

                    // The capture happens one second after the theme change, which lets the UI
                    // thread process the restyled chart before it is drawn.
                    await Task.Delay(1000); 

                    double width = SelectedChartTab.ActualWidth;
                    double height = SelectedChartTab.ActualHeight;
                    // The bitmap uses the chart's on-screen size at 96 DPI, so one pixel equals
                    // one device-independent unit. For example, 640.4 by 480.6 becomes 640 by 481
                    // pixels.
                    RenderTargetBitmap bmpCopied = new RenderTargetBitmap(
                                                                          (int)Math.Round(width),
                                                                          (int)Math.Round(height),
                                                                          96, 96, 
                                                                          System.Windows.Media.PixelFormats.Default);
                    // The chart is painted through a VisualBrush into a rectangle at the origin.
                    // Rendering the control directly would place it at its offset inside the
                    // window and could clip it.
                    DrawingVisual dv = new DrawingVisual();
                    using (DrawingContext dc = dv.RenderOpen())
                    {
                        VisualBrush vb = new VisualBrush(SelectedChartTab);
                        dc.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), new System.Windows.Size(width, height)));
                    }
                    bmpCopied.Render(dv);
                    Clipboard.SetImage(bmpCopied);

                    ThemeManager.SetThemeName(SelectedChartTab, "DRADAVO");
                    ((XYDiagram2D)SelectedChartTab.Diagram).EnableAxisXNavigation = true;
                    ((XYDiagram2D)SelectedChartTab.Diagram).EnableAxisYNavigation = true;
                }
                catch
                {
                    SetStatusText(WarningColor, "Please select a graph to export");
                }
            }

            else
            {
                SetStatusText(WarningColor, "Please select a graph to export");
            }
        }
        //used to decide if the delete button should be an option in the ribbon menu
        private void CanExecuteDeleteCommand(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // The canDelete field alone decides whether the delete command is available.
            e.CanExecute = canDelete;
        }

        //connect the barcode reader
        private void connectBarcodeReaderButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            // IsChecked already holds the state the click set. The connect and disconnect helpers
            // are not awaited, so the button is enabled again at once, and ConnectBarcodeScanner
            // sets the final state when its attempt completes.
            barcodeReaderButton.IsEnabled = false;
            if (barcodeReaderButton.IsChecked == false)
            {
                DisconnectBarcodeScanner();
            }
            else
            {
                ConnectBarcodeScanner();
            }
            barcodeReaderButton.IsEnabled = true;
        }

        //helper method for disconnecting the barcode reader
        private async void DisconnectBarcodeScanner()
        {
            await mainViewModel.DisconnectBarcodeScanner();
        }

        //helper method for connecting the barcode reader
        private async void ConnectBarcodeScanner()
        {
            // On success the button stays checked and is disabled. On Cancelled or Error it is
            // unchecked and enabled again. While firstTry is still set, the failure only clears
            // the flag; every later failure queues an alert.
            BarcodeScannerResult result = await mainViewModel.ConnectBarcodeReader();

            if (result == BarcodeScannerResult.Success)
            {
                barcodeReaderButton.IsChecked = true;
                barcodeReaderButton.IsEnabled = false;
            }
            else if (result == BarcodeScannerResult.Cancelled)
            {

                barcodeReaderButton.IsEnabled = true;
                barcodeReaderButton.IsChecked = false;
                if (firstTry)
                {
                    firstTry = false;
                }
                else
                {
                    AlertQueue.Enqueue(new AlertInfo { Title = "Motorola Scanner", Caption = "No Scanners Found.", ButtonOptions = MessageBoxButton.OK });

                }

            }
            else if (result == BarcodeScannerResult.Error)
            {
                barcodeReaderButton.IsEnabled = true;
                barcodeReaderButton.IsChecked = false;
                if (firstTry)
                {
                    firstTry = false;

                }
                else
                {
                    AlertQueue.Enqueue(new AlertInfo { Title = "Motorola Scanner", Caption = "An Error Occured", ButtonOptions = MessageBoxButton.OK });
                }
            }

        }

        private void mainWindow_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke, so it can be called from any thread.
        /// Each of the five dock buttons gets its colored glyph when its panel is open and its grey
        /// glyph when the panel is closed.
        /// </summary>
        private void UpdateToggleButtons()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (!ezDevicesDock.IsClosed)
                {
                    ToggleDevicesViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/Devices_Green.png", UriKind.Absolute));
                }
                else
                {
                    ToggleDevicesViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/Devices_grey.png", UriKind.Absolute));

                }
                if (!vehiclesDock.IsClosed)
                {
                    ToggleVehiclesViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/carbutton.png", UriKind.Absolute));
                }
                else
                {
                    ToggleVehiclesViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/carbutton_grey.png", UriKind.Absolute));
                }
                if (!measurementsDock.IsClosed)
                {
                    ToggleMeasurementsViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/data_green.png", UriKind.Absolute));
                }
                else
                {
                    ToggleMeasurementsViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/data_grey.png", UriKind.Absolute));
                }
                if (!graphDock.IsClosed)
                {
                    ToggleGraphsViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/graphs_green.png", UriKind.Absolute));
                }
                else
                {
                    ToggleGraphsViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/graphs_grey.png", UriKind.Absolute));
                }
                if (!ActiveVehicleDock.IsClosed)
                {
                    ToggleActiveVehicleViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/ActiveVehicle.png", UriKind.Absolute));
                }
                else
                {
                    ToggleActiveVehicleViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/ActiveVehicle_grey.png", UriKind.Absolute));
                }
            }));
        }

        #region help
        /// <summary>
        /// The help button is enabled with the green icon only when the view model reports manuals;
        /// otherwise it is disabled and grey.
        /// </summary>
        private void UpdateHelpButton()
        {
            if (mainViewModel.HasManuals)
            {
                HelpButton.IsEnabled = true;
                HelpButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/Help_Green.png", UriKind.Absolute));
            }
            else
            {
                HelpButton.IsEnabled = false;
                HelpButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/Help_Gray.png", UriKind.Absolute));
            }
        }
        private void LaunchManual_Click(object sender, ItemClickEventArgs e)
        {
            // Opening the manual is left entirely to the view model.
            mainViewModel.LaunchManual();
        }
        #endregion

        //resets the grids and the dock layout to their defaults
        private void ResetLayout()
        {
            // Any exception, including First finding no column named IsSelected, stops the reset
            // at that point and is swallowed with no message.
            try
            {
                // Grouping is cleared and every column is made visible in both grids. Each grid's
                // IsSelected column is then moved to visible index 1.
                measurementGrid.ClearGrouping();
                measurementGrid.Columns.ForEach(c => c.Visible = true);

                locationsGrid.ClearGrouping();
                locationsGrid.Columns.ForEach(c => c.Visible = true);
                locationsGrid.Columns.First(c => c.FieldName == "IsSelected").VisibleIndex = 1;
                measurementGrid.Columns.First(c => c.FieldName == "IsSelected").VisibleIndex = 1;

                // All five panels are closed first, then docked again in an order where each Dock
                // call targets a panel placed by an earlier step. Graph goes above devices,
                // vehicles above graph, active vehicle to the right of vehicles, and measurements
                // below vehicles.
                dockManager.DockController.Close(ezDevicesDock);
                dockManager.DockController.Close(vehiclesDock);
                dockManager.DockController.Close(ActiveVehicleDock);
                dockManager.DockController.Close(measurementsDock);
                dockManager.DockController.Close(graphDock);
                
                dockManager.DockController.Dock(ezDevicesDock);
                dockManager.DockController.Dock(graphDock, ezDevicesDock, DockType.Top);
                dockManager.DockController.Dock(vehiclesDock, graphDock, DockType.Top);
                dockManager.DockController.Dock(ActiveVehicleDock, vehiclesDock, DockType.Right);
                dockManager.DockController.Dock(measurementsDock, vehiclesDock, DockType.Bottom);



                // After the docks are rebuilt, the measurement columns and toggle glyphs are
                // refreshed so they match the default layout.
                HideorShowGraphFromMeasurements(false);

                PopulateMeasurementColumns();
                UpdateToggleButtons();
            }
            catch
            {

            }

        }
        private void setDefaultLayoutButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            ResetLayout();
        }

        //activate the window on load
        private async void mainWindow_Loaded(object sender, RoutedEventArgs e)
        {

            // For a new database, the loading overlay is shown at Send priority before the backup
            // starts, with the text visible and the button panel collapsed. An existing database
            // gets CreateCopy instead.
            if (mainViewModel.DataContext.NewDatabase)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() => LoadingGrid.Visibility = Visibility.Visible, DispatcherPriority.Send);
                System.Windows.Application.Current.Dispatcher.Invoke(() => { LoadingTxt.Visibility = Visibility.Visible; loadingtxtandbtn.Visibility = Visibility.Collapsed; }, DispatcherPriority.Send);
                mainViewModel.BackupDatabase();
            }
            else
                mainViewModel.CreateCopy();
            // The window unsubscribes DatabaseUpdateUpdated from EventToMainWindow once it has
            // loaded.
            mainViewModel.EventToMainWindow -= DatabaseUpdateUpdated;
            windowLoaded = true;

            // SoftwareType is reset to None before the key check. The handler for key changes is
            // attached before continuous checking starts.
            App.SessionSettings.SoftwareType = AuditFeature.None;

            App.MyProductChecker.CheckKeyAtStart();
            App.MyProductChecker.OnKeyChanged += OnKeyChanged;
            App.MyProductChecker.StartContinuousCheck();
            listLicTypes.Clear();
            // Each enabled feature number is cast to AuditFeature and added once, so a feature
            // reported twice appears once in listLicTypes.
            foreach (int i in App.MyProductChecker.EnabledFeatures)
            {
                AuditFeature af = (AuditFeature)i;
                if (!listLicTypes.Contains(af)) listLicTypes.Add(af);
            }
            UpdateWindowTitle();
            SetUpBottomRightLicense();

            // && binds tighter than ||, so LoadAuditCore runs when the list is empty or holds none
            // of Audit, Prod and Lab. For example, a list holding only Lab goes to
            // SetUiPrivileges.
            if (!listLicTypes.Any() || !listLicTypes.Contains(AuditFeature.Audit) && !listLicTypes.Contains(AuditFeature.Prod) && !listLicTypes.Contains(AuditFeature.Lab))
            {
                LoadAuditCore();
            }
            else
            {
                SetUiPrivileges();
            }
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so CheckAlerts runs
            // every 1000 ms off the UI thread.
            alertTimer = new Timer(1000);
            alertTimer.Elapsed += CheckAlerts;
            alertTimer.Start();

            UpdateToggleButtons();

        }



        /// <summary>
        /// Acts only when the license status is none of the six listed values. If the new features
        /// include none of Audit, Prod and Lab, listLicTypes is reduced to None; otherwise the
        /// existing list is kept as it is.
        /// </summary>
        private void OnKeyChanged(object sender, LicenseChangedEventArgs e)
        {
            AuditFeature oldSoftwareType = App.SessionSettings.SoftwareType;
            productStatus = App.MyProductChecker.CheckProductLicense();
            if (productStatus != EzKeyStatus.InvalidHost
                && productStatus != EzKeyStatus.ErrorNoKey
                && productStatus != EzKeyStatus.NoSupport
                && productStatus != EzKeyStatus.NotLatestVersion
                && productStatus != EzKeyStatus.Expired
                && productStatus != EzKeyStatus.Success)
            {
                if (!e.NewFeatures.Contains(Convert.ToInt32(AuditFeature.Audit)) && !e.NewFeatures.Contains(Convert.ToInt32(AuditFeature.Prod)) && !e.NewFeatures.Contains(Convert.ToInt32(AuditFeature.Lab)))
                {
                    listLicTypes.Clear();
                    listLicTypes.Add(AuditFeature.None);
                }

                // => Invoke on the UI thread !!!! 

                Dispatcher.Invoke(new Action(() =>
                {
                    UpdateWindowTitle();
                    // Without Lab, devices are disconnected from the front of the list until at
                    // most one remains, and each is remembered in connectedInPast. For example,
                    // three connected devices leave one connected and two remembered.
                    if (!listLicTypes.Contains(AuditFeature.Lab))
                    {
                        while (mainViewModel.Connect.DevicesConnected.Count() > 1)
                        {
                            EZSimpleDevice tempdevice = mainViewModel.Connect.DevicesConnected.First();
                            mainViewModel.Connect.Select(tempdevice).DisconnectFromDevice(false);
                            connectedInPast.Add(tempdevice);
                        }
                        // The key-lost alert is queued only on a change into None, not when the
                        // session type was already None.
                        if (listLicTypes.Contains(AuditFeature.None) && oldSoftwareType != AuditFeature.None)
                        {
                            AlertQueue.Enqueue(new AlertInfo { Title = "License Error", Caption = "USB license key is no longer detected. Some features will be disabled until the key is plugged in again.", ButtonOptions = MessageBoxButton.OK });
                        }
                    }
                    else
                    {
                        // With Lab, device controls are disabled and the remembered devices are
                        // reconnected on a background task. The list is then cleared and the
                        // controls are re-enabled on the UI thread.
                        ToggleDeviceControls(false, "Connecting Devices... Please wait");

                        Task.Run(() =>
                        {
                            connectedInPast.ForEach((dev => { mainViewModel.Connect.Select(dev).ConnectToDevice(); }));
                            connectedInPast.Clear();

                            Dispatcher.Invoke(() =>
                            {
                                ToggleDeviceControls(true, "");
                            });
                        });

                    }
                }));



            }
            // The license display in the bottom right is refreshed for every key change, whatever
            // the status.
            SetUpBottomRightLicense();

        }

        /// <summary>
        /// All six known unit combinations fall through with no effect. Any other enum value throws
        /// ArgumentOutOfRangeException naming defaultUnits.
        /// </summary>
        public void SetDefaultEZSpeedUnit(EZUnits defaultUnits)
        {
            switch (defaultUnits)
            {
                case EZUnits.EnglishMetric:
                    break;
                case EZUnits.EnglishTraditional:
                    break;
                case EZUnits.MetricEnglish:
                    break;
                case EZUnits.MetricTraditional:
                    break;
                case EZUnits.TraditionalEnglish:
                    break;
                case EZUnits.TraditionalMetric:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(defaultUnits), defaultUnits, null);
            }
        }

    }

}
