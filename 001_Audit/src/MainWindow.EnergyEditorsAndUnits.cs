/*
 * Handles the main window's energy tolerance, angle, radius and multimode editors and its mode and
 * unit combo boxes. The numeric edit handlers swap '.' and ',' to match the current culture's
 * decimal separator, parse the text to a double with a fallback value, apply range rules, and
 * store the result in App.SessionSettings. The warning handlers read all four tolerance bases into
 * locals and pass them by ref to a Handle*Input helper, which may change neighbouring bounds or
 * revert the entry. They then write all four back and move the matching chart line. The
 * CustomDisplayText handlers show positive values with two decimals and a unit suffix, while unit
 * and mode changes update settings, push them to connected devices, refresh charts and the grid,
 * and restore the selected graph tab.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Editors.Settings;
using DevExpress.Garsator.Grid;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using Audit.Data;
using Audit.Data.ViewModels;
using Microsoft.Win32;
using MoreLinq;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        private void ezenergyUpperWarningToleranceEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            string eValue = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") //checks for metric system
            {
                if (eValue.Contains('.')) //if it has a decimal here it needs a comma
                    eValue = eValue.Replace('.', ',');
            }
            else
            {
                if (eValue.Contains(","))//if it has a comma here it needs a decimal
                    eValue = eValue.Replace(',', '.');
            }
            // If the text cannot be parsed, newVal stays 0.0, and HandleUpperWarningInput treats
            // zero as clearing the upper warning.
            double newVal = 0.0;
            try
            {
                newVal = Convert.ToDouble(eValue);
            }
            catch (Exception)
            {
            }
            // The four bases are copied into locals so the helper can adjust several of them
            // through ref parameters; all four are written back together below.
            var upperTolerance = App.SessionSettings.EzEnergyUtBase;
            var upperWarning = App.SessionSettings.EzEnergyUwBase;
            var lowerWarning = App.SessionSettings.EzEnergyLwBase;
            var lowerTolerance = App.SessionSettings.EzEnergyLtBase;

            // The helper may set newVal back to the stored upper warning when the entry breaks the
            // ordering, so the editor is reassigned from newVal and a rejected entry shows the
            // previous value again.
            HandleUpperWarningInput(ref newVal, ref upperTolerance, ref upperWarning, ref lowerWarning, ref lowerTolerance);
            ezenergyUpperWarningToleranceEditor.Value = (decimal)newVal;

            App.SessionSettings.EzEnergyUtBase = upperTolerance;
            App.SessionSettings.EzEnergyUwBase = upperWarning;
            App.SessionSettings.EzEnergyLwBase = lowerWarning;
            App.SessionSettings.EzEnergyLtBase = lowerTolerance;
            // The chart's upper warning line is taken from the editor after it has been
            // reassigned, so the line always matches what the editor displays.
            upperWarningEnergyLine.Value = (double)ezenergyUpperWarningToleranceEditor.Value;

        }

        private void ezenergyMaxAngleEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            string eValue = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") //checks for metric system
            {
                if (eValue.Contains('.')) //if it has a decimal here it needs a comma
                    eValue = eValue.Replace('.', ',');
            }
            else
            {
                if (eValue.Contains(","))//if it has a comma here it needs a decimal
                    eValue = eValue.Replace(',', '.');
            }
            // The setting is assigned inside the try, so unparsable text leaves EzEnergyMaBase at
            // its previous value instead of zeroing it; no range check is applied here.
            try
            {
                App.SessionSettings.EzEnergyMaBase = Convert.ToDouble(eValue);
            }
            catch
            {
            }

        }

        private void ezenergyLowerWarningToleranceEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            string eValue = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") //checks for metric system
            {
                if (eValue.Contains('.')) //if it has a decimal here it needs a comma
                    eValue = eValue.Replace('.', ',');
            }
            else
            {
                if (eValue.Contains(","))//if it has a comma here it needs a decimal
                    eValue = eValue.Replace(',', '.');
            }
            // Same flow as the upper warning handler, but it calls HandleLowerWarningInput.
            // Unparsable text again falls back to 0.0, which clears the lower warning.
            double newVal = 0.0;
            try
            {
                newVal = Convert.ToDouble(eValue);
            }
            catch (Exception)
            {
            }

            var upperTolerance = App.SessionSettings.EzEnergyUtBase;
            var upperWarning = App.SessionSettings.EzEnergyUwBase;
            var lowerWarning = App.SessionSettings.EzEnergyLwBase;
            var lowerTolerance = App.SessionSettings.EzEnergyLtBase;
            HandleLowerWarningInput(ref newVal, ref upperTolerance, ref upperWarning, ref lowerWarning, ref lowerTolerance);

            ezenergyLowerWarningToleranceEditor.Value = (decimal)newVal;

            App.SessionSettings.EzEnergyUtBase = upperTolerance;
            App.SessionSettings.EzEnergyUwBase = upperWarning;
            App.SessionSettings.EzEnergyLwBase = lowerWarning;
            App.SessionSettings.EzEnergyLtBase = lowerTolerance;

            // Moves the lower warning chart line to the value the editor ends up with, including a
            // reverted one.
            lowerWarningEnergyLine.Value = (double)ezenergyLowerWarningToleranceEditor.Value;
        }

        private void ezenergyGapToleranceEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            string eValue = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") //checks for metric system
            {
                if (eValue.Contains('.')) //if it has a decimal here it needs a comma
                    eValue = eValue.Replace('.', ',');
            }
            else
            {
                if (eValue.Contains(","))//if it has a comma here it needs a decimal
                    eValue = eValue.Replace(',', '.');
            }
            // The gap value has no range check; unparsable text stores 0.0.
            double newVal = 0.0;
            try
            {
                newVal = Convert.ToDouble(eValue);
            }
            catch (Exception)
            {
            }

            App.SessionSettings.EzEnergyGtBase = newVal;
            // The gap is not tied to a single line, so all energy chart lines are redrawn from the
            // settings.
            UpdateEnergyChartLines();
        }
        //Radius
        private void ezenergyRadiusEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            string eValue = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") //checks for metric system
            {
                if (eValue.Contains('.')) //if it has a decimal here it needs a comma
                    eValue = eValue.Replace('.', ',');
            }
            else
            {
                if (eValue.Contains(","))//if it has a comma here it needs a decimal
                    eValue = eValue.Replace(',', '.');
            }
            // The fallback is 1.0 here, not 0.0, so unparsable text stores a radius of 1.0 rather
            // than being discarded by the zero check below.
            double newVal = 1.0;
            try
            {
                newVal = Convert.ToDouble(eValue);
            }
            catch (Exception)
            {
            }
            // Clamps to the range [0, 9.99] and writes the clamped value back to the editor. For
            // example, 12.3 becomes 9.99 and -2 becomes 0.
            if (newVal > 9.99)
            {
                newVal = 9.99;
                ezenergyRadiusEditor.Value = (decimal)9.99;
            }
            else if (newVal < 0.0)
            {
                newVal = 0.00;
                ezenergyRadiusEditor.Value = (decimal)0.0;
            }
            // Zero, whether typed or clamped from a negative, is never stored: EzEnergyRaBase and
            // ezenergyRadiusEditor_LastValidValue keep the last nonzero radius.
            if (!newVal.Equals(0.0))
            {
                ezenergyRadiusEditor_LastValidValue = (decimal)newVal;
                App.SessionSettings.EzEnergyRaBase = newVal;
            }
        }
        private void ezenergyRadiusEditor_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            // The editor's own Text is normalised to the culture separator before parsing, so the
            // conversions below read it correctly. Empty text skips the handler and leaves the
            // default display.
            SpinEdit spinEdit = (SpinEdit)sender;
            if (spinEdit != null && (spinEdit.Text != ""))
            {
                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") //checks for metric system
                {
                    if (spinEdit.Text.Contains('.')) //if it has a decimal here it needs a comma
                        spinEdit.Text = spinEdit.Text.Replace('.', ',');
                }
                else
                {
                    if (spinEdit.Text.Contains(","))//if it has a comma here it needs a decimal
                        spinEdit.Text = spinEdit.Text.Replace(',', '.');
                }
                // Positive values show two decimals and " m", for example 2.5 as "2.50 m" with the
                // culture's separator. Zero or negative values show a bare "0".
                if (Convert.ToDouble(spinEdit.Text) > 0)
                {
                    e.DisplayText = Convert.ToDouble(spinEdit.Text).ToString("N2") + " m";
                    e.Handled = true;
                }
                else
                {
                    e.DisplayText = "0";
                    e.Handled = true;
                }
            }
        }

        private void ezenergyMultimodeEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            string eValue = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") //checks for metric system
            {
                if (eValue.Contains('.')) //if it has a decimal here it needs a comma
                    eValue = eValue.Replace('.', ',');
            }
            else
            {
                if (eValue.Contains(","))//if it has a comma here it needs a decimal
                    eValue = eValue.Replace(',', '.');
            }
            // Only an upper cap of 99.99 is applied, and the editor is reset to it. Negative
            // values pass through unchanged, and unparsable text stores 0.0.
            double newVal = 0.0;
            try
            {
                newVal = Convert.ToDouble(eValue);
            }
            catch (Exception)
            {
            }
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezEnergyMultimodeEditor.Value = (decimal)99.99;
            }

            App.SessionSettings.EzEnergyMmAngleBase = newVal;
        }
        private void ezenergyMultimodeEditor_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            // Works like the radius display, but reads the multimode editor field directly instead
            // of the sender, and adds a degree sign, for example 45 as "45.00°".
            if (ezEnergyMultimodeEditor != null && (ezEnergyMultimodeEditor.Text != ""))
            {
                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") //checks for metric system
                {
                    //if it has a decimal here it needs a comma
                    if (ezEnergyMultimodeEditor.Text.Contains('.'))
                        ezEnergyMultimodeEditor.Text = ezEnergyMultimodeEditor.Text.Replace('.', ',');
                }
                else
                {
                    if (ezEnergyMultimodeEditor.Text.Contains(","))//if it has a comma here it needs a decimal
                        ezEnergyMultimodeEditor.Text = ezEnergyMultimodeEditor.Text.Replace(',', '.');
                }
                if (Convert.ToDouble(ezEnergyMultimodeEditor.Text) > 0)
                {
                    e.DisplayText = Convert.ToDouble(ezEnergyMultimodeEditor.Text).ToString("N2") + "°";
                    e.Handled = true;
                }
                else
                {
                    e.DisplayText = "0";
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Applies a new upper tolerance. A zero input clears the upper tolerance. Above the
        /// current upper it widens in place. Below the lower tolerance the edit is rejected and
        /// newVal reverts to the stored upper. Otherwise any warning above the new value is
        /// set to it, then the upper is replaced.
        /// </summary>
        private void HandleUpperToleranceInput(ref double newVal, ref double upperTolerance, ref double upperWarning,
            ref double lowerWarning, ref double lowerTolerance)
        {
            // Zero is tested first, so clearing the upper tolerance is never rejected by the range
            // checks below. Worked case with upper 10, lower 2, upper warning 8 and lower warning
            // 4: entering 6 lowers the upper warning from 8 to 6, leaves the lower warning at 4
            // and sets the upper to 6. Entering 1 is below the lower tolerance, so newVal reverts
            // to 10.
            if (newVal == 0)
            {
                upperTolerance = newVal;
            }

            else if (newVal > (upperTolerance))
            {
                upperTolerance = newVal;
            }
            else if (newVal < (lowerTolerance))
            {
                newVal = upperTolerance;
            }
            else
            {
                // A warning that is now out of range takes the new upper value. A zero warning
                // counts as unset and is left alone.
                if (newVal < upperWarning && upperWarning != 0) upperWarning = newVal;
                // This can lift the lower warning up to the new upper tolerance when the new upper
                // is below it, which keeps the lower warning inside the band.
                if (newVal < lowerWarning && lowerWarning != 0) lowerWarning = newVal;
                upperTolerance = newVal;
            }
        }

        /// <summary>
        /// Accepts a new upper warning only if it is not above a set upper tolerance, not below a
        /// set lower warning and not below a set lower tolerance; a bound of zero counts as unset
        /// and is skipped. With upper tolerance 10, lower warning 4 and lower tolerance 2, entering
        /// 12 or 3 reverts newVal to the stored upper warning, while 7 is stored.
        /// </summary>
        private void HandleUpperWarningInput(ref double newVal, ref double upperTolerance, ref double upperWarning,
            ref double lowerWarning, ref double lowerTolerance)
        {
            // Zero is accepted before the range checks, so the upper warning can always be
            // cleared.
            if (newVal == 0)
            {
                upperWarning = newVal;
            }

            else if (((newVal > upperTolerance) && upperTolerance != 0) ||
                     ((newVal < lowerWarning) && lowerWarning != 0) || (newVal < lowerTolerance) && lowerTolerance != 0 )
            {
                newVal = upperWarning;
            }
            else upperWarning = newVal;
        }

        /// <summary>
        /// Accepts a new lower warning only if it is not above a set upper tolerance or set upper
        /// warning and not below the lower tolerance. The lower-tolerance test has no zero
        /// exemption, so with a lower tolerance of 0 any negative entry is reverted. With upper
        /// tolerance 10, upper warning 8 and lower tolerance 2, entering 9 or 1 reverts, while 5 is
        /// stored.
        /// </summary>
        private void HandleLowerWarningInput(ref double newVal, ref double upperTolerance, ref double upperWarning,
           ref double lowerWarning, ref double lowerTolerance)
        {
            if (newVal == 0)
            {
                lowerWarning = newVal;
            }
            else if ((newVal > upperTolerance && upperTolerance != 0) || (newVal > upperWarning && upperWarning != 0) ||
                     (newVal < lowerTolerance))
            {
                newVal = lowerWarning;
            }
            else lowerWarning = newVal;
        }

        /// <summary>
        /// Applies a new lower tolerance. Below the current lower it widens directly. Above a set
        /// upper tolerance it is rejected. Otherwise warnings below the new value are set to the
        /// new lower, then the lower is replaced.
        /// </summary>
        private void HandleLowerToleranceInput(ref double newVal, ref double upperTolerance, ref double upperWarning,
            ref double lowerWarning, ref double lowerTolerance)
        {
            // Zero clears the lower tolerance before any checks. Worked case with lower 2, upper
            // 10, upper warning 8 and lower warning 2.5: entering 3 leaves the upper warning at 8,
            // raises the lower warning to 3 and sets the lower to 3. Entering 12 is above the
            // upper, so newVal reverts to 2.
            if (newVal == 0)
            {
                lowerTolerance = newVal;
            }
            else if (newVal < (lowerTolerance))
            {
                lowerTolerance = newVal;
            }
            else if (newVal > (upperTolerance) && upperTolerance != 0)
            {
                newVal = lowerTolerance;
            }
            else
            {
                // As in the upper case, out-of-range warnings take the new lower value.
                if (newVal > upperWarning && upperWarning != 0) upperWarning = newVal;
                if (newVal > lowerWarning && lowerWarning != 0) lowerWarning = newVal;
                lowerTolerance = newVal;
            }
        }

        private void ezenergyToleranceEditor_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            // Shared by the tolerance spin editors through the sender. The sender's Text is
            // normalised to the culture separator before it is parsed.
            SpinEdit spinEdit = (SpinEdit)sender;
            if (spinEdit != null && (spinEdit.Text != ""))
            {
                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") //checks for metric system
                {
                    if (spinEdit.Text.Contains('.')) //if it has a decimal here it needs a comma
                        spinEdit.Text = spinEdit.Text.Replace('.', ',');
                }
                else
                {
                    if (spinEdit.Text.Contains(","))//if it has a comma here it needs a decimal
                        spinEdit.Text = spinEdit.Text.Replace(',', '.');
                }
                // Positive values get a "J" suffix with no space, for example 12.5 as "12.50J".
                // Zero or negative values show "0 J".
                if (Convert.ToDouble(spinEdit.Text) > 0)
                {
                    e.DisplayText = Convert.ToDouble(spinEdit.Text).ToString("N2") + "J";
                    e.Handled = true;
                }
                else
                {
                    e.DisplayText = "0 J";
                    e.Handled = true;
                }
            }
        }

        private void ezenergyMaxAngleEditor_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            // Same pattern as the multimode display, reading the max angle editor field directly.
            // For example, 30 shows as "30.00°", and zero or negative values show "0".
            if (ezenergyMaxAngleEditor != null && (ezenergyMaxAngleEditor.Text != ""))
            {
                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") //checks for metric system
                {
                    if (ezenergyMaxAngleEditor.Text.Contains('.')) //if it has a decimal here it needs a comma
                        ezenergyMaxAngleEditor.Text = ezenergyMaxAngleEditor.Text.Replace('.', ',');
                }
                else
                {
                    if (ezenergyMaxAngleEditor.Text.Contains(","))//if it has a comma here it needs a decimal
                        ezenergyMaxAngleEditor.Text = ezenergyMaxAngleEditor.Text.Replace(',', '.');
                }
                if (Convert.ToDouble(ezenergyMaxAngleEditor.Text) > 0)
                {
                    e.DisplayText = Convert.ToDouble(ezenergyMaxAngleEditor.Text).ToString("N2") + "°";
                    e.Handled = true;
                }
                else
                {
                    e.DisplayText = "0";
                    e.Handled = true;
                }
            }

        }

        private async void ezpressureModeCombobox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // The mode comes from App.SessionSettings.EZPressureMode, not from the sender. Every
            // pressure device gets the mode, but only initialised devices are reconfigured.
            foreach (var i in mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZPressure))
            {
                mainViewModel.Connect.Select(i).SetMode(App.SessionSettings.EZPressureMode);

                if (i.Status == InitializationStatus.Initialized)
                {
                    // The spinner wraps each reconfiguration, and the one-second await runs inside
                    // the loop, so devices are reconfigured one after another.
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(i).ReConfigureDevice();
                    await Task.Delay(1000);
                    EnableSpinnyGif(false);
                }
            }
        }
        public ChangeDeviceUnits GetUnitsToChange(DeviceMode m)
        {
            // PositionOnly, Force and Clockmode map to Position, ForceTime maps to Force, and
            // PositionTime and every other mode map to Time.
            switch (m)
            {
                case DeviceMode.PositionOnly:
                    return ChangeDeviceUnits.Position;

                case DeviceMode.Force:
                    return ChangeDeviceUnits.Position;

                case DeviceMode.Clockmode:
                    return ChangeDeviceUnits.Position;

                case DeviceMode.ForceTime:
                    return ChangeDeviceUnits.Force;

                case DeviceMode.PositionTime:
                    return ChangeDeviceUnits.Time;

                default:
                    return ChangeDeviceUnits.Time;
            }
        }
        private void ezenergyModeCombobox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // A mode selection change only makes the speed axis visible; the settings and devices
            // are updated in the EditValueChanged handler.
            speedAxis.Visibility = Visibility.Visible;
        }

        private async void nextGenGyroUnitsCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {

            // Index 0 selects milli-degrees per second and index 1 degrees per second. Any other
            // index leaves the title and setting unchanged, but the refresh below still runs.
            switch (nextGenGyroUnitsCombobox.SelectedIndex)
            {

                case 0:
                    nextGenGyroTitle.Content = "Speed (milli-deg/s)";
                    App.SessionSettings.NextGenGyroUnits = UnitsOfMeasurement_Legacy.MilliDegreesPerSecond;
                    break;
                case 1:
                    nextGenGyroTitle.Content = "Speed (deg/s)";
                    App.SessionSettings.NextGenGyroUnits = UnitsOfMeasurement_Legacy.DegreesPerSecond;
                    break;

            }
            SetChartCrossHairLabelPattern();
            // The selected graph tab index is saved before the charts and grid refresh so it can
            // be reselected afterwards.
            int selIndex = graphTabControl.SelectedIndex;

            UpdateCharts();
            nextGenChart.UpdateData();
            measurementGrid.RefreshData();
            SetFocusedElementCB();

            // The tab is reselected through the dispatcher at Background priority, which ranks
            // below render and input work, so the refreshes above are handled first.
            Application.Current.Dispatcher.Invoke(() => graphTabControl.SelectedItem = graphTabControl.Items[selIndex], DispatcherPriority.Background);

        }

        private async void nextGenAccelUnitsCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Index 0 selects milli-G and index 1 G. The rest of the flow matches the gyro
            // handler: crosshair labels, chart and grid refresh, then the saved tab is restored.
            switch (nextGenAccelUnitsCombobox.SelectedIndex)
            {

                case 0:
                    nextGenAccelTitle.Content = "Acceleration (milli-G's)";
                    App.SessionSettings.NextGenAccelUnits = UnitsOfMeasurement_Legacy.MilliGs;
                    break;
                case 1:
                    nextGenAccelTitle.Content = "Acceleration (G's)";
                    App.SessionSettings.NextGenAccelUnits = UnitsOfMeasurement_Legacy.Gs;
                    break;

            }
            
            SetChartCrossHairLabelPattern();
            int selIndex = graphTabControl.SelectedIndex;

            UpdateCharts();
            nextGenChart.UpdateData();
            measurementGrid.RefreshData();
            SetFocusedElementCB();

            Application.Current.Dispatcher.Invoke(() => graphTabControl.SelectedItem = graphTabControl.Items[selIndex], DispatcherPriority.Background);

        }

        private async void ezPinchUnitsCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Index 0 selects newtons, 1 pounds and 2 kilograms. Only the pinch force chart is
            // refreshed specifically, after the general UpdateCharts call.
            switch (ezPinchUnitsCombobox.SelectedIndex)
            {

                case 0:
                    pinchforceTitle.Content = "Force (Newtons)";
                    App.SessionSettings.PinchForceUnits = UnitsOfMeasurement_Legacy.Newtons;
                    break;
                case 1:
                    pinchforceTitle.Content = "Force (lbs)";
                    App.SessionSettings.PinchForceUnits = UnitsOfMeasurement_Legacy.Pounds;
                    break;
                case 2:
                    pinchforceTitle.Content = "Force (kgs)";
                    App.SessionSettings.PinchForceUnits = UnitsOfMeasurement_Legacy.Kilograms;
                    break;

            }
            SetChartCrossHairLabelPattern();
            int selIndex = graphTabControl.SelectedIndex;

            UpdateCharts();
            ezPinchForceChart.UpdateData();
            measurementGrid.RefreshData();



            Application.Current.Dispatcher.Invoke(() => graphTabControl.SelectedItem = graphTabControl.Items[selIndex], DispatcherPriority.Background);

        }
        private async void ezpressureUnitsCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Index 0 selects millibar, 1 pascals, 2 mmHg and 3 mm of water column. The chosen
            // unit is then pushed to every connected pressure device.
            switch (ezpressureUnitsCombobox.SelectedIndex)
            {

                case 0:
                    pressureTitle.Content = "Pressure (mbar)";
                    App.SessionSettings.PressureUnits = UnitsOfMeasurement_Legacy.Millibar;
                    break;
                case 1:
                    pressureTitle.Content = "Pressure (Pascal)";
                    App.SessionSettings.PressureUnits = UnitsOfMeasurement_Legacy.Pascals;
                    break;
                case 2:
                    pressureTitle.Content = "Pressure (mmHg)";
                    App.SessionSettings.PressureUnits = UnitsOfMeasurement_Legacy.MillimetersOfMercury;
                    break;
                case 3:
                    pressureTitle.Content = "Pressure (mmH20)";
                    App.SessionSettings.PressureUnits = UnitsOfMeasurement_Legacy.MillimetersOfWaterColumn;
                    break;
            }

            foreach (var i in mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZPressure))
            {
                mainViewModel.Connect.Select(i).SetUnitsOfMeasurement(App.SessionSettings.PressureUnits);

                // Only initialised devices get ChangeUnit. The spinner is turned on and off around
                // that single synchronous call, with no delay between them.
                if (i.Status == InitializationStatus.Initialized)
                {
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(i).ChangeUnit();
                    EnableSpinnyGif(false);
                }
            }

            int selIndex = graphTabControl.SelectedIndex;

            // Rebuilds each series' crosshair label with the abbreviation of the new unit. This
            // assumes every series in the pressure diagram is a LineSeries2D.
            ezPressureChart.Diagram.Series.ForEach(s =>
                ((LineSeries2D)s).CrosshairLabelPattern = "{S}: Pressure = {V:#.00} " + Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits) + " - Time: {A:#.00} sec");
            measurementGrid.RefreshData();
            ezPressureChart.UpdateData();
            SetFocusedElementCB();
            UpdateCharts();

            // The graph tab selected before the refresh is restored at Background priority, as in
            // the other unit handlers.
            Application.Current.Dispatcher.Invoke(() => graphTabControl.SelectedItem = graphTabControl.Items[selIndex], DispatcherPriority.Background);
        }




        private async void ezenergyModeCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var sentBy = (ComboBoxEdit)sender;

            // Index 0 selects Joules with PositionOnly, 1 the configured force units with Force, 2
            // the configured speed units with PositionTime, 3 milliseconds with Time, and 4 Joules
            // with Multimode. Any other index keeps the previous units and mode.
            switch (ezenergyModeCombobox.SelectedIndex)
            {
                case 0:
                    App.SessionSettings.EnergyUnits = UnitsOfMeasurement_Legacy.Joules;
                    App.SessionSettings.EZEnergyMode = DeviceMode.PositionOnly;
                    break;
                case 1:
                    App.SessionSettings.EnergyUnits = App.SessionSettings.EnergyForceUnits;
                    App.SessionSettings.EZEnergyMode = DeviceMode.Force;
                    break;
                case 2:
                    App.SessionSettings.EnergyUnits = App.SessionSettings.EnergySpeedUnits;
                    App.SessionSettings.EZEnergyMode = DeviceMode.PositionTime;
                    break;
                case 3:
                    App.SessionSettings.EnergyUnits = UnitsOfMeasurement_Legacy.Milliseconds;
                    App.SessionSettings.EZEnergyMode = DeviceMode.Time;
                    break;
                case 4:
                    App.SessionSettings.EnergyUnits = UnitsOfMeasurement_Legacy.Joules;
                    App.SessionSettings.EZEnergyMode = DeviceMode.Multimode;
                    break;

            }

            // Update the tolerances.
            SetToleranceValues();

            // Units and mode are set on every energy device, but only initialised devices are
            // reconfigured. The await inside the loop means they are handled one at a time.
            foreach (var i in mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZEnergy))
            {

                mainViewModel.Connect.Select(i).SetUnitsOfMeasurement(App.SessionSettings.EnergyUnits);
                mainViewModel.Connect.Select(i).SetMode(App.SessionSettings.EZEnergyMode);

                if (i.Status == InitializationStatus.Initialized)
                {
                    EnableSpinnyGif(true);
                    // In Multimode an initialised device is first sent the multimode angle, the
                    // speed and force units, and the tolerances, and only then reconfigured.
                    if (App.SessionSettings.EZEnergyMode == DeviceMode.Multimode)
                    {
                        mainViewModel.Connect.Select(i).SetAngleforSpeed(App.SessionSettings.EzEnergyMmAngleBase);
                        mainViewModel.Connect.Select(i)
                            .SendMultiUnits(App.SessionSettings.EnergySpeedUnits, App.SessionSettings.EnergyForceUnits);
                        mainViewModel.Connect.Select(i).SendTolerances(false);
                    }

                    mainViewModel.Connect.Select(i).ReConfigureDevice();
                    await Task.Delay(1000);
                    EnableSpinnyGif(false);
                }
            }
            SetFocusedElementCB();
        }
    }
}
