/*
 * Handles the ribbon commands that export data out of the main window, plus the barcode scanner
 * toggle. Vehicle rows are written from the locations grid to CSV or XLSX. Curve data for the
 * measurement shown in the selected chart tab is handed to the view model's export methods, and
 * the tab index decides which kind of data is exported. Chart images go either to a print preview,
 * through a temporary window that briefly takes over the chart's tab, or to the clipboard as a
 * bitmap. Both image paths switch the chart's theme and axis navigation for the capture and switch
 * them back afterwards, while a connection event keeps the scanner button's checked state in step
 * with the view model.
 */
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraReports.UI;
using CalvoMex.DRM;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    /// 
    public partial class MainWindow : DXRibbonWindow
    {
        #region Event Handlers

        /// <summary>
        /// Writes the rows of the locations grid's table view to a CSV file chosen by the user,
        /// using the shared csvPrintOptions. With no visible rows it only shows a warning and never
        /// opens the save dialog.
        /// </summary>
        private void exportVehiclesCsvButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (locationsGrid.VisibleRowCount > 0)
                {
                    var dialog = new SaveFileDialog()
                    {
                        Title = "Export As...",
                        Filter = "CSV File (*.csv)|*.csv"
                    };

                    // ShowDialog returns a nullable bool, so a cancelled or closed dialog skips
                    // the export and shows no message.
                    if ((bool)dialog.ShowDialog())
                    {
                        (locationsGrid.View as TableView).ExportToCsv(dialog.FileName, csvPrintOptions);
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);
                        });
                    }
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() => DXMessageBox.Show("No vehicles available to export", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning));
                }
            }
            catch (IOException)
            {
                // An IOException from writing, such as the target file being held open by another
                // program, lands here. Choosing OK calls this handler again, which repeats the row
                // check and reopens the save dialog so the user can retry; Cancel ends the export.
                // Both paths end the loop body with a break, so the prompt is shown once per
                // failure.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    while (true)
                    {
                        if (DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Close open file", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            // Each OK press gives one more attempt, and a repeated failure comes
                            // back to this catch and prompts again.
                            exportVehiclesCsvButton_ItemClick(sender, e);
                            break;
                        }
                        break;
                    }
                });
            }
        }

        /// <summary>
        /// Same flow as the CSV export, but writes an XLSX file with xlsxPrintOptions.
        /// </summary>
        private void exportVehiclesExcelButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (locationsGrid.VisibleRowCount > 0)
                {
                    var dialog = new SaveFileDialog()
                    {
                        Title = "Export As...",
                        Filter = "Excel File (*.xlsx)|*.xlsx"
                    };

                    // AutoWidth is switched off so BestFitColumns can size each column to its
                    // content for the workbook. It is switched back on after the export so the
                    // on-screen grid fits the window again.
                    if ((bool)dialog.ShowDialog())
                    {
                        (locationsGrid.View as TableView).AutoWidth = false;
                        (locationsGrid.View as TableView).BestFitColumns();
                        (locationsGrid.View as TableView).ExportToXlsx(dialog.FileName, xlsxPrintOptions);
                        (locationsGrid.View as TableView).AutoWidth = true;
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);
                        });
                    }
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() => DXMessageBox.Show("No vehicles available to export", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning));
                }
            }
            catch (IOException)
            {
                // Same retry prompt as the CSV export; OK re-runs this handler from the start,
                // including the save dialog.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    while (true)
                    {
                        if (DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Close open file", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            exportVehiclesExcelButton_ItemClick(sender, e);
                            break;
                        }
                        break;
                    }
                });
            }
        }

        /// <summary>
        /// Sets the enabled state of the CSV and Excel graph export items from the selected chart
        /// tab. Tabs 1, 3, 5 and 6 always disable both. Any other tab enables them only when the
        /// licence list holds AuditFeature.BasicCurves, and otherwise leaves their state as it was.
        /// </summary>
        private void exportCurrentGraphButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            ChartControl SelectedChartTab = new ChartControl();
            int SelectedGraph = graphTabControl.SelectedIndex;
            if (SelectedGraph == 1 || SelectedGraph == 3 || SelectedGraph == 6 || SelectedGraph == 5)
            {
                exportCurrnetGraphCsvButton.IsEnabled = false;
                exportCurrnetGraphExcelButton.IsEnabled = false;
            }
            else if (listLicTypes.Contains(AuditFeature.BasicCurves))
            {
                exportCurrnetGraphCsvButton.IsEnabled = true;
                exportCurrnetGraphExcelButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Exports the curve data of the displayed measurement to CSV, choosing the data kind by
        /// the selected tab: 4 is energy, 7 is NextGen, 9 is pinch and 2 is pressure. Other tabs do
        /// nothing. The view model export methods are awaited, so the UI thread is free while they
        /// write.
        /// </summary>
        private async void exportCurrentGraphCsvButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            ChartControl SelectedChartTab = new ChartControl();
            int SelectedGraph = graphTabControl.SelectedIndex;
            // Energy Chart
            if (SelectedGraph == 4)
            {
                // The candidate is the first filtered measurement with ShowCurve set, or null when
                // no curve is shown.
                CompleteMeasurement cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.FirstOrDefault(m => m.ShowCurve == true);
                // Any other shown measurement means several curves are on screen, so the export is
                // refused instead of picking one. With nothing shown, cm is null and this test is
                // false, so control falls through to the status message.
                if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(m => m.ShowCurve == true && m != cm))
                {
                    DXMessageBox.Show("Cannot export graph to CSV when viewing multiple at once!", "Unable to Export Graph", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (cm != null && cm.GetNumberOfEnergyMeasurements() > 0)
                {
                    var dlg = new SaveFileDialog()
                    {
                        Title = "Export As...",
                        Filter = "CSV File (*.csv)|*.csv"
                    };
                    
                    if ((bool)dlg.ShowDialog())
                    {
                        string selection = "";
                        // Index 0 of the curve axis selector is sent as time; any other index is
                        // sent as angle.
                        if (cmbcurvetime.SelectedIndex == 0)
                            selection = "Time";
                        else
                            selection = "Angle";
                        // The first argument is true here and false in the Excel handler, which
                        // otherwise makes the same calls, so it selects CSV output.
                        await mainViewModel.ExportEnergyData(true, dlg.FileName, cm.Id, selection);
                    }
                }
                else
                {
                    SetStatusText(WarningColor, "No data to export");
                }
            }
            // NextGen Chart
            else if (SelectedGraph == 7)
            {
                // Unlike energy and pressure, the NextGen and pinch branches do not check for
                // several shown curves and give no status message when there is nothing to export.
                // They use the first shown measurement.
                CompleteMeasurement cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.FirstOrDefault(m => m.ShowCurve == true);
                if (cm != null && cm.GetNumberOfNextGenMeasurements() > 0)
                {
                    var dlg = new SaveFileDialog()
                    {
                        Title = "Export As...",
                        Filter = "CSV File (*.csv)|*.csv"
                    };
                    if (dlg.ShowDialog() == true)
                    {
                        await mainViewModel.ExportNextGenData(true, dlg.FileName, cm.Id);
                    }
                }
            }
            // Pinch Chart
            else if (SelectedGraph == 9)
            {
                CompleteMeasurement cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.FirstOrDefault(m => m.ShowCurve == true);
                if (cm != null && cm.GetNumberOfPinchMeasurements() > 0)
                {
                    var dlg = new SaveFileDialog()
                    {
                        Title = "Export As...",
                        Filter = "CSV File (*.csv)|*.csv"
                    };
                    if (dlg.ShowDialog() == true)
                    {
                        await mainViewModel.ExportPinchData(true, dlg.FileName, cm.Id);
                    }
                }
            }
            // Pressure Chart
            else if (SelectedGraph == 2)
            {
                // For pressure the candidate must also have curve data, but a shown measurement
                // without curve data still counts as another shown curve in the next test.
                // Example: A is shown without data and B is shown with data, so cm is B and A
                // makes the Any test true, blocking the export.
                CompleteMeasurement cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.FirstOrDefault(m => m.HasCurveData && m.ShowCurve == true);
                if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(m => m.ShowCurve == true && m != cm))
                {
                    DXMessageBox.Show("Cannot export graph to CSV when viewing multiple at once!", "Unable to Export Graph", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (cm != null && cm.GetNumberOfPressureMeasurements() > 0)
                {
                    var dlg = new SaveFileDialog()
                    {
                        Title = "Export As...",
                        Filter = "CSV File (*.csv)|*.csv"
                    };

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

        /// <summary>
        /// Mirrors the CSV handler for XLSX output, with the same tab mapping and the same
        /// multi-curve checks, and false as the first argument to each view model export.
        /// </summary>
        private async void exportCurrentGraphExcelButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            ChartControl SelectedChartTab = new ChartControl();
            int SelectedGraph = graphTabControl.SelectedIndex;
            // Energy Chart
            if (SelectedGraph == 4)
            {
                CompleteMeasurement cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.FirstOrDefault(m => m.ShowCurve == true);
                if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(m => m.ShowCurve == true && m != cm))
                {
                    DXMessageBox.Show("Cannot export graph to Excel when viewing multiple at once!", "Unable to Export Graph", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (cm != null && cm.GetNumberOfEnergyMeasurements() > 0)
                {
                    var dlg = new SaveFileDialog()
                    {
                        Title = "Export As...",
                        Filter = "Excel File (*.xlsx)|*.xlsx"
                    };

                    if ((bool)dlg.ShowDialog())
                    {
                        string selection = "";
                        if (cmbcurvetime.SelectedIndex == 0)
                            selection = "Time";
                        else
                            selection = "Angle";
                        await mainViewModel.ExportEnergyData(false, dlg.FileName, cm.Id, selection);
                    }
                }
                else
                {
                    SetStatusText(WarningColor, "No data to export");
                }
            }
            // NextGen Chart
            else if (SelectedGraph == 7)
            {
                CompleteMeasurement cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.FirstOrDefault(m => m.ShowCurve == true);
                if (cm != null && cm.GetNumberOfNextGenMeasurements() > 0)
                {
                    var dlg = new SaveFileDialog()
                    {
                        Title = "Export As...",
                        Filter = "Excel File (*.xlsx)|*.xlsx"
                    };
                    if (dlg.ShowDialog() == true)
                    {
                        await mainViewModel.ExportNextGenData(false, dlg.FileName, cm.Id);
                    }
                }
            }
            // Pinch Chart
            else if (SelectedGraph == 9)
            {
                CompleteMeasurement cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.FirstOrDefault(m => m.ShowCurve == true);
                if (cm != null && cm.GetNumberOfPinchMeasurements() > 0)
                {
                    var dlg = new SaveFileDialog()
                    {
                        Title = "Export As...",
                        Filter = "Excel File (*.xlsx)|*.xlsx"
                    };
                    if (dlg.ShowDialog() == true)
                    {
                        await mainViewModel.ExportPinchData(false, dlg.FileName, cm.Id);
                    }
                }
            }
            // Pressure Chart
            else if (SelectedGraph == 2)
            {
                // Same candidate rule as the CSV pressure export: the measurement must be shown
                // and carry curve data.
                CompleteMeasurement cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.FirstOrDefault(m => m.HasCurveData && m.ShowCurve == true);
                if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(m => m.ShowCurve == true && m != cm))
                {
                    DXMessageBox.Show("Cannot export graph to Excel when viewing multiple at once!", "Unable to Export Graph", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (cm != null && cm.GetNumberOfPressureMeasurements() > 0)
                {
                    var dlg = new SaveFileDialog()
                    {
                        Title = "Export As...",
                        Filter = "Excel File (*.xlsx)|*.xlsx"
                    };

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

        /// <summary>
        /// Maps the selected tab to its chart and passes both to ExportChartPNG. Tabs 7 and 9 have
        /// no mapping here, so nothing happens for them or for any other unlisted index.
        /// </summary>
        private void exportCurrentGraphPngButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            ChartControl SelectedChartTab = new ChartControl();
            int SelectedGraph = graphTabControl.SelectedIndex;
            if (SelectedGraph == 1)
            {
                ExportChartPNG(1, this.ezSpeedChart);
            }
            else if (SelectedGraph == 3)
            {
                ExportChartPNG(3, this.ezenergyEnergyChart);
            }
            else if (SelectedGraph == 4)
            {
                ExportChartPNG(4, this.ezenergyEnergyForceChart);
            }
            else if (SelectedGraph == 2)
            {
                ExportChartPNG(2, this.ezPressureChart);
            }
            else if (SelectedGraph == 6)
            {
                ExportChartPNG(6, this.ezEnergyForceChart);
            }
            else if (SelectedGraph == 5)
            {
                ExportChartPNG(5, this.ezEnergySpeedChart);
            }
        }

        /// <summary>
        /// Prints a chart image through a report preview. The tab holding the chart is taken out of
        /// graphTabControl and hosted in a new 800 by 1100 window, so the chart is laid out at that
        /// size for the capture. The finally block puts the tab back at its original index and
        /// closes the window even if the capture or preview throws. Being async void, it cannot be
        /// awaited by its caller.
        /// </summary>
        private async void ExportChartPNG(int tabindex, ChartControl chart)
        {
            DXTabItem tab = graphTabControl.GetTabItem(tabindex);
            // The tab is removed before being added to the new control because a WPF element can
            // have only one logical parent.
            graphTabControl.RemoveTabItem(tabindex);
            DXTabControl newtabcontrol = new DXTabControl();
            newtabcontrol.Items.Add(tab);
            Window window = new Window();
            window.Height = 1100;
            window.Width = 800;
            window.Content = newtabcontrol;
            // Show makes the window visible without blocking, so the method carries on while the
            // window is on screen.
            window.Show();

            try
            {
                // The PNG is written into this memory stream and read by the report, and the
                // stream is disposed only after the preview dialog has closed.
                using (Stream s = new MemoryStream())
                {
                    // The capture uses the "Office 2013" theme and turns axis navigation off. Both are
                    // restored to "DRADAVO" and navigation on once the image is taken.
                    ThemeManager.SetThemeName(chart, "Office 2013");
                    // Axis navigation exists only on a 2D XY diagram, so charts with other diagram
                    // types keep their settings.
                    if (chart.Diagram is XYDiagram2D)
                    {
                        ((XYDiagram2D)chart.Diagram).EnableAxisXNavigation = false;
                        ((XYDiagram2D)chart.Diagram).EnableAxisYNavigation = false;
                    }

                    // The export is queued on the dispatcher and awaited instead of run inline, so
                    // it runs after operations already queued ahead of it.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        chart.ExportToImage(s, new ImageExportOptions(ImageFormat.Png));
                    }));
                    ThemeManager.SetThemeName(chart, "DRADAVO");
                    if (chart.Diagram is XYDiagram2D)
                    {
                        ((XYDiagram2D)chart.Diagram).EnableAxisXNavigation = true;
                        ((XYDiagram2D)chart.Diagram).EnableAxisYNavigation = true;
                    }
                    // An empty stream means nothing was exported, and no report is shown.
                    if (s.Length > 0)
                    {
                        // The report is built from the PNG stream, set to portrait, and its
                        // document is generated before the preview opens.
                        GraphReport graph = new GraphReport(s);
                        graph.Landscape = false;
                        ReportPrintTool printTool = new ReportPrintTool(graph, false);
                        printTool.Report.CreateDocument(false);
                        // The preview dialog is modal, so the finally block below runs only after
                        // the user closes it.
                        printTool.ShowPreviewDialog();
                    }
                }
            }
            finally
            {
                // The tab is detached from the temporary control before reinsertion for the same
                // single-parent reason. Inserting it at tabindex restores the original tab order.
                newtabcontrol.Items.Remove(tab);
                window.Close();
                window.Content = null;
                graphTabControl.Items.Insert(tabindex, tab);
            }
        }

        /// <summary>
        /// Copies the selected chart to the clipboard as a bitmap. Unlike the PNG export, this also
        /// covers tab 7, the NextGen chart, and tab 9, the pinch force chart, and the chart is
        /// captured in place at its on-screen size.
        /// </summary>
        private async void exportCurrentGraphCopyButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            ChartControl SelectedChartTab = new ChartControl();
            int SelectedGraph = graphTabControl.SelectedIndex;
            if (SelectedGraph == 1)
            {
                SelectedChartTab = this.ezSpeedChart;
            }
            else if (SelectedGraph == 3)
            {
                SelectedChartTab = this.ezenergyEnergyChart;
            }
            else if (SelectedGraph == 4)
            {
                SelectedChartTab = this.ezenergyEnergyForceChart;
            }
            else if (SelectedGraph == 2)
            {
                SelectedChartTab = this.ezPressureChart;
            }
            else if (SelectedGraph == 6)
            {
                SelectedChartTab = this.ezEnergyForceChart;
            }
            else if (SelectedGraph == 5)
            {
                SelectedChartTab = this.ezEnergySpeedChart;
            }
            else if (SelectedGraph == 7)
            {
                SelectedChartTab = this.nextGenChart;
            }
            else if (SelectedGraph == 9)
            {
                SelectedChartTab = this.ezPinchForceChart;
            }
            if (SelectedChartTab != null)
            {
                try
                {
                    // The diagram is cast to XYDiagram2D without a type check, so a chart with
                    // another diagram type throws here and lands in the catch below.
                    ThemeManager.SetThemeName(SelectedChartTab, "Office 2013");
                    ((XYDiagram2D)SelectedChartTab.Diagram).EnableAxisXNavigation = false;
                    ((XYDiagram2D)SelectedChartTab.Diagram).EnableAxisYNavigation = false;
                    // The delay yields the UI thread for a second between the theme change and the
                    // capture, giving layout and rendering time to run with the new theme.
                    await Task.Delay(1000);
                    double width = SelectedChartTab.ActualWidth;
                    double height = SelectedChartTab.ActualHeight;
                    // At 96 DPI one device-independent unit is one pixel, so the bitmap matches
                    // the chart's actual size. For example, a chart 640.4 by 480.6 units gives a
                    // 640 by 481 pixel bitmap.
                    RenderTargetBitmap bmpCopied = new RenderTargetBitmap((int)Math.Round(width), (int)Math.Round(height), 96, 96, PixelFormats.Default);
                    DrawingVisual dv = new DrawingVisual();
                    using (DrawingContext dc = dv.RenderOpen())
                    {
                        // Drawing through a VisualBrush into a fresh DrawingVisual places the
                        // chart at the bitmap's origin, wherever it sits in the window.
                        VisualBrush vb = new VisualBrush(SelectedChartTab);
                        dc.DrawRectangle(vb, null, new Rect(new Point(), new Size(width, height)));
                    }
                    bmpCopied.Render(dv);
                    Clipboard.SetImage(bmpCopied);
                    ThemeManager.SetThemeName(SelectedChartTab, "DRADAVO");
                    ((XYDiagram2D)SelectedChartTab.Diagram).EnableAxisXNavigation = true;
                    ((XYDiagram2D)SelectedChartTab.Diagram).EnableAxisYNavigation = true;
                }
                catch
                {
                    // Any failure while capturing or copying, including the diagram cast, ends up
                    // as this status message.
                    SetStatusText(WarningColor, "Please select a graph to export");
                }
            }
            else
            {
                SetStatusText(WarningColor, "Please select a graph to export");
            }
        }
        /// <summary>
        /// Reports the canDelete flag to the command system, which enables or disables the bound
        /// delete controls from it.
        /// </summary>
        private void CanExecuteDeleteCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.canDelete;
        }

        /// <summary>
        /// The button is disabled while the connect or disconnect call is awaited, so a second
        /// click cannot start another one. A false IsChecked leads to a disconnect, while checked
        /// or null leads to a connect.
        /// </summary>
        private async void connectBarcodeReaderButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            barcodeReaderButton.IsEnabled = false;
            if (barcodeReaderButton.IsChecked == false)
                await DisconnectBarcodeScanner();
            else
                await ConnectBarcodeScanner();
            barcodeReaderButton.IsEnabled = true;
        }

        private async Task DisconnectBarcodeScanner()
        {
            await mainViewModel.DisconnectBarcodeScanner();
        }

        /// <summary>
        /// Asks the view model to connect and handles the two failure results. On any other result
        /// the button is left as it is.
        /// </summary>
        private async Task ConnectBarcodeScanner()
        {
            barcodeReaderButton.IsEnabled = false;
            var result = await mainViewModel.ConnectBarcodeReader();
            if (result == BarcodeScannerResult.NotFound)
            {
                barcodeReaderButton.IsEnabled = true;
                // Unchecking the button shows that no scanner is connected.
                barcodeReaderButton.IsChecked = false;
                // The first failure is silent and only clears firstTry. Later NotFound or
                // ConnectFailed results queue an alert, and nothing in this code sets firstTry
                // back to true.
                if (firstTry)
                {
                    this.firstTry = false;
                }
                else
                {
                    AlertQueue.Enqueue(new AlertInfo()
                    {
                        Title = "Motorola Scanner",
                        Caption = "No Scanners Found.",
                        ButtonOptions = MessageBoxButton.OK
                    });
                }
            }
            else if (result == BarcodeScannerResult.ConnectFailed)
            {
                // Handled the same way as NotFound, with a different alert caption.
                barcodeReaderButton.IsEnabled = true;
                barcodeReaderButton.IsChecked = false;
                if (firstTry)
                {
                    this.firstTry = false;
                }
                else
                {
                    AlertQueue.Enqueue(new AlertInfo()
                    {
                        Title = "Motorola Scanner",
                        Caption = "An Error Occured",
                        ButtonOptions = MessageBoxButton.OK
                    });
                }
            }
        }

        /// <summary>
        /// Keeps the toggle's checked state in step with connection events from the view model. The
        /// update goes through the dispatcher, so it reaches the button whichever thread raises the
        /// event. Statuses other than Connected and Disconnected change nothing.
        /// </summary>
        private void MainViewModel_BarcodeConnectionChanged(object sender, Data.ViewModels.MainViewModel.BarcodeConnectionEventArgs args)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch (args.ConnectionStatus)
                {
                    case Data.ViewModels.MainViewModel.BarcodeConnectionEventArgs.BarcodeConnectionStatus.Connected:
                        barcodeReaderButton.IsChecked = true;
                        break;

                    case Data.ViewModels.MainViewModel.BarcodeConnectionEventArgs.BarcodeConnectionStatus.Disconnected:
                        barcodeReaderButton.IsChecked = false;
                        break;
                }
            });
        }

        /// <summary>
        /// Key-up events are received here but not acted on.
        /// </summary>
        private void mainWindow_KeyUp(object sender, KeyEventArgs e)
        {
            
        }

        #endregion

    }
}
