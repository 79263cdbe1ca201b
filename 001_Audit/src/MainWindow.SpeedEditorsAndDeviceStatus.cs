/*
 * Keeps the speed and energy device tolerances typed into the main window in step with
 * App.SessionSettings and with each initialized device of the matching type, and runs the window's
 * status and housekeeping handlers. Each speed threshold editor parses its own text and passes all
 * four speed thresholds by reference to a Handle...Input helper that reconciles them. It writes
 * the four back to the settings, then sends the chosen value to the devices one at a time with a
 * 500 ms pause, and moves the matching chart line. Other code queues alerts, and they are shown
 * one per timer tick on the UI thread once the window has loaded. A five second timer rebuilds the
 * bottom ribbon's device icons from the current device collection. The software admin window can
 * hand control to an external updater that ends this process.
 */
namespace Audit
{
	#region

	using System;
	using System.Data;
	using System.Data.SqlTypes;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Timers;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Windows.Media.Effects;
	using System.Windows.Shapes;
	using global::Audit.Data;
	using global::Audit.Data.ViewModels;
	using DevExpress.Garsator.Bars;
	using DevExpress.Garsator.Charts;
	using DevExpress.Garsator.Core;
	using DevExpress.Garsator.Docking;
	using DevExpress.Garsator.Docking.Base;
	using DevExpress.Garsator.Editors;
	using DevExpress.Garsator.Ribbon;
	using CalvoMex;
	using CalvoMex.EZAnything;
	using CalvoMex.EZAnything.Data;
	using CalvoMex.Extensions;
	using CalvoMex.UI.Windows;
	using CalvoMex.Utils;
	using MoreLinq;
	using Path = System.IO.Path;
	using Timer = System.Windows.Forms.Timer;

	#endregion

	/// <summary>
	/// The main window.
	/// </summary>
	public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Reads EzEnergyGtBase rather than the editor text, so it works on whatever value the
        /// settings already hold when focus leaves. Values outside 0 through 99.99 are clamped and
        /// written back to both the editor and the settings; values inside that range are left as
        /// stored.
        /// </summary>
        private async void ezenergyGapToleranceEditor_LostFocus(object sender, RoutedEventArgs e)
        {
               
                double newVal = App.SessionSettings.EzEnergyGtBase;
            if (newVal > 99.99)
            {
                newVal = 99.99;
                // decimal(9999, 0, 0, false, 2) is 9999 scaled by 10^-2, that is 99.99, so the
                // editor shows the same figure as the clamped double.
                this.ezenergyGapToleranceEditor.Value = new decimal(9999, 0, 0, false, 2);
                App.SessionSettings.EzEnergyGtBase = newVal;
            }
           else if (newVal < 0)
                {
                    newVal = 0;
                    this.ezenergyGapToleranceEditor.Value = decimal.Zero;
                App.SessionSettings.EzEnergyGtBase = newVal;
            }

            // Only initialized energy devices get the gap tolerance; devices of other types or
            // still initializing are skipped.
            foreach (var t in this.mainViewModel.Connect.Devices)
                {
                    if (t.Status == InitializationStatus.Initialized && t.Type == DeviceType.EZEnergy)
                    {

                    // With gap mode disabled, energy devices get a gap tolerance of 0 instead of
                    // the stored base value.
                    if (!App.SessionSettings.EzEnergyGapModeDisabled)
                        this.mainViewModel.Connect.Select(t).SetGapTolerance(App.SessionSettings.EzEnergyGtBase);
                    else
                        this.mainViewModel.Connect.Select(t).SetGapTolerance(0);
                        // Each send is awaited with a 500 ms pause, so devices get the value one
                        // at a time; three energy devices keep the spinner going for about 1.5 s.
                        this.EnableSpinnyGif(true);
                        // Energy devices get the stored value as is, without the per-device
                        // ConvertandRoundTolerance step that the speed editors apply before
                        // setting a value.
                        this.mainViewModel.Connect.Select(t).SendGapTolerance();
                        await Task.Delay(500);
                        this.EnableSpinnyGif(false);
                        Console.WriteLine(t.Name);
                    }
                }

                // Runs only after the last energy device's send and 500 ms pause have finished.
                this.SetFocusedElement();
            }
      

