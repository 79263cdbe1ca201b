/*
 * Formats the measurement grid's cell text by column name and session units, and handles the
 * ribbon buttons and collection events around that grid. The display-text handler matches column
 * field names by substring. For energy-device columns it also looks up the row's
 * CompleteMeasurement in FilteredMeasurements by ListSourceIndex and formats the cell only when a
 * matching measurement is found. The three selection buttons move keyboard focus to the grid's
 * first focusable ancestor, ask the view model to change the selection, then refresh the grid.
 * StaticColumns is shared state: the toggle button flips it, and the collection-change handler
 * reads it to decide whether to clear grouping before refreshing and selecting a newly added row.
 */
using DevExpress.Garsator.Grid;
using System;
using System.Data.Entity;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Linq;
using Audit.Converters;
using CalvoMex.EZAnything.Data.Models;
using Audit.Data.ViewModels;
using CalvoMex.EZAnything.Data;
using DevExpress.Garsator.Charts;
using MoreLinq;
using System.Collections.Specialized;
using CalvoMex.EZAnything.Data.AppState;
using System.Windows.Threading;
using System.Windows.Controls;
using DevExpress.Garsator.Editors.Settings;
using MahApps.Metro;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Printing;
using DevExpress.DalratraPrinting;
using DevExpress.Garsator.Ribbon;
using DevExpress.Garsator.Editors;
using Audit.Drivers;
using Microsoft.Win32;
using Audit.Data;
using DevExpress.Garsator.Docking;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using Audit.UserControls;
using System.Data.Entity.Core.Mapping;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Only DisplayText is changed, never the cell value. Each block tests FieldName
        /// independently, so a column matching several blocks keeps the text of the last one. Any
        /// exception thrown here is swallowed, and the cell keeps whatever text it had before the
        /// throw.
        /// </summary>
        private void measurementGrid_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            try
            {
                // Speed values show no decimals in mm/s or in/s and three decimals in any other
                // unit. For example, 1234.4 in mm/s is shown as "1,234" followed by the unit
                // abbreviation, with the separator depending on culture.
                if (e.Column.FieldName.Contains("EZ Speed") && e.Value != null)
                {
                    if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement.MillimetersPerSecond || App.SessionSettings.SpeedUnits == UnitsOfMeasurement.InchesPerSecond)
                    {
                        e.DisplayText = $"{e.Value:n0} {Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits)}";
                    }
                    else
                    {
                        e.DisplayText = $"{e.Value:n3} {Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits)}";
                    }
                }

                // Peak pressure precision depends on the unit: psi gets one decimal, kPa none, and
                // every other pressure unit two.
                if (e.Column.FieldName.Contains("EZ Pressure") && e.Column.FieldName.Contains("Peak") && e.Value != null)
                {
                    if (App.SessionSettings.PressureUnits == UnitsOfMeasurement.PoundsPerSquareInch)
                    {
                        e.DisplayText = $"{e.Value:n1} {Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)}";
                    }
                    else if (App.SessionSettings.PressureUnits == UnitsOfMeasurement.Kilopascals)
                    {
                        e.DisplayText = $"{e.Value:n0} {Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)}";
                    }
                    else
                    {
                        e.DisplayText = $"{e.Value:n2} {Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)}";
                    }
                }

                // Vacuum columns follow the same precision rules as the peak columns above.
                if (e.Column.FieldName.Contains("EZ Pressure") && e.Column.FieldName.Contains("Vacuum") && e.Value != null)
                {
                    if (App.SessionSettings.PressureUnits == UnitsOfMeasurement.PoundsPerSquareInch)
                    {
                        e.DisplayText = $"{e.Value:n1} {Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)}";
                    }
                    else if (App.SessionSettings.PressureUnits == UnitsOfMeasurement.Kilopascals)
                    {
                        e.DisplayText = $"{e.Value:n0} {Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)}";
                    }
                    else
                    {
                        e.DisplayText = $"{e.Value:n2} {Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)}";
                    }
                }

                // Pressure time columns are always labelled in milliseconds with no decimals,
                // whatever the session units are.
                if (e.Column.FieldName.Contains("EZ Pressure") && e.Column.FieldName.Contains("Time") && e.Value != null)
                {
                    e.DisplayText = $"{e.Value:n0} {" ms"}";
                }

                // Energy columns are not formatted from the cell value alone. The row's
                // CompleteMeasurement is fetched by ListSourceIndex, and ElementAtOrDefault gives
                // null when the index is out of range. The cell is formatted only if a measurement
                // of the matching type and device has exactly this value.
                if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("EnergyMeas"))
                    if (e.Value != null)
                    {
                        var cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.ElementAtOrDefault(e.ListSourceIndex);
                        // The device label is "EZ ", the device type name without its first two
                        // characters, a space, then the serial. For DeviceType.EZEnergy it begins
                        // "EZ Energy ". It must equal the first 14 characters of the column's
                        // field name, and the raw value must match the cell by exact double
                        // equality.
                        var m = cm?.Measurements.FirstOrDefault(m =>
                                  $"EZ {m.EZDevice_Type.ToString().Substring(2)} {m.EZDevice_Serial.ToString()}" == e.Column.FieldName.Substring(0, 14) &&
                                  m.Type == MeasurementType.Energy && m.RawValue == (double)e.Value);
                        if(m!=null)
                        e.DisplayText = $"{e.Value:n2} {"J"}";
                    }

                if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Force"))
                    if (e.Value != null)
                    {
                        var cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.ElementAtOrDefault(e.ListSourceIndex);
                        // Force is compared after converting the raw value into the session's
                        // energy force units, so the cell must hold the converted number. Newtons
                        // are shown without decimals and other force units with two.
                        var m = cm?.Measurements.FirstOrDefault(m =>
                        $"EZ {m.EZDevice_Type.ToString().Substring(2)} {m.EZDevice_Serial.ToString()}" == e.Column.FieldName.Substring(0, 14) &&
                        m.Type == MeasurementType.Force && UnitConverters.ConvertForceUnits(m.RawValue, App.SessionSettings.EnergyForceUnits) == (double)e.Value);
                        if (m != null)
                        {
                            if (App.SessionSettings.EnergyForceUnits == UnitsOfMeasurement.Newtons)
                            {
                                e.DisplayText = $"{e.Value:n0} {Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits)}";
                            }
                            else
                            {
                                e.DisplayText = $"{e.Value:n2} {Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits)}";
                            }
                        }
                    }

                if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Speed"))
                    if (e.Value != null)
                    {
                        var cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.ElementAtOrDefault(e.ListSourceIndex);
                        // Linear and rotational speed are both accepted here. The first
                        // measurement that matches the device label decides which branch runs, and
                        // its value is not checked until inside that branch.
                        var m = cm?.Measurements.FirstOrDefault(m =>
                        $"EZ {m.EZDevice_Type.ToString().Substring(2)} {m.EZDevice_Serial.ToString()}" == e.Column.FieldName.Substring(0, 14) &&
                        (m.Type == MeasurementType.Speed || m.Type == MeasurementType.RotationalSpeed));
                        if (m != null && m.Type == MeasurementType.Speed)
                        {
                            // Linear speed is compared in converted units, but the text is built
                            // from m.ConvertedRawValue rather than e.Value. Precision follows the
                            // rule for the plain speed columns: none for mm/s and in/s, three
                            // decimals otherwise.
                            if (UnitConverters.ConvertSpeedUnits(m.RawValue, App.SessionSettings.EnergySpeedUnits) == (double)e.Value)
                            {
                                if (App.SessionSettings.EnergySpeedUnits == UnitsOfMeasurement.MillimetersPerSecond || App.SessionSettings.EnergySpeedUnits == UnitsOfMeasurement.InchesPerSecond)
                                {
                                    e.DisplayText = $"{m.ConvertedRawValue:n0} {Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits)}";
                                }
                                else
                                {
                                    e.DisplayText = $"{m.ConvertedRawValue:n3} {Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits)}";
                                }
                            }
                        }
                        else if (m != null && m.Type == MeasurementType.RotationalSpeed)
                        {
                            // Rotational speed is compared unconverted and always shown in deg/s
                            // with one decimal.
                            if (m.RawValue == (double)e.Value)
                                e.DisplayText = $"{m.RawValue:n1} {"deg/s"}";
                        }
                    }

                if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Angle"))
                    if (e.Value != null)
                    {
                        var cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.ElementAtOrDefault(e.ListSourceIndex);
                        // Angle measurements must equal the cell value exactly and are shown in
                        // degrees with one decimal.
                        var m = cm?.Measurements.FirstOrDefault(m =>
                        $"EZ {m.EZDevice_Type.ToString().Substring(2)} {m.EZDevice_Serial.ToString()}" == e.Column.FieldName.Substring(0, 14) &&
                        m.Type == MeasurementType.Angle && m.RawValue == (double)e.Value);
                        if (m != null)
                        e.DisplayText = $"{e.Value:n1} {"deg"}";
                    }

                // Kinetic columns use two decimals and take their unit abbreviation from
                // SpeedUnits.
                if (e.Column.FieldName.Contains("EZ Kinetic") && e.Value != null)
                {
                    e.DisplayText = $"{e.Value:n2} {Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits)}";
                }

                // TimeStamp, Vehicle and Location show the value's ToString(). A null value throws
                // here and is caught, leaving the text that was already set.
                if (e.Column.FieldName == "TimeStamp")
                    e.DisplayText = e.Value.ToString();

                if (e.Column.FieldName == "Vehicle") e.DisplayText = e.Value.ToString();

                if (e.Column.FieldName == "Location")
                    e.DisplayText = e.Value.ToString();
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// When static columns are off, this turns them on: grouping is cleared, every column is
        /// made visible, and the hint and Off glyph are set. When they are on, it only clears the
        /// flag and swaps the hint and glyph, leaving columns and grouping unchanged.
        /// </summary>
        private void autoUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            if (StaticColumns == false)
            {
                measurementGrid.ClearGrouping();
                measurementGrid.Columns.ForEach(c => c.Visible = true);
                ToggleAutoUpdateMeasurementsButton.Hint = "Shows only filtered columns in the measurements table";
                ToggleAutoUpdateMeasurementsButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/Toggle_Update_Off.png"));
                StaticColumns = true;
            }
            else
            {
                StaticColumns = false;
                ToggleAutoUpdateMeasurementsButton.Hint = "Shows all columns that have data in the measurements table";
                ToggleAutoUpdateMeasurementsButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/Toggle_Update_On.png"));
            }
        }

        private void selectAllMeasurements_Click(object sender, RoutedEventArgs e)
        {
            // Walks up from the grid's logical parent through the visual tree and focuses the
            // first focusable UIElement it finds. Keyboard focus therefore moves to an ancestor of
            // the grid before the selection changes, and the walk stops there.
            for (DependencyObject parent = measurementGrid.Parent; parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                var uiElement = parent as UIElement;
                if (uiElement != null && uiElement.Focusable)
                {
                    uiElement.Focus();
                    break;
                }
            }

            // The selection lives in the view model, so RefreshData is needed afterwards for the
            // grid to show the new state.
            mainViewModel.CompleteMeasurementsViewModel.SelectAllMeasurements();
            measurementGrid.RefreshData();
        }

        private void selectNoMeasurements_Click(object sender, RoutedEventArgs e)
        {
            // Same focus walk as in selectAllMeasurements_Click.
            for (DependencyObject parent = measurementGrid.Parent; parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                var uiElement = parent as UIElement;
                if (uiElement != null && uiElement.Focusable)
                {
                    uiElement.Focus();
                    break;
                }
            }

            // Clears the selection in the view model, then refreshes so the rows redraw.
            mainViewModel.CompleteMeasurementsViewModel.DeselectAllMeasurements();
            measurementGrid.RefreshData();
        }

        private void invertSelectedMeasurements_Click(object sender, RoutedEventArgs e)
        {
            // Same focus walk as the other selection buttons.
            for (DependencyObject parent = measurementGrid.Parent; parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                var uiElement = parent as UIElement;
                if (uiElement != null && uiElement.Focusable)
                {
                    uiElement.Focus();
                    break;
                }
            }

            // Flips each row's selection in the view model before the grid refresh.
            mainViewModel.CompleteMeasurementsViewModel.InvertSelectedMeasuremetns();
            measurementGrid.RefreshData();
        }
        /// <summary>
        /// Nothing here is awaited, so the whole handler runs in one pass. When static columns are
        /// on, grouping is cleared before the refresh.
        /// </summary>
        private async void FilteredMeasurements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (StaticColumns == true)
            {
                measurementGrid.ClearGrouping();
            }

            // Dispatcher.Invoke at Send priority refreshes the grid synchronously, so the new item
            // is present in the grid before it is selected below.
            Application.Current.Dispatcher.Invoke(() => measurementGrid.RefreshData(), DispatcherPriority.Send);

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems.Count > 0)
                {
                    // Only the first added item is selected, even when several are added at once.
                    measurementGrid.SelectedItem = e.NewItems[0];

                    Console.WriteLine();

                    var cm = (CompleteMeasurement)e.NewItems[0];
                    // A measurement set with no measurements returns here. That skips the tab
                    // changes, the row focus, the startup reset and the final refresh.
                    if (cm.Measurements.Count == 0)
                        return;
                    // The device type is taken from the first measurement only.
                    var dt = cm.Measurements.FirstOrDefault().EZDevice_Type;
                    switch (dt)
                    {
                        // Energy devices in Advanced mode reveal the speed and force graph tabs.
                        // Standard mode, force and speed devices leave the tabs unchanged, and
                        // nothing here hides them again.
                        case DeviceType.EZEnergy:
                            if (App.SessionSettings.EZEnergyMode == DeviceMode.Standard)
                                break;
                            if (App.SessionSettings.EZEnergyMode == DeviceMode.Advanced)
                            {
                                energyspeedgraphtab.Visibility = Visibility.Visible;
                                energyforcegraphtab.Visibility = Visibility.Visible;
                            }

                            break;
                        case DeviceType.EZForce:
                            break;
                        case DeviceType.EZSpeed:
                            break;
                    }

                    // Moves the table view's focused row to the first selected handle. startup is
                    // cleared the first time an added row reaches this point.
                    if (measurementGrid.GetSelectedRowHandles().Length > 0)
                        measurementTableView.MoveFocusedRow(measurementGrid.GetSelectedRowHandles()[0]);
                    if (startup) startup = false;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
            }

            // This second refresh runs for Remove and every other action too, as well as after an
            // Add selects its new row.
            measurementGrid.RefreshData();
        }
    }
}
