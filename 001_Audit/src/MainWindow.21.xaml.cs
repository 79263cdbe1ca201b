/*
 * Handlers in the main window's partial class that take tolerance and warning values for energy
 * and speed devices, keep them in range, store them in App.SessionSettings and push them to every
 * initialized device of the matching type through mainViewModel.Connect.Select(dev). Energy
 * handlers read the stored session value and clamp it to 0–99.99. Speed handlers parse the editor
 * text themselves and pass all four speed bounds by reference to Handle…Input helpers, which may
 * adjust neighbouring bounds. Each device send is followed by a 500 ms await while the busy
 * indicator shows. The rest covers row collapsing, a timer-drained alert queue, ribbon and list
 * buttons, and a device ribbon rebuilt every five seconds.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Audit.Data;
using Audit.Data.Events;
using Audit.Data.Filter;
using Audit.Data.JSON_Classes;
using Audit.Data.Persistence;
using Audit.Data.USB;
using Audit.Helpers;
using Audit.Views;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Core.ConditionalFormatting;
using DevExpress.Garsator.Docking;
using DevExpress.Garsator.Docking.Base;
using DevExpress.Garsator.Docking.Internal;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Ribbon;
using EZAnything;
using CalvoMex;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.UI.Windows;
using CalvoMex.UI.Windows.Commands;
using CalvoMex.Utils;
using EZ_Things;

namespace Audit
{
    public partial class MainWindow
    {
        /// <summary>
        /// Pushes the energy upper warning to every initialized energy device after the editor
        /// loses focus, then moves the chart's upper warning line to match.
        /// </summary>
        private async void ezenergyUpperWarningEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            // Reads the stored session value rather than the editor text, so the clamp below works
            // on what the settings already hold.
            var newVal = App.SessionSettings.EzEnergyUwBase;

            // Clamps to the range 0 to 99.99, rewriting both the editor and the setting; for
            // example 120 becomes 99.99 and -5 becomes 0. Values already in range leave the editor
            // and setting untouched.
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezenergyUpperWarningToleranceEditor.Value = 99.99M;
                App.SessionSettings.EzEnergyUwBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyUpperWarningToleranceEditor.Value = 0M;
                App.SessionSettings.EzEnergyUwBase = newVal;
            }

            // Only devices that are both Initialized and of type Energy are sent to; others in the
            // list are skipped without notice.
            foreach (var dev in mainViewModel.Connect.Devices)
            {
                if (dev.Status == InitializationStatus.Initialized &&
                    dev.Type == DeviceType.Energy)
                {
                    var temp = App.SessionSettings.EzEnergyUwBase;

                    // A positive fractional part triggers truncation (not rounding) to two
                    // decimals: 12.3456 gives 1234.56, truncated to 1234, then 12.34. Whole
                    // numbers such as 5.0 give a remainder of 0 and pass unchanged.
                    if (temp % 1 > 0)
                        temp = (Math.Truncate(temp*100))/100;
                    // The value is set on the selected device first and only reaches it when
                    // SendTolerances is called on the next lines.
                    mainViewModel.Connect.Select(dev).SetUpperWarning(temp);
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(dev).SendTolerances(false);

                    // The 500 ms await spaces out sends to consecutive devices; because the
                    // handler is async void, the UI stays responsive and other handlers can run
                    // during the wait.
                    await Task.Delay(500);

                    EnableSpinnyGif(false);
                    Console.WriteLine(dev.Name);
                }
            }
            SetFocusedElement();
            // The chart line follows the setting, not the truncated value sent to the devices.
            upperWarningEnergyLine.Value = App.SessionSettings.EzEnergyUwBase;
        }

        /// <summary>
        /// Same flow as the upper warning handler, but for the energy lower warning and its chart
        /// line.
        /// </summary>
        private async void ezenergyLowerWarningEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            var newVal = App.SessionSettings.EzEnergyLwBase;

            // Clamps to 0–99.99 and writes the clamped value back to editor and setting.
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezenergyLowerWarningToleranceEditor.Value = 99.99M;
                App.SessionSettings.EzEnergyLwBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyLowerWarningToleranceEditor.Value = 0M;
                App.SessionSettings.EzEnergyLwBase = newVal;
            }

            foreach (var dev in mainViewModel.Connect.Devices)
            {
                if (dev.Status == InitializationStatus.Initialized &&
                    dev.Type == DeviceType.Energy)
                {
                    var temp = App.SessionSettings.EzEnergyLwBase;
                    // Truncates to two decimals when there is a fractional part, e.g. 7.129
                    // becomes 7.12.
                    if (temp % 1 > 0)
                        temp = (Math.Truncate(temp*100))/100;
                    mainViewModel.Connect.Select(dev).SetLowerWarning(temp);
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(dev).SendTolerances(false);

                    await Task.Delay(500);

                    EnableSpinnyGif(false);
                    Console.WriteLine(dev.Name);
                }
            }
            SetFocusedElement();
            lowerWarningEnergyLine.Value = App.SessionSettings.EzEnergyLwBase;
        }

        /// <summary>
        /// Same flow for the energy lower tolerance, pushed with SetLowerTolerance before
        /// SendTolerances(false).
        /// </summary>
        private async void ezenergyLowerToleranceEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            var newVal = App.SessionSettings.EzEnergyLtBase;

            // Clamps to 0–99.99, writing back to the editor and setting only when out of range.
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezenergyLowerToleranceEditor.Value = 99.99M;
                App.SessionSettings.EzEnergyLtBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyLowerToleranceEditor.Value = 0M;
                App.SessionSettings.EzEnergyLtBase = newVal;
            }

            foreach (var dev in mainViewModel.Connect.Devices)
            {
                if (dev.Status == InitializationStatus.Initialized &&
                    dev.Type == DeviceType.Energy)
                {
                    var temp = App.SessionSettings.EzEnergyLtBase;
                    if (temp % 1 > 0)
                        temp = (Math.Truncate(temp*100))/100;
                    mainViewModel.Connect.Select(dev).SetLowerTolerance(temp);
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(dev).SendTolerances(false);

                    await Task.Delay(500);

                    EnableSpinnyGif(false);
                    Console.WriteLine(dev.Name);
                }
            }
            // Marks the routed LostFocus event handled so handlers further up the element tree do
            // not act on it; the other LostFocus handlers here leave it unhandled.
            e.Handled = true;
            SetFocusedElement();
            lowerTolerenceEnergyLine.Value = App.SessionSettings.EzEnergyLtBase;
        }

        /// <summary>
        /// Turns energy gap mode off or on for all initialized energy devices, showing the busy
        /// indicator for the whole loop.
        /// </summary>
        private async void energyGapModeDisableCheckBoxClick(object sender, RoutedEventArgs e)
        {
            EnableSpinnyGif(true);
            // IsChecked is nullable, so an indeterminate (null) state falls into the else branch
            // and re-enables gap mode.
            if (((ToggleButton) e.Source).IsChecked == true)
            {
                // Disabling the editor first stops the gap value being edited while zeros are
                // being sent.
                ezenergyGapToleranceEditor.IsEnabled = false;
                foreach (var dev in mainViewModel.Connect.Devices)
                {
                    if (dev.Status == InitializationStatus.Initialized &&
                        dev.Type == DeviceType.Energy)
                    {
                        // A gap tolerance of 0 is what this handler sends to switch gap mode off
                        // on each device.
                        mainViewModel.Connect.Select(dev).SetGapTolerance(0);
                        mainViewModel.Connect.Select(dev).SendGapTolerance();

                        await Task.Delay(500);
                    }
                }
                // The session flag is set only after every device has been sent its zero gap
                // tolerance.
                App.SessionSettings.EzEnergyGapModeDisabled = true;
            }
            else
            {
                foreach (var dev in mainViewModel.Connect.Devices)
                {
                    if (dev.Status == InitializationStatus.Initialized &&
                        dev.Type == DeviceType.Energy)
                    {
                        // Re-enabling sends the stored gap base value after per-device conversion
                        // and rounding by ConvertandRoundTolerance.
                        mainViewModel.Connect.Select(dev).SetGapTolerance(ConvertandRoundTolerance(dev, App.SessionSettings.EzEnergyGtBase));
                        mainViewModel.Connect.Select(dev).SendGapTolerance();

                        await Task.Delay(500);
                    }
                }
                ezenergyGapToleranceEditor.IsEnabled = true;
                App.SessionSettings.EzEnergyGapModeDisabled = false;
            }
            EnableSpinnyGif(false);
        }

        /// <summary>
        /// Stores a new energy gap tolerance and sends it, or 0 while gap mode is disabled, to each
        /// initialized energy device.
        /// </summary>
        private async void ezenergyGapToleranceEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            var newVal = App.SessionSettings.EzEnergyGtBase;
            // Clamps to 0–99.99 in the same way as the other energy editors.
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezenergyGapToleranceEditor.Value = 99.99M;
                App.SessionSettings.EzEnergyGtBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyGapToleranceEditor.Value = 0M;
                App.SessionSettings.EzEnergyGtBase = newVal;
            }

            foreach (var dev in mainViewModel.Connect.Devices)
            {
                if (dev.Status == InitializationStatus.Initialized &&
                    dev.Type == DeviceType.Energy)
                {
                    // Sends the stored base value directly, without ConvertandRoundTolerance, when
                    // gap mode is on; while it is off, 0 is sent so the new value is only stored.
                    if(App.SessionSettings.EzEnergyGapModeDisabled == false)
                        mainViewModel.Connect.Select(dev).SetGapTolerance(App.SessionSettings.EzEnergyGtBase);
                    else
                        mainViewModel.Connect.Select(dev).SetGapTolerance(0);
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(dev).SendGapTolerance();

                    await Task.Delay(500);
                    EnableSpinnyGif(false);
                    Console.WriteLine(dev.Name);
                }
            }
            SetFocusedElement();
        }

        /// <summary>
        /// Parses the speed upper tolerance from the editor text, reconciles it with the other
        /// three speed bounds, stores all four and sends the upper tolerance to each initialized
        /// speed device.
        /// </summary>
        private async void ezspeedUpperToleranceEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            var newval2 = ezspeedUpperToleranceEditor.Text;
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (newval2.Contains("."))
                    newval2 = newval2.Replace('.', ',');
            }
            else
            {
                if (newval2.Contains(","))
                    newval2 = newval2.Replace(',', '.');
            }

            // Any parse failure, including empty text, is swallowed and leaves newVal at 0.0.
            var newVal = 0.0;
            try
            {
                newVal = Convert.ToDouble(newval2);
            }
            catch (Exception)
            {
            }
            // Unlike the other speed handlers, no negative check comes before the helper call.
            var ut = App.SessionSettings.ActualEzSpeedUpperTolerance;
            var uw = App.SessionSettings.ActualEzSpeedUpperWarning;
            var lw = App.SessionSettings.ActualEzSpeedLowerWarning;
            var lt = App.SessionSettings.ActualEzSpeedLowerTolerance;

            // All four bounds and the new value are copied into locals and passed by reference, so
            // HandleUpperToleranceInput can change any of them before they are written back as a
            // set.
            HandleUpperToleranceInput(ref newVal, ref ut, ref uw, ref lw, ref lt);

            // The editor shows newVal as the helper left it, which may differ from what was typed.
            ezspeedUpperToleranceEditor.Value = (decimal) newVal;
            App.SessionSettings.ActualEzSpeedUpperTolerance = ut;
            App.SessionSettings.ActualEzSpeedUpperWarning = uw;
            App.SessionSettings.ActualEzSpeedLowerWarning = lw;
            App.SessionSettings.ActualEzSpeedLowerTolerance = lt;

            foreach (var dev in mainViewModel.Connect.Devices)
            {
                if (dev.Status == InitializationStatus.Initialized &&
                    dev.Type == DeviceType.Speed)
                {
                    // The conversion is done per device, so two speed devices can receive
                    // different numbers for the same stored tolerance.
                    var temp = ConvertandRoundTolerance(dev, App.SessionSettings.ActualEzSpeedUpperTolerance);
                    mainViewModel.Connect.Select(dev).SetUpperTolerance(temp);
                    EnableSpinnyGif(true);
                    // The upper tolerance uses its own send call, while the speed warnings and
                    // lower tolerance go through SendTolerances(false).
                    mainViewModel.Connect.Select(dev).SendUpperTolerance();

                    await Task.Delay(500);

                    EnableSpinnyGif(false);
                    Console.WriteLine(dev.Name);
                }
            }
            upperToleranceSpeedLine.Value = (decimal) App.SessionSettings.ActualEzSpeedUpperTolerance;
        }

        /// <summary>
        /// Same parse-and-reconcile flow for the speed upper warning, sent with SetUpperWarning and
        /// SendTolerances(false).
        /// </summary>
        private async void ezspeedUpperWarningEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            var newval2 = ezspeedUpperWarningToleranceEditor.Text;
            // Normalises the decimal separator to the current culture before parsing.
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (newval2.Contains("."))
                    newval2 = newval2.Replace('.', ',');
            }
            else
            {
                if (newval2.Contains(","))
                    newval2 = newval2.Replace(',', '.');
            }
            var newVal = 0.0;
            try
            {
                newVal = Convert.ToDouble(newval2);
            }
            catch (Exception)
            {
            }

            // A negative entry is set to 0 and the editor shows 0 before the helper runs.
            if (newVal < 0)
            {
                newVal = 0;
                ezspeedUpperWarningToleranceEditor.Value = 0M;
            }

            double ut = App.SessionSettings.ActualEzSpeedUpperTolerance;
            double uw = App.SessionSettings.ActualEzSpeedUpperWarning;
            double lw = App.SessionSettings.ActualEzSpeedLowerWarning;
            double lt = App.SessionSettings.ActualEzSpeedLowerTolerance;

            // HandleUpperWarningInput may adjust the new value and the other bounds; all four are
            // written back together afterwards.
            HandleUpperWarningInput(ref newVal, ref ut, ref uw, ref lw, ref lt);

            ezspeedUpperWarningToleranceEditor.Value = (decimal) newVal;
            App.SessionSettings.ActualEzSpeedUpperTolerance = ut;
            App.SessionSettings.ActualEzSpeedUpperWarning = uw;
            App.SessionSettings.ActualEzSpeedLowerWarning = lw;
            App.SessionSettings.ActualEzSpeedLowerTolerance = lt;

            foreach (var dev in mainViewModel.Connect.Devices)
            {
                if (dev.Status == InitializationStatus.Initialized &&
                    dev.Type == DeviceType.Speed)
                {
                    var temp = ConvertandRoundTolerance(dev, App.SessionSettings.ActualEzSpeedUpperWarning);
                    mainViewModel.Connect.Select(dev).SetUpperWarning(temp);
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(dev).SendTolerances(false);

                    await Task.Delay(500);

                    EnableSpinnyGif(false);
                    Console.WriteLine(dev.Name);
                }
            }
            // Moves the chart's upper warning line to the stored value after all devices have been
            // sent.
            upperWarningSpeedLine.Value = (decimal) App.SessionSettings.ActualEzSpeedUpperWarning;
        }

        /// <summary>
        /// Same flow for the speed lower warning, sent with SetLowerWarning and
        /// SendTolerances(false).
        /// </summary>
        private async void ezspeedLowerWarningEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            var newval2 = ezspeedLowerWarningToleranceEditor.Text;
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (newval2.Contains("."))
                    newval2 = newval2.Replace('.', ',');
            }
            else
            {
                if (newval2.Contains(","))
                    newval2 = newval2.Replace(',', '.');
            }
            var newVal = 0.0;
            try
            {
                newVal = Convert.ToDouble(newval2);
            }
            catch (Exception)
            {
            }

            // Negative entries become 0 before reconciliation.
            if (newVal < 0)
            {
                newVal = 0;
                ezspeedLowerWarningToleranceEditor.Value = 0M;
            }

            double ut = App.SessionSettings.ActualEzSpeedUpperTolerance;
            double uw = App.SessionSettings.ActualEzSpeedUpperWarning;
            double lw = App.SessionSettings.ActualEzSpeedLowerWarning;
            double lt = App.SessionSettings.ActualEzSpeedLowerTolerance;

            // HandleLowerWarningInput receives the same five references and may change any of the
            // bounds.
            HandleLowerWarningInput(ref newVal, ref ut, ref uw, ref lw, ref lt);

            ezspeedLowerWarningToleranceEditor.Value = (decimal) newVal;
            App.SessionSettings.ActualEzSpeedUpperTolerance = ut;
            App.SessionSettings.ActualEzSpeedUpperWarning = uw;
            App.SessionSettings.ActualEzSpeedLowerWarning = lw;
            App.SessionSettings.ActualEzSpeedLowerTolerance = lt;

            foreach (var dev in mainViewModel.Connect.Devices)
            {
                if (dev.Status == InitializationStatus.Initialized &&
                    dev.Type == DeviceType.Speed)
                {
                    var temp = ConvertandRoundTolerance(dev, App.SessionSettings.ActualEzSpeedLowerWarning);
                    mainViewModel.Connect.Select(dev).SetLowerWarning(temp);
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(dev).SendTolerances(false);

                    await Task.Delay(500);

                    EnableSpinnyGif(false);
                    Console.WriteLine(dev.Name);
                }
            }
            lowerWarningSpeedLine.Value = (decimal) App.SessionSettings.ActualEzSpeedLowerWarning;
        }

        /// <summary>
        /// Switches speed gap mode off or on for every initialized speed device, mirroring the
        /// energy checkbox handler.
        /// </summary>
        private async void speedGapModeDisableCheckBoxClick(object sender, RoutedEventArgs e)
        {
            EnableSpinnyGif(true);
            // A null (indeterminate) IsChecked goes to the else branch.
            if (((ToggleButton) e.Source).IsChecked == true)
            {
                ezspeedGapToleranceEditor.IsEnabled = false;
                foreach (var dev in mainViewModel.Connect.Devices)
                {
                    if (dev.Status == InitializationStatus.Initialized &&
                        dev.Type == DeviceType.Speed)
                    {
                        // Sends 0 as the gap tolerance to switch gap mode off on each speed
                        // device.
                        mainViewModel.Connect.Select(dev).SetGapTolerance(0);
                        mainViewModel.Connect.Select(dev).SendGapTolerance();

                        await Task.Delay(500);
                    }
                }
                App.SessionSettings.EzSpeedGapModeDisabled = true;
            }
            else
            {
                foreach (var dev in mainViewModel.Connect.Devices)
                {
                    if (dev.Status == InitializationStatus.Initialized &&
                        dev.Type == DeviceType.Speed)
                    {
                        // Re-enabling sends the stored speed gap tolerance after per-device
                        // conversion.
                        mainViewModel.Connect.Select(dev).SetGapTolerance(ConvertandRoundTolerance(dev, App.SessionSettings.ActualEzSpeedGapTolerance));
                        mainViewModel.Connect.Select(dev).SendGapTolerance();

                        await Task.Delay(500);
                    }
                }
                ezspeedGapToleranceEditor.IsEnabled = true;
                App.SessionSettings.EzSpeedGapModeDisabled = false;
            }
            EnableSpinnyGif(false);
        }

        /// <summary>
        /// Same parse-and-reconcile flow for the speed lower tolerance.
        /// </summary>
        private async void ezspeedLowerToleranceEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            var newval2 = ezspeedLowerToleranceEditor.Text;
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (newval2.Contains("."))
                    newval2 = newval2.Replace('.', ',');
            }
            else
            {
                if (newval2.Contains(","))
                    newval2 = newval2.Replace(',', '.');
            }
            var newVal = 0.0;
            try
            {
                newVal = Convert.ToDouble(newval2);
            }
            catch (Exception)
            {
            }

            // Negative entries become 0 and the editor is reset before the helper runs.
            if (newVal < 0)
            {
                newVal = 0;
                ezspeedLowerToleranceEditor.Value = 0M;
            }

            double ut = App.SessionSettings.ActualEzSpeedUpperTolerance;
            double uw = App.SessionSettings.ActualEzSpeedUpperWarning;
            double lw = App.SessionSettings.ActualEzSpeedLowerWarning;
            double lt = App.SessionSettings.ActualEzSpeedLowerTolerance;

            // HandleLowerToleranceInput may adjust the new value and the other bounds before they
            // are stored.
            HandleLowerToleranceInput(ref newVal, ref ut, ref uw, ref lw, ref lt);

            ezspeedLowerToleranceEditor.Value = (decimal) newVal;
            App.SessionSettings.ActualEzSpeedUpperTolerance = ut;
            App.SessionSettings.ActualEzSpeedUpperWarning = uw;
            App.SessionSettings.ActualEzSpeedLowerWarning = lw;
            App.SessionSettings.ActualEzSpeedLowerTolerance = lt;
            // Here the chart line is updated before the device loop, so it moves even while sends
            // are still pending.
            lowerToleranceSpeedLine.Value = (decimal) App.SessionSettings.ActualEzSpeedLowerTolerance;
            foreach (var dev in mainViewModel.Connect.Devices)
            {
                if (dev.Status == InitializationStatus.Initialized &&
                    dev.Type == DeviceType.Speed)
                {
                    var temp = ConvertandRoundTolerance(dev, App.SessionSettings.ActualEzSpeedLowerTolerance);
                    mainViewModel.Connect.Select(dev).SetLowerTolerance(temp);
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(dev).SendTolerances(false);

                    await Task.Delay(500);

                    EnableSpinnyGif(false);
                    Console.WriteLine(dev.Name);
                }
            }
        }

        /// <summary>
        /// Stores the speed gap tolerance and sends it to each initialized speed device without any
        /// range reconciliation against the other bounds.
        /// </summary>
        private async void ezspeedGapToleranceEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            var newval2 = ezspeedGapToleranceEditor.Text;
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (newval2.Contains("."))
                    newval2 = newval2.Replace('.', ',');
            }
            else
            {
                if (newval2.Contains(","))
                    newval2 = newval2.Replace(',', '.');
            }
            var newVal = 0.0;
            try
            {
                newVal = Convert.ToDouble(newval2);
            }
            catch (Exception)
            {
            }

            // Negative values store 0 and reset the editor; any other value, including one that
            // failed to parse (0.0), is stored as is.
            if (newVal < 0)
            {
                ezspeedGapToleranceEditor.Value = 0M;
                App.SessionSettings.ActualEzSpeedGapTolerance = 0;
            }
            else
            {
                App.SessionSettings.ActualEzSpeedGapTolerance = newVal;
            }

            // No check of EzSpeedGapModeDisabled is made here, so the stored value is sent even
            // while the gap checkbox is checked.
            foreach (var dev in mainViewModel.Connect.Devices)
            {
                if (dev.Status == InitializationStatus.Initialized &&
                    dev.Type == DeviceType.Speed)
                {
                    var temp = ConvertandRoundTolerance(dev, App.SessionSettings.ActualEzSpeedGapTolerance);
                    mainViewModel.Connect.Select(dev).SetGapTolerance(temp);
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(dev).SendGapTolerance();

                    await Task.Delay(500);

                    EnableSpinnyGif(false);
                    Console.WriteLine(dev.Name);
                }
            }
        }

        #region Device Toggling Code

        /// <summary>
        /// Toggles a collapsible section: a click on a TextBlock inside a Border shows or hides
        /// every non-Border sibling in the enclosing Grid.
        /// </summary>
        private void RowDefinition_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var obj = (TextBlock) sender;

            // Only clicks whose TextBlock sits directly in a Border do anything; other parents are
            // ignored.
            if (obj.Parent.GetType() == typeof (Border))
            {
                var bord = (Border) obj.Parent;
                // The cast to Grid sits outside the try, so a Border whose parent is not a Grid
                // throws here.
                var gri = (Grid) bord.Parent;

                foreach (var child in gri.Children)
                {
                    // Each child is handled in its own try so one failing cast is logged and the
                    // remaining children are still toggled.
                    try
                    {
                        if (child.GetType() != typeof (Border))
                        {
                            var element = (UIElement) child;
                            // A collapsed child whose Opacity is exactly 0.98 is not shown; it
                            // falls to the else branch and stays collapsed.
                            if (element.Visibility == Visibility.Collapsed && element.Opacity != 0.98)
                            {
                                element.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                element.Visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            // Border children are not hidden; their TextBlock's cursor flips
                            // between UpArrow and Hand on each click.
                            var temp = (TextBlock) ((Border) child).Child;
                            temp.Cursor = temp.Cursor == Cursors.UpArrow ? Cursors.Hand : Cursors.UpArrow;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
            }
        }
        
        /// <summary>
        /// One queued message for CheckAlerts to show: title, caption, buttons and an optional
        /// callback that receives the user's answer.
        /// </summary>
        private class AlertInfo
        {
            public string Title { get; set; }

            public string Caption { get; set; }
            public MessageBoxButton ButtonOptions { get; set; }

            /// <summary>
            ///     The callback with the result of the alert dialog box
            /// </summary>
            public Action<MessageBoxResult> CallBack { get; set; }
        }
        /// <summary>
        /// Resets the barcode reader toggle to enabled and unchecked and queues a disconnect
        /// notice; no callback is attached.
        /// </summary>
        public void ReenableBarcode()
        {
            barcodeReaderButton.IsEnabled = true;
            barcodeReaderButton.IsChecked = false;
            AlertQueue.Enqueue(new AlertInfo
            {
                Title = "Motorola Scanner",
                Caption = "The Scanner Disconnected",
                ButtonOptions = MessageBoxButton.OK
            });
        }

        /// <summary>
        /// Timer Elapsed handler that shows at most one queued alert per tick, marshalled to the UI
        /// thread with Dispatcher.Invoke because System.Timers raises Elapsed on a pool thread.
        /// </summary>
        public void CheckAlerts(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Nothing is shown until the window has loaded; queued alerts wait for a later tick.
            if (!windowLoaded) return;
            if (!AlertQueue.Any()) return;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var alert = AlertQueue.Dequeue();
                // The message box is modal, so the dispatcher call blocks until the user answers.
                var answer = DXMessageBox.Show(alert.Caption, alert.Title,
                    alert.ButtonOptions, MessageBoxImage.Asterisk);

                // Yes/No and Yes/No/Cancel alerts only hand the answer to the callback; the status
                // bar is updated only for other button sets.
                if (alert.ButtonOptions == MessageBoxButton.YesNo || alert.ButtonOptions == MessageBoxButton.YesNoCancel)
                {
                    alert.CallBack?.Invoke(answer);
                    return;
                }

                // The caption is shown in the status bar in the warning colour before the callback
                // runs.
                SetStatusText(WarningColor, alert.Caption);
                alert.CallBack?.Invoke(answer);
            });
        }

        #endregion

        #region UI
        private void aboutButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Opens the about window modally.
            new AboutWindow(null).ShowDialog();
        }

        private void softwareButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The busy indicator with text stays up for as long as the modal admin window is open,
            // because ShowDialog blocks until it closes.
            EnableSpinnyGifWithText(true, "Waiting on software admin window to close");

            // CheckForUpdates is passed in so the admin window can launch the updater.
            new SoftwareAdminWindow(CheckForUpdates, App.MyProductChecker, null).ShowDialog();

            EnableSpinnyGif(false);
        }

        /// <summary>
        /// Starts "Update Utility.exe" from the current directory with elevation requested through
        /// the runas verb and "Audit" as its argument, then ends this process with exit code 0.
        /// </summary>
        private void CheckForUpdates()
        {
            try
            {
                var proc = new System.Diagnostics.ProcessStartInfo()
                {
                    UseShellExecute = true,
                    WorkingDirectory = Environment.CurrentDirectory,
                    FileName = "Update Utility.exe",
                    Verb = "runas",
                    Arguments = "Audit"
                };

                System.Diagnostics.Process.Start(proc);

                // Exiting right after the start leaves the updater running alone; Exit is not
                // reached if Process.Start throws.
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                // Any failure, including a declined elevation prompt, is logged under "updater"
                // and rethrown as UpdaterFailedException for the caller.
                Logger.Log("updater", LogType.Error, e);
                throw new UpdaterFailedException();
            }
        }

        /// <summary>
        /// A double click moves the chart legend between RightOutside and Right; any other position
        /// switches to RightOutside.
        /// </summary>
        private void Legend_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var legend = sender as Legend;
            legend.HorizontalPosition = legend.HorizontalPosition == HorizontalPosition.RightOutside
                ? HorizontalPosition.Right
                : HorizontalPosition.RightOutside;
        }
        #endregion
        /// <summary>
        /// Flips the previously-connected-only filter, then refreshes the device list and pressure
        /// lines.
        /// </summary>
        private void ShowPreviousButton_Click(object sender, RoutedEventArgs e)
        {
            var tempBool = !App.SessionSettings.ShowOnlyPreviouslyConnectDevices;
            App.SessionSettings.ShowOnlyPreviouslyConnectDevices = tempBool;

            // The same Devices collection is reassigned so the list view reloads it under the new
            // setting.
            ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices;

            TogglePressureLines(App.SessionSettings.PressureLinesVisible);
        }
        
        /// <summary>
        /// Flips the active-only filter, refreshes the list and pressure lines, and updates which
        /// settings are visible.
        /// </summary>
        private void ShowActiveButton_Click(object sender, RoutedEventArgs e)
        {
            var temp = !App.SessionSettings.ShowActiveDevicesOnly;
            App.SessionSettings.ShowActiveDevicesOnly = temp;

            ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices;

            TogglePressureLines(App.SessionSettings.PressureLinesVisible);
            ToggleSettingsVisibility();
        }
        
        private void showkineticActiveMeasurementsCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Shows the value with two decimals and a " J" suffix, e.g. 3.456 becomes "3.46 J";
        /// Handled tells the editor to use this text.
        /// </summary>
        private void EzkineticToleranceAndWarningEditor_OnCustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            e.DisplayText = string.Format("{0:n2} J", e.EditValue);
            e.Handled = true;
        }

        /// <summary>
        /// Asks for confirmation before removing the selected device from the saved devices and
        /// reloading the list.
        /// </summary>
        private void DeleteDeviceButton_Click(object sender, RoutedEventArgs e)
        {
            if (ezDevicesListView.SelectedValue != null)
            {
                // SelectedValue is cast directly to EZSimpleDevice for its name, so a non-device
                // selection throws here.
                var answer = DXMessageBox.Show(
                    "Are you sure you want to delete " + ((EZSimpleDevice) ezDevicesListView.SelectedValue).Name + "?",
                    "Delete Device", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (answer == MessageBoxResult.Yes)
                {
                    mainViewModel.Connect.SavedDevicesRemove(ezDevicesListView.SelectedValue as EZSimpleDevice);
                    ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices;
                    SetStatusText(PositiveColor, "Device deleted");
                }
            }
            else
            {
                // With no selection, only an error message is shown.
                SetStatusText(ErrorColor, "No device to delete");
            }
        }

        /// <summary>
        /// When a dock item with no dock-situation entries has the caption "Devices", adds a
        /// PlaceHolder for DockLayout and the item's parent to its SerializableDockSituation; items
        /// with other captions are left unchanged.
        /// </summary>
        private void Trythishandler(object sender, ItemEventArgs e)
        {
            if (e.Item.SerializableDockSituation.Count() == 0)
            {
                if (e.Item.ActualCaption == "Devices")
                {
                    e.Item.SerializableDockSituation.Add(new PlaceHolder(DockLayout, e.Item.Parent));
                }
            }
        }

        #region DEVICE MODULE
        /// <summary>
        /// Creates and starts a WinForms timer that rebuilds the bottom-left device ribbon every
        /// 5000 ms; its Tick runs on the thread that created it.
        /// </summary>
        public void BottomRibbonTimerActivate()
        {
            ConnectionCheckTimer = new System.Windows.Forms.Timer();
            ConnectionCheckTimer.Tick += ConnectionCheckTimer_Tick;
            ConnectionCheckTimer.Interval = 5000;
            ConnectionCheckTimer.Start();
        }

        private void ConnectionCheckTimer_Tick(object sender, EventArgs e)
        {
            SetUpBottomLeftDeviceRibbon();
        }

        /// <summary>
        /// Rebuilds the ribbon's left items from the current device list, grouped as speed, energy,
        /// then pressure, or shows an empty warning when there are none.
        /// </summary>
        public void SetUpBottomLeftDeviceRibbon()
        {
            // Dispatcher.Invoke runs the rebuild on the UI thread whatever thread calls it.
            Application.Current.Dispatcher.Invoke(() =>
            {
                SpeedList.Clear();
                EnergyList.Clear();
                PressureList.Clear();
                // Clearing LeftItems first stops repeated ticks from adding the same device stacks
                // again.
                RibbonControl.LeftItems.Clear();

                var devicelist = mainViewModel.Connect.Devices;

                // DeviceManager is given the list first; the three per-type collections are read
                // from it afterwards.
                DeviceManager.SetDeviceList(devicelist);

                SpeedList = DeviceManager.GetSpeedCollection();
                EnergyList = DeviceManager.GetEnergyCollection();
                PressureList = DeviceManager.GetPressureList();

                // NoDevices is true only when all three collections are empty; a single device of
                // any type adds stacks instead of the warning.
                if (SpeedList.Count == 0 && EnergyList.Count == 0 && PressureList.Count == 0)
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
                    // Stacks are added in the order speed, energy, pressure, which sets their
                    // order on the ribbon.
                    foreach (var d in SpeedList)
                    {
                        AddDeviceStackToList(d);
                    }

                    foreach (var d in EnergyList)
                    {
                        AddDeviceStackToList(d);
                    }

                    foreach (var d in PressureList)
                    {
                        AddDeviceStackToList(d);
                    }
                }
            });
        }

        #endregion DEVICE MODULE
          
    }
}