        /// <summary>
        /// Parses the upper tolerance text, reconciles it with the other three speed thresholds,
        /// stores all four, then pushes the result to each initialized speed device and moves the
        /// upper tolerance chart line.
        /// </summary>
        private async void ezspeedUpperToleranceEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            {
                var newValText = this.ezspeedUpperToleranceEditor.Text;
                //replacing "." with "," if the current spot requires
                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    if (newValText.Contains('.')) newValText = newValText.Replace('.', ',');
                }
                else
                {
                    if (newValText.Contains(",")) newValText = newValText.Replace(',', '.');
                }

                double newVal = 0;
                try
                {
                    newVal = Convert.ToDouble(newValText);
                }
                catch (Exception exce) { }
              
                // All four thresholds are copied into locals and passed by reference, so the
                // helper can change the new value and any of the other limits together. Each one
                // is written back afterwards, including those it left alone.
                double ut = App.SessionSettings.ActualEzSpeedUpperTolerance;
                double uw = App.SessionSettings.ActualEzSpeedUpperWarning;
                double lw = App.SessionSettings.ActualEzSpeedLowerWarning;
                double lt = App.SessionSettings.ActualEzSpeedLowerTolerance;
                // Unlike the warning and lower tolerance editors, no negative clamp runs before
                // this call, so a negative entry reaches the helper as typed.
                HandleUpperToleranceInput(ref newVal, ref ut, ref uw, ref lw, ref lt);
                // The editor shows the value the helper settled on, which can differ from the text
                // that was typed.
                this.ezspeedUpperToleranceEditor.Value = (decimal)newVal;
                App.SessionSettings.ActualEzSpeedUpperTolerance = ut;
                App.SessionSettings.ActualEzSpeedUpperWarning = uw;
                App.SessionSettings.ActualEzSpeedLowerWarning = lw;
                App.SessionSettings.ActualEzSpeedLowerTolerance = lt;
            }
           

            foreach (var t in this.mainViewModel.Connect.Devices)
            {
                if (t.Status == InitializationStatus.Initialized && t.Type == DeviceType.EZSpeed)
                {
                    // ConvertandRoundTolerance is called with each device as well as the setting,
                    // so the converted figure is worked out separately for every device.
                    var temp = ConvertandRoundTolerance(t, App.SessionSettings.ActualEzSpeedUpperTolerance);
                    this.mainViewModel.Connect.Select(t).SetUpperTolerance(temp);
                    this.EnableSpinnyGif(true);
                    // Upper tolerance has its own send call. The warning and lower tolerance
                    // editors send through SendTolerances(false) instead.
                    this.mainViewModel.Connect.Select(t).SendUpperTolerance();
                    await Task.Delay(500);
                    // Because the loop awaits, the UI keeps running between devices, so another
                    // editor's handler can start while this loop is still sending.
                    this.EnableSpinnyGif(false);
                    Console.WriteLine(t.Name);

                }
            }

            // The chart line moves only after every initialized speed device has had its value and
            // pause. With four such devices, that is about 2 s after focus left.
            this.upperToleranceSpeedLine.Value = (decimal)App.SessionSettings.ActualEzSpeedUpperTolerance;
            
        }

        /// <summary>
        /// Follows the same flow as the upper tolerance editor, applied to the upper warning.
        /// Negative input is clamped to 0 before HandleUpperWarningInput sees it.
        /// </summary>
        private async void ezspeedUpperWarningEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            {
                var newValText = this.ezspeedUpperWarningToleranceEditor.Text;
                //replacing "." with "," if the current spot requires
                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    if (newValText.Contains('.')) newValText = newValText.Replace('.', ',');
                }
                else
                {
                    if (newValText.Contains(",")) newValText = newValText.Replace(',', '.');
                }

                double newVal = 0;
                try
                {
                    newVal = Convert.ToDouble(newValText);
                }
                catch (Exception exce) { }
                // A negative entry such as "-1" becomes 0 and zeroes the editor at once. The
                // helper's result then overwrites the editor again.
                if (newVal < 0)
                {
                    newVal = 0;
                    this.ezspeedUpperWarningToleranceEditor.Value = decimal.Zero;
                }
                double ut = App.SessionSettings.ActualEzSpeedUpperTolerance;
                double uw = App.SessionSettings.ActualEzSpeedUpperWarning;
                double lw = App.SessionSettings.ActualEzSpeedLowerWarning;
                double lt = App.SessionSettings.ActualEzSpeedLowerTolerance;
                HandleUpperWarningInput(ref newVal, ref ut, ref uw, ref lw, ref lt);
                this.ezspeedUpperWarningToleranceEditor.Value = (decimal)newVal;
                App.SessionSettings.ActualEzSpeedUpperTolerance = ut;
                App.SessionSettings.ActualEzSpeedUpperWarning = uw;
                App.SessionSettings.ActualEzSpeedLowerWarning = lw;
                App.SessionSettings.ActualEzSpeedLowerTolerance = lt;
            }



            foreach (var t in this.mainViewModel.Connect.Devices)
            {
                if (t.Status == InitializationStatus.Initialized && t.Type == DeviceType.EZSpeed)
                {
                    var temp = ConvertandRoundTolerance(t, App.SessionSettings.ActualEzSpeedUpperWarning);
                    this.mainViewModel.Connect.Select(t).SetUpperWarning(temp);
                    this.EnableSpinnyGif(true);
                    // SetUpperWarning is followed by SendTolerances(false) rather than a dedicated
                    // send, the same pair of steps the lower warning and lower tolerance editors
                    // use.
                    this.mainViewModel.Connect.Select(t).SendTolerances(false);
                    await Task.Delay(500);
                    this.EnableSpinnyGif(false);
                    Console.WriteLine(t.Name);

                }
            }
            // The chart line follows the stored setting after the helper ran, not the raw editor
            // text.
            this.upperWarningSpeedLine.Value = (decimal)App.SessionSettings.ActualEzSpeedUpperWarning;
        }

        /// <summary>
        /// Mirrors the upper warning editor for the lower warning. Only the editor, the helper, the
        /// device setter and the chart line differ.
        /// </summary>
        private async void ezspeedLowerWarningEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            {
                var newValText = this.ezspeedLowerWarningToleranceEditor.Text;
                //replacing "." with "," if the current spot requires
                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    if (newValText.Contains('.')) newValText = newValText.Replace('.', ',');
                }
                else
                {
                    if (newValText.Contains(",")) newValText = newValText.Replace(',', '.');
                }

                double newVal = 0;
                try
                {
                    newVal = Convert.ToDouble(newValText);
                }
                catch (Exception exce) { }
                if (newVal < 0)
                {
                    newVal = 0;
                    this.ezspeedLowerWarningToleranceEditor.Value = decimal.Zero;
                }

                double ut = App.SessionSettings.ActualEzSpeedUpperTolerance;
                double uw = App.SessionSettings.ActualEzSpeedUpperWarning;
                double lw = App.SessionSettings.ActualEzSpeedLowerWarning;
                double lt = App.SessionSettings.ActualEzSpeedLowerTolerance;
                HandleLowerWarningInput(ref newVal, ref ut, ref uw, ref lw, ref lt);
                this.ezspeedLowerWarningToleranceEditor.Value = (decimal)newVal;
                App.SessionSettings.ActualEzSpeedUpperTolerance = ut;
                App.SessionSettings.ActualEzSpeedUpperWarning = uw;
                App.SessionSettings.ActualEzSpeedLowerWarning = lw;
                App.SessionSettings.ActualEzSpeedLowerTolerance = lt;
            }



            foreach (var t in this.mainViewModel.Connect.Devices)
            {
                if (t.Status == InitializationStatus.Initialized && t.Type == DeviceType.EZSpeed)
                {
                    // Each device gets the lower warning converted for that device, after the
                    // helper may have moved it relative to the other thresholds.
                    var temp = ConvertandRoundTolerance(t, App.SessionSettings.ActualEzSpeedLowerWarning);
                    this.mainViewModel.Connect.Select(t).SetLowerWarning(temp);
                    this.EnableSpinnyGif(true);
                    this.mainViewModel.Connect.Select(t).SendTolerances(false);
                    await Task.Delay(500);
                    this.EnableSpinnyGif(false);
                    Console.WriteLine(t.Name);
                    
                }
            }
            this.lowerWarningSpeedLine.Value = (decimal)App.SessionSettings.ActualEzSpeedLowerWarning;

        }

        /// <summary>
        /// Turns speed gap mode off or on for each initialized speed device. The spinner stays up
        /// for the whole loop rather than once per device.
        /// </summary>
        private async void speedGapModeDisableCheckBoxClick(object sender, RoutedEventArgs e)
        {
           this.EnableSpinnyGif(true);
            // IsChecked is a nullable bool, so an indeterminate box takes the else branch and
            // restores the gap tolerance.
            if (((ToggleButton)e.Source).IsChecked == true)
            {
                // The gap editor is disabled before any device is touched. It is enabled again
                // only after the non-zero gap has been sent to every device.
                this.ezspeedGapToleranceEditor.IsEnabled = false;

                foreach (EZSimpleDevice dev in this.mainViewModel.Connect.Devices)
                {
                    if (dev.Status == InitializationStatus.Initialized && dev.Type == DeviceType.EZSpeed)
                    {
                        // Disabling gap mode means sending a gap tolerance of 0, with the same 500
                        // ms pause between devices as the editors use.
                        this.mainViewModel.Connect.Select(dev).SetGapTolerance(0);
                        this.mainViewModel.Connect.Select(dev).SendGapTolerance();
                        await Task.Delay(500);
                    }
                }

                // The flag is stored only after all sends, so while the loop awaits,
                // EzSpeedGapModeDisabled still holds its previous value.
                App.SessionSettings.EzSpeedGapModeDisabled = true;
            }
            else
            {
                foreach (EZSimpleDevice dev in this.mainViewModel.Connect.Devices)
                {
                    if (dev.Status == InitializationStatus.Initialized && dev.Type == DeviceType.EZSpeed)
                    {
                        // Restores each device's gap from ActualEzSpeedGapTolerance, converted per
                        // device. This is the same value the gap editor stores.
                        this.mainViewModel.Connect.Select(dev).SetGapTolerance(ConvertandRoundTolerance(dev, (App.SessionSettings.ActualEzSpeedGapTolerance)));
                        this.mainViewModel.Connect.Select(dev).SendGapTolerance();
                        await Task.Delay(500);

                    }
                }
                this.ezspeedGapToleranceEditor.IsEnabled = true;
                App.SessionSettings.EzSpeedGapModeDisabled = false;
            }
            this.EnableSpinnyGif(false);
            // Runs after the flag and all sends are done and the spinner has been turned off.
            UpdateSpeedChartLines();
        }

        /// <summary>
        /// Handles the lower tolerance editor with the upper warning flow, using
        /// HandleLowerToleranceInput to reconcile the four thresholds.
        /// </summary>
        private async void ezspeedLowerToleranceEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            {
                var newValText = this.ezspeedLowerToleranceEditor.Text;
                //replacing "." with "," if the current spot requires
                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    if (newValText.Contains('.')) newValText = newValText.Replace('.', ',');
                }
                else
                {
                    if (newValText.Contains(",")) newValText = newValText.Replace(',', '.');
                }

                double newVal = 0;
                try
                {
                    newVal = Convert.ToDouble(newValText);
                }
                catch (Exception exce) { }


                if (newVal < 0)
                {
                    newVal = 0;
                    this.ezspeedLowerToleranceEditor.Value = decimal.Zero;
                }
                double ut = App.SessionSettings.ActualEzSpeedUpperTolerance;
                double uw = App.SessionSettings.ActualEzSpeedUpperWarning;
                double lw = App.SessionSettings.ActualEzSpeedLowerWarning;
                double lt = App.SessionSettings.ActualEzSpeedLowerTolerance;
                this.HandleLowerToleranceInput(ref newVal, ref ut, ref uw, ref lw, ref lt);
                this.ezspeedLowerToleranceEditor.Value = (decimal)newVal;
                App.SessionSettings.ActualEzSpeedUpperTolerance = ut;
                App.SessionSettings.ActualEzSpeedUpperWarning = uw;
                App.SessionSettings.ActualEzSpeedLowerWarning = lw;
                App.SessionSettings.ActualEzSpeedLowerTolerance = lt;
            }



            // Here the chart line moves before the devices are updated. The other three threshold
            // editors move it after their device loops.
            this.lowerToleranceSpeedLine.Value = (decimal)App.SessionSettings.ActualEzSpeedLowerTolerance;


            foreach (var t in this.mainViewModel.Connect.Devices)
            {
                if (t.Status == InitializationStatus.Initialized && t.Type == DeviceType.EZSpeed)
                {
                    var temp = ConvertandRoundTolerance(t, App.SessionSettings.ActualEzSpeedLowerTolerance);

                    this.mainViewModel.Connect.Select(t).SetLowerTolerance(temp);
                    this.EnableSpinnyGif(true);
                    this.mainViewModel.Connect.Select(t).SendTolerances(false);
                    await Task.Delay(500);
                    this.EnableSpinnyGif(false);
                    Console.WriteLine(t.Name);

                }
            }
        }

        /// <summary>
        /// Skips the four-threshold helper: the parsed gap value is stored directly, with negatives
        /// stored as 0.
        /// </summary>
        private async void ezspeedGapToleranceEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            {
                var newValText = this.ezspeedGapToleranceEditor.Text;
                //replacing "." with "," if the current spot requires
                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    if (newValText.Contains('.')) newValText = newValText.Replace('.', ',');
                }
                else
                {
                    if (newValText.Contains(",")) newValText = newValText.Replace(',', '.');
                }

                double newVal = 0;
                try
                {
                    newVal = Convert.ToDouble(newValText);
                }
                catch (Exception exce) { }

                // Example: "-3" stores 0 and zeroes the editor. "2.5" stores 2.5 and leaves the
                // editor showing what was typed.
                if (newVal < 0)
                {
                    this.ezspeedGapToleranceEditor.Value = decimal.Zero;
                    App.SessionSettings.ActualEzSpeedGapTolerance = 0;
                }
                else
                {
                    App.SessionSettings.ActualEzSpeedGapTolerance = newVal;
                }
            }


            // No gap-mode check happens here. The gap mode checkbox handler disables this editor
            // when gap mode is turned off and enables it again when gap mode is turned back on.
            foreach (var t in this.mainViewModel.Connect.Devices)
            {
                if (t.Status == InitializationStatus.Initialized && t.Type == DeviceType.EZSpeed)
                {
                    var temp = ConvertandRoundTolerance(t, App.SessionSettings.ActualEzSpeedGapTolerance);

                    this.mainViewModel.Connect.Select(t).SetGapTolerance(temp);
                    this.EnableSpinnyGif(true);
                    this.mainViewModel.Connect.Select(t).SendGapTolerance();
                    await Task.Delay(500);
                    this.EnableSpinnyGif(false);
                    Console.WriteLine(t.Name);

                }
            }
        }

        /// <summary>
        /// Collapses or expands a group of grid rows when its header text is clicked. The clicked
        /// TextBlock's Border is the header, and every sibling in the same Grid that is not a
        /// Border is toggled.
        /// </summary>
        private void RowDefinition_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var textblo = (TextBlock)sender;
            // The comparison is by exact type, so a TextBlock inside a class derived from Border
            // is ignored.
            if (textblo.Parent.GetType() == typeof(Border))
            {
                var border = (Border)textblo.Parent;
                var grid = (Grid)border.Parent;
                {
                    foreach (var item in grid.Children)
                    {
                        // Errors are caught per child, so a Border whose Child is not a TextBlock
                        // is logged and the remaining children are still toggled.
                        try
                        {
                            if (item.GetType() != typeof(Border))
                            {
                                var temp = (UIElement)item;
                                // An element with Opacity of exactly 0.98 is never made visible
                                // here. If it is visible it gets collapsed, and once collapsed it
                                // stays so on later clicks.
                                if (temp.Visibility == Visibility.Collapsed && !(temp.Opacity == 0.98))
                                {
                                    temp.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    temp.Visibility = Visibility.Collapsed;
                                }
                            }

                            // Border children are the group headers. Their cursor flips between
                            // Hand and UpArrow on each click, so it alternates with the group's
                            // collapsed and expanded state.
                            if (item.GetType() == typeof(Border))
                            {
                                var headerText = (TextBlock)((Border)item).Child;
                                if (headerText.Cursor == Cursors.UpArrow) headerText.Cursor = Cursors.Hand;
                                else headerText.Cursor = Cursors.UpArrow;
                            }
                        }catch(Exception er)
                        {
                            Console.WriteLine(er);
                        }


                    }

                }
            }
        }

        /// <summary>
        /// Puts the barcode reader button back to enabled and unchecked and queues an OK-only
        /// alert. The alert appears when CheckAlerts next runs after the window has loaded.
        /// </summary>
        public void ReenableBarcode()
        {
            this.barcodeReaderButton.IsEnabled = true;
            this.barcodeReaderButton.IsChecked = false;
            AlertQueue.Enqueue(new AlertInfo
                               {
                                   Title = "Motorola Scanner",
                                   Caption = "The Scanner Disconnected",
                                   ButtonOptions = MessageBoxButton.OK,
                               });
        }

        /// <summary>
        /// The ElapsedEventArgs signature means this runs from a System.Timers timer, off the UI
        /// thread. That is why the dequeue and the message box go through Dispatcher.Invoke. At
        /// most one alert is shown per call.
        /// </summary>
        public void CheckAlerts(object sender, ElapsedEventArgs e)
        {
            if (windowLoaded)
            {
                if (AlertQueue.Any())
                {
                    // Invoke blocks the timer thread until the modal box is closed and the
                    // callback has returned.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                                                    {
                                                                        var alert = AlertQueue.Dequeue();
                                                                        var result = DXMessageBox.Show(alert.Caption, alert.Title, alert.ButtonOptions, MessageBoxImage.Information);
                                                                     

                                                                        // Yes/No and Yes/No/Cancel alerts only report the
                                                                        // answer to their callback. Any other button set
                                                                        // first puts the caption in the status bar in
                                                                        // WarningColor.
                                                                        if (alert.ButtonOptions == MessageBoxButton.YesNo || alert.ButtonOptions == MessageBoxButton.YesNoCancel)
                                                                        {
                                                                           
                                                                            // CallBack may be null. The result is passed on only
                                                                            // when a callback was supplied.
                                                                            alert.CallBack?.Invoke(result);
                                                                        }
                                                                        else
                                                                        {
                                                                            SetStatusText(WarningColor, alert.Caption);
                                                                            alert.CallBack?.Invoke(result);
                                                                        }
                                                                    }));
                }
            }
        }






        private void aboutButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            new AboutWindow().ShowDialog();
        }

        private void softwareButton_ItemClick(object sender, ItemClickEventArgs e)
        {

            // The spinner text stays up for as long as the modal admin window is open, because
            // ShowDialog returns only when that window closes.
            this.EnableSpinnyGifWithText(true, "Waiting on software admin window to close");
            // CheckForUpdates is handed over as a callback. If it is invoked and the updater
            // starts, Environment.Exit ends this process before ShowDialog returns.
            new SoftwareAdminWindow(CheckForUpdates, App.MyProductChecker).ShowDialog();
            this.EnableSpinnyGif(false);
           
        }

        /// <summary>
        /// Starts the updater with elevation, passing "Audit" as its argument, and ends this
        /// process with exit code 0.
        /// </summary>
        private void CheckForUpdates()
        {
            try
            {
                // UseShellExecute is required for the runas verb, which asks Windows for
                // elevation. With shell execution, the relative file name is looked up in
                // WorkingDirectory, here the process's current directory.
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    WorkingDirectory = System.Environment.CurrentDirectory,
                    FileName = "Update Utility.exe",
                    Verb = "runas",
                    Arguments = "Audit"
                };
                Process.Start(startInfo);
                // Reached only if Process.Start returned without throwing.
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                // A failed start, such as a declined elevation prompt or a missing updater, is
                // logged and rethrown to the caller as UpdaterFailedException, and Exit is never
                // reached.
                Logger.Log("updater", LogType.Error, e);
                throw (new UpdaterFailedException());
            }
        }

        private void Legend_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Legend theLegend = sender as Legend;
            // A double-click toggles between RightOutside and Right. Any other position goes to
            // RightOutside.
            theLegend.HorizontalPosition = theLegend.HorizontalPosition == HorizontalPosition.RightOutside
                                               ? HorizontalPosition.Right
                                               : HorizontalPosition.RightOutside;
        }






  

        private void ShowPreviousButton_Click(object sender, RoutedEventArgs e)
        {
            // Flips the stored filter flag, then reassigns ItemsSource from Connect.Devices as
            // read after the flag has changed.
            bool visible = !App.SessionSettings.ShowOnlyPreviouslyConnectDevices;

            App.SessionSettings.ShowOnlyPreviouslyConnectDevices = visible;

            this.ezDevicesListView.ItemsSource = this.mainViewModel.Connect.Devices;
            // Pressure line visibility is reapplied from the stored setting rather than toggled.
            this.TogglePressureLines(App.SessionSettings.PressureLinesVisible);
        }

        private void ShowActiveButton_Click(object sender, RoutedEventArgs e)
        {
            bool visible = !App.SessionSettings.ShowActiveDevicesOnly;

            App.SessionSettings.ShowActiveDevicesOnly = visible;

            this.ezDevicesListView.ItemsSource = this.mainViewModel.Connect.Devices;
            this.TogglePressureLines(App.SessionSettings.PressureLinesVisible);
            // Unlike the previous-devices toggle, this one also calls ToggleSettingsVisibility.
            this.ToggleSettingsVisibility();
        }

        private void showkineticActiveMeasurementsCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
        }


        private void EzkineticToleranceAndWarningEditor_OnCustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            // The n2 format gives two decimals and group separators in the current culture; for
            // example, 1234.5 shows as "1,234.50 J" under en-US. Setting Handled makes the editor
            // use this text.
            e.DisplayText = $"{e.EditValue:n2} J";
            e.Handled = true;
        }

        private void DeleteDeviceButton_Click(object sender, RoutedEventArgs e)
        {
            // Works on the list's selected value. With no selection, it only writes an error to
            // the status bar.
            if((EZSimpleDevice)this.ezDevicesListView.SelectedValue != null)
            {
                MessageBoxResult result = DXMessageBox.Show("Are you sure you want to delete " + ((EZSimpleDevice)this.ezDevicesListView.SelectedValue).Name + "?", "Delete Device", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    // The device is removed only after a Yes answer, and the list is then rebound
                    // to Connect.Devices.
                    mainViewModel.Connect.SavedDevicesRemove((EZSimpleDevice)this.ezDevicesListView.SelectedValue);
                    this.ezDevicesListView.ItemsSource = this.mainViewModel.Connect.Devices;
                    this.SetStatusText(this.PositiveColor, "Device deleted");
                }
            }
            else
            {
                this.SetStatusText(this.ErrorColor, "No device to delete");
            }
        }

        private void dockManager_DockItemHidden(object sender, ItemEventArgs e)
        {
            // Acts only when the hidden item has no recorded dock situation, and only for the item
            // whose caption is exactly "Devices". It adds a placeholder tied to the dock layout
            // and the item's current parent.
            if (e.Item.SerializableDockSituation.Count() == 0)
            {
                if (e.Item.ActualCaption == "Devices")
                {
                    e.Item.SerializableDockSituation.Add(
                        new DevExpress.Garsator.Docking.Internal.PlaceHolder(this.DockLayout, e.Item.Parent));

                }
            }
        }

        /// <summary>
        /// The Timer alias makes this a Windows Forms timer, whose Tick is raised through the
        /// creating thread's message loop. Each call creates, wires and starts a new timer and
        /// stores it in ConnectionCheckTimer.
        /// </summary>
        public void BottomRibbonTimerActivate()
        {
            this.ConnectionCheckTimer = new Timer();
            this.ConnectionCheckTimer.Tick += new EventHandler(ConnectionCheckTimer_Tick);
            this.ConnectionCheckTimer.Interval = 5000; // in miliseconds
            this.ConnectionCheckTimer.Start();
        }

        private void ConnectionCheckTimer_Tick(object sender, EventArgs e)
        {
            
            // The bottom ribbon is rebuilt from scratch on every 5000 ms tick, so connection
            // status changes appear on the next tick.
            this.SetUpBottomLeftDeviceRibbon();
        }

        /// <summary>
        /// Rebuilds the ribbon's left items inside Dispatcher.Invoke, which runs the work on the UI
        /// thread and waits for it. That lets timer or worker threads call this method.
        /// </summary>
        public void SetUpBottomLeftDeviceRibbon()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {


                // The lists and ribbon items are cleared first, so no entries from the previous
                // rebuild remain alongside the new ones.
                SpeedList.Clear();
                EnergyList.Clear();
                PressureList.Clear();
                NextGenList.Clear();
                PinchList.Clear();
                RibbonControl.LeftItems.Clear();
                var list = this.mainViewModel.Connect.Devices;


                // DeviceManager is loaded with the current device collection before the five
                // per-type lists are read from it.
                DeviceManager.SetDeviceList(list);
                SpeedList = DeviceManager.GetSpeedCollection();
                EnergyList = DeviceManager.GetEnergyCollection();
                PressureList = DeviceManager.GetPressureList();
                NextGenList = DeviceManager.GetNextGenList();
                PinchList = DeviceManager.GetPinchList();
                // Pinch devices are left out of this check. If only pinch devices exist, NoDevices
                // is true, the warning entry is shown and the pinch list is not drawn.
                if (SpeedList.Count == 0 && EnergyList.Count == 0 && PressureList.Count == 0 && NextGenList.Count == 0)
                {
                    NoDevices = true;
                }
                else
                {
                    NoDevices = false;
                }

                if (NoDevices)
                {
                    AddEmptyWarningToList();
                }
                else
                {
                    // Entries are added by type in a fixed order: speed, energy, pressure,
                    // next-gen, then pinch.
                    foreach (EZSimpleDevice d in SpeedList)
                    {
                        AddDeviceStackToList(d);
                    }
                    foreach (EZSimpleDevice d in EnergyList)
                    {
                        AddDeviceStackToList(d);
                    }
                    foreach (EZSimpleDevice d in PressureList)
                    {
                        AddDeviceStackToList(d);
                    }
                    foreach (EZSimpleDevice d in NextGenList)
                    {
                        AddDeviceStackToList(d);
                    }
                    foreach (EZSimpleDevice d in PinchList)
                    {
                        AddDeviceStackToList(d);
                    }
                }
            }));
        }

        /// <summary>
        /// Adds one disabled ribbon entry reading "No Devices Found", with the icon
        /// CreateDeviceIcon returns for an unknown, disconnected device.
        /// </summary>
        public void AddEmptyWarningToList()
        {
            Image image = new Image();
            image.Height = 17.0;
            image.Width = 60.0;
            BarStaticItem item = new BarStaticItem();
            item.GlyphSize = GlyphSize.Custom;
            item.IsVisible = true;
            item.ShowBorder = false;
            image = CreateDeviceIcon(DeviceType.Unknown, ConnectionStatuses.Disconnected);
            item.Glyph = image.Source;
            item.Content = "No Devices Found";
            item.GlyphSize = GlyphSize.Custom;
            item.IsEnabled = false;
            item.IsEnabled = false;
            RibbonControl.LeftItems.Add(item);
        }

        /// <summary>
        /// Adds one ribbon entry per device. Its glyph comes from CreateDeviceIcon for the device's
        /// type and connection status, its text is the serial number, and it takes no keyboard
        /// focus.
        /// </summary>
        public void AddDeviceStackToList(EZSimpleDevice device)
        {
            Image image = new Image();
            image.Height = 30.0;
            image.Width = 60.0;
            Label label = new Label();
            label.Content = (device.SerialNumber).ToString();


            StackPanel buttonText = new StackPanel();
            buttonText.Orientation = Orientation.Horizontal;

            BarStaticItem item = new BarStaticItem();
            item.GlyphSize = GlyphSize.Custom;
            item.IsVisible = true;
            item.ShowBorder = false;
            image = CreateDeviceIcon(device.Type, device.ConnectionStatus);
            item.Glyph = image.Source;
            item.Content = device.SerialNumber.ToString();
            item.GlyphSize = GlyphSize.Custom;
            item.Focusable = false;
            RibbonControl.LeftItems.Add(item);

        }
    }
}
