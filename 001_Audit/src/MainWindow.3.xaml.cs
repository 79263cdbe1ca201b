/*
 * Decides which graph tabs of the main window are visible and which one is selected, using the
 * graph data collections and filtered measurements of the complete-measurements view model. It
 * also keeps the download button and the delete permission in step with a running measurement. The
 * tab logic runs as one action queued on the dispatcher. It first sets each tab's visibility from
 * whether its data collection is empty, then picks a fallback tab, then selects a tab from the
 * type of the newest filtered measurement. It then moves the selection off a hidden tab and
 * finally shows the default tab when nothing else is visible. The property-change handler reacts
 * only to MeasurementInProgress and also marshals its work onto the dispatcher.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Ribbon;
using CalvoMex.DRM;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;

namespace Audit
{
    /// <summary>
    /// Represents the main window of the CalvoMex application
    /// </summary>

    public partial class MainWindow :DXRibbonWindow
    {
        /// <summary>
        /// Recomputes tab visibility and selection from the current view model state; passing
        /// oncurve as true adds a final override that prefers the tabs at positions 2 and 4 of the
        /// tab control.
        /// </summary>
        private async void HideorShowGraphFromMeasurements(bool oncurve = false)
        {
            // All tab changes run inside one delegate queued on the application dispatcher, so
            // they happen on the UI thread in a single pass; the await resumes only after that
            // delegate has run, but since the method is async void its caller does not wait for
            // it.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    // Captured before any tab is hidden or selected, so the oncurve block near the
                    // end can tell whether the user was on the tab at index 4 before this pass
                    // moved the selection.
                    int indexfromtabcontol = graphTabControl.SelectedIndex;
                   // Snapshot references to the graph data collections; most tabs below are shown
                   // or collapsed by whether the matching collection's Count is zero.
                   var tempspeedData =  mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData;
                   var tempEnergyData =  mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData;
                   var tempforceandSpeedData =  mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData;
                   var tempangleData =  mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData;
                   var temppressureData =  mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData;
                   var tempEZEnergySpeedData = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData;
                    var tempEZEnergyForceData = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData;
                    // The angle data sets the energy curve tab only provisionally; the Energy
                    // CurveTab region below sets this tab again on every path except when its
                    // NullReferenceException is caught.
                    if (tempangleData.Count == 0)
                    {
                        energyCurveGraphTab.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        energyCurveGraphTab.Visibility = System.Windows.Visibility.Visible;
                    }

                    #region AnalysisGraphTab
                  

                    if (mainViewModel != null)
                    {
                        try
                        {
                            if (mainViewModel.CompleteMeasurementsViewModel != null)
                            {

                                // ToList takes a snapshot of the filtered measurements so that
                                // Count, Last and Any below all work on the same items.
                                var FilteredMeasurements = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.ToList();
                                if (FilteredMeasurements != null && FilteredMeasurements.Count() > 0)
                                {
                                    if (FilteredMeasurements.Last() != null)
                                    {

                                        // The pressure curve tab needs both pressure data and at
                                        // least one filtered measurement with ShowCurve set; e.g.
                                        // 50 pressure points with every ShowCurve false still
                                        // collapses it.
                                        if (temppressureData.Count != 0 && FilteredMeasurements.Any(x => x.ShowCurve))
                                        {
                                            pressureCurveGraphTab.Visibility = System.Windows.Visibility.Visible;
                                        }
                                        else
                                        {
                                            pressureCurveGraphTab.Visibility = System.Windows.Visibility.Collapsed;
                                        }
                                    }
                                    else
                                    {
                                        pressureCurveGraphTab.Visibility = System.Windows.Visibility.Collapsed;
                                    }
                                }
                                else
                                {
                                    pressureCurveGraphTab.Visibility = System.Windows.Visibility.Collapsed;
                                }
                            }
                            else
                            {
                                pressureCurveGraphTab.Visibility = System.Windows.Visibility.Collapsed;
                            }
                        }
                        catch (NullReferenceException ne)
                        {
                        }

                    }

                    #endregion
                    #region SpeedPointTab
                    // The point tabs follow only their own collection counts, with no ShowCurve
                    // condition.
                    if (tempspeedData.Count == 0)
                    {
                        speedPointsGraphTab.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        speedPointsGraphTab.Visibility = System.Windows.Visibility.Visible;
                    }

                    #endregion

                    #region Energy PointTab
                    if (tempEnergyData.Count == 0)
                    {
                        energyPointsGraphTab.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        energyPointsGraphTab.Visibility = System.Windows.Visibility.Visible;
                    }
                    #endregion



                    #region Energy CurveTab
                    if (mainViewModel != null)
                    {
                        try
                        {
                            if (mainViewModel.CompleteMeasurementsViewModel != null)
                            {

                                var FilteredMeasurements = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.ToList();
                                // Unlike the pressure tab, the energy curve tab is driven by the
                                // force-and-speed collection, and it also needs a non-null last
                                // filtered measurement plus at least one measurement with
                                // ShowCurve set.
                                if ((FilteredMeasurements != null) && (FilteredMeasurements.Count() > 0) && (FilteredMeasurements.Last() != null) && (tempforceandSpeedData.Count > 0 && FilteredMeasurements.Any(x => x.ShowCurve)))
                                { energyCurveGraphTab.Visibility = System.Windows.Visibility.Visible; }
                                else
                                {
                                    energyCurveGraphTab.Visibility = System.Windows.Visibility.Collapsed;
                                }
                            }
                            else
                            {
                                energyCurveGraphTab.Visibility = System.Windows.Visibility.Collapsed;
                            }
                        }
                        catch (NullReferenceException ne)
                        {
                        }
                    }
                    else
                    {
                        energyCurveGraphTab.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    #endregion
                    #region EZ EnergyCurveTab
                    // The two EZ tabs follow the same rule as the point tabs: an empty collection
                    // collapses the tab and any data shows it.
                    if (tempEZEnergySpeedData.Count() == 0)
                    {
                        energyspeedgraphtab.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        energyspeedgraphtab.Visibility = System.Windows.Visibility.Visible;
                    }

                    #endregion

                    #region EZ EnergyCurveTab

                    if (tempEZEnergyForceData.Count() == 0)
                    {
                        energyforcegraphtab.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        energyforcegraphtab.Visibility = System.Windows.Visibility.Visible;
                    }

                    

                    #endregion

                    // tempItem is the fallback selection used when no measurement-type rule below
                    // applies; it starts as the default tab.
                    DXTabItem tempItem = this.defaulttab;
                    //set a fallback trigger for items that are loaded before the defualt item so its set on the defualt tab 
                    foreach (var item in FindVisualChildren<DXTabItem>(graphTabControl))
                    {
                        // The first visible non-default tab found by FindVisualChildren becomes
                        // the fallback and hides the default tab; if none is visible, tempItem
                        // stays the default tab and its visibility is left as it was.
                        if (item.Name != defaulttab.Name)
                        { if (item.Visibility == System.Windows.Visibility.Visible) { tempItem = item; defaulttab.Visibility = System.Windows.Visibility.Collapsed; break; } }
                    }

                    #region Show Curve Graph by default
                    if (mainViewModel != null)
                    {
                        if (mainViewModel.CompleteMeasurementsViewModel != null)
                        {
                            if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements != null && mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Count > 0)
                            {
                                if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last() != null)
                                {
                                    var completemeasurement = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last();
                                    // If the newest measurement contains a DURABILITY entry, has
                                    // ShowCurve on, and the pressure curve tab is already
                                    // selected, that selection is kept and the method returns
                                    // early. The early return skips the hidden-tab step, the
                                    // oncurve block and the no-graph check, and progressControl is
                                    // collapsed only on these early returns.
                                    if (completemeasurement.Measurements.Any(m => ((m.Type == MeasurementType.DURABILITY)) && completemeasurement.ShowCurve))
                                    {
                                        if (graphTabControl.SelectedItem == pressureCurveGraphTab)
                                        {
                                            pressureCurveGraphTab.Visibility = Visibility.Visible;
                                            graphTabControl.SelectedItem = pressureCurveGraphTab;
                                            progressControl.Visibility = System.Windows.Visibility.Collapsed;
                                            return;
                                        }

                                    }



                                    // Same early-return rule for IMPACT entries and the energy
                                    // curve tab; the tab is forced visible even if the Energy
                                    // CurveTab region collapsed it.
                                    if ((completemeasurement.Measurements.Any(m => ((m.Type == MeasurementType.IMPACT)) && completemeasurement.ShowCurve)))
                                    {
                                        if (graphTabControl.SelectedItem == energyCurveGraphTab)
                                        {
                                            energyCurveGraphTab.Visibility = System.Windows.Visibility.Visible;
                                            graphTabControl.SelectedItem = energyCurveGraphTab;
                                            progressControl.Visibility = System.Windows.Visibility.Collapsed;
                                            return;
                                        }

                                    }

                                    // Otherwise the tab follows the last entry of the newest
                                    // measurement, tested in order: SPEED from an ENERGY device,
                                    // IMPACT, SPEED from an ENCODER, FORCE, then DURABILITY with
                                    // curve data. E.g. a last entry of type FORCE selects
                                    // energyforcegraphtab even if that tab was collapsed above.
                                    if (completemeasurement.Measurements.Any() && completemeasurement.Measurements.Last() != null)
                                    {
                                        if ((completemeasurement.Measurements.Last().Type == MeasurementType.SPEED &&
                                         completemeasurement.Measurements.Last().EZDevice_Type == DeviceType.ENERGY))
                                        { graphTabControl.SelectedItem = speedPointsGraphTab; }
                                        else if (completemeasurement.Measurements.Last().Type == MeasurementType.IMPACT)
                                        { graphTabControl.SelectedItem = energyPointsGraphTab; }
                                        else if (completemeasurement.Measurements.Last().Type == MeasurementType.SPEED &&
                                         completemeasurement.Measurements.Last().EZDevice_Type == DeviceType.ENCODER)
                                        { graphTabControl.SelectedItem = energyspeedgraphtab; }
                                        else if (completemeasurement.Measurements.Last().Type == MeasurementType.FORCE)
                                        { graphTabControl.SelectedItem = energyforcegraphtab; }
                                        else if (completemeasurement.Measurements.Last().Type == MeasurementType.DURABILITY && completemeasurement.ShowCurve && completemeasurement.HasCurveData)
                                        { graphTabControl.SelectedItem = pressureCurveGraphTab; }
                                        else if (completemeasurement.Measurements.Last().Type == MeasurementType.IMPACT && completemeasurement.ShowCurve && completemeasurement.HasCurveData)
                                        { graphTabControl.SelectedItem = energyCurveGraphTab; }
                                        else { tempItem.Visibility = System.Windows.Visibility.Visible; graphTabControl.SelectedItem = tempItem; }
                                    }

                                    else { tempItem.Visibility = System.Windows.Visibility.Visible; graphTabControl.SelectedItem = tempItem; }
                                }

                                else { tempItem.Visibility = System.Windows.Visibility.Visible; graphTabControl.SelectedItem = tempItem; }
                            }

                            else { tempItem.Visibility = System.Windows.Visibility.Visible; graphTabControl.SelectedItem = tempItem; }
                        }

                        else { tempItem.Visibility = System.Windows.Visibility.Visible; graphTabControl.SelectedItem = tempItem; }
                    }

                    // A rule above may select a tab that was collapsed for lack of data; the first
                    // visible tab in Items order then replaces it, and if none is visible the
                    // selection is left for the no-graph step.
                    if (((DXTabItem)graphTabControl.SelectedItem).Visibility == System.Windows.Visibility.Collapsed)
                    {

                        foreach (DXTabItem item in graphTabControl.Items)
                        {
                            if (item.Visibility == System.Windows.Visibility.Visible)
                            {
                                graphTabControl.SelectedItem = item;
                                break;
                            }
                        }
                    }



                    // With oncurve set, the selection is overridden by position in Items rather
                    // than by tab reference, and without checking whether those tabs are visible.
                    if (oncurve)
                    {
                        bool aveissue = true;
                        // aveissue stays true unless the starting index was 4 and there is
                        // force-angle average or angle data; e.g. starting at index 4 with 12
                        // angle points and 30 pressure points gives aveissue false, so index 2 is
                        // skipped and index 4 is chosen through the second condition.
                        if(indexfromtabcontol == 4)
                        { aveissue = (mainViewModel.CompleteMeasurementsViewModel.CurrentForceAngleAverageGraphData.Count == 0) && (mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData.Count == 0); }
                     

                        // Pressure data sends the selection to index 2 whenever aveissue is true;
                        // only when that fails does force-and-speed or angle data select index 4,
                        // and with neither the selection is left unchanged.
                        if (mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.Count > 0 & aveissue)
                            graphTabControl.SelectedItem = (DXTabItem)graphTabControl.Items[2];
                        else if (mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData.Count > 0 || mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData.Count > 0)
                            graphTabControl.SelectedItem = (DXTabItem)graphTabControl.Items[4];
                    }
                    #endregion
                    // Final check over all items: if none is visible, the default tab is shown and
                    // selected so this pass does not end with only hidden tabs.
                    bool nograph = true;
                   
                    foreach (DXTabItem item in graphTabControl.Items)
                    {
                        if (item.Visibility == System.Windows.Visibility.Visible)
                        {  nograph = false; } ;
                          
                    }
                    if (nograph)
                    {
                        defaulttab.Visibility = System.Windows.Visibility.Visible;
                        graphTabControl.SelectedItem = defaulttab;
                    }
                    
                }));


        }

        /// <summary>
        /// Handles PropertyChanged from the complete-measurements view model; every property name
        /// other than MeasurementInProgress is ignored.
        /// </summary>
        private void CompleteMeasurementsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MeasurementInProgress")
            {
                // BeginInvoke queues the update on the UI thread and returns at once, so whatever
                // raised the event does not wait for the button changes.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // The button is disabled first and re-enabled below only when the conditions
                    // hold, so it ends disabled unless they do.
                    downloadDataButton.IsEnabled = false;
                    // canDelete is the inverse of MeasurementInProgress: deleting is allowed only
                    // while no measurement is running.
                    canDelete = !this.mainViewModel.CompleteMeasurementsViewModel.MeasurementInProgress;
                    // Enabling depends on the BASIC licence feature and on at least one connected
                    // ENCODER or SPEED device with an active session, not on whether a measurement
                    // is now in progress.
                    if (listLicTypes.Contains(CalvoMex.DRM.AuditFeature.BASIC))
                    {
                        // The nested Dispatcher.Invoke runs at once because this code already
                        // executes on the dispatcher thread.
                        if (mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.ENCODER
                                                          || m.Type == DeviceType.SPEED) && m.SessionActive).Any())
                            Application.Current.Dispatcher.Invoke(() => downloadDataButton.IsEnabled = true);
                    }
                    else
                    {
                        // Without the BASIC feature the button stays disabled, repeating the
                        // assignment made at the top of the delegate.
                        downloadDataButton.IsEnabled = false;
                    }
                }));
            }
        }
    }
}
