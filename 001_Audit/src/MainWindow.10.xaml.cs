/*
 * Handles the operator's unit and mode choices for the EZPressure and EZEnergy devices, plus chart
 * upkeep. Each combobox handler maps the selected index to units or a mode and stores them in
 * App.SessionSettings. It then pushes them to every connected device of the matching type through
 * mainViewModel.Connect.Select(dev). Only devices whose status is Initialized are reconfigured,
 * with a spinner shown for a fixed second each. Most handlers then rebuild crosshair labels,
 * refresh the grid and charts, and reselect the graph tab that was open before. The remaining
 * members format the angle editor's text, map a device mode to a unit category, and redraw charts
 * when their data collections change.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Docking;
using DevExpress.Garsator.Docking.VisualElements;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Editors.Settings;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.Hardware;
using CalvoMex.Hardware.Interfaces;
using CalvoMex.Localization;
using CalvoMex.Properties;
using MahApps.Metro;
using MoreLinq;
using CalvoMex.Hardware.Modules;
using CalvoMex.Utility;
using System.ComponentModel.Design;
using System.Windows.Controls.Primitives;
using CalvoMex.Hardware.ThreeAxisInterface;
using System.Data.SqlClient;
using HASP;
using static Audit.ResultsData;
using CalvoMex.Message;
using CalvoMex.Vision;
using CalvoMex.Hardware.Lights;
using System.IO.Compression;
using System.Windows.Resources;
using System.Xml.Serialization;

namespace Audit
{
    public partial class MainWindow
    {

        private void ezenergyMaxAngleEditor_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            // With no editor or empty text the event is left unhandled, so the editor keeps its
            // default display.
            if (ezenergyMaxAngleEditor != null)
            {
                if (ezenergyMaxAngleEditor.Text != "")
                {
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        if (ezenergyMaxAngleEditor.Text.Contains('.'))
                            ezenergyMaxAngleEditor.Text = ezenergyMaxAngleEditor.Text.Replace('.', ',');
                    }
                    else
                    {
                        if (ezenergyMaxAngleEditor.Text.Contains(","))
                            ezenergyMaxAngleEditor.Text = ezenergyMaxAngleEditor.Text.Replace(',', '.');
                    }
                    // Only positive values get the formatted angle. Zero or a negative value
                    // displays as "0".
                    if (Convert.ToDouble(ezenergyMaxAngleEditor.Text) > 0)
                    {
                        e.DisplayText = Convert.ToDouble(ezenergyMaxAngleEditor.Text).ToString("N2") + "°";
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        e.DisplayText = "0";
                        e.Handled = true;
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// Reapplies the stored EZPressureMode to every EZPressure device; the combobox value
        /// itself is not read here. Devices are handled one after another, so each initialized
        /// device adds about a second before the next is reached. Because the handler is async
        /// void, the UI stays responsive during each delay.
        /// </summary>
        private async void ezpressureModeCombobox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {


            foreach (var dev in mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZPressure))
            {
                // SetMode is sent to every matching device whatever its status. Only
                // ConfigureDevice is limited to initialized devices.
                mainViewModel.Connect.Select(dev).SetMode(App.SessionSettings.EZPressureMode);

                if (dev.Status == InitializationStatus.Initialized)
                {
                    // ConfigureDevice is not awaited. The fixed 1000 ms delay is what keeps the
                    // spinner visible before it is turned off.
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(dev).ConfigureDevice();
                    await Task.Delay(1000);
                    EnableSpinnyGif(false);
                }
            }
        }

        /// <summary>
        /// Maps a device mode to the kind of unit it reports. One, Four and Ten give Energy, Two
        /// gives Force, and Three gives Speed. Every other mode, including Five and Six, falls to
        /// the default and also gives Speed.
        /// </summary>
        public ChangeDeviceUnits GetUnitsToChange(DeviceMode m)
        {
            ChangeDeviceUnits d;
            switch (m)
            {

                case DeviceMode.Four:
                case DeviceMode.One:
                    d = ChangeDeviceUnits.Energy;
                    break;

                case DeviceMode.Ten:
                    d = ChangeDeviceUnits.Energy;
                    break;

                case DeviceMode.Two:
                    d = ChangeDeviceUnits.Force;
                    break;

                case DeviceMode.Three:
                    d = ChangeDeviceUnits.Speed;
                    break;

                default:
                    {
                        d = ChangeDeviceUnits.Speed;
                        break;
                    }
            }

            return d;
        }




        /// <summary>
        /// Only shows the speed axis. The mode and unit changes for this combobox are made in its
        /// EditValueChanged handler.
        /// </summary>
        private void ezenergyModeCombobox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            speedAxis.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Index 0 to 3 selects mbar, Pascal, mmHg or mmH2O and sets the matching chart title. Any
        /// other index, such as -1 with nothing selected, changes neither, so the previously stored
        /// PressureUnits are pushed to the devices again.
        /// </summary>
        private async void ezpressureUnitsCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            switch (ezpressureUnitsCombobox.SelectedIndex)
            {
                case 0:
                    pressureTitle.Content = "Pressure (mbar)";
                    App.SessionSettings.PressureUnits = UnitsOfMeasurement.Millibar;
                    break;
                case 1:
                    pressureTitle.Content = "Pressure (Pascal)";
                    App.SessionSettings.PressureUnits = UnitsOfMeasurement.Pascal;
                    break;
                case 2:
                    pressureTitle.Content = "Pressure (mmHg)";
                    App.SessionSettings.PressureUnits = UnitsOfMeasurement.MillimeterOfMercury;
                    break;
                case 3:
                    pressureTitle.Content = "Pressure (mmH20)";
                    App.SessionSettings.PressureUnits = UnitsOfMeasurement.MillimeterOfWater;
                    break;
            }

            if (App.SessionSettings.EZPressureMode == DeviceMode.Two)
            {

                App.SessionSettings.PressureUnits = App.SessionSettings.PressureUnits;

            }

            // Units are sent before the mode on each pressure device, and both are sent before
            // ConfigureDevice applies them to initialized devices.
            foreach (var dev in mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZPressure))
            {
                mainViewModel.Connect.Select(dev).SetUnitsOfMeasurement(App.SessionSettings.PressureUnits);
                mainViewModel.Connect.Select(dev).SetMode(App.SessionSettings.EZPressureMode);

                if (dev.Status == InitializationStatus.Initialized)
                {
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(dev).ConfigureDevice();
                    await Task.Delay(1000);
                    EnableSpinnyGif(false);
                }
            }

            // Remembers the open graph tab, so it can be reselected after the charts and grid
            // below have been refreshed.
            var tempIndex = graphTabControl.SelectedIndex;

            // Every series in the pressure diagram is cast to LineSeries2D, so each must be one.
            // The label shows the series name, the pressure to two decimals with the new unit's
            // abbreviation, and the time argument in seconds.
            ezPressureChart.Diagram.Series.ForEach(s =>
                ((LineSeries2D)s).CrosshairLabelPattern = "{S}: Pressure = {V:#.00} " + Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits) +
                                                          " - Time: {A:#.00} sec");

            // Refreshes the grid and the pressure chart so values and labels appear in the new
            // units.
            measurementGrid.RefreshData();

            ezPressureChart.UpdateData();
            SetFocusedElementCB();
            UpdateCharts();

            // Reselects the remembered tab at Background priority, which ranks below input and
            // rendering work already queued by the refreshes above.
            System.Windows.Application.Current.Dispatcher.Invoke(() => (graphTabControl.SelectedItem = graphTabControl.Items[tempIndex]), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Index 0 sets Newton with mode One, and index 1 takes the stored force units with mode
        /// Four. Index 2 takes the stored speed units with mode Three, 3 sets Degree with mode
        /// Five, and 4 sets Newton with mode Six. Any other index keeps the previous units and
        /// mode.
        /// </summary>
        private async void ezenergyModeCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var sentEdit = (ComboBoxEdit)sender;
            switch (ezenergyModeCombobox.SelectedIndex)
            {

                case 0:
                    App.SessionSettings.EnergyUnits = UnitsOfMeasurement.Newton;
                    App.SessionSettings.EZEnergyMode = DeviceMode.One;
                    break;
                case 1:

                    App.SessionSettings.EnergyUnits = App.SessionSettings.EnergyForceUnits;

                    App.SessionSettings.EZEnergyMode = DeviceMode.Four;
                    break;
                case 2:

                    App.SessionSettings.EnergyUnits = App.SessionSettings.EnergySpeedUnits;

                    App.SessionSettings.EZEnergyMode = DeviceMode.Three;
                    break;
                case 3:

                    App.SessionSettings.EnergyUnits = UnitsOfMeasurement.Degree;
                    App.SessionSettings.EZEnergyMode = DeviceMode.Five;
                    break;
                case 4:
                    App.SessionSettings.EnergyUnits = UnitsOfMeasurement.Newton;
                    App.SessionSettings.EZEnergyMode = DeviceMode.Six;
                    break;

            }

            // Runs after both settings are stored, so it sees the newly chosen mode and units.
            SetToleranceValues();
            // Units and mode are sent to every EZEnergy device. Only initialized devices get the
            // extra mode-Six data and ConfigureDevice.
            foreach (var dev in mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZEnergy))
            {
                mainViewModel.Connect.Select(dev).SetUnitsOfMeasurement(App.SessionSettings.EnergyUnits);
                mainViewModel.Connect.Select(dev).SetMode(App.SessionSettings.EZEnergyMode);

                if (dev.Status == InitializationStatus.Initialized)
                {
                    EnableSpinnyGif(true);

                    // In mode Six the device additionally receives the angle base, both the speed
                    // and force units, and tolerances (called with false). All of these are sent
                    // before ConfigureDevice runs.
                    if (App.SessionSettings.EZEnergyMode == DeviceMode.Six)
                    {
                        mainViewModel.Connect.Select(dev).SetAngleforSpeed(App.SessionSettings.EzEnergyMmAngleBase);

                        mainViewModel.Connect.Select(dev).SendMultiUnits(App.SessionSettings.EnergySpeedUnits, App.SessionSettings.EnergyForceUnits);

                        mainViewModel.Connect.Select(dev).SendTolerances(false);
                    }



                    mainViewModel.Connect.Select(dev).ConfigureDevice();
                    await Task.Delay(1000);
                    EnableSpinnyGif(false);
                }


            }

            SetFocusedElementCB();
        }

        /// <summary>
        /// Index 0 to 2 selects Newtons, pounds or kilograms of force, updating both force titles
        /// and EnergyForceUnits.
        /// </summary>
        private async void ezenergyForceUnitsCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            switch (ezenergyForceUnitsCombobox.SelectedIndex)
            {
                case 0:
                    ezenergyForceTitle.Content = "Force(Newtons)";
                    forceTitle.Content = "Force(Newtons)";

                    App.SessionSettings.EnergyForceUnits = UnitsOfMeasurement.NewtonForce;
                    break;
                case 1:
                    ezenergyForceTitle.Content = "Force(lbs)";
                    forceTitle.Content = "Force(lbs)";

                    App.SessionSettings.EnergyForceUnits = UnitsOfMeasurement.PoundForce;
                    break;
                case 2:
                    ezenergyForceTitle.Content = "Force(kgs)";
                    forceTitle.Content = "Force(kgs)";

                    App.SessionSettings.EnergyForceUnits = UnitsOfMeasurement.KilogramForce;
                    break;
            }

            // With nothing selected, the titles are rebuilt from the stored force unit instead. A
            // stored MillimeterPerSecond selects the first item and shows Newtons, but the stored
            // unit itself is not changed within this call.
            if (ezenergyForceUnitsCombobox.SelectedIndex == -1)
            {
                switch (App.SessionSettings.EnergyForceUnits)
                {
                    case UnitsOfMeasurement.MillimeterPerSecond:
                        ezenergyForceUnitsCombobox.SelectedIndex = 0;
                        ezenergyForceTitle.Content = "Force(Newtons)";
                        forceTitle.Content = "Force(Newtons)";

                        break;

                    case UnitsOfMeasurement.NewtonForce:
                        ezenergyForceTitle.Content = "Force(Newtons)";
                        forceTitle.Content = "Force(Newtons)";
                        break;
                    case UnitsOfMeasurement.PoundForce:
                        ezenergyForceTitle.Content = "Force(lbs)";
                        forceTitle.Content = "Force(lbs)";

                        break;
                    case UnitsOfMeasurement.KilogramForce:
                        ezenergyForceTitle.Content = "Force(kgs)";
                        forceTitle.Content = "Force(kgs)";

                        break;
                }
            }

            // In mode Four the energy units follow the force units, keeping the same link the mode
            // handler sets for its index 1.
            if (App.SessionSettings.EZEnergyMode == DeviceMode.Four)
            {

                App.SessionSettings.EnergyUnits = App.SessionSettings.EnergyForceUnits;

            }

            foreach (var dev in mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZEnergy))
            {
                // Only the force units are sent here; the mode already on the device is not
                // resent.
                mainViewModel.Connect.Select(dev).SetUnitsOfMeasurement(App.SessionSettings.EnergyForceUnits);

                if (dev.Status == InitializationStatus.Initialized)
                {
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(dev).ConfigureDevice();
                    await Task.Delay(1000);
                    EnableSpinnyGif(false);
                }
            }

            // Rebuilds the crosshair labels so their precision and abbreviation match the new
            // force unit.
            SetChartCrossHairLabelPattern();

            var tempIndex = graphTabControl.SelectedIndex;

            // Stamps each existing force data item with the new unit before the charts below are
            // redrawn.
            foreach (var meas in mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData)
            {

                meas.ForceUnit = App.SessionSettings.EnergyForceUnits;


            }
            UpdateCharts();
            ezEnergyForceChart.UpdateData();
            ezenergyEnergyChart.UpdateData();
            ezenergyEnergyForceChart.UpdateData();


            measurementGrid.RefreshData();
            SetFocusedElementCB();
            System.Windows.Application.Current.Dispatcher.Invoke(() => (graphTabControl.SelectedItem = graphTabControl.Items[tempIndex]), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Index 0 to 3 selects mm/s, m/s, ft/s or degrees per second. Index 3 shows the mm/s
        /// titles, matching the mm/s abbreviation SetChartCrossHairLabelPattern uses for
        /// DegreePerSecond.
        /// </summary>
        private async void ezenergySpeedUnitsCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            switch (ezenergySpeedUnitsCombobox.SelectedIndex)
            {
                case 0:

                    ezenergySpeedTitle.Content = "Speed(mm/s)";
                    energySpeedTitle.Content = "Speed(mm/s)";


                    App.SessionSettings.EnergySpeedUnits = UnitsOfMeasurement.MillimeterPerSecond;
                    break;
                case 1:
                    ezenergySpeedTitle.Content = "Speed(m/s)";
                    energySpeedTitle.Content = "Speed(m/s)";

                    App.SessionSettings.EnergySpeedUnits = UnitsOfMeasurement.MeterPerSecond;
                    break;
                case 2:
                    ezenergySpeedTitle.Content = "Speed(ft/s)";
                    energySpeedTitle.Content = "Speed(ft/s)";

                    App.SessionSettings.EnergySpeedUnits = UnitsOfMeasurement.FootPerSecond;
                    break;
                case 3:

                    ezenergySpeedTitle.Content = "Speed(mm/s)";
                    energySpeedTitle.Content = "Speed(mm/s)";


                    App.SessionSettings.EnergySpeedUnits = UnitsOfMeasurement.DegreePerSecond;
                    break;
            }


            // With nothing selected only ezenergySpeedTitle is rebuilt from the stored speed unit;
            // energySpeedTitle keeps its current text.
            if (ezenergySpeedUnitsCombobox.SelectedIndex == -1)
            {
                switch (App.SessionSettings.EnergySpeedUnits)
                {
                    case UnitsOfMeasurement.MillimeterPerSecond:
                        ezenergySpeedTitle.Content = "Speed(mm/s)";
                        break;
                    case UnitsOfMeasurement.MeterPerSecond:
                        ezenergySpeedTitle.Content = "Speed(m/s)";
                        break;
                    case UnitsOfMeasurement.DegreePerSecond:
                        ezenergySpeedTitle.Content = "Speed(deg/s)";
                        break;
                    case UnitsOfMeasurement.FootPerSecond:
                        ezenergySpeedTitle.Content = "Speed(ft/s)";
                        break;
                }
            }
            // In mode Three the energy units follow the speed units, matching the mode handler's
            // index 2.
            if (App.SessionSettings.EZEnergyMode == DeviceMode.Three)
            {

                App.SessionSettings.EnergyUnits = App.SessionSettings.EnergySpeedUnits;

            }

            // Only the speed units are sent to each EZEnergy device, and only initialized devices
            // are reconfigured.
            foreach (var dev in mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZEnergy))
            {
                mainViewModel.Connect.Select(dev).SetUnitsOfMeasurement(App.SessionSettings.EnergySpeedUnits);

                if (dev.Status == InitializationStatus.Initialized)
                {
                    EnableSpinnyGif(true);

                    mainViewModel.Connect.Select(dev).ConfigureDevice();
                    await Task.Delay(1000);
                    EnableSpinnyGif(false);
                }
            }

            SetChartCrossHairLabelPattern();
            var tempIndex = graphTabControl.SelectedIndex;

            // Each existing speed data item receives the stored EzEnergyRaBase as its Radius and
            // the new speed unit before the charts are redrawn.
            foreach (var meas in mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData)
            {
                meas.Radius = App.SessionSettings.EzEnergyRaBase;
                meas.Unit = App.SessionSettings.EnergySpeedUnits;
            }




            UpdateCharts();
            ezEnergySpeedChart.UpdateData();
            ezenergyEnergyChart.UpdateData();
            ezenergyEnergyForceChart.UpdateData();

            measurementGrid.RefreshData();
            SetFocusedElementCB();
            System.Windows.Application.Current.Dispatcher.Invoke(() => (graphTabControl.SelectedItem = graphTabControl.Items[tempIndex]), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Force series show the raw value when the unit is NewtonForce and two decimals otherwise.
        /// Speed series show the raw value for mm/s and for degrees per second, which is labelled
        /// with the mm/s abbreviation. Any other speed unit gets three decimals, so 1.23456 m/s
        /// shows as 1.235 followed by the abbreviation.
        /// </summary>
        private void SetChartCrossHairLabelPattern()
        {
            if (App.SessionSettings.EnergyForceUnits == UnitsOfMeasurement.NewtonForce)
            {
                EFassumedclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                EFclosepointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                EFlowestclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                EFunclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                energyForceSeries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                averagedForceSeries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                
            }
            else
            {
                EFassumedclosedpointseries.CrosshairLabelPattern = "{S}: {V:F2} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                EFclosepointseries.CrosshairLabelPattern = "{S}: {V:F2} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                EFlowestclosedpointseries.CrosshairLabelPattern = "{S}: {V:F2} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                EFunclosedpointseries.CrosshairLabelPattern = "{S}: {V:F2} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                energyForceSeries.CrosshairLabelPattern = "{S}: {V:F2} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                averagedForceSeries.CrosshairLabelPattern = "{S}: {V:F2} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                
            }

            if (App.SessionSettings.EnergySpeedUnits == UnitsOfMeasurement.MillimeterPerSecond)
            {
                ESassumedclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESclosepointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESlowestclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESunclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                energySpeedSeries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                averageSpeedSeries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
            }
            else if (App.SessionSettings.EnergySpeedUnits == UnitsOfMeasurement.DegreePerSecond)
            {
                ESassumedclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(UnitsOfMeasurement.MillimeterPerSecond);
                ESclosepointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(UnitsOfMeasurement.MillimeterPerSecond);
                ESlowestclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(UnitsOfMeasurement.MillimeterPerSecond);
                ESunclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(UnitsOfMeasurement.MillimeterPerSecond);
                energySpeedSeries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(UnitsOfMeasurement.MillimeterPerSecond);
                averageSpeedSeries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(UnitsOfMeasurement.MillimeterPerSecond);
            }
            else
            {
                ESassumedclosedpointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESclosepointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESlowestclosedpointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESunclosedpointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                energySpeedSeries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                averageSpeedSeries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
            }
        }

        /// <summary>
        /// Redraws the speed chart whenever its data collection changes. UpdateData runs first, so
        /// both axes' automatic visible ranges are computed from the new points and undo any
        /// earlier zoom or pan.
        /// </summary>
        private void CurrentEZEnergySpeedGraphData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            ezEnergySpeedChart.UpdateData();
            ((XYDiagram2D)ezEnergySpeedChart.Diagram).ActualAxisX.ActualVisualRange.SetAuto();
            ((XYDiagram2D)ezEnergySpeedChart.Diagram).ActualAxisY.ActualVisualRange.SetAuto();

        }

        /// <summary>
        /// Same redraw for the force chart, with UpdateEnergyChartLines run between the data update
        /// and the axis reset.
        /// </summary>
        private void CurrentEZEnergyForceGraphData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            ezEnergyForceChart.UpdateData();

            UpdateEnergyChartLines();


            ((XYDiagram2D)ezEnergyForceChart.Diagram).ActualAxisX.ActualVisualRange.SetAuto();
            ((XYDiagram2D)ezEnergyForceChart.Diagram).ActualAxisY.ActualVisualRange.SetAuto();

        }

        /// <summary>
        /// Same redraw for the EZSpeed chart, with UpdateSpeedChartLines run before both axes
        /// return to automatic ranges.
        /// </summary>
        private void CurrentEZSpeedGraphData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            ezSpeedChart.UpdateData();

            UpdateSpeedChartLines();


            ((XYDiagram2D)ezSpeedChart.Diagram).ActualAxisX.ActualVisualRange.SetAuto();
            ((XYDiagram2D)ezSpeedChart.Diagram).ActualAxisY.ActualVisualRange.SetAuto();

        }



    }
}
