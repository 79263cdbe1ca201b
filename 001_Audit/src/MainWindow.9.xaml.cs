/*
 * Keeps the speed and energy tolerance editors, the chart constant lines and App.SessionSettings
 * in step. SetToleranceValues copies the settings into the spin editors and chart lines, then
 * redraws both charts. While it does so, the energy tolerance handlers are detached so that
 * filling the editors does not trigger validation. The speed units combo handler pushes the new
 * unit to every EZSpeed device, relabels the series and location copies, and ends by calling
 * SetToleranceValues. The four energy tolerance handlers parse the typed value and pass it, with
 * the four current bounds, to a Handle…Input helper; the helper accepts it, snaps it back, or
 * moves neighbouring bounds, and all four bounds are then written back to the settings.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.LayoutControl;
using DevExpress.Garsator.Ribbon;
using Audit.Data.ViewModels;
using CalvoMex.EZAnything.Data;
using System.Threading.Tasks;
using System.Windows.Controls;
using CalvoMex.EZAnything;
using DevExpress.Garsator.Editors;
using System.Threading;
using Audit.Data.Models;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Data.ViewModels;

namespace Audit
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {

        #region tolerance//
        /// <summary>
        /// Rebuilds every tolerance editor and chart line from App.SessionSettings, and is called
        /// again at the end of the units handler. Speed values come from the Actual* properties,
        /// while energy values come from the *Base properties, with no rounding or zero check.
        /// </summary>
        private void SetToleranceValues()
        {
            // SpinEdit.Value is decimal, so each double setting is cast before it is assigned.
            ezspeedUpperToleranceEditor.Value = (decimal)App.SessionSettings.ActualEzSpeedUpperTolerance;
            ezspeedLowerToleranceEditor.Value = (decimal)App.SessionSettings.ActualEzSpeedLowerTolerance;
            ezspeedUpperWarningToleranceEditor.Value = (decimal)App.SessionSettings.ActualEzSpeedUpperWarning;
            ezspeedLowerWarningToleranceEditor.Value = (decimal)App.SessionSettings.ActualEzSpeedLowerWarning;
            ezspeedGapToleranceEditor.Value = (decimal)App.SessionSettings.ActualEzSpeedGapTolerance;
            speedGapModeDisabledCheckbox.IsChecked = App.SessionSettings.EzSpeedGapModeDisabled;
            // The gap editor is disabled whenever gap mode is disabled, so the checkbox and the
            // editor always agree.
            ezspeedGapToleranceEditor.IsEnabled = !App.SessionSettings.EzSpeedGapModeDisabled;

            // Each speed editor holding exactly 0 is nudged so that it re-renders its text; see
            // ZeroCheckEditors.
            ZeroCheckEditors(ezspeedUpperToleranceEditor);
            ZeroCheckEditors(ezspeedLowerToleranceEditor);
            ZeroCheckEditors(ezspeedUpperWarningToleranceEditor);
            ZeroCheckEditors(ezspeedLowerWarningToleranceEditor);
            ZeroCheckEditors(ezspeedGapToleranceEditor);

            // For ft/s and m/s the shown text is the value rounded to three places in the current
            // culture, e.g. 1.23456 is shown as "1.235". For mm/s the editor's own text is kept.
            if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement.FeetPerSecond)
            {
                ezspeedUpperToleranceEditor.Text = Math.Round(ezspeedUpperToleranceEditor.Value, 3).ToString();
                ezspeedUpperWarningToleranceEditor.Text = Math.Round(ezspeedUpperWarningToleranceEditor.Value, 3).ToString();
                ezspeedLowerWarningToleranceEditor.Text = Math.Round(ezspeedLowerWarningToleranceEditor.Value, 3).ToString();
                ezspeedLowerToleranceEditor.Text = Math.Round(ezspeedLowerToleranceEditor.Value, 3).ToString();
                ezspeedGapToleranceEditor.Text = Math.Round(ezspeedGapToleranceEditor.Value, 3).ToString();
            }
            else if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement.MetersPerSecond)
            {
                ezspeedUpperToleranceEditor.Text = Math.Round(ezspeedUpperToleranceEditor.Value, 3).ToString();
                ezspeedUpperWarningToleranceEditor.Text = Math.Round(ezspeedUpperWarningToleranceEditor.Value, 3).ToString();
                ezspeedLowerWarningToleranceEditor.Text = Math.Round(ezspeedLowerWarningToleranceEditor.Value, 3).ToString();
                ezspeedLowerToleranceEditor.Text = Math.Round(ezspeedLowerToleranceEditor.Value, 3).ToString();
                ezspeedGapToleranceEditor.Text = Math.Round(ezspeedGapToleranceEditor.Value, 3).ToString();
            }

            // The speed constant lines take the editor values; the gap line is left to
            // UpdateSpeedChartLines below.
            upperToleranceSpeedLine.Value = (double)ezspeedUpperToleranceEditor.Value;
            upperWarningSpeedLine.Value = (double)ezspeedUpperWarningToleranceEditor.Value;
            lowerWarningSpeedLine.Value = (double)ezspeedLowerWarningToleranceEditor.Value;
            lowerToleranceSpeedLine.Value = (double)ezspeedLowerToleranceEditor.Value;


            // The energy handlers are removed before Value is written, so that these programmatic
            // assignments do not run the validation in the handlers, which re-read the settings
            // and could snap a value back or shift other bounds part-way through the refresh.
            ezenergyUpperToleranceEditor.EditValueChanged -= new EditValueChangedEventHandler(ezenergyUpperToleranceEditor_EditValueChanged);
            ezenergyLowerToleranceEditor.EditValueChanged -= new EditValueChangedEventHandler(ezenergyLowerToleranceEditor_EditValueChanged);
            ezenergyUpperWarningToleranceEditor.EditValueChanged -= new EditValueChangedEventHandler(ezenergyUpperWarningToleranceEditor_EditValueChanged);
            ezenergyLowerWarningToleranceEditor.EditValueChanged -= new EditValueChangedEventHandler(ezenergyLowerWarningToleranceEditor_EditValueChanged);
            ezenergyGapToleranceEditor.EditValueChanged -= new EditValueChangedEventHandler(ezenergyGapToleranceEditor_EditValueChanged);

            // The max angle editor's handler stays attached, so writing its Value here can store
            // the same value back into EzEnergyMaBase.
            ezenergyUpperToleranceEditor.Value = (decimal)App.SessionSettings.EzEnergyUtBase;
            ezenergyLowerToleranceEditor.Value = (decimal)App.SessionSettings.EzEnergyLtBase;
            ezenergyUpperWarningToleranceEditor.Value = (decimal)App.SessionSettings.EzEnergyUwBase;
            ezenergyLowerWarningToleranceEditor.Value = (decimal)App.SessionSettings.EzEnergyLwBase;
            ezenergyMaxAngleEditor.Value = (decimal)App.SessionSettings.EzEnergyMaBase;
            ezenergyGapToleranceEditor.Value = (decimal)App.SessionSettings.EzEnergyGtBase;
            
            energyGapModeDisabledCheckbox.IsChecked = App.SessionSettings.EzEnergyGapModeDisabled;
            ezenergyGapToleranceEditor.IsEnabled = !App.SessionSettings.EzEnergyGapModeDisabled;

            // The energy lines mirror the editors; note that the field for the lower tolerance
            // line is spelled lowerTolerenceEnergyLine.
            upperToleranceEnergyLine.Value = (double)ezenergyUpperToleranceEditor.Value;
            upperWarningEnergyLine.Value = (double)ezenergyUpperWarningToleranceEditor.Value;
            lowerWarningEnergyLine.Value = (double)ezenergyLowerWarningToleranceEditor.Value;
            lowerTolerenceEnergyLine.Value = (double)ezenergyLowerToleranceEditor.Value;
            maxAngleEnergyLine.Value = (double)ezenergyMaxAngleEditor.Value;

            // The handlers are reattached only after every value above has been assigned, so user
            // edits are validated again from here on.
            ezenergyUpperToleranceEditor.EditValueChanged += new EditValueChangedEventHandler(ezenergyUpperToleranceEditor_EditValueChanged);
            ezenergyLowerToleranceEditor.EditValueChanged += new EditValueChangedEventHandler(ezenergyLowerToleranceEditor_EditValueChanged);
            ezenergyUpperWarningToleranceEditor.EditValueChanged += new EditValueChangedEventHandler(ezenergyUpperWarningToleranceEditor_EditValueChanged);
            ezenergyLowerWarningToleranceEditor.EditValueChanged += new EditValueChangedEventHandler(ezenergyLowerWarningToleranceEditor_EditValueChanged);
            ezenergyGapToleranceEditor.EditValueChanged += new EditValueChangedEventHandler(ezenergyGapToleranceEditor_EditValueChanged);

            // Both charts are redrawn last, once all the constant line values are in place.
            UpdateSpeedChartLines();
            UpdateEnergyChartLines();
        }
        /// <summary>
        /// Acts only on visible editors holding 0. Setting the value to 1 and then back to 0 makes
        /// two real value changes, so the editor redraws its text from 0. Any EditValueChanged
        /// handler on that editor therefore runs twice, and hidden editors are skipped.
        /// </summary>
        private void ZeroCheckEditors(SpinEdit editor) //0.0인경우 0으로 바꿔줌
        {
            if (editor.IsVisible) //에디터가 visible상태이면
            {
                if (editor.Value == 0)
                {
                    editor.Value = 1;
                    editor.Value = 0;
                }
            }
        }

        #endregion

        #region speed//

        /// <summary>
        /// Only redraws the speed chart; this handler writes nothing to the settings.
        /// </summary>
        private void ezspeedGapToleranceEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)//gap에디터 value 바뀌면
        {
            UpdateSpeedChartLines();//차트 바꾸기
        }

        /// <summary>
        /// Index 0, 1 and 2 map to mm/s, m/s and ft/s. Any other index (such as -1 with nothing
        /// selected) leaves the title and unit unchanged, but the device, chart and location
        /// updates below still run.
        /// </summary>
        private async void ezspeedUnitsCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)//speed 유닛이 바뀌면
        {
            switch (ezspeedUnitsCombobox.SelectedIndex)
            {
                case 0:
                    speedTitle.Content = "Speed (mm/s)";
                    App.SessionSettings.SpeedUnits = UnitsOfMeasurement.MillimetersPerSecond;
                    break;
                case 1:
                    speedTitle.Content = "Speed (m/s)";
                    App.SessionSettings.SpeedUnits = UnitsOfMeasurement.MetersPerSecond;
                    break;
                case 2: //enum FeetPerSecond (2)
                    speedTitle.Content = "Speed (ft/s)";
                    App.SessionSettings.SpeedUnits = UnitsOfMeasurement.FeetPerSecond;
                    break;
            }
            // Every EZSpeed device gets the unit and mode, but only Initialized ones are
            // reconfigured. Because of the await, each initialized device shows the spinner for
            // about one second in turn, so three of them take about three seconds. The UI stays
            // responsive meanwhile, so this async void handler can be entered again if the combo
            // changes during a delay.
            foreach (var d in mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZSpeed)) //all EZSpeed
            {
                mainViewModel.Connect.Select(d).SetUnitsOfMeasurement(App.SessionSettings.SpeedUnits);
                mainViewModel.Connect.Select(d).SetMode(App.SessionSettings.EZSpeedMode);

                if (d.Status == InitializationStatus.Initialized)
                {
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(d).ConfigureDevice();
                    await Task.Delay(1000);
                    EnableSpinnyGif(false);
                    
                    Console.WriteLine(d.Name);
                }
            }

            // Only the Unit tag of each stored graph measurement is changed here.
            foreach (var meas in mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData)
            {
                meas.Unit = App.SessionSettings.SpeedUnits;
            }

            // Each crosshair pattern appends the new unit abbreviation to the series name and
            // value, so hover labels match the selected unit.
            assumedclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
            closepointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
            lowestclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
            unclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);

            // The chart and grid are refreshed after the units are retagged, so they redraw with
            // the new unit.
            SetFocusedElementCB();
            ezSpeedChart.UpdateData();
            measurementGrid.RefreshData();
            
            // Each location recomputes its lowest closed values and rebuilds its formatted copies.
            // Speed values go through FormatLocationsMeasurements with the unit, while energy uses
            // a plain ToString.
            foreach (Location l in mainViewModel.LocationViewModel.Locations)
            {
                l.UpdateLowestClosed();
                l.LowestClosedSpeedCopy = FormatLocationsMeasurements(l.LowestClosedSpeed, App.SessionSettings.SpeedUnits);
                l.SpeedGapValueCopy = FormatLocationsMeasurements(l.SpeedGapValue, App.SessionSettings.SpeedUnits);
                l.LowestClosedEnergyCopy = l.LowestClosedEnergy.ToString();
            }
            // Finally the editors and lines are refilled, so they show the Actual* values read
            // after the unit change.
            SetToleranceValues();
        }

        /// <summary>
        /// Formats a speed tolerance editor's value with the unit of the session's speed setting.
        /// </summary>
        private void ezspeedToleranceEditor_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            var val = Convert.ToDecimal(e.EditValue);
            val = val * 100 / 100;

            switch (App.SessionSettings.SpeedUnits)
            {
                case UnitsOfMeasurement.MillimetersPerSecond:
                    // "n0" drops the decimals and adds group separators, and the unit string
                    // starts with a space. So in an en-US culture 1234.6 is shown as "1,235
                    // mm/s", with two spaces.
                    e.DisplayText = string.Format("{0:n0} {1}", val, " mm/s");
                    break;
                case UnitsOfMeasurement.MetersPerSecond:
                    // m/s and ft/s both show three decimals; for example, 0.5 in m/s is shown as
                    // "0.500  m/s".
                    e.DisplayText = string.Format("{0:n3} {1}", val, " m/s");
                    break;
                case UnitsOfMeasurement.FeetPerSecond:
                    e.DisplayText = string.Format("{0:n3} {1}", Math.Round(val, 3), " ft/s");
                    break;
            }
            // Marking the event handled makes the editor use this text instead of its default.
            e.Handled = true;
        }


        #endregion
        #region energy//
        /// <summary>
        /// Validates a new upper energy tolerance against the stored bounds, then saves it.
        /// </summary>
        private void ezenergyUpperToleranceEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)//이벤트를 발생시킨 객체, 이번트에 필요한 매개변수
        {
            var input = Convert.ToString(e.NewValue);
            // The text is coerced to the current culture's decimal separator before parsing. Under
            // a comma culture "1.5" becomes "1,5", otherwise "1,5" becomes "1.5", so either typed
            // form parses.
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (input.Contains('.'))
                    input = input.Replace('.', ',');
            }
            else
            {
                if (input.Contains(","))
                    input = input.Replace(',', '.');
            }
            // If parsing fails, newVal stays 0, which the helper treats as the zero case; 0 is
            // then stored as the upper tolerance.
            double newVal = 0;
            try
            {
                newVal = Convert.ToDouble(input);
            }
            catch (Exception) { }

            // These local copies are passed by ref, because the helper may change newVal and any
            // of the four bounds.
            double upperTolerance = App.SessionSettings.EzEnergyUtBase;
            double upperWarning = App.SessionSettings.EzEnergyUwBase;
            double lowerWarning = App.SessionSettings.EzEnergyLwBase;
            double lowerTolerance = App.SessionSettings.EzEnergyLtBase;

            // With UT 10, UW 8, LW 4 and LT 2, typing 7 lowers UW to 7 and sets UT to 7. Typing 1
            // is below LT, so newVal becomes 10 again and the editor snaps back.
            HandleUpperToleranceInput(ref newVal, ref upperTolerance, ref upperWarning, ref lowerWarning, ref lowerTolerance);

            // The editor receives the possibly reset newVal, so a rejected entry is replaced by
            // the previous bound.
            ezenergyUpperToleranceEditor.Value = (decimal)newVal;

            // All four bounds are saved, because the helper may have pulled the warnings down.
            App.SessionSettings.EzEnergyUtBase = upperTolerance;
            App.SessionSettings.EzEnergyUwBase = upperWarning;
            App.SessionSettings.EzEnergyLwBase = lowerWarning;
            App.SessionSettings.EzEnergyLtBase = lowerTolerance;

            upperToleranceEnergyLine.Value = (double)ezenergyUpperToleranceEditor.Value;

            ezenergyUpperToleranceEditor.IsEnabled = false;
            ezenergyUpperToleranceEditor.IsEnabled = true;

        }
        /// <summary>
        /// Validates a new lower energy tolerance through HandleLowerToleranceInput, then saves all
        /// four bounds.
        /// </summary>
        private void ezenergyLowerToleranceEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var input = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (input.Contains('.'))
                    input = input.Replace('.', ',');
            }
            else
            {
                if (input.Contains(","))
                    input = input.Replace(',', '.');
            }
            double newVal = 0;
            try
            {
                newVal = Convert.ToDouble(input);
            }
            catch (Exception) { }

            double upperTolerance = App.SessionSettings.EzEnergyUtBase;
            double upperWarning = App.SessionSettings.EzEnergyUwBase;
            double lowerWarning = App.SessionSettings.EzEnergyLwBase;
            double lowerTolerance = App.SessionSettings.EzEnergyLtBase;

            // With UT 10, UW 8, LW 4 and LT 2, typing 5 raises LW to 5 and sets LT to 5, while
            // typing 12 exceeds UT and snaps back to 2.
            HandleLowerToleranceInput(ref newVal, ref upperTolerance, ref upperWarning, ref lowerWarning, ref lowerTolerance);

            ezenergyLowerToleranceEditor.Value = (decimal)newVal;

            App.SessionSettings.EzEnergyUtBase = upperTolerance;
            App.SessionSettings.EzEnergyUwBase = upperWarning;
            App.SessionSettings.EzEnergyLwBase = lowerWarning;
            App.SessionSettings.EzEnergyLtBase = lowerTolerance;

            lowerTolerenceEnergyLine.Value = (double)ezenergyLowerToleranceEditor.Value;
        }
        /// <summary>
        /// Validates a new upper energy warning through HandleUpperWarningInput.
        /// </summary>
        private void ezenergyUpperWarningToleranceEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var input = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (input.Contains('.'))
                    input = input.Replace('.', ',');
            }
            else
            {
                if (input.Contains(","))
                    input = input.Replace(',', '.');
            }
            double newVal = 0;
            try
            {
                newVal = Convert.ToDouble(input);
            }
            catch (Exception) { }

            double upperTolerance = App.SessionSettings.EzEnergyUtBase;
            double upperWarning = App.SessionSettings.EzEnergyUwBase;
            double lowerWarning = App.SessionSettings.EzEnergyLwBase;
            double lowerTolerance = App.SessionSettings.EzEnergyLtBase;

            // With UT 10, UW 8, LW 4 and LT 2, typing 11 (above UT) or 3 (below LW) snaps back to
            // 8, while 6 is accepted.
            HandleUpperWarningInput(ref newVal, ref upperTolerance, ref upperWarning, ref lowerWarning, ref lowerTolerance);

            ezenergyUpperWarningToleranceEditor.Value = (decimal)newVal;

            App.SessionSettings.EzEnergyUtBase = upperTolerance;
            App.SessionSettings.EzEnergyUwBase = upperWarning;
            App.SessionSettings.EzEnergyLwBase = lowerWarning;
            App.SessionSettings.EzEnergyLtBase = lowerTolerance;

            upperWarningEnergyLine.Value = (double)ezenergyUpperWarningToleranceEditor.Value;
        }

        /// <summary>
        /// Stores the max angle with no bound checks. The assignment sits inside the try, so text
        /// that fails to parse leaves EzEnergyMaBase unchanged, and the chart line is not touched
        /// here.
        /// </summary>
        private void ezenergyMaxAngleEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var input = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (input.Contains('.'))
                    input = input.Replace('.', ',');
            }
            else
            {
                if (input.Contains(","))
                    input = input.Replace(',', '.');
            }
            try
            {
                App.SessionSettings.EzEnergyMaBase = Convert.ToDouble(input);
            }
            catch { }
        }

        /// <summary>
        /// Validates a new lower energy warning through HandleLowerWarningInput.
        /// </summary>
        private void ezenergyLowerWarningToleranceEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var input = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (input.Contains('.'))
                    input = input.Replace('.', ',');
            }
            else
            {
                if (input.Contains(","))
                    input = input.Replace(',', '.');
            }
            double newVal = 0;
            try
            {
                newVal = Convert.ToDouble(input);
            }
            catch (Exception) { }

            double upperTolerance = App.SessionSettings.EzEnergyUtBase;
            double upperWarning = App.SessionSettings.EzEnergyUwBase;
            double lowerWarning = App.SessionSettings.EzEnergyLwBase;
            double lowerTolerance = App.SessionSettings.EzEnergyLtBase;

            // With UT 10, UW 8, LW 4 and LT 2, typing 9 (above UW) or 1 (below LT) snaps back to
            // 4, while 5 is accepted.
            HandleLowerWarningInput(ref newVal, ref upperTolerance, ref upperWarning, ref lowerWarning, ref lowerTolerance);

            ezenergyLowerWarningToleranceEditor.Value = (decimal)newVal;

            App.SessionSettings.EzEnergyUtBase = upperTolerance;
            App.SessionSettings.EzEnergyUwBase = upperWarning;
            App.SessionSettings.EzEnergyLwBase = lowerWarning;
            App.SessionSettings.EzEnergyLtBase = lowerTolerance;

            lowerWarningEnergyLine.Value = (double)ezenergyLowerWarningToleranceEditor.Value;
        }
        

        /// <summary>
        /// Stores the energy gap tolerance without bound checks, so text that fails to parse stores
        /// 0. The energy chart is then redrawn.
        /// </summary>
        private void ezenergyGapToleranceEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var input = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (input.Contains('.'))
                    input = input.Replace('.', ',');
            }
            else
            {
                if (input.Contains(","))
                    input = input.Replace(',', '.');
            }
            double newVal = 0;
            try
            {
                newVal = Convert.ToDouble(input);
            }
            catch (Exception) { }
            App.SessionSettings.EzEnergyGtBase = newVal;
         
            UpdateEnergyChartLines();
        }

        /// <summary>
        /// Stores the radius, capped at 9.99.
        /// </summary>
        private void ezenergyRadiusEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var input = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (input.Contains('.'))
                    input = input.Replace('.', ',');
            }
            else
            {
                if (input.Contains(","))
                    input = input.Replace(',', '.');
            }
            double newVal = 0;
            try
            {
                newVal = Convert.ToDouble(input);
            }
            catch (Exception) { }
            // A value above 9.99, such as 12, is stored as 9.99 and the editor is set to 9.99.
            // Values below zero are not checked, and text that fails to parse stores 0.
            if (newVal > 9.99)
            {
                newVal = 9.99;
                ezenergyRadiusEditor.Value = (decimal)9.99;
            }
            App.SessionSettings.EzEnergyRaBase = newVal;
            
        }
        /// <summary>
        /// Shows the radius with two decimals and " m". Empty text keeps the editor's default
        /// display.
        /// </summary>
        private void ezenergyRadiusEditor_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)//CustomDisplayText
        {
            var spinEdit = (SpinEdit)sender;
            if (spinEdit != null)
                if (spinEdit.Text != "")
                {
                    // The separator is normalised in the editor's Text itself, not in a copy,
                    // before that text is parsed.
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        if (spinEdit.Text.Contains('.'))
                            spinEdit.Text = spinEdit.Text.Replace('.', ',');
                    }
                    else
                    {
                        if (spinEdit.Text.Contains(","))
                            spinEdit.Text = spinEdit.Text.Replace(',', '.');
                    }

                    // A positive value such as 2.5 is shown as "2.50 m"; zero or a negative value
                    // is shown as "0".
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

        /// <summary>
        /// Stores the multimode angle, capped at 99.99, so 120 becomes 99.99 in both the setting
        /// and the editor. Text that fails to parse stores 0.
        /// </summary>
        private void ezenergyMultimodeEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var input = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (input.Contains('.'))
                    input = input.Replace('.', ',');
            }
            else
            {
                if (input.Contains(","))
                    input = input.Replace(',', '.');
            }
            double newVal = 0;
            try
            {
                newVal = Convert.ToDouble(input);
            }
            catch (Exception) { }
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezEnergyMultimodeEditor.Value = (decimal)99.99;
            }
            App.SessionSettings.EzEnergyMmAngleBase = newVal;
        }
        /// <summary>
        /// Unlike the radius handler, this reads the ezEnergyMultimodeEditor field rather than the
        /// sender, and shows two decimals with a degree sign, e.g. "45.00°".
        /// </summary>
        private void ezenergyMultimodeEditor_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)//CustomDisplayText
        {
          
            if (ezEnergyMultimodeEditor != null)
                if (ezEnergyMultimodeEditor.Text != "")
                {
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        if (ezEnergyMultimodeEditor.Text.Contains('.'))
                            ezEnergyMultimodeEditor.Text = ezEnergyMultimodeEditor.Text.Replace('.', ',');
                    }
                    else
                    {
                        if (ezEnergyMultimodeEditor.Text.Contains(","))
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

     
        #endregion

        #region helpers

        /// <summary>
        /// Rules for a new upper tolerance. 0 is always accepted. A value above the current UT
        /// simply raises it. A value below LT is rejected by restoring newVal to UT. Otherwise UT
        /// takes the value and any nonzero warning above it is pulled down, which keeps UW and LW
        /// at or below UT. LT is compared even when it is 0, so with LT 0 only negative values are
        /// rejected.
        /// </summary>
        void HandleUpperToleranceInput(ref double newVal, ref double upperTolerance, ref double upperWarning, ref double lowerWarning, ref double lowerTolerance)
        {
            if (newVal == 0)//값이 0인경우 
            {
                upperTolerance = newVal;
            }
            else if (newVal > upperTolerance)//주어진 값이 높은 값보다 높으면
            {
                upperTolerance = newVal;
            }
            else if (newVal < lowerTolerance)//낮은 값보다 낮으면
            {
                newVal = upperTolerance;
            }
            else
            {
                if (newVal < upperWarning && upperWarning != 0) upperWarning = newVal;
                if (newVal < lowerWarning && lowerWarning != 0) lowerWarning = newVal;

                upperTolerance = newVal;
            }
        }

        /// <summary>
        /// Rules for the upper warning. 0 is always accepted; otherwise the value is rejected if it
        /// is above UT, below LW or below LT. Each of these checks is skipped when that bound is 0,
        /// because &amp;&amp; binds tighter than ||, so each pair forms one test. A rejected value
        /// is restored to UW.
        /// </summary>
        void HandleUpperWarningInput(ref double newVal, ref double upperTolerance, ref double upperWarning, ref double lowerWarning, ref double lowerTolerance)
        {
            if (newVal == 0)
            {
                upperWarning = newVal;
            }
            else if (newVal > upperTolerance && upperTolerance != 0 || newVal < lowerWarning && lowerWarning != 0 || newVal < lowerTolerance && lowerTolerance != 0)
            {
                newVal = upperWarning;
            }
            else
                upperWarning = newVal;
        }
        /// <summary>
        /// Rules for the lower warning. 0 is always accepted. Otherwise the value is rejected if it
        /// is above a nonzero UT or UW, or below LT. LT is compared even when it is 0, so negative
        /// values are rejected in that case.
        /// </summary>
        void HandleLowerWarningInput(ref double newVal, ref double upperTolerance, ref double upperWarning, ref double lowerWarning, ref double lowerTolerance)
        {
            if (newVal == 0)
            {
                lowerWarning = newVal;
            }
            else if ((newVal > upperTolerance && upperTolerance != 0 || newVal > upperWarning && upperWarning != 0) || newVal < lowerTolerance)
            {
                newVal = lowerWarning;
            }
            else lowerWarning = newVal;
        }

        /// <summary>
        /// Rules for the lower tolerance. 0 is always accepted. A value below the current LT simply
        /// lowers it. A value above a nonzero UT is rejected by restoring newVal to LT. Otherwise
        /// LT takes the value and any nonzero warning below it is raised to it, which keeps UW and
        /// LW at or above LT.
        /// </summary>
        void HandleLowerToleranceInput(ref double newVal, ref double upperTolerance, ref double upperWarning, ref double lowerWarning, ref double lowerTolerance)
        {
            if (newVal == 0)
            {
                lowerTolerance = newVal;
            }
            else if (newVal < lowerTolerance)
            {
                lowerTolerance = newVal;
            }
            else if (newVal > upperTolerance && upperTolerance != 0)
            {
                newVal = lowerTolerance;
            }
            else
            {

                if (newVal > upperWarning && upperWarning != 0) upperWarning = newVal;
                if (newVal > lowerWarning && lowerWarning != 0) lowerWarning = newVal;

                lowerTolerance = newVal;
            }


        }

    
        /// <summary>
        /// Shows energy tolerances with two decimals and "J" with no space, so 12.5 is shown as
        /// "12.50J". Zero or a negative value is shown as "0 J", and empty text keeps the default
        /// display.
        /// </summary>
        private void ezenergyToleranceEditor_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            var spinEdit = (SpinEdit)sender;
            if (spinEdit != null)
                if (spinEdit.Text != "")
                {
                    // As in the radius display, the separator is normalised in the editor's own
                    // Text before parsing, so the stored text follows the current culture.
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        if (spinEdit.Text.Contains('.'))
                            spinEdit.Text = spinEdit.Text.Replace('.', ',');
                    }
                    else
                    {
                        if (spinEdit.Text.Contains(","))
                            spinEdit.Text = spinEdit.Text.Replace(',', '.');
                    }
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
        #endregion
    }
}
