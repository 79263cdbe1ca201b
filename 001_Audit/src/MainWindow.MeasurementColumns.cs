/*
 * Rebuilds the measurement grid's columns from the currently filtered measurements, adding any
 * column that is missing and switching hidden ones back on. No step in this method hides an
 * existing column. A thread-pool task only queues the work on the UI dispatcher. There the work
 * fixes the delete column at the front, makes sure a set of row-bound columns exists, and then
 * walks the distinct devices found in the measurements. For each device, a switch on its type
 * decides which value columns, gap columns and curve columns it gets and which of them are shown,
 * depending on the kinds of measurements in the filter. The populating field stays set for the
 * whole pass, and FinishedFiltering is raised with a CheckGap event just before the field is
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Effects;
using Audit.Data.Events;
using DevExpress.Mvvm.UI;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using MoreLinq;

namespace Audit
{
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// The returned task finishes once the column work has been queued on the dispatcher, not
        /// once that work has run, so awaiting it does not mean the columns are updated yet. Every
        /// visibility decision below re-reads FilteredMeasurements when the queued delegate runs,
        /// so all decisions see the collection as it is at that moment, not as it was when this
        /// method was called.
        /// </summary>
        private Task PopulateMeasurementColumns()
        {
            // The pool thread does nothing but queue the delegate. The grid and its columns are
            // WPF objects, and WPF objects may only be touched on the dispatcher thread that owns
            // them.
            return Task.Run(() =>
            {
                // BeginInvoke returns without waiting, so everything in this delegate runs later
                // on the UI thread. The empty argument array matches the delegate, which takes no
                // parameters.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Set before any column changes and cleared only at the very end, after
                    // FinishedFiltering has been raised. Anything that reads populating sees it
                    // set for the whole rebuild, including while the event's handlers run.
                    populating = true;

                    (measurementGrid.Columns.GetColumnByName("colDelete")).VisibleIndex = 0;
                    // Each entry holds the serial, the device type and a display name. The display
                    // name becomes either the whole FieldName or the FieldName prefix of that
                    // device's columns, and every later lookup for the device depends on it.
                    var devices = new List<Tuple<string, DeviceType, string>>();
                    // Walks every measurement in every filtered row. With no filtered rows the
                    // list stays empty, and only the fixed columns below are ensured; no device
                    // columns are added or revealed.
                    foreach (var fmeasure in mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements)
                    {
                        foreach (var measure in fmeasure.Measurements)
                        {
                            // The display name drops the first two characters of the enum name and
                            // puts EZ in front. For example, type EZTorqueLite with serial 1234
                            // gives EZ TorqueLite 1234, and that device's columns become EZ
                            // TorqueLite 1234EnergyMeas, EZ TorqueLite 1234Force, and so on.
                            var device = Tuple.Create(measure.EZDevice_Serial, measure.EZDevice_Type, "EZ " + measure.EZDevice_Type.ToString().Substring(2) + " " + measure.EZDevice_Serial);
                            // Tuple equality compares all three items by value, so a device that
                            // appears in many measurements is stored once, in the order it was
                            // first met.
                            if (!devices.Contains(device))
                            {
                                devices.Add(device);
                            }
                        }
                    }

                    // Each fixed column is added only when no column with its FieldName exists, so
                    // repeated calls leave these columns alone. VisibleIndex is read as the column
                    // count before the add, which places the new column after all existing ones.
                    // For example, with eight columns present, the new column gets index 8. Status
                    // is bound to the row's ClosedStatus property and cannot be edited.
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"ClosedStatus") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn
                        {
                            Header = "Status",
                            FieldName = "ClosedStatus",
                            ReadOnly = true,
                            UnboundType = DevExpress.Data.UnboundColumnType.Bound,
                            Visible = true,
                            Width = 50,
                            AllowEditing = DevExpress.Utils.DefaultBoolean.False,
                            VisibleIndex = measurementGrid.Columns.Count,
                        });
                    }

                    // Selected is the only fixed column that users can edit. It is bound to the
                    // row's IsSelected property and cannot be resized.
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"IsSelected") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn
                        {
                            Header = "Selected",
                            FieldName = "IsSelected",
                            ReadOnly = false,
                            UnboundType = DevExpress.Data.UnboundColumnType.Bound,
                            Visible = true,
                            AllowEditing = DevExpress.Utils.DefaultBoolean.True,
                            Width = 55,
                            AllowResizing = DevExpress.Utils.DefaultBoolean.False,
                            VisibleIndex = measurementGrid.Columns.Count,
                        });
                    }

                    // Time is bound to the row's TimeStamp property and is read-only.
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "TimeStamp") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn
                        {
                            Header = "Time",
                            FieldName = "TimeStamp",
                            ReadOnly = true,
                            UnboundType = DevExpress.Data.UnboundColumnType.Bound,
                            Visible = true,
                            AllowEditing = DevExpress.Utils.DefaultBoolean.False,
                            Width = 100,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );

                        // The cell template is set only right after the column is created, so an
                        // existing TimeStamp column keeps whatever template it already has.
                        // FindResource throws if DateTimeCellTemplate cannot be found from this
                        // window.
                        measurementGrid.Columns.First(c => c.FieldName == @"TimeStamp").CellTemplate = (DataTemplate)FindResource("DateTimeCellTemplate");
                    }

                    // Date is a separate bound column with the same width and read-only settings
                    // as Time.
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"Date") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn
                        {
                            Header = "Date",
                            FieldName = "Date",
                            ReadOnly = true,
                            UnboundType = DevExpress.Data.UnboundColumnType.Bound,
                            Visible = true,
                            AllowEditing = DevExpress.Utils.DefaultBoolean.False,
                            Width = 100,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );
                    }

                    // Vehicle, Location, Vin and Description follow the same pattern: bound,
                    // read-only and printable, with Width left at the grid's default.
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"Vehicle") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn
                        {
                            AllowPrinting = true,
                            Header = "Vehicle",
                            FieldName = "Vehicle",
                            ReadOnly = true,
                            UnboundType = DevExpress.Data.UnboundColumnType.Bound,
                            Visible = true,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );

                    }
                    // Like every column here, Location's position comes from the column count at
                    // the moment it was first created, so the column order reflects the creation
                    // order across passes.
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"Location") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn
                        {
                            AllowPrinting = true,
                            Header = "Location",
                            FieldName = "Location",
                            ReadOnly = true,
                            UnboundType = DevExpress.Data.UnboundColumnType.Bound,
                            Visible = true,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );

                    }

                    // Vin is bound to the row's Vin property.
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"Vin") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn
                        {
                            AllowPrinting = true,
                            Header = "Vin",
                            FieldName = "Vin",
                            ReadOnly = true,
                            UnboundType = DevExpress.Data.UnboundColumnType.Bound,
                            Visible = true,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );

                    }
                    // Description is the last fixed column. On the first pass, every per-device
                    // column is appended after it.
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"Description") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn
                        {
                            AllowPrinting = true,
                            Header = "Description",
                            FieldName = "Description",
                            ReadOnly = true,
                            UnboundType = DevExpress.Data.UnboundColumnType.Bound,
                            Visible = true,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );

                    }

                    // The display name is built from type and serial, so each device is handled
                    // once, in the order it was first met during the scan above.
                    foreach (var device in devices.DistinctBy(m => m.Item3))
                    {
                        // This test looks for a column named exactly after the device. Only the
                        // EZStakeIND and ForcePod cases create such a column. EZTorqueLite and
                        // EZStakeMagLite name their columns with suffixes, so for those types the
                        // test finds nothing on every call, and the switch relies on its own
                        // checks to avoid adding duplicates.
                        if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3) == null)
                        {
                            // Each case decides the columns for one device type. Which measurement
                            // types are present in the filter decides which of those columns are
                            // shown.
                            switch (device.Item2)
                            {
                                // An EZTorqueLite device gets four value columns, an optional Gap
                                // column, and the shared HasCurveData and ShowCurve columns.
                                case DeviceType.EZTorqueLite:
                                    // This test looks at measurements from every device, not just
                                    // this one. One torque gap measurement anywhere in the filter
                                    // gives each EZTorqueLite device its own Gap column; for
                                    // example, two such devices and a single gap reading produce
                                    // two Gap columns.
                                    if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.Torque && m.IsGapMeasurement)))
                                    {
                                        // An existing Gap column is made visible instead of being
                                        // added again. If gap measurements later leave the filter,
                                        // the column stays visible.
                                        if (measurementGrid.Columns.FirstOrDefault(x => x.FieldName == device.Item3 + "Gap") == null)
                                        {
                                            measurementGrid.Columns.Add(new GridColumn
                                            {
                                                AllowPrinting = true,
                                                Tag = device.Item3,
                                                Header = @"Energy (" + device.Item1 + @") Gap",
                                                FieldName = device.Item3 + "Gap",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count,
                                            }
                                            );

                                        }
                                        else
                                        {
                                            // The check just above found this column, so the
                                            // lookup here returns it.
                                            measurementGrid.Columns.FirstOrDefault(x => x.FieldName == device.Item3 + "Gap").Visible = true;
                                        }
                                    }

                                    // The four value columns are always created together on the
                                    // same pass, so if any one exists, all four do. The else
                                    // branch relies on this, because it looks the columns up with
                                    // First, which throws when a column is missing.
                                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3 + "EnergyMeas") == null
                                        && measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3 + "Force") == null
                                        && measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3 + "Speed") == null
                                        && measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3 + "Angle") == null)
                                    {
                                        // Torque measurements from this device, matched by both
                                        // type and serial, decide whether EnergyMeas is shown.
                                        // Without any, the column is still created but hidden, so
                                        // later passes can reveal it instead of adding it.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.Torque && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)))
                                        {
                                            // The Decimal unbound type makes this an unbound
                                            // decimal column, so FieldName names the column rather
                                            // than a property on the row. Tag carries the device's
                                            // display name.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {
                                                Tag = device.Item3,
                                                Header = @"E-Energy (" + device.Item1 + @")",
                                                FieldName = device.Item3 + "EnergyMeas",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count,
                                            }
                                            );

                                        }
                                        else
                                        {

                                            // The hidden variant has the same FieldName and
                                            // header. It exists so that the else branch's First
                                            // lookups always find the column.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {
                                                Tag = device.Item3,
                                                Header = @"E-Energy (" + device.Item1 + @")",
                                                FieldName = device.Item3 + "EnergyMeas",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = false,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );
                                        }


                                        // Measurements of type Angle decide the Force column, not
                                        // the Angle column.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.Angle && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)))
                                        {
                                            // The header reads E-Force followed by the serial in
                                            // parentheses.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {

                                                Tag = device.Item3,
                                                Header = @"E-Force (" + device.Item1 + @")",
                                                FieldName = device.Item3 + "Force",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count,
                                            }
                                            );

                                        }
                                        else
                                        {
                                            // A hidden Force column is created for a device that
                                            // has no Angle measurements in the current filter.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {

                                                Tag = device.Item3,
                                                Header = @"E-Force (" + device.Item1 + @")",
                                                FieldName = device.Item3 + "Force",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = false,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );
                                        }


                                        // Both Speed and DecaySpeed measurements count toward the
                                        // Speed column.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => (m.Type == MeasurementType.Speed || m.Type == MeasurementType.DecaySpeed) && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)))
                                        {
                                            // The header reads E-Speed with the serial.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {

                                                Tag = device.Item3,
                                                Header = @"E-Speed (" + device.Item1 + @")",
                                                FieldName = device.Item3 + "Speed",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count,
                                            }
                                            );

                                        }
                                        else
                                        {
                                            // A hidden Speed column is created when this device
                                            // has neither Speed nor DecaySpeed readings.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {

                                                Tag = device.Item3,
                                                Header = @"E-Speed (" + device.Item1 + @")",
                                                FieldName = device.Item3 + "Speed",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = false,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );
                                        }


                                        // Only DecayAngle measurements decide whether the Angle
                                        // column is shown; Angle measurements go to Force instead.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.DecayAngle && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)))
                                        {
                                            // The header reads E-Angle with the serial.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {

                                                Tag = device.Item3,
                                                Header = @"E-Angle (" + device.Item1 + @")",
                                                FieldName = device.Item3 + "Angle",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count,
                                            }
                                            );

                                        }
                                        else
                                        {
                                            // A hidden Angle column is created when this device
                                            // has no DecayAngle readings.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {

                                                Tag = device.Item3,
                                                Header = @"E-Angle (" + device.Item1 + @")",
                                                FieldName = device.Item3 + "Angle",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = false,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );
                                        }

                                        // HasCurveData and ShowCurve are shared by all devices, so
                                        // they are looked up by fixed names and created once. A
                                        // second EZTorqueLite device only makes them visible again
                                        // if they are hidden. On this path both are shown whether
                                        // or not any row has curve data.
                                        if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"HasCurveData") == null)
                                        {
                                            // The Curve column is bound to the row's HasCurveData
                                            // property, is read-only and is left out of printing.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {
                                                AllowPrinting = false,
                                                Header = @"Curve",
                                                FieldName = "HasCurveData",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Bound,
                                                Visible = true,
                                                Width = 50,
                                                AllowEditing = DevExpress.Utils.DefaultBoolean.False,
                                                VisibleIndex = measurementGrid.Columns.Count,
                                            }
                                            );
                                        }
                                        else if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"HasCurveData").Visible)
                                            measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"HasCurveData").Visible = true;

                                        // ShowCurve is the editable View column. Grouping, sorting
                                        // and printing are turned off for it.
                                        if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"ShowCurve") == null)
                                        {
                                            measurementGrid.Columns.Add(new GridColumn
                                            {
                                                AllowPrinting = false,
                                                Header = @"View",
                                                FieldName = @"ShowCurve",
                                                AllowGrouping = DevExpress.Utils.DefaultBoolean.False,
                                                AllowSorting = DevExpress.Utils.DefaultBoolean.False,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Bound,
                                                Visible = true,
                                                Width = 50,
                                                AllowEditing = DevExpress.Utils.DefaultBoolean.True,
                                                VisibleIndex = measurementGrid.Columns.Count,
                                            }
                                            );
                                        }
                                        else if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"ShowCurve").Visible)
                                            measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"ShowCurve").Visible = true;

                                    }
                                    else
                                    {
                                        // This branch runs when this device's four value columns
                                        // already exist. Every step only switches columns on, so a
                                        // column whose data has left the filter stays visible.
                                        // ClosedStatus was ensured at the top of this pass, so
                                        // First finds it.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.IsClosed) && !measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible)
                                            measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible = true;
                                        // These are the same type-and-serial tests used at
                                        // creation, reused here to reveal EnergyMeas, Force, Speed
                                        // and Angle. The First lookups rely on the four columns
                                        // having been created together.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.Torque && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)) && !measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "EnergyMeas").Visible)
                                            measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "EnergyMeas").Visible = true;
                                        // Angle measurements again drive the Force column.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.Angle && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)) && !measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Force").Visible)
                                            measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Force").Visible = true;

                                        // Speed and DecaySpeed both count here, as they do at
                                        // creation.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => (m.Type == MeasurementType.Speed || m.Type == MeasurementType.DecaySpeed) && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)) && !measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Speed").Visible)
                                            measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Speed").Visible = true;

                                        // Only DecayAngle measurements reveal the Angle column.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.DecayAngle && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)) && !measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Angle").Visible)
                                            measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Angle").Visible = true;

                                        // Unlike the creation path, which always shows the curve
                                        // columns, this path reveals them only when some filtered
                                        // row reports HasCurveData.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.HasCurveData))
                                        {
                                            // Both curve columns were ensured in the same branch
                                            // that created this device's value columns, so these
                                            // lookups find them.
                                            if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"HasCurveData").Visible)
                                                measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"HasCurveData").Visible = true;
                                            if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"ShowCurve").Visible)
                                                measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"ShowCurve").Visible = true;
                                        }

                                    }

                                    break;
                                // An EZStakeMagLite device gets Peak, Vacuum and Time columns,
                                // plus the shared ShowCurve column.
                                case DeviceType.EZStakeMagLite:
                                    // Peak stands for the whole group: Peak, Vacuum and Time are
                                    // only ever added together, so if Peak exists, all three do.
                                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3 + "Peak") == null)
                                    {
                                        // The Depth test looks at every device. If no Depth
                                        // measurement is in the filter, nothing is created here,
                                        // not even hidden columns, and a later pass that has Depth
                                        // data creates all three.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.Depth)))
                                        {
                                            // The columns are appended in the order Peak, Vacuum,
                                            // Time, each tagged with the device's display name.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {
                                                Tag = device.Item3,
                                                Header = @"Peak (" + device.Item1 + @")",
                                                FieldName = device.Item3 + "Peak",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count,
                                            }
                                            );

                                            // Vacuum's FieldName is the display name followed by
                                            // Vacuum.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {
                                                Tag = device.Item3,
                                                Header = @"Vacuum (" + device.Item1 + @")",
                                                FieldName = device.Item3 + "Vacuum",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );

                                            // The Time Difference column uses the display name
                                            // followed by Time as its FieldName.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {
                                                Tag = device.Item3,
                                                Header = @"Time Difference (" + device.Item1 + @")",
                                                FieldName = device.Item3 + "Time",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                                );
                                        }
                                    }
                                    else
                                    {
                                        // With no Depth measurements in the filter, the existing
                                        // columns keep their current visibility.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.Depth)))
                                        {
                                            // This reveals ClosedStatus in the same way as the
                                            // other device cases.
                                            if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.IsClosed) && !measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible)
                                                measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible = true;
                                            // First can be used because of the group-creation
                                            // rule: Peak, Vacuum and Time all exist here.
                                            if (!measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Peak").Visible)
                                                measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Peak").Visible = true;
                                            if (!measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Vacuum").Visible)
                                                measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Vacuum").Visible = true;
                                            if (!measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Time").Visible)
                                                measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Time").Visible = true;
                                        }
                                    }

                                    // ShowCurve is ensured for this device whether or not Depth
                                    // data exists. If it already exists, it is revealed only when
                                    // some row has curve data.
                                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"ShowCurve") == null)
                                    {
                                        measurementGrid.Columns.Add(new GridColumn
                                        {
                                            AllowPrinting = false,
                                            Header = @"View",
                                            FieldName = @"ShowCurve",
                                            AllowGrouping = DevExpress.Utils.DefaultBoolean.False,
                                            AllowSorting = DevExpress.Utils.DefaultBoolean.False,
                                            UnboundType = DevExpress.Data.UnboundColumnType.Bound,
                                            Visible = true,
                                            Width = 50,
                                            AllowEditing = DevExpress.Utils.DefaultBoolean.True,
                                            VisibleIndex = measurementGrid.Columns.Count,
                                        }
                                        );
                                    }
                                    else
                                    {
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.HasCurveData))
                                        {
                                            // This lookup reads Visible from HasCurveData only
                                            // when that column exists, which is created only
                                            // under an EZTorqueLite device.
                                            var curveColumn = measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"HasCurveData");
                                            if (curveColumn != null && !curveColumn.Visible)
                                                curveColumn.Visible = true;
                                            // ShowCurve exists at this point because the check
                                            // above found it.
                                            if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"ShowCurve").Visible)
                                                measurementGrid.Columns.FirstOrDefault(c => c.FieldName == @"ShowCurve").Visible = true;
                                        }
                                    }

                                    break;
                                // An EZStakeIND device gets one Speed column named exactly after
                                // the device, plus an optional Gap column.
                                case DeviceType.EZStakeIND:
                                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3) == null)
                                    {
                                        // The header reads Speed with the serial. The FieldName is
                                        // the bare display name, which is what the outer lookup
                                        // and the later reveal branch search for.
                                        measurementGrid.Columns.Add(new GridColumn
                                        {
                                            Tag = device.Item3,
                                            Header = @"Speed (" + device.Item1 + @")",
                                            FieldName = device.Item3,
                                            ReadOnly = true,
                                            UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                            Visible = true,
                                            VisibleIndex = measurementGrid.Columns.Count
                                        }
                                            );
                                    }
                                    else
                                    {
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.IsClosed) && !measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible)
                                            measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible = true;

                                        if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3).Visible)
                                            measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3).Visible = true;
                                    }

                                    // GetIsGapMeasurement takes the session's speed units, so
                                    // whether a speed reading counts as a gap depends on that
                                    // setting. Like the torque gap test, it looks at readings from
                                    // every device.
                                    if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.Speed && m.GetIsGapMeasurement(App.SessionSettings.SpeedUnits))))
                                    {
                                        if (measurementGrid.Columns.FirstOrDefault(x => x.FieldName == device.Item3 + "Gap") == null)
                                        {
                                            // The header reads Speed (serial) Gap. The Gap suffix
                                            // is the same one EZTorqueLite uses, but the names
                                            // cannot collide because the display name includes the
                                            // device type.
                                            measurementGrid.Columns.Add(new GridColumn
                                            {
                                                AllowPrinting = true,
                                                Tag = device.Item3,
                                                Header = @"Speed (" + device.Item1 + @") Gap",
                                                FieldName = device.Item3 + "Gap",
                                                ReadOnly = true,
                                                UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count,
                                            }
                                             );

                                        }
                                        else
                                        {
                                            // An existing Gap column is revealed here, never
                                            // hidden.
                                            measurementGrid.Columns.FirstOrDefault(x => x.FieldName == device.Item3 + "Gap").Visible = true;
                                        }
                                    }

                                    break;
                                // EZTorqueControl devices get no columns.
                                case DeviceType.EZTorqueControl:
                                    break;
                                // A ForcePod device gets a single EZ Pinch column named after the
                                // device. The outer check has already established that no column
                                // with this name exists. Device types with no case here get no
                                // columns.
                                case DeviceType.ForcePod:
                                    measurementGrid.Columns.Add(new GridColumn
                                    {
                                        Tag = device.Item3,
                                        Header = @"EZ Pinch (" + device.Item1 + @")",
                                        FieldName = device.Item3,
                                        ReadOnly = true,
                                        UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                        Visible = true,
                                        VisibleIndex = measurementGrid.Columns.Count
                                    }
                                        );
                                    break;
                            }
                        }
                        else if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3).Visible && device.Item2 == DeviceType.EZStakeIND)
                        {
                            // This branch runs when the device's own column exists but is hidden.
                            // Only EZStakeIND columns are revealed here; ForcePod columns keep
                            // their current visibility. ClosedStatus is also revealed when any
                            // filtered row is closed.
                            if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.IsClosed) && !measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible)
                                measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible = true;
                            if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3).Visible)
                                measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3).Visible = true;
                        }
                    }

                    // Raised on the UI thread after all columns are in place, with CheckGap as the
                    // event argument, while populating is still true.
                    FinishedFiltering(this, new FilteringFinishedEvent("CheckGap"));

                    // Cleared only after the handlers invoked by FinishedFiltering have returned.
                    populating = false;
                }), new object[0]);
            });


        }

    }

}
