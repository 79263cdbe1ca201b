/*
 * Reacts to a finished filtering pass by adding or re-showing read-only decimal columns in the
 * measurement grid, one set per device serial, then refreshing the charts and the download button.
 * The event's SenderString picks the work: "CheckGap" scans every filtered complete measurement
 * for gap columns, while "Measurement" builds device columns from the last filtered entry or hands
 * off to PopulateMeasurementColumns. A column is identified by a field name built from the device
 * type and serial, and a column that already exists is found by that name and made visible instead
 * of being added again. All grid work runs inside a dispatcher call so that it happens on the UI
 * thread.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Audit.Data;
using Audit.Data.Events;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Data.Entity;
using String = System.String;
using Type = System.Type;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting;
using System.Windows.Media.Animation;
using CalvoMex.DRM;
using DevExpress.Garsator.Ribbon;
using DevExpress.Garsator.Grid;
using System.Windows.Threading;
using System.Data;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Microsoft.Win32;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;

namespace Audit
{
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Handles FilteringFinishedEvent. Because it is async void, whoever raises the event does
        /// not wait for the column work to finish, and an exception thrown inside is not returned
        /// to that caller.
        /// </summary>
        private async void FinishedFiltering(object sender, FilteringFinishedEvent e)
        {


            // Dispatcher.Invoke given a Func<Task> runs the lambda on the UI thread and returns
            // the Task the lambda produces. Awaiting that Task waits for the whole lambda,
            // including the awaited PopulateMeasurementColumns call, and not just its first
            // synchronous part.
            await Application.Current.Dispatcher.Invoke(async () => {


                #region Add Gap Columns

                // The gap pass looks at every filtered complete measurement, not only the newest
                // one, so a gap column can appear for any device in the filtered set.
                if (e.SenderString == "CheckGap")
                {
                    // Nested loops: each filtered complete measurement, then each of its
                    // individual measurements.
                    foreach (var cm in mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements)
                    {
                        // Measurements whose average in feet per second is exactly zero are
                        // skipped here, so they never add or re-show a gap column in this pass.
                        // The "Measurement" pass below has no such filter.
                        foreach (var m in cm.Measurements.Where(x => x.GetAverageValue(UnitsOfMeasurement_Legacy.ft_s) != 0))
                        {
                            // The field name drops the first two characters of the device type
                            // name and appends the serial. For example, type EZV with serial
                            // "1234" gives "EZ V 1234", and the gap column for it is "EZ V
                            // 1234Gap". Two measurements from the same device give the same name,
                            // which is what stops duplicate columns.
                            string fieldname = "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString();
                            // The tuple holds serial, type and field name. Item1 feeds the header
                            // text and Item3 feeds the field name and Tag.
                            Tuple<string, DeviceType, string> device = new Tuple<string, DeviceType, string>(m.EZDevice_Serial, m.EZDevice_Type, fieldname);

                            // Speed devices test the gap against the session's speed units.
                            if (m.EZDevice_Type == DeviceType.EZV)
                            {
                                // A column is touched only when this measurement counts as a gap
                                // measurement in the chosen units. Otherwise an existing gap
                                // column keeps whatever visibility it had.
                                if (m.GetIsGapMeasurement(App.SessionSettings.SpeedUnits))
                                {
                                    // Search by field name keeps one gap column per device serial
                                    // across repeated filtering passes.
                                    if (measurementGrid.Columns.Any(c => c.FieldName == fieldname + "Gap") == false)
                                    {
                                        // VisibleIndex reads Columns.Count before Add runs, so the
                                        // new column goes to the far right. For example, with 5
                                        // columns present it gets index 5 and becomes the sixth.
                                        measurementGrid.Columns.Add(new GridColumn
                                        {
                                            AllowPrinting = true,
                                            Tag = device.Item3,
                                            Header = "Speed (" + device.Item1 + ") Gap",
                                            FieldName = device.Item3 + "Gap",
                                            ReadOnly = true,
                                            UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                            Visible = true,
                                            VisibleIndex = measurementGrid.Columns.Count,
                                        });
                                    }
                                    else
                                    {
                                        // This finds the same name that the Any check above just
                                        // matched, so it always returns a column here, and
                                        // re-showing it undoes any earlier hiding.
                                        measurementGrid.Columns.FirstOrDefault(x => x.FieldName == device.Item3 + "Gap").Visible = true;
                                    }
                                }
                            }
                            // Energy devices use the same gap column naming as speed devices but
                            // test against the session's energy units and show an "Energy" header.
                            if (m.EZDevice_Type == DeviceType.EZF)
                            {
                                // The same gap test as for speed devices, but the measurement is
                                // judged in the session's energy units.
                                if (m.GetIsGapMeasurement(App.SessionSettings.EnergyUnits))
                                {
                                    if (measurementGrid.Columns.Any(c => c.FieldName == fieldname + "Gap") == false)
                                    {
                                        measurementGrid.Columns.Add(new GridColumn
                                        {
                                            AllowPrinting = true,
                                            Tag = device.Item3,
                                            Header = "Energy (" + device.Item1 + ") Gap",
                                            FieldName = device.Item3 + "Gap",
                                            ReadOnly = true,
                                            UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                            Visible = true,
                                            VisibleIndex = measurementGrid.Columns.Count,
                                        });
                                    }
                                    else
                                    {
                                        // The same re-show step as the speed branch. The lookup
                                        // matches the name confirmed by Any, so it is never null.
                                        measurementGrid.Columns.FirstOrDefault(x => x.FieldName == device.Item3 + "Gap").Visible = true;
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion

                // The "Measurement" sender builds the full per-device column set, not only gap
                // columns.
                if (e.SenderString == "Measurement")
                {
                    // With more than one complete measurement, the new columns come only from the
                    // last filtered entry, so columns built earlier stay in place. With a count of
                    // one or zero, PopulateMeasurementColumns builds the columns instead. If
                    // FilteredMeasurements is empty while CompleteMeasurements holds more than
                    // one, no columns are added.
                    if (mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Count > 1)
                    {
                        // The static Enumerable.Reverse yields the sequence backwards without
                        // reordering FilteredMeasurements itself. Take(1) keeps only the last
                        // filtered complete measurement, and SelectMany flattens its individual
                        // measurements. An empty filtered list gives no iterations.
                        foreach (var m in Enumerable.Reverse(mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements).Take(1).SelectMany(cm => cm.Measurements))
                        {
                            // The same type-plus-serial naming as the gap pass, so both passes
                            // find and share the same "Gap" column for a device.
                            string fieldname = "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString();
                            Tuple<string, DeviceType, string> device = new Tuple<string, DeviceType, string>(m.EZDevice_Serial, m.EZDevice_Type, fieldname);

                            // An energy device gets one column picked by the measurement type,
                            // plus an optional gap column. A type other than the four handled
                            // below adds nothing before the gap check.
                            if (m.EZDevice_Type == DeviceType.EZF)
                            {
                                // Columns named with the EnergyMeas, Force and Speed suffixes do
                                // not set AllowPrinting, so they keep the grid's default for it.
                                // The Angle and Gap columns set it to true.
                                if (m.Type == MeasurementType.EnergyMeasure)
                                {
                                    // Suffixes keep columns for different measurement types from
                                    // the same device apart. For example, "EZ F 77EnergyMeas" and
                                    // "EZ F 77Force" can both exist.
                                    if (measurementGrid.Columns.Any(c => c.FieldName == fieldname + "EnergyMeas") == false)
                                    {
                                        measurementGrid.Columns.Add(new GridColumn
                                        {
                            Tag = device.Item3,
                                            Header = "E-Energy (" + device.Item1 + ")",
                                            FieldName = device.Item3 + "EnergyMeas",
                                            ReadOnly = true,
                                            UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                            Visible = true,
                                            VisibleIndex = measurementGrid.Columns.Count,
                                        });
                                    }
                                    else
                                    {
                                        // First is safe here only because Any just confirmed a
                                        // match. Without a match it would throw
                                        // InvalidOperationException.
                                        measurementGrid.Columns.First(c => c.FieldName == fieldname + "EnergyMeas").Visible = true;
                                    }
                                }
                                else if (m.Type == MeasurementType.ForceCycle)
                                {
                                    // A force cycle on the same device shares the base name but
                                    // gets its own Force column.
                                    if (measurementGrid.Columns.Any(c => c.FieldName == fieldname + "Force") == false)
                                    {
                                        measurementGrid.Columns.Add(new GridColumn
                                        {
                                            Tag = device.Item3,
                                            Header = "E-Force (" + device.Item1 + ")",
                                            FieldName = device.Item3 + "Force",
                                            ReadOnly = true,
                                            UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                            Visible = true,
                                            VisibleIndex = measurementGrid.Columns.Count,
                                        });
                                    }
                                    else
                                    {
                                        // The column exists by the Any check above, so First finds
                                        // it.
                                        measurementGrid.Columns.First(c => c.FieldName == fieldname + "Force").Visible = true;
                                    }
                                }
                                else if (m.Type == MeasurementType.SpeedCycle || m.Type == MeasurementType.SpeedCycleGun)
                                {
                                    // Both the plain and the gun speed cycle feed one Speed column
                                    // per device.
                                    if (measurementGrid.Columns.Any(c => c.FieldName == fieldname + "Speed") == false)
                                    {
                                        measurementGrid.Columns.Add(new GridColumn
                                        {
                                            Tag = device.Item3,
                                            Header = "E-Speed (" + device.Item1 + ")",
                                            FieldName = device.Item3 + "Speed",
                                            ReadOnly = true,
                                            UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                            Visible = true,
                                            VisibleIndex = measurementGrid.Columns.Count,
                                        });
                                    }
                                    else
                                    {
                                        // The column exists by the Any check above, so First finds
                                        // it.
                                        measurementGrid.Columns.First(c => c.FieldName == fieldname + "Speed").Visible = true;
                                    }
                                }
                                else if (m.Type == MeasurementType.Angle)
                                {
                                    // Angle measurements get their own column, which, unlike the
                                    // other energy-device columns here, is printable.
                                    if (measurementGrid.Columns.Any(c => c.FieldName == fieldname + "Angle") == false)
                                    {
                                        measurementGrid.Columns.Add(new GridColumn
                                        {
                                            AllowPrinting = true,
                                            Tag = device.Item3,
                                            Header = "E-Angle (" + device.Item1 + ")",
                                            FieldName = device.Item3 + "Angle",
                                            ReadOnly = true,
                                            UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                            Visible = true,
                                            VisibleIndex = measurementGrid.Columns.Count,
                                        });
                                    }
                                    else
                                    {
                                        // The column exists by the Any check above, so First finds
                                        // it.
                                        measurementGrid.Columns.First(c => c.FieldName == fieldname + "Angle").Visible = true;
                                    }
                                }


                                // This runs after the type-specific column, whatever the
                                // measurement type, so one energy measurement can add both its
                                // type column and a gap column.
                                if (m.GetIsGapMeasurement(App.SessionSettings.EnergyUnits))
                                {
                                    // The name matches the one the CheckGap pass builds, so
                                    // neither pass adds a second gap column for the same device.
                                    if (measurementGrid.Columns.Any(c => c.FieldName == fieldname + "Gap") == false)
                                    {
                                        measurementGrid.Columns.Add(new GridColumn
                                        {
                                            AllowPrinting = true,
                                            Tag = device.Item3,
                                            Header = "Energy (" + device.Item1 + ") Gap",
                                            FieldName = device.Item3 + "Gap",
                                            ReadOnly = true,
                                            UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                            Visible = true,
                                            VisibleIndex = measurementGrid.Columns.Count,
                                        });
                                    }
                                    else
                                    {
                                        // The lookup uses the name Any just matched, so it returns
                                        // the existing gap column.
                                        measurementGrid.Columns.FirstOrDefault(x => x.FieldName == device.Item3 + "Gap").Visible = true;
                                    }
                                }
                            }
                            else if (m.EZDevice_Type == DeviceType.EZPeak)
                            {
                                // Peak, Vacuum and Time columns are added together only when the
                                // Peak column is missing. That one check stands for all three.
                                if (measurementGrid.Columns.Any(c => c.FieldName == fieldname + "Peak") == false)
                                {
                                    measurementGrid.Columns.Add(new GridColumn
                                    {
                                        Tag = device.Item3,
                                        Header = "Peak (" + device.Item1 + ")",
                                        FieldName = device.Item3 + "Peak",
                                        ReadOnly = true,
                                        UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                        Visible = true,
                                        VisibleIndex = measurementGrid.Columns.Count,
                                    });
                                    // The Vacuum column reads Count after the Peak column was
                                    // added, so it lands just to the right of Peak.
                                    measurementGrid.Columns.Add(new GridColumn
                                    {
                                        Tag = device.Item3,
                                        Header = "Vacuum (" + device.Item1 + ")",
                                        FieldName = device.Item3 + "Vacuum",
                                        ReadOnly = true,
                                        UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                        Visible = true,
                                        VisibleIndex = measurementGrid.Columns.Count,
                                    });
                                    // The Time column is added third, so the three columns sit
                                    // side by side in the order Peak, Vacuum, Time.
                                    measurementGrid.Columns.Add(new GridColumn
                                    {
                                        Tag = device.Item3,
                                        Header = "Time Difference (" + device.Item1 + ")",
                                        FieldName = device.Item3 + "Time",
                                        ReadOnly = true,
                                        UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                        Visible = true,
                                        VisibleIndex = measurementGrid.Columns.Count,
                                    });
                                }
                                else
                                {
                                    // The three lookups rely on the columns having been added
                                    // together above. First throws if the Vacuum or Time column is
                                    // absent while Peak exists.
                                    measurementGrid.Columns.First(c => c.FieldName == fieldname + "Peak").Visible = true;
                                    // Vacuum is re-shown by the same field name it was added
                                    // under.
                                    measurementGrid.Columns.First(c => c.FieldName == fieldname + "Vacuum").Visible = true;
                                    // Time is re-shown by the same field name it was added under.
                                    measurementGrid.Columns.First(c => c.FieldName == fieldname + "Time").Visible = true;
                                }
                            }
                            else if (m.EZDevice_Type == DeviceType.EZV)
                            {
                                // A speed device's main column uses the bare field name with no
                                // suffix, for example "EZ V 1234". Its gap column is that name
                                // plus "Gap".
                                if (measurementGrid.Columns.Any(c => c.FieldName == fieldname) == false)
                                {
                                    measurementGrid.Columns.Add(new GridColumn
                                    {
                                        AllowPrinting = true,
                                        Tag = device.Item3,
                                        Header = "Speed (" + device.Item1 + ")",
                                        FieldName = device.Item3,
                                        ReadOnly = true,
                                        UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                        Visible = true,
                                        VisibleIndex = measurementGrid.Columns.Count,
                                    });
                                }
                                else
                                {
                                    // The column exists by the Any check above, so First finds it.
                                    measurementGrid.Columns.First(c => c.FieldName == fieldname).Visible = true;
                                }

                                // The speed gap check runs after the main speed column is ensured,
                                // and it uses the session's speed units.
                                if (m.GetIsGapMeasurement(App.SessionSettings.SpeedUnits))
                                {
                                    if (measurementGrid.Columns.Any(c => c.FieldName == fieldname + "Gap") == false)
                                    {
                                        measurementGrid.Columns.Add(new GridColumn
                                        {
                                            AllowPrinting = true,
                                            Tag = device.Item3,
                                            Header = "Speed (" + device.Item1 + ") Gap",
                                            FieldName = device.Item3 + "Gap",
                                            ReadOnly = true,
                                            UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                            Visible = true,
                                            VisibleIndex = measurementGrid.Columns.Count,
                                        });
                                    }
                                    else
                                    {
                                        // The lookup matches the name confirmed by Any, so it
                                        // returns the existing gap column.
                                        measurementGrid.Columns.FirstOrDefault(x => x.FieldName == device.Item3 + "Gap").Visible = true;
                                    }
                                }
                            }
                            else if (m.EZDevice_Type == DeviceType.EZL)
                            {
                                // Measurements from this device type never get a column in this
                                // pass. continue moves straight to the next measurement.
                                continue;
                            }
                            else if (m.EZDevice_Type == DeviceType.ForcePod)
                            {
                                // This device type also uses the bare field name as its column
                                // key, under an "EZPinch" header.
                                if (measurementGrid.Columns.Any(c => c.FieldName == fieldname) == false)
                                {
                                    measurementGrid.Columns.Add(new GridColumn
                                    {
                                        AllowPrinting = true,
                                        Tag = device.Item3,
                                        Header = "EZPinch (" + device.Item1 + ")",
                                        FieldName = device.Item3,
                                        ReadOnly = true,
                                        UnboundType = DevExpress.Data.UnboundColumnType.Decimal,
                                        Visible = true,
                                        VisibleIndex = measurementGrid.Columns.Count,
                                    });
                                }
                                else
                                {
                                    // The column exists by the Any check above, so First finds it.
                                    measurementGrid.Columns.First(c => c.FieldName == fieldname).Visible = true;
                                }
                            }
                        }
                    }
                    else
                        await PopulateMeasurementColumns();
                }
                // This runs after the column work for every sender value, including senders that
                // match neither branch above.
                UpdateSpeedCharts();

                // This is called with false after every filtering finish, once the columns are
                // settled.
                HideorShowGraphFromMeasurements(false);

                // The download button changes only when the license list includes downloadPSI8 and
                // the sender is "Measurement". In every other case the button keeps its current
                // enabled state.
                if (listLicTypes.Contains(AuditFeature.downloadPSI8) && e.SenderString == "Measurement")
                {
                    // The button follows MeasurementsAllAdded: it is enabled once that flag is
                    // true and disabled while it is false.
                    downloadDataButton.IsEnabled = mainViewModel.CompleteMeasurementsViewModel.MeasurementsAllAdded;
                }
            });
        }
    }
}
