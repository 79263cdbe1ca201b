/*
 * Reacts to a finished filtering pass by making sure the measurement grid has a column for each
 * device and reading kind found in the newest filtered measurements, then refreshes graph
 * visibility and the download button. The work runs through the application dispatcher, so grid
 * columns are touched on the UI thread. A column's identity is its FieldName, built from the
 * device type and serial plus a suffix for each reading kind. An existing column is only shown
 * again, never added a second time. With one complete measurement or none, building the columns is
 * handed to PopulateMeasurementColumns instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CalvoMex.BTE;
using MahApps.Metro.Controls;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Ribbon;
using Audit.Data.ViewModels;
using Audit.Data.Models;
using Audit.Exports;
using Audit.Views;
using Microsoft.Win32;
using Audit.Menus;
using Audit.Data.Events;
using DevExpress.Spreadsheet;
using DevExpress.Garsator.Spreadsheet;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data.FlagParts;
using CalvoMex.EZAnything.Data.FlagParts.Measurements;
using System.Windows.Threading;
using MoreLinq;
using Microsoft.Win32.SafeHandles;
using Audit.Data.ModelServices.Models;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraReports.UI;
using DevExpress.Garsator.Core.DataPresenter;
using Audit.Data.Constants;
using CalvoMex.DRM;
using DevExpress.Diagram.Core.Style;
using System.Windows.Automation;
using CalvoMex.ResaltComm;
using static CalvoMex.ResaltComm.ComWrapper;
using NLog;
using Measurement = CalvoMex.EZAnything.Data.Models.Measurement;
using MeasurementViewModel = Audit.Data.ViewModels.MeasurementViewModel;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Docking.Base;
using MeasurementDataDecoder.Classes;
using System.Threading.Tasks.Schedulers;
using Audit.Classes;
using DevExpress.Mvvm;
using CalvoMex.MDB;
using LiveCharts;
using LiveCharts.Wpf;
using Audit.Charts.Views;
using Audit.Data.Constants.Errors;


namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Async void, so the event raiser cannot await it, and an exception thrown after the first
        /// await is raised on the captured context rather than back at the raiser. The
        /// Measurement-only column work and the graph refresh below run inside one dispatched
        /// lambda.
        /// </summary>
        private async void FinishedFiltering(object sender, FilteringFinishedEvent e)
        {

            // Dispatcher.Invoke with an async lambda returns the lambda's Task. Awaiting that Task
            // keeps this handler pending until PopulateMeasurementColumns and the rest of the body
            // finish, all on the UI thread that owns measurementGrid.
            await System.Windows.Application.Current.Dispatcher.Invoke(async () =>
            {
                // Column work is done only for filtering raised with the sender string
                // Measurement. Other senders skip straight to the graph refresh below.
                if(e.SenderString == "Measurement")
                { 
                List<Tuple<string, CalvoMex.EZAnything.Data.MeasurementType , string>> measurementTakenWithDeviceList = new List<Tuple<string, CalvoMex.EZAnything.Data.MeasurementType , string>>();
                //foreach measurement of each of the completemeasurements

                //if there is more than one measurement, goes into the foreach loop
                if (mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Count > 1)
                {
                    // Only the newest filtered set is scanned, and nothing is scanned if
                    // FilteredMeasurements is empty. When there is one complete measurement or
                    // none, PopulateMeasurementColumns builds the columns instead.
                    foreach (Measurement m in mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.LastOrDefault()?.Measurements ?? Enumerable.Empty<Measurement>())
                    {
                        //calculate the field name where the EZ type are being read from
                        string fieldname = "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString();
                            // The tuple holds the serial, the device type and the base field name
                            // computed above. Item1 goes into headers, and Item3 goes into Tag and
                            // FieldName. For a device whose type prints as "EzAdvanced" with
                            // serial 1234, Substring(2) drops the first two characters, so the
                            // base name is "EZ Advanced 1234" and its energy column is "EZ
                            // Advanced 1234EnergyMeas".
                            Tuple<string, DeviceType, string> device = new Tuple<string, DeviceType, string>(m.EZDevice_Serial, m.EZDevice_Type, fieldname);

                    // if EZ Advanced
                    if (m.EZDevice_Type == DeviceType.EzAdvanced)
                    {
                        //if the measurement has type energy, create an "E-Energy (serial number)" column or show the existing one
                        if (m.Type == CalvoMex.EZAnything.Data.MeasurementType.Energy)
                        {
                            // FieldName is the only identity check. If a column with this name
                            // already exists, from an earlier pass or from an earlier measurement
                            // of the same device in this loop, it is shown again rather than added
                            // twice. This keeps one column per device and reading kind.
                            if (!measurementGrid.Columns.Any(c => c.FieldName == fieldname + "EnergyMeas"))
                            {
                                //gridcontrol columns
                                    GridColumnCollection c = measurementGrid.Columns;
                                // New columns are unbound, so the grid does not read their values
                                // from a bound property. Tag stores the device's base name, which
                                // is shared by every column of that device.
                                GridColumn col = new GridColumn();
                                    col.Tag = device.Item3;
                                    col.Header = "E-Energy (" + device.Item1 + ")";
                                    // The suffix EnergyMeas sets this column apart from the Force,
                                    // Speed and Angle columns of the same device.
                                    col.FieldName = device.Item3 + "EnergyMeas";
                                col.ReadOnly = true;
                                // Each column created in this method is read-only with a Decimal
                                // unbound type.
                                col.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
                                col.Visible = true;
                                    // Count is read before Add, so the column is appended after
                                    // all existing ones. With 6 columns present, it gets
                                    // VisibleIndex 6.
                                    col.VisibleIndex = measurementGrid.Columns.Count;
                                    c.Add(col);
                             } else
                            {
                                    // First cannot throw here, because the Any check above just
                                    // found this FieldName.
                                    measurementGrid.Columns.First(c => c.FieldName == fieldname + "EnergyMeas").Visible = true;
                                }
                        }
                        //if the measurement has type force, create an "E-Force (serial number)" column or show the existing one
                        else if (m.Type == CalvoMex.EZAnything.Data.MeasurementType.Force)
                        {
                            // Force readings get the suffix Force and follow the same
                            // create-or-show pattern as the energy branch.
                            if (!measurementGrid.Columns.Any(c => c.FieldName == fieldname + "Force"))
                            {
                                    //gridcontrol columns
                                    GridColumnCollection c = measurementGrid.Columns;
                                GridColumn col = new GridColumn();
                                    col.Tag = device.Item3;
                                    col.Header = "E-Force (" + device.Item1 + ")";
                                    col.FieldName = device.Item3 + "Force";
                                col.ReadOnly = true;
                                col.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
                                col.Visible = true;
                                    col.VisibleIndex = measurementGrid.Columns.Count;
                                    c.Add(col);
                             }
                            else
                            {
                                    measurementGrid.Columns.First(c => c.FieldName == fieldname + "Force").Visible = true;
                                }
                        }
                        //if the measurement has type speed/velocity, create an "E-Speed (serial number)" column or show the existing one
                        else if (m.Type == CalvoMex.EZAnything.Data.MeasurementType.Speed
                                 || m.Type == CalvoMex.EZAnything.Data.MeasurementType.Velocity)
                        {
                                // Speed and Velocity readings share one Speed column per device,
                                // so a device reporting both kinds gets a single column.
                                if (!measurementGrid.Columns.Any(c => c.FieldName == fieldname + "Speed"))
                                {
                                    //gridcontrol columns
                                    GridColumnCollection c = measurementGrid.Columns;
                                    GridColumn col = new GridColumn();
                                    col.Tag = device.Item3;
                                    col.Header = "E-Speed (" + device.Item1 + ")";
                                    col.FieldName = device.Item3 + "Speed";
                                    col.ReadOnly = true;
                                    col.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
                                    col.Visible = true;
                                    col.VisibleIndex = measurementGrid.Columns.Count;
                                    c.Add(col);
                                }
                                else
                                {
                                    measurementGrid.Columns.First(c => c.FieldName == fieldname + "Speed").Visible = true;
                                }
                            }
                        //if the measurement has type angle, create an "E-Angle (serial number)" column or show the existing one
                        else if (m.Type == CalvoMex.EZAnything.Data.MeasurementType.Angle)
                        {
                                // Angle is the last kind handled for EZ Advanced devices. Any
                                // other measurement type from such a device adds or shows no
                                // column.
                                if (!measurementGrid.Columns.Any(c => c.FieldName == fieldname + "Angle"))
                                {
                                    //gridcontrol columns
                                    GridColumnCollection c = measurementGrid.Columns;
                                    GridColumn col = new GridColumn();
                                    col.Tag = device.Item3;
                                    col.Header = "E-Angle (" + device.Item1 + ")";
                                    col.FieldName = device.Item3 + "Angle";
                                    col.ReadOnly = true;
                                    col.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
                                    col.Visible = true;
                                    col.VisibleIndex = measurementGrid.Columns.Count;
                                    c.Add(col);
                                }
                                else measurementGrid.Columns.First(c => c.FieldName == fieldname + "Angle").Visible = true;
                            }
                                
                    }
                    //if it is an EZ23 parse things that only belong to an ez23
                    else if (m.EZDevice_Type == DeviceType.Ez23)
                    {
                        //if the measurement is a peak (Peak force)
                        if (!measurementGrid.Columns.Any(c => c.FieldName == fieldname + "Peak"))
                        {
                                //gridcontrol columns
                                GridColumnCollection c = measurementGrid.Columns;
                                // Peak, Vacuum and Time Difference columns are added as a group
                                // whenever the Peak column is missing. The presence of Peak is
                                // therefore the check for all three.
                                GridColumn col = new GridColumn();
                                col.Tag = device.Item3;
                                col.Header = "Peak (" + device.Item1 + ")";
                                col.FieldName = device.Item3 + "Peak";
                                col.ReadOnly = true;
                                col.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
                                col.Visible = true;
                                col.VisibleIndex = measurementGrid.Columns.Count;
                                c.Add(col);

                                // Count now includes the Peak column, so Vacuum lands right after
                                // it. With 6 columns before, Peak gets index 6, Vacuum 7 and Time
                                // 8.
                                GridColumn col2 = new GridColumn();
                                col2.Tag = device.Item3;
                                col2.Header = "Vacuum (" + device.Item1 + ")";
                                col2.FieldName = device.Item3 + "Vacuum";
                                col2.ReadOnly = true;
                                col2.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
                                col2.Visible = true;
                                col2.VisibleIndex = measurementGrid.Columns.Count;
                                c.Add(col2);

                                GridColumn col3 = new GridColumn();
                                col3.Tag = device.Item3;
                                col3.Header = "Time Difference (" + device.Item1 + ")";
                                col3.FieldName = device.Item3 + "Time";
                                col3.ReadOnly = true;
                                col3.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
                                col3.Visible = true;
                                col3.VisibleIndex = measurementGrid.Columns.Count;
                                c.Add(col3);
                        } else
                        {
                                    //just set columns to visible
                                    measurementGrid.Columns.First(c => c.FieldName == fieldname + "Peak").Visible = true;
                                    // These lookups expect the Vacuum and Time columns to exist
                                    // whenever Peak does. First throws InvalidOperationException
                                    // if either is absent.
                                    measurementGrid.Columns.First(c => c.FieldName == fieldname + "Vacuum").Visible = true;
                                    measurementGrid.Columns.First(c => c.FieldName == fieldname + "Time").Visible = true;
                                }
                            }
                    //if the measurement is a velocity
                    else if (m.EZDevice_Type == DeviceType.Ez27)
                    {
                        // EZ27 devices get a single column whose FieldName is the bare base name
                        // with no suffix, headed Speed. Its identity check therefore uses
                        // fieldname alone.
                        if (!measurementGrid.Columns.Any(c => c.FieldName == fieldname))
                        {
                                //gridcontrol columns
                                GridColumnCollection c = measurementGrid.Columns;
                                GridColumn col = new GridColumn();
                                col.Tag = device.Item3;
                                col.Header = "Speed (" + device.Item1 + ")";
                                // With no suffix, this FieldName equals the value stored in Tag.
                                col.FieldName = device.Item3;
                                col.ReadOnly = true;
                                col.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
                                col.Visible = true;
                                col.VisibleIndex = measurementGrid.Columns.Count;
                                c.Add(col);
                            } else
                        {
                                    measurementGrid.Columns.First(c => c.FieldName == fieldname).Visible = true;
                        }
                            } 
                        }
                    } else await PopulateMeasurementColumns();

                }
               
                
                // Called with false after every filtering event, whatever the sender, and after
                // any column changes above.
                HideorShowGraphFromMeasurements(false);
                // The download button is touched only when the license list includes the
                // DownloadData feature and the event came from Measurement. Otherwise its enabled
                // state is left as it was.
                if (listLicTypes.Contains(AuditFeature.DownloadData) && e.SenderString == "Measurement")
                {
                        // The button mirrors MeasurementsAllAdded directly, so this line disables
                        // it whenever that flag is false, as well as enabling it when the flag is
                        // true.
                        downloadDataButton.IsEnabled = mainViewModel.CompleteMeasurementsViewModel.MeasurementsAllAdded;
                    } 
            });
        }
    }
}
