/*
 * Formats the measurement grid's cell text and handles the buttons and list events that change
 * which measurement rows are shown and selected. The display-text handler reads the session's unit
 * settings. For several energy, gyro and pinch columns, it looks the row up again in the view
 * model's filtered measurements to confirm the cell belongs to that device and measurement type
 * before formatting it. The select, deselect and invert handlers move keyboard focus off the grid,
 * change selection in the view model, then refresh the grid so it re-reads that state. When
 * measurements are added, the grid selects and focuses the first new one, may reveal the energy
 * graph tabs, and refreshes, while the StaticColumns flag toggled by the auto-update button
 * decides whether grouping is cleared on every list change.
 */
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Grid;
using CalvoMex.EZAnything.Data;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Audit.Converters;
using Audit.Data.ViewModels;
using MoreLinq;
using CalvoMex.EZAnything.Data.Models;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Sets e.DisplayText for each cell from its column's FieldName and the current unit
        /// settings, and a cell that matches no block keeps the grid's default text. The blocks are
        /// separate ifs rather than an else chain, so if one field name matched several blocks, the
        /// last one would decide the text. The "n" format specifiers use the current culture; under
        /// en-US, 1234.5 becomes "1,235" with n0 and "1,234.50" with n2.
        /// </summary>
        private void measurementGrid_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Any exception is swallowed and leaves whatever DisplayText was already set. Examples
            // are a field name shorter than 14 characters in the Substring calls, or a cell value
            // that is not a boxed double at a (double) unboxing cast.
            try
            {
                // Show blank instead of zeros for measurement data
                if (e.Value == null || e.Value.ToString() == "0")
                {
                    // Both null and any value whose text is exactly "0" show as blank, and the
                    // return skips every block below, so each of them sees a non-null value.
                    e.DisplayText = "";
                    return;
                }

                // Speed data is formatted depending on the units selected
                if (e.Column.FieldName.Contains("EZ Speed") && e.Value != null)
                {
                    // Speed in miles or kilometres per hour shows no decimals, and every other
                    // speed unit shows three, each followed by the unit abbreviation.
                    if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement_Legacy.Miles_per_hr || App.SessionSettings.SpeedUnits == UnitsOfMeasurement_Legacy.KM_per_hr)
                    {
                        e.DisplayText = string.Format("{0:n0} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits));
                    }
                    else { e.DisplayText = string.Format("{0:n3} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits)); }
                }

                // Pressure peak data is formatted depending on the units selected
                if (e.Column.FieldName.Contains("EZ Pressure") && e.Column.FieldName.Contains("Peak") && e.Value != null)
                {
                    // Bar gets one decimal, kPa none, and any other pressure unit two; the vacuum
                    // block below applies the same rule.
                    if (App.SessionSettings.PressureUnits == UnitsOfMeasurement_Legacy.Bar)
                    {
                        e.DisplayText = string.Format("{0:n1} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits));
                    }
                    else if (App.SessionSettings.PressureUnits == UnitsOfMeasurement_Legacy.kPa)
                    {
                        e.DisplayText = string.Format("{0:n0} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits));
                    }
                    else { e.DisplayText = string.Format("{0:n2} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)); }
                }

                // Pressure vacuum data is formatted depending on the units selected
                if (e.Column.FieldName.Contains("EZ Pressure") && e.Column.FieldName.Contains("Vacuum") && e.Value != null)
                {
                    if (App.SessionSettings.PressureUnits == UnitsOfMeasurement_Legacy.Bar)
                    {
                        e.DisplayText = string.Format("{0:n1} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits));
                    }
                    else if (App.SessionSettings.PressureUnits == UnitsOfMeasurement_Legacy.kPa)
                    {
                        e.DisplayText = string.Format("{0:n0} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits));
                    }
                    else { e.DisplayText = string.Format("{0:n2} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)); }
                }

                // Pressure time data is formatted to an integer and has ms added
                if (e.Column.FieldName.Contains("EZ Pressure") && e.Column.FieldName.Contains("Time") && e.Value != null)
                {
                    e.DisplayText = string.Format("{0:n0} {1}", e.Value, " ms");
                }

                // Energy measurement data is formatted to 2 digits and has J (joule) abreviation added
                if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("EnergyMeas") &&
                    (e.Value != null))
                {
                    // The row is found by the grid's list source index in FilteredMeasurements,
                    // which relies on that list being the grid's source in the same order. An
                    // index out of range gives null, and the cell keeps its default text.
                    var currentCompleteMeasurement = mainViewModel.CompleteMeasurementsViewModel.
                        FilteredMeasurements.ElementAtOrDefault(e.ListSourceIndex);
                    // The column's first 14 characters must equal "EZ ", the device type name
                    // minus its first two characters, a space and the serial. For
                    // DeviceType.EZEnergy that prefix is "EZ Energy " (10 characters), so a match
                    // needs a four-character serial. The raw value must also equal the cell value
                    // exactly for the J suffix to be applied.
                    var energyMeasurement =
                        currentCompleteMeasurement?.Measurements.FirstOrDefault(m =>
                            "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == e.Column.FieldName.Substring(0, 14) &&
                            m.Type == MeasurementType.EnergyMeas && m.RawValue == (double)e.Value);
                    if (energyMeasurement != null)
                    {
                        e.DisplayText = string.Format("{0:n2} {1}", e.Value, "J");
                    }
                }

                // Energy force measurement is formatted to an integer if selected units are kgs
                // Otherwise it is formatted to 2 digits and has unit abreviation added
                if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Force") && e.Value != null)
                {
                    var currentCompleteMeasurement = mainViewModel.CompleteMeasurementsViewModel.
                        FilteredMeasurements.ElementAtOrDefault(e.ListSourceIndex);
                    // The cell value is compared with the raw value after
                    // UnitConverters.ConvertEZEnergyForceUnits, not with the raw value itself, and
                    // the match still needs exact double equality.
                    var energyForceMeasurement =
                        currentCompleteMeasurement?.Measurements.FirstOrDefault(m =>
                            "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == e.Column.FieldName.Substring(0, 14) &&
                            m.Type == MeasurementType.EnergyForce && UnitConverters.ConvertEZEnergyForceUnits(m.RawValue) == (double)e.Value);
                    if (energyForceMeasurement != null)
                    {
                        // kgf shows no decimals, and any other force unit shows two.
                        if (App.SessionSettings.EnergyForceUnits == UnitsOfMeasurement_Legacy.kgf)
                        {
                            e.DisplayText = string.Format("{0:n0} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits));
                        }
                        else { e.DisplayText = string.Format("{0:n2} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits)); }
                    }
                }

                // Energy speed measurement is formatted depending on the units selected
                if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Speed") &&
                    (e.Value != null))
                {
                    var currentCompleteMeasurement = mainViewModel.CompleteMeasurementsViewModel.
                        FilteredMeasurements.ElementAtOrDefault(e.ListSourceIndex);
                    // Unlike the other energy lookups, this one matches only the device prefix and
                    // the EnergySpeed type, not the value. Any such measurement in the row
                    // therefore enables the formatting.
                    var energyForceMeasurement =
                        currentCompleteMeasurement?.Measurements.FirstOrDefault(m =>
                            "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == e.Column.FieldName.Substring(0, 14) &&
                             m.Type == MeasurementType.EnergySpeed);
                    if (energyForceMeasurement != null)
                    {
                        // Miles per hour gets no decimals, km/h one, and any other speed unit
                        // three.
                        switch (App.SessionSettings.EnergySpeedUnits)
                        {
                            case UnitsOfMeasurement_Legacy.Miles_per_hr:
                                e.DisplayText = string.Format("{0:n0} {1}", e.Value,
                                    Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits));
                                break;
                            case UnitsOfMeasurement_Legacy.KM_per_hr:
                                e.DisplayText = string.Format("{0:n1} {1}", e.Value,
                                    Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits));
                                break;
                            default:
                                e.DisplayText = string.Format("{0:n3} {1}", e.Value,
                                    Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits));
                                break;
                        }
                    }
                }

                // Energy angle measurement data is formatted to 1 digit and has deg added
                if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Angle") &&
                    (e.Value != null))
                {
                    var currentCompleteMeasurement = mainViewModel.CompleteMeasurementsViewModel.
                        FilteredMeasurements.ElementAtOrDefault(e.ListSourceIndex);
                    // Uses the same rule as the energy measurement lookup: device prefix,
                    // EnergyAngle type and an exactly equal raw value.
                    var AngMeasurement =
                        currentCompleteMeasurement?.Measurements.FirstOrDefault(m =>
                            "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == e.Column.FieldName.Substring(0, 14) && m.Type == MeasurementType.EnergyAngle && m.RawValue == (double)e.Value);
                    if (AngMeasurement != null)
                    {
                        e.DisplayText = string.Format("{0:n1} {1}", e.Value, "deg");
                    }
                }

                // Energy gap measurement data is formatted to 2 digitis and has J added
                if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Gap") && e.Value != null)
                {
                    // Gap cells are formatted without any row lookup.
                    e.DisplayText = string.Format("{0:n2} {1}", e.Value, "J");
                }

                // Next gen gyro measurement data is formatted depending on the units selected
                if (e.Column.FieldName.Contains("Next Gen") && e.Value != null)
                {
                    var currentCompleteMeasurement = mainViewModel.CompleteMeasurementsViewModel.
                        FilteredMeasurements.ElementAtOrDefault(e.ListSourceIndex);
                    // Takes the first NextGenGyro EnergyMeas measurement in the row whose raw
                    // value exactly equals the cell, whichever "Next Gen" column is being drawn.
                    // The text shows that measurement's RawValue, which equals the cell value.
                    var nextGenMeasurement =
                        currentCompleteMeasurement?.Measurements.FirstOrDefault(m =>
                            m.EZDevice_Type == DeviceType.NextGenGyro && m.Type == MeasurementType.EnergyMeas &&
                            m.RawValue == (double)e.Value);
                    if (nextGenMeasurement != null)
                    {
                        e.DisplayText = string.Format("{0:n2} {1}", nextGenMeasurement.RawValue, Utility.GetUnitAbbrevation(App.SessionSettings.NextGenGyroUnits));
                    }
                }

                // EZ pinch measurement data is formatted depending on the units selected
                if (e.Column.FieldName.Contains("EZ Pinch") && e.Value != null)
                {
                    var currentCompleteMeasurement = mainViewModel.CompleteMeasurementsViewModel.
                        FilteredMeasurements.ElementAtOrDefault(e.ListSourceIndex);
                    // Follows the same pattern as the gyro lookup, but for PinchForceGage devices,
                    // and formats with the pinch force units.
                    var nextGenMeasurement =
                        currentCompleteMeasurement?.Measurements.FirstOrDefault(m =>
                            m.EZDevice_Type == DeviceType.PinchForceGage && m.Type == MeasurementType.EnergyMeas &&
                            m.RawValue == (double)e.Value);
                    if (nextGenMeasurement != null)
                    {
                        e.DisplayText = string.Format("{0:n2} {1}", nextGenMeasurement.RawValue, Utility.GetUnitAbbrevation(App.SessionSettings.PinchForceUnits));
                    }
                }

                // EZ kinetic measurement data is formatted depending on the units selected
                if (e.Column.FieldName.Contains("EZ Kinetic") && e.Value != null)
                {
                    // Kinetic values are shown with two decimals and the session's speed unit
                    // abbreviation.
                    e.DisplayText = string.Format("{0:n2} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits));
                }

                // Timestamp is shown with its default ToString format
                if (e.Column.FieldName == "TimeStamp")
                {
                    // Timestamp, Vehicle and Location show the value's ToString; e.Value cannot be
                    // null here because of the early return above.
                    e.DisplayText = e.Value.ToString();
                }

                // Vehcile and location data is displayed as is
                if (e.Column.FieldName == "Vehicle")
                {
                    e.DisplayText = e.Value.ToString();
                }
                if (e.Column.FieldName == "Location")
                {
                    e.DisplayText = e.Value.ToString();
                }

            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Flips StaticColumns. Turning it on clears any grouping and makes every grid column
        /// visible. Turning it off changes only the button's hint and glyph, leaving column
        /// visibility as it was.
        /// </summary>
        private void autoUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            if (StaticColumns == false)
            {
                measurementGrid.ClearGrouping();
                measurementGrid.Columns.ForEach(c => c.Visible = true);
                ToggleAutoUpdateMeasurementsButton.Hint = "Shows only filtered columns in the measurements table";
                // The glyphs load from the application's Resources folder through pack URIs, so
                // the images must be compiled into this assembly as resources.
                ToggleAutoUpdateMeasurementsButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/Toggle_Update_Off.png", UriKind.Absolute));
                StaticColumns = true;
            }
            else
            {
                StaticColumns = false;
                ToggleAutoUpdateMeasurementsButton.Hint = "Shows all columns that have data in the measurements table";
                ToggleAutoUpdateMeasurementsButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/Toggle_Update_On.png", UriKind.Absolute));
            }
        }

        /// <summary>
        /// Walks up from the grid's parent to the first focusable UIElement and focuses it, so
        /// focus leaves the grid before the selection changes; if no ancestor is focusable, focus
        /// is left alone. The view model then selects every measurement, and RefreshData makes the
        /// grid re-read the selection state. The deselect and invert handlers below follow the same
        /// order.
        /// </summary>
        private void selectAllMeasurements_Click(object sender, RoutedEventArgs e)
        {
            {
                for (System.Windows.DependencyObject reference = measurementGrid.Parent; reference != null; reference = VisualTreeHelper.GetParent(reference))
                {
                    if (reference is UIElement element)
                    {
                        if (element.Focusable)
                        {
                            element.Focus();
                            break;
                        }
                    }
                }

                mainViewModel.CompleteMeasurementsViewModel.SelectAllMeasurements();
                measurementGrid.RefreshData();
            }
        }

        private void selectNoMeasurements_Click(object sender, RoutedEventArgs e)
        {
            {
                for (System.Windows.DependencyObject reference = measurementGrid.Parent; reference != null; reference = VisualTreeHelper.GetParent(reference))
                {
                    if (reference is UIElement element)
                    {
                        if (element.Focusable)
                        {
                            element.Focus();
                            break;
                        }
                    }
                }

                // After the same focus step, every measurement is deselected.
                mainViewModel.CompleteMeasurementsViewModel.DeselectAllMeasurements();
                measurementGrid.RefreshData();
            }
        }

        private void invertSelectedMeasurements_Click(object sender, RoutedEventArgs e)
        {
            {
                for (System.Windows.DependencyObject reference = measurementGrid.Parent; reference != null; reference = VisualTreeHelper.GetParent(reference))
                {
                    if (reference is UIElement element)
                    {
                        if (element.Focusable)
                        {
                            element.Focus();
                            break;
                        }
                    }
                }

                // After the same focus step, the view model flips each measurement's selection.
                mainViewModel.CompleteMeasurementsViewModel.InvertSelectedMeasuremetns();
                measurementGrid.RefreshData();
            }
        }

        /// <summary>
        /// Runs on every change to the filtered measurement list. Grouping is cleared first
        /// whenever StaticColumns is on. Only Add actions do further work, and only with the first
        /// new item.
        /// </summary>
        private async void FilteredMeasurements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.StaticColumns == true)
            {
                measurementGrid.ClearGrouping();
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems.Count > 0)
                {
                    // The first new item becomes the grid's selected item and is cast to
                    // CompleteMeasurement; the cast throws if the list holds any other type.
                    measurementGrid.SelectedItem = e.NewItems[0];
                    Console.WriteLine();
                    var cm = (CompleteMeasurement)e.NewItems[0];
                    // An added set with no measurements returns here, which also skips the grid
                    // refresh at the end of the method.
                    if (cm.Measurements.Count==0) return;
                    // Only the device type of the first measurement decides the case below.
                    var dt = cm.Measurements.FirstOrDefault().EZDevice_Type;
                    switch (dt)
                    {
                        case DeviceType.EZEnergy:
                            // Only an EZEnergy measurement in SingleMeasurement mode reveals the
                            // speed and force graph tabs. Range mode and the other device types
                            // leave tab visibility as it is, and nothing in this method hides the
                            // tabs again.
                            if (App.SessionSettings.EZEnergyMode == DeviceMode.Range)
                            {
                                // do nothing
                            }
                            else if (App.SessionSettings.EZEnergyMode == DeviceMode.SingleMeasurement)
                            {
                                energyspeedgraphtab.Visibility = Visibility.Visible;
                                energyforcegraphtab.Visibility = Visibility.Visible;
                            }
                            break;
                        case DeviceType.SpeedGage:
                            break;
                        case DeviceType.KineticMeasurement:
                            break;
                    }

                    // When the grid has a selection, the focused row moves to the first selected
                    // row handle, so focus follows the newly selected item.
                    if (measurementGrid.GetSelectedRowHandles().Length != 0)
                    {
                        measurementTableView.MoveFocusedRow(measurementGrid.GetSelectedRowHandles()[0]);
                    }

                    // The startup flag is cleared by the first added set that has measurements.
                    if (startup) startup = false;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
            }

            // Dispatcher.Invoke at Send, the highest dispatcher priority, runs the refresh ahead
            // of other queued work and blocks until it finishes; this happens for Add, Remove and
            // every other action.
            Application.Current.Dispatcher.Invoke(() =>
            {
                measurementGrid.RefreshData();
            }, System.Windows.Threading.DispatcherPriority.Send);
        }

      
    }
}
