/*
 * Builds the columns of the measurement grid from the measurements that currently pass the filter.
 * The method queues all grid work to the UI dispatcher. It first appends a fixed set of record
 * columns, then collects the distinct measuring devices seen in the filtered data and adds
 * per-device value columns, which are keyed by a device label, plus shared curve columns. Columns
 * that already exist are never recreated. On later calls, existing columns are only switched to
 * visible when the filtered data calls for them. The populating field is held true while this
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Docking;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Grid.Native;
using DevExpress.Garsator.Printing;
using DevExpress.Garsator.Ribbon;
using DevExpress.DalratraReports.UI;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Helpers;
using CalvoMex.EZAnything.Services;
using CalvoMex.Helper;
using Microsoft.Win32;
using MoreLinq;

namespace Audit

{
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Columns are matched by FieldName, so repeated calls are idempotent for column creation.
        /// The returned task completes once the UI work has been queued, not once the grid has been
        /// changed, so awaiting it does not mean the columns exist yet.
        /// </summary>
        private Task PopulateMeasurementColumns()
        {
            // The worker thread does nothing except hand a delegate to the dispatcher, because the
            // grid and its column collection belong to the UI thread and must be changed there.
            return Task.Run(() =>
            {
                // BeginInvoke queues the delegate and returns at once, which is why the outer task
                // finishes before any column is touched.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Raised for the whole rebuild and lowered only after the last device has been
                    // handled, so any code reading this field sees the grid as mid-change for the
                    // full span.
                    populating = true;
                    // The delete column is pinned to the first visible position before anything is
                    // appended. GetColumnByName must find a column named colDelete here, or the
                    // next line dereferences null.
                    GridColumn deleteColumn = measurementGrid.Columns.GetColumnByName("colDelete");
                    deleteColumn.VisibleIndex = 0;
                    // Each tuple holds the device serial, its type, and the label used as the
                    // field-name prefix for that device's columns.
                    List<Tuple<string, DeviceType, string>> EZDeviceList = new List<Tuple<string, DeviceType, string>>();
                    // Only the filtered measurements are scanned, so the device set and every
                    // visibility decision below follow the current filter rather than all loaded
                    // data.
                    foreach (CompleteMeasurement m in mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements)
                    {
                        foreach (Measurement meas in m.Measurements)
                        {
                            // The label is built as "EZ ", then the enum name without its first
                            // two characters, then a space and the serial. For example, type EZAD
                            // with serial 1234 gives "EZ AD 1234". Substring(2) requires the enum
                            // name to have at least two characters.
                            Tuple<string, DeviceType, string> dev = new Tuple<string, DeviceType, string>(meas.EZDevice_Serial, meas.EZDevice_Type, "EZ " + (meas.EZDevice_Type.ToString()).Substring(2) + " " + meas.EZDevice_Serial.ToString());
                            // Tuple equality compares all three items by value, so a device that
                            // appears in many measurements is stored once.
                            if (!EZDeviceList.Contains(dev))
                            {
                                EZDeviceList.Add(dev);
                            }
                        }

                    }
                    // The fixed columns below are each added only when no column with that
                    // FieldName exists yet. Each takes VisibleIndex equal to the column count
                    // before it is added, so they are appended in code order: Status, Selected,
                    // Time, Date, Vehicle, Location, Vin, Description. Every per-device column
                    // added later lands after them.
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "ClosedStatus") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn()
                        {
                            Header = "Status",
                            FieldName = "ClosedStatus",
                            ReadOnly = true,
                            UnboundType = UnboundColumnType.Bound,
                            Visible = true,
                            Width = 50,
                            AllowEditing = DevExpress.Utils.DefaultBoolean.False,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );
                    }
                    // This is the only fixed column left editable, so the user can tick rows in
                    // the grid.
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "IsSelected") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn()
                        {
                            Header = "Selected",
                            FieldName = "IsSelected",
                            ReadOnly = false,
                            UnboundType = UnboundColumnType.Bound,
                            Visible = true,
                            AllowEditing = DevExpress.Utils.DefaultBoolean.True,
                            Width = 55,
                            AllowResizing = DevExpress.Utils.DefaultBoolean.False,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );
                    }
                    // The time column needs a cell template, so it is assigned right after the
                    // column is added, inside the same branch. An existing column keeps whatever
                    // template it already has.
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "TimeStamp") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn()
                        {
                            Header = "Time",
                            FieldName = "TimeStamp",
                            ReadOnly = true,
                            UnboundType = UnboundColumnType.Bound,
                            Visible = true,
                            AllowEditing = DevExpress.Utils.DefaultBoolean.False,
                            Width = 100,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );
                        // FindResource searches the resource tree from this window and throws if
                        // no resource with this key is found.
                        measurementGrid.Columns.First(c => c.FieldName == "TimeStamp").CellTemplate = (DataTemplate)FindResource("DateTimeCellTemplate");
                    }
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "Date") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn()
                        {
                            Header = "Date",
                            FieldName = "Date",
                            ReadOnly = true,
                            UnboundType = UnboundColumnType.Bound,
                            Visible = true,
                            AllowEditing = DevExpress.Utils.DefaultBoolean.False,
                            Width = 100,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );
                    }
                    // Vehicle, Location, Vin and Description set no width, so the grid sizes them
                    // itself. They are explicitly marked printable.
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "Vehicle") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn()
                        {
                            AllowPrinting = true,
                            Header = "Vehicle",
                            FieldName = "Vehicle",
                            ReadOnly = true,
                            UnboundType = UnboundColumnType.Bound,
                            Visible = true,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );
                    }
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "Location") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn()
                        {
                            AllowPrinting = true,
                            Header = "Location",
                            FieldName = "Location",
                            ReadOnly = true,
                            UnboundType = UnboundColumnType.Bound,
                            Visible = true,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );
                    }
                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "Vin") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn()
                        {
                            AllowPrinting = true,
                            Header = "Vin",
                            FieldName = "Vin",
                            ReadOnly = true,
                            UnboundType = UnboundColumnType.Bound,
                            Visible = true,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );
                    }

                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "Description") == null)
                    {
                        measurementGrid.Columns.Add(new GridColumn()
                        {
                            AllowPrinting = true,
                            Header = "Description",
                            FieldName = "Description",
                            ReadOnly = true,
                            UnboundType = UnboundColumnType.Bound,
                            Visible = true,
                            VisibleIndex = measurementGrid.Columns.Count
                        }
                        );
                    }

                    // DistinctBy keeps the first tuple for each label. Every column for a device
                    // is named from this label, so a label seen once yields one set of columns.
                    foreach (Tuple<string, DeviceType, string> device in EZDeviceList.DistinctBy(m => m.Item3))
                    {
                        // Within this method a column whose FieldName is the bare label is created
                        // only for EZIS devices. EZAD and EZIM columns carry a suffix. For those
                        // two types this test therefore does not tell whether their own columns
                        // exist, and the switch checks that separately.
                        if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3) == null)
                        {
                            // Each device type maps to its own column set, and the visibility
                            // rules differ per type.
                            switch (device.Item2)
                            {
                                // An EZAD device gets four value columns, each tied to one
                                // measurement type. Energy goes with UL2589, Force with UL1740,
                                // Speed with UL648 or SummaryEvent, and Angle with PowerBrake.
                                case DeviceType.EZAD:

                                    // The four columns are created together or not at all. The
                                    // else branch below relies on all four being present, because
                                    // First throws InvalidOperationException when no column
                                    // matches.
                                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3 + "EnergyMeas") == null &&
                                        measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3 + "Force") == null &&
                                        measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3 + "Speed") == null &&
                                        measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3 + "Angle") == null)
                                    {
                                        // A measurement counts for this device only if both its
                                        // device type and serial match. A UL2589 reading from a
                                        // different EZAD therefore does not make this device's
                                        // energy column visible.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.UL2589 && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)))
                                        {
                                            // Columns are tagged with the device label, so the
                                            // columns belonging to one device can be found by Tag
                                            // as well as by FieldName prefix.
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                Tag = device.Item3,
                                                Header = "E-Energy (" + device.Item1 + ")",
                                                FieldName = device.Item3 + "EnergyMeas",
                                                ReadOnly = true,
                                                UnboundType = UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );

                                        }
                                        else
                                        {
                                            // The column is still created, just hidden, when no
                                            // matching measurement exists. A later call with a
                                            // different filter then only has to flip its
                                            // visibility instead of building it.
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                Tag = device.Item3,
                                                Header = "E-Energy (" + device.Item1 + ")",
                                                FieldName = device.Item3 + "EnergyMeas",
                                                ReadOnly = true,
                                                UnboundType = UnboundColumnType.Decimal,
                                                Visible = false,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );
                                        }
                                        // This is the same visible-or-hidden choice as the energy
                                        // column, driven by UL1740 measurements from this device.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.UL1740 && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)))
                                        {
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                Tag = device.Item3,
                                                Header = "E-Force (" + device.Item1 + ")",
                                                FieldName = device.Item3 + "Force",
                                                ReadOnly = true,
                                                UnboundType = UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );

                                        }
                                        else
                                        {
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                Tag = device.Item3,
                                                Header = "E-Force (" + device.Item1 + ")",
                                                FieldName = device.Item3 + "Force",
                                                ReadOnly = true,
                                                UnboundType = UnboundColumnType.Decimal,
                                                Visible = false,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );
                                        }
                                        // The speed column is shown for either of two measurement
                                        // types, UL648 or SummaryEvent, from this device.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => (m.Type == MeasurementType.UL648 || m.Type == MeasurementType.SummaryEvent) && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)))
                                        {
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                Tag = device.Item3,
                                                Header = "E-Speed (" + device.Item1 + ")",
                                                FieldName = device.Item3 + "Speed",
                                                ReadOnly = true,
                                                UnboundType = UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );

                                        }
                                        else
                                        {
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                Tag = device.Item3,
                                                Header = "E-Speed (" + device.Item1 + ")",
                                                FieldName = device.Item3 + "Speed",
                                                ReadOnly = true,
                                                UnboundType = UnboundColumnType.Decimal,
                                                Visible = false,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );
                                        }

                                        // The angle column is shown only when this device has
                                        // PowerBrake measurements.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.PowerBrake && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)))
                                        {
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                Tag = device.Item3,
                                                Header = "E-Angle (" + device.Item1 + ")",
                                                FieldName = device.Item3 + "Angle",
                                                ReadOnly = true,
                                                UnboundType = UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );

                                        }
                                        else
                                        {
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                Tag = device.Item3,
                                                Header = "E-Angle (" + device.Item1 + ")",
                                                FieldName = device.Item3 + "Angle",
                                                ReadOnly = true,
                                                UnboundType = UnboundColumnType.Decimal,
                                                Visible = false,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );
                                        }

                                        // The curve indicator column is shared by all devices, so
                                        // only the first device to reach this point creates it. In
                                        // this branch it is made visible whether or not any
                                        // filtered measurement has curve data.
                                        if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "HasCurveData") == null)
                                        {
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                AllowPrinting = false,
                                                Header = "Curve",
                                                FieldName = "HasCurveData",
                                                ReadOnly = true,
                                                UnboundType = UnboundColumnType.Bound,
                                                Visible = true,
                                                Width = 50,
                                                AllowEditing = DevExpress.Utils.DefaultBoolean.False,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );
                                        }
                                        else
                                        {
                                            // The column exists, possibly created by an earlier
                                            // device in this loop or by an earlier call, so it is
                                            // only switched on, never off.
                                            if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "HasCurveData").Visible)
                                                measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "HasCurveData").Visible = true;
                                        }

                                        // The View column is editable so the user can choose which
                                        // rows' curves to show. Like the curve indicator, it
                                        // exists once for the whole grid.
                                        if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "ShowCurve") == null)
                                        {
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                AllowPrinting = false,
                                                Header = "View",
                                                FieldName = "ShowCurve",
                                                AllowGrouping = DevExpress.Utils.DefaultBoolean.False,
                                                AllowSorting = DevExpress.Utils.DefaultBoolean.False,
                                                UnboundType = UnboundColumnType.Bound,
                                                Visible = true,
                                                Width = 50,
                                                AllowEditing = DevExpress.Utils.DefaultBoolean.True,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );
                                        }
                                        else
                                        {
                                            if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "ShowCurve").Visible)
                                                measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "ShowCurve").Visible = true;
                                        }


                                    }
                                    else
                                    {

                                        // This branch runs when the EZAD columns already exist. It
                                        // only turns visibility on: nothing in this method ever
                                        // hides a column, so columns made visible by an earlier
                                        // filter stay visible. ClosedStatus is always present by
                                        // now because the fixed columns are ensured above.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.IsClosed) && !measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible)
                                            measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible = true;
                                        // Each value column is revealed under the same rule used
                                        // at creation: a measurement of the matching type from
                                        // this exact device must be in the filtered set.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.UL2589 && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)) && !measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "EnergyMeas").Visible)
                                            measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "EnergyMeas").Visible = true;

                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.UL1740 && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)) && !measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Force").Visible)
                                            measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Force").Visible = true;

                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => (m.Type == MeasurementType.UL648 || m.Type == MeasurementType.SummaryEvent) && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)) && !measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Speed").Visible)
                                            measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Speed").Visible = true;

                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.PowerBrake && m.EZDevice_Type == device.Item2 && m.EZDevice_Serial == device.Item1)) && !measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Angle").Visible)
                                            measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Angle").Visible = true;

                                        // On this path the curve columns are revealed only when
                                        // some filtered record has curve data. This differs from
                                        // the creation path, which shows them unconditionally.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.HasCurveData))
                                        {
                                            if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "HasCurveData").Visible)
                                                measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "HasCurveData").Visible = true;
                                            if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "ShowCurve").Visible)
                                                measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "ShowCurve").Visible = true;
                                        }

                                    }
                                    break;
                                // An EZIM device gets Peak, Vacuum and Time Difference columns.
                                // Their presence is checked through the Peak column alone, since
                                // all three are added together.
                                case DeviceType.EZIM:
                                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3 + "Peak") == null)
                                    {
                                        // The IM test looks at every filtered measurement, not
                                        // only those from this device. Any IM measurement
                                        // therefore causes these columns to be added for every
                                        // EZIM device in the list.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.IM)))
                                        {
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                Tag = device.Item3,
                                                Header = "Peak (" + device.Item1 + ")",
                                                FieldName = device.Item3 + "Peak",
                                                ReadOnly = true,
                                                UnboundType = UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );
                                            // The three columns share the device label as prefix
                                            // and as Tag, differing only in suffix and header.
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                Tag = device.Item3,
                                                Header = "Vacuum (" + device.Item1 + ")",
                                                FieldName = device.Item3 + "Vacuum",
                                                ReadOnly = true,
                                                UnboundType = UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );
                                            measurementGrid.Columns.Add(new GridColumn()
                                            {
                                                Tag = device.Item3,
                                                Header = "Time Difference (" + device.Item1 + ")",
                                                FieldName = device.Item3 + "Time",
                                                ReadOnly = true,
                                                UnboundType = UnboundColumnType.Decimal,
                                                Visible = true,
                                                VisibleIndex = measurementGrid.Columns.Count
                                            }
                                            );

                                        }
                                    }
                                    else
                                    {
                                        // This branch is reached when the Peak column exists, so
                                        // Vacuum and Time are assumed to exist too, and First is
                                        // used on them. When no IM measurement is present nothing
                                        // changes, and hidden columns stay hidden.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.Measurements.Any(m => m.Type == MeasurementType.IM)))
                                        {

                                            if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.IsClosed) && !measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible)
                                                measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible = true;
                                            if (!measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Peak").Visible)
                                                measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Peak").Visible = true;
                                            if (!measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Vacuum").Visible)
                                                measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Vacuum").Visible = true;
                                            if (!measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Time").Visible)
                                                measurementGrid.Columns.First(c => c.FieldName == device.Item3 + "Time").Visible = true;
                                        }
                                    }

                                    // The View column is ensured for EZIM devices too, even if no
                                    // EZAD device created it. In that case it is added visible.
                                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "ShowCurve") == null)
                                    {
                                        measurementGrid.Columns.Add(new GridColumn()
                                        {
                                            AllowPrinting = false,
                                            Header = "View",
                                            FieldName = "ShowCurve",
                                            AllowGrouping = DevExpress.Utils.DefaultBoolean.False,
                                            AllowSorting = DevExpress.Utils.DefaultBoolean.False,
                                            UnboundType = UnboundColumnType.Bound,
                                            Visible = true,
                                            Width = 50,
                                            AllowEditing = DevExpress.Utils.DefaultBoolean.True,
                                            VisibleIndex = measurementGrid.Columns.Count
                                        }
                                        );
                                    }
                                    else
                                    {
                                        // Both curve columns are revealed only when filtered
                                        // records carry curve data. The HasCurveData column is
                                        // null-checked because only the EZAD path creates it, so a
                                        // grid with only EZIM devices may lack it.
                                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.HasCurveData))
                                        {
                                            if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "HasCurveData") != null && !measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "HasCurveData").Visible)
                                                measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "HasCurveData").Visible = true;
                                            if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "ShowCurve").Visible)
                                                measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "ShowCurve").Visible = true;
                                        }
                                    }
                                    break;
                                // An EZIS device gets a single speed column whose FieldName is the
                                // bare label. This is the only column type that the outer
                                // existence test matches directly.
                                case DeviceType.EZIS:
                                    // This repeats the outer test, so on reaching here the column
                                    // is always missing and is added. It is shown without regard
                                    // to which measurement types are present.
                                    if (measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3) == null)
                                    {
                                        measurementGrid.Columns.Add(new GridColumn()
                                        {
                                            Tag = device.Item3,
                                            Header = "Speed (" + device.Item1 + ")",
                                            FieldName = device.Item3,
                                            ReadOnly = true,
                                            UnboundType = UnboundColumnType.Decimal,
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
                                    break;
                            }

                        }
                        else
                        {
                            // This is reached when a column named by the bare label already
                            // exists. Within this method that is an EZIS speed column. Nothing is
                            // done if it is already visible.
                            if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3).Visible)
                            {
                                   
                                if (device.Item2 == DeviceType.EZIS)
                                {

                                    // ClosedStatus is revealed only when some filtered record is
                                    // closed. First is used because the fixed columns were ensured
                                    // earlier in this same pass.
                                    if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any(fm => fm.IsClosed) && !measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible)
                                        measurementGrid.Columns.First(c => c.FieldName == "ClosedStatus").Visible = true;
                                    // The EZIS column is shown again without checking for any
                                    // measurement type. The only condition is that this device
                                    // appears in the filtered data.
                                    if (!measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3).Visible)
                                        measurementGrid.Columns.FirstOrDefault(c => c.FieldName == device.Item3).Visible = true;
                                }
                                   
                            }

                        }


                    }
                    // This is lowered only after every device has been handled, inside the same
                    // dispatcher delegate, so it is reset on the UI thread after all grid changes
                    // are made.
                    populating = false;
                }));
            });
        }
    }
}
