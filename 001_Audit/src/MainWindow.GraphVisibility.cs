/*
 * Decides which graph tabs in graphTabControl are shown and which one is selected, and updates the
 * download button and the canDelete flag when a measurement starts or stops.
 * HideorShowGraphFromMeasurements does all of its work on the application dispatcher. It first
 * sets each tab's Visibility from whether the matching graph collection on
 * mainViewModel.CompleteMeasurementsViewModel is empty and whether any filtered measurement has
 * ShowCurve. It then picks a fallback tab and selects a tab that fits the type and device of the
 * newest measurement. Unless it returns early, it ends by making sure a visible tab, or
 * defaulttab, is selected. The PropertyChanged handler reacts only to MeasurementInProgress and
 * sets the button from licence features and active device sessions.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using DevExpress.Garsator;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Ribbon;
using CalvoMex;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using System.Collections.Generic;
using Audit.Data.ViewModels;
using CalvoMex.Collections;
using System.Windows;
using System.Windows.Media;
using System.Drawing;
using Color = System.Windows.Media.Color;
using System.ComponentModel;

namespace Audit
{
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Runs the whole update on the application dispatcher, so it may be called from any
        /// thread. Because it is async void, callers cannot await it or observe its exceptions.
        /// When oncurve is true, a final step may override the selection in favour of fixed item
        /// positions in graphTabControl.Items. Everything is recomputed from the view model's
        /// current collections, so calling it again with unchanged data gives the same
        /// visibilities.
        /// </summary>
        private async void HideorShowGraphFromMeasurements(bool oncurve = false)
        {
            // Awaiting the DispatcherOperation resumes this method only after the queued lambda
            // has finished on the UI thread.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                // Captured before anything below changes the selection. The oncurve step needs the
                // index the user was on when the call started.
                int currentIndex = graphTabControl.SelectedIndex;
                // The data collections are read once here and reused by each visibility check
                // below. Only their Count and whether they are empty matter to this method.
                BulkObservableCollection<Measurement> speedPoints = mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData;
                BulkObservableCollection<Measurement> energy = mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData;
                List<CurveData> curveEnergy = mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData;
                List<CurveData> pressureCurves = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData;
                BulkObservableCollection<Measurement> energySpeedPoints = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData;
                BulkObservableCollection<Measurement> energyForcePoints = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData;
                BulkObservableCollection<Measurement> pinchForcePoints = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData;
                List<CurveData> pinchCurves = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchGraphData;
                List<CurveData> nextGenCurves = mainViewModel.CompleteMeasurementsViewModel.CurrentNextGenGraphData;

                // Provisional setting. The second view-model block further down sets
                // energyCurveGraphTab again on every path except a caught NullReferenceException,
                // so this value only stands in that case.
                if (curveEnergy.Count == 0)
                {
                    energyCurveGraphTab.Visibility = Visibility.Collapsed;
                }
                else
                {
                    energyCurveGraphTab.Visibility = Visibility.Visible;
                }

                // Pressure curve tab rule: it is visible only when pressure curve data exists, the
                // filtered list is non-empty, its last entry is non-null and at least one filtered
                // measurement has ShowCurve set. Every other reachable branch collapses it.
                if (mainViewModel != null)
                {
                    // A NullReferenceException raised anywhere in this block is swallowed, for
                    // example by a null entry hit inside the Any lambda. pressureCurveGraphTab
                    // then keeps whatever visibility it had before this call.
                    try
                    {
                        if (mainViewModel.CompleteMeasurementsViewModel != null)
                        {
                            List<CompleteMeasurement> cmL = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.ToList();
                            if (cmL != null && cmL.Count() > 0)
                            {
                                if (cmL.Last() != null)
                                {
                                    // Example: three pressure curves and filtered measurements
                                    // whose ShowCurve values are false, true and false. Any finds
                                    // the true entry, so the tab is shown. If all three were
                                    // false, the tab would be collapsed even though curve data
                                    // exists.
                                    if (pressureCurves.Count == 0)
                                    {
                                        pressureCurveGraphTab.Visibility = Visibility.Collapsed;

                                    }
                                    else if (cmL.Any(x => x.ShowCurve))
                                    {
                                        pressureCurveGraphTab.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        pressureCurveGraphTab.Visibility = Visibility.Collapsed;
                                    }
                                }
                                else
                                {
                                    pressureCurveGraphTab.Visibility = Visibility.Collapsed;
                                }
                            }
                            else
                            {
                                pressureCurveGraphTab.Visibility = Visibility.Collapsed;

                            }
                        }
                        else
                        {
                            pressureCurveGraphTab.Visibility = Visibility.Collapsed;
                        }
                    }
                    catch(NullReferenceException ex)
                    {
                    }
                }

                // The point-graph tabs depend only on whether their collection has any entries,
                // not on ShowCurve.
                if (speedPoints.Count == 0)
                {
                    speedPointsGraphTab.Visibility = Visibility.Collapsed;
                }
                else
                {
                    speedPointsGraphTab.Visibility = Visibility.Visible;
                }

                if (energy.Count == 0)
                {
                    energyPointsGraphTab.Visibility = Visibility.Collapsed;
                }
                else
                {
                    energyPointsGraphTab.Visibility = Visibility.Visible;
                }

                // This graph is collapsed on every call, whatever its data holds.
                ezPinchPointsGraph.Visibility = Visibility.Collapsed;

                if (mainViewModel != null)
                {
                    // Same null-guard pattern as the pressure block. A caught
                    // NullReferenceException leaves the energy curve, pinch and next-gen tabs as
                    // they were, so energyCurveGraphTab then keeps the provisional value set
                    // above.
                    try
                    {
                        if (mainViewModel.CompleteMeasurementsViewModel != null)
                        {
                            List<CompleteMeasurement> cmL = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.ToList();
                            if (cmL != null && cmL.Count() > 0)
                            {
                                if (cmL.Last() != null)
                                {
                                    // Example: curveEnergy has 2 curves, but no filtered
                                    // measurement has ShowCurve set. The condition fails and the
                                    // tab is collapsed, overriding the Visible set earlier from
                                    // the count alone.
                                    if (curveEnergy.Count > 0 && cmL.Any(x => x.ShowCurve))
                                    {
                                        energyCurveGraphTab.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        energyCurveGraphTab.Visibility = Visibility.Collapsed;
                                    }

                                    // When pinchCurves is empty, this branch does not touch
                                    // pinchgraphtab, so its visibility carries over from an
                                    // earlier call or from its initial state. The tab is collapsed
                                    // only through the branches further down.
                                    if (pinchCurves.Count > 0)
                                    {
                                        if (cmL.Last() != null)
                                        {
                                            if (pinchCurves.Count > 0 && cmL.Any(x => x.ShowCurve))
                                            {
                                                pinchgraphtab.Visibility = Visibility.Visible;
                                            }
                                            else
                                            {
                                                pinchgraphtab.Visibility = Visibility.Collapsed;
                                            }
                                        }
                                    }

                                    // Works the same way as the pinch tab: with no next-gen
                                    // curves, nextGenGraphTab's visibility is left unchanged here.
                                    if (nextGenCurves.Count > 0)
                                    {
                                        if (cmL.Last() != null)
                                        {
                                            if (nextGenCurves.Count > 0 && cmL.Any(x => x.ShowCurve))
                                            {
                                                nextGenGraphTab.Visibility = Visibility.Visible;
                                            }
                                            else
                                            {
                                                nextGenGraphTab.Visibility = Visibility.Collapsed;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The filtered list has a null last entry. This path and the
                                    // three below collapse all three curve tabs together.
                                    energyCurveGraphTab.Visibility = Visibility.Collapsed;
                                    pinchgraphtab.Visibility = Visibility.Collapsed;
                                    nextGenGraphTab.Visibility = Visibility.Collapsed;
                                }
                            }
                            else
                            {
                                energyCurveGraphTab.Visibility = Visibility.Collapsed;
                                pinchgraphtab.Visibility = Visibility.Collapsed;
                                nextGenGraphTab.Visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            energyCurveGraphTab.Visibility = Visibility.Collapsed;
                            pinchgraphtab.Visibility = Visibility.Collapsed;
                            nextGenGraphTab.Visibility = Visibility.Collapsed;
                        }
                    }
                    catch(NullReferenceException ex)
                    {
                    }
                }
                else
                {
                    energyCurveGraphTab.Visibility = Visibility.Collapsed;
                    pinchgraphtab.Visibility = Visibility.Collapsed;
                    nextGenGraphTab.Visibility = Visibility.Collapsed;
                }

                // The energy-speed and energy-force tabs, like the point tabs above, depend only
                // on whether their collections are empty.
                if (energySpeedPoints.Count() == 0)
                {
                    energyspeedgraphtab.Visibility = Visibility.Collapsed;
                }
                else
                {
                    energyspeedgraphtab.Visibility = Visibility.Visible;
                }

                if (energyForcePoints.Count() == 0)
                {
                    energyforcegraphtab.Visibility = Visibility.Collapsed;
                }
                else
                {
                    energyforcegraphtab.Visibility = Visibility.Visible;
                }

                // defaultItem is the tab to fall back on when no better selection is found. It
                // starts as defaulttab.
                DXTabItem defaultItem = defaulttab;

                // Takes the first visible tab yielded by FindVisualChildren other than defaulttab
                // as the fallback, and hides defaulttab once a real graph tab exists. The search
                // stops at the first match, so the order FindVisualChildren yields decides the
                // fallback.
                foreach (DXTabItem listItem in FindVisualChildren<DXTabItem>(graphTabControl))
                {
                    if (listItem.Name != defaulttab.Name && listItem.Visibility == Visibility.Visible)
                    {
                        defaultItem = listItem;
                        defaulttab.Visibility = Visibility.Collapsed;
                        break;
                    }
                }
                // Selection is driven by the newest filtered measurement, the last in
                // FilteredMeasurements. When mainViewModel is null, this whole step is skipped and
                // the selection is only corrected by the steps after it.
                if (mainViewModel != null)
                {
                    if (mainViewModel.CompleteMeasurementsViewModel != null)
                    {
                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements!= null && mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Count > 0)
                        {
                            if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last() != null)
                            {
                                // Read a second time through Last() instead of reusing cmL, so
                                // this block does not depend on the earlier try blocks having
                                // succeeded.
                                CompleteMeasurement cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last();

                                // If the user is already on the pressure curve tab and this
                                // measurement can show a pressure curve, the method keeps that
                                // tab, hides progressControl and returns. That return also skips
                                // the fallback, oncurve and showDefault steps below.
                                if (cm.Measurements.Any(m => m.Type == MeasurementType.Pressure_and_Angle))
                                {
                                    if (cm.ShowCurve)
                                    {
                                        if (graphTabControl.SelectedItem == pressureCurveGraphTab)
                                        {
                                            pressureCurveGraphTab.Visibility = Visibility.Visible;
                                            graphTabControl.SelectedItem = pressureCurveGraphTab;
                                            progressControl.Visibility = Visibility.Collapsed;
                                            return;
                                        }
                                    }
                                }
                                // Same early return for the energy curve tab, taken when the
                                // measurement contains an Energy_and_Time entry and ShowCurve is
                                // set.
                                if (cm.Measurements.Any(m => m.Type == MeasurementType.Energy_and_Time))
                                {
                                    if (cm.ShowCurve)
                                    {
                                        if (graphTabControl.SelectedItem == energyCurveGraphTab)
                                        {
                                            energyCurveGraphTab.Visibility = Visibility.Visible;
                                            graphTabControl.SelectedItem = energyCurveGraphTab;
                                            progressControl.Visibility = Visibility.Collapsed;
                                            return;
                                        }
                                    }

                                }

                                // Picks a tab from the type and device of the last Measurement
                                // inside cm. The branches are tried in order and the first match
                                // wins. Each one switches only if the selected tab's Tag differs
                                // from that branch's tag, so a matching tab the user is already on
                                // is not reselected.
                                if (cm.Measurements.Any() && cm.Measurements.Last() != null)
                                {
                                    // Example: the last entry is Depth_and_Time from an EZSpeed
                                    // device, and the selected tab's Tag is "Energy". "Energy" is
                                    // not "Speed", so speedPointsGraphTab is selected. If the Tag
                                    // were already "Speed", the chain would fall through to the
                                    // later branches.
                                    if (cm.Measurements.Last().Type == MeasurementType.Depth_and_Time && cm.Measurements.Last().EZDevice_Type == DeviceType.EZSpeed && ((DevExpress.Garsator.Core.DXTabItem)graphTabControl.SelectedItem).Tag?.ToString() != "Speed")
                                    {
                                        graphTabControl.SelectedItem = speedPointsGraphTab;
                                    }
                                    else if (cm.Measurements.Last().Type == MeasurementType.Energy_and_Time && cm.Measurements.Last().EZDevice_Type != DeviceType.EZNextGen && !(cm.ShowCurve && cm.HasCurveData) && ((DevExpress.Garsator.Core.DXTabItem)graphTabControl.SelectedItem).Tag?.ToString() != "Energy")
                                    {
                                        graphTabControl.SelectedItem = energyPointsGraphTab;
                                    }
                                    else if (cm.Measurements.Last().Type == MeasurementType.Depth_and_Time && cm.Measurements.Last().EZDevice_Type == DeviceType.EZEnergy && ((DevExpress.Garsator.Core.DXTabItem)graphTabControl.SelectedItem).Tag?.ToString() != "Energy")
                                    {
                                        graphTabControl.SelectedItem = energyspeedgraphtab;
                                    }
                                    else if (cm.Measurements.Last().Type == MeasurementType.Force_and_Displacement && cm.Measurements.Last().EZDevice_Type == DeviceType.EZEnergy && ((DevExpress.Garsator.Core.DXTabItem)graphTabControl.SelectedItem).Tag?.ToString() != "Energy")
                                    {
                                        graphTabControl.SelectedItem = energyforcegraphtab;
                                    }
                                    else if (cm.Measurements.Last().Type == MeasurementType.Energy_and_Time && cm.Measurements.Last().EZDevice_Type == DeviceType.EZNextGen && ((DevExpress.Garsator.Core.DXTabItem)graphTabControl.SelectedItem).Tag?.ToString() != "NextGen")
                                    {
                                        graphTabControl.SelectedItem = nextGenGraphTab;
                                    }
                                    else if (cm.Measurements.Last().Type == MeasurementType.Force_and_Displacement && cm.Measurements.Last().EZDevice_Type == DeviceType.ForcePod && ((DevExpress.Garsator.Core.DXTabItem)graphTabControl.SelectedItem).Tag?.ToString() != "Pinch")
                                    {
                                        graphTabControl.SelectedItem = pinchgraphtab;
                                    }
                                    else if (cm.Measurements.Last().Type == MeasurementType.Pressure_and_Angle && cm.ShowCurve && cm.HasCurveData && ((DevExpress.Garsator.Core.DXTabItem)graphTabControl.SelectedItem).Tag?.ToString() != "Pressure")
                                    {
                                        graphTabControl.SelectedItem = pressureCurveGraphTab;
                                    }
                                    else if (cm.Measurements.Last().Type == MeasurementType.Energy_and_Time && cm.ShowCurve && cm.HasCurveData && ((DevExpress.Garsator.Core.DXTabItem)graphTabControl.SelectedItem).Tag?.ToString() != "Energy")
                                    {
                                        graphTabControl.SelectedItem = energyCurveGraphTab;
                                    }
                                    else
                                    {
                                        // No branch matched. The current selection is kept unless
                                        // it has been collapsed, in which case the fallback tab is
                                        // made visible and selected.
                                        if (((DXTabItem)graphTabControl.SelectedItem).Visibility != Visibility.Visible)
                                        {
                                            defaultItem.Visibility = Visibility.Visible;
                                            graphTabControl.SelectedItem = defaultItem;
                                        }
                                    }
                                }
                                else
                                {
                                    // This path and the three below cover a measurement with no
                                    // entries, a null last filtered measurement, an empty or null
                                    // filtered list, or a null view model. Each shows and selects
                                    // the fallback tab.
                                    defaultItem.Visibility = Visibility.Visible;
                                    graphTabControl.SelectedItem = defaultItem;
                                }
                            }
                            else
                            {
                                defaultItem.Visibility = Visibility.Visible;
                                graphTabControl.SelectedItem = defaultItem;
                            }
                        }
                        else
                        {
                            defaultItem.Visibility = Visibility.Visible;
                            graphTabControl.SelectedItem = defaultItem;
                        }
                    }
                    else
                    {
                        defaultItem.Visibility = Visibility.Visible;
                        graphTabControl.SelectedItem = defaultItem;
                    }
                }
                // Safety net for a selection that ended on a collapsed tab. The first visible
                // entry in graphTabControl.Items is chosen. This uses Items order, which may
                // differ from the visual-child order used for defaultItem.
                if (((DXTabItem)graphTabControl.SelectedItem).Visibility == Visibility.Collapsed)
                {
                    foreach (DXTabItem tabItem in graphTabControl.Items)
                    {
                        if (tabItem.Visibility == Visibility.Visible)
                        {
                            graphTabControl.SelectedItem = tabItem;
                            break;
                        }
                    }
                }

                // The oncurve override selects by fixed position in Items and does not check those
                // items' Visibility.
                if (oncurve)
                {
                    // noShiftAngleData is false only when the user was on the item at index 4 at
                    // entry and either force-angle-average or angle data exists. Example: entry
                    // index 4, 3 angle points and 5 pressure curves give false, so the pressure
                    // branch is skipped. The next branch then selects Items[4] again, keeping the
                    // user where they were.
                    bool noShiftAngleData = currentIndex != 4 || (mainViewModel.CompleteMeasurementsViewModel.CurrentForceAngleAverageGraphData.Count == 0 && mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData.Count == 0);
                    if (mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.Count > 0 && noShiftAngleData)
                    {
                        // Requires graphTabControl.Items to hold at least three entries, and the
                        // one below at least five. Otherwise the indexer throws.
                        graphTabControl.SelectedItem = (DXTabItem)graphTabControl.Items[2];
                    }
                    else if (mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData.Count > 0 || mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData.Count > 0)
                    {
                        graphTabControl.SelectedItem = (DXTabItem)graphTabControl.Items[4];
                    }
                }

                // Final guard: when no item in Items is visible, including defaulttab, defaulttab
                // is shown and selected so the control never ends with only hidden tabs.
                bool showDefault = true;

                foreach (DXTabItem tabItem in graphTabControl.Items)
                {
                    if (tabItem.Visibility == Visibility.Visible)
                    {
                        showDefault = false;
                    }
                }

                if (showDefault)
                {
                    defaulttab.Visibility = Visibility.Visible;
                    graphTabControl.SelectedItem = defaulttab;
                }
            }));
        }


        /// <summary>
        /// Reacts only to MeasurementInProgress changes. Other property names are ignored. The UI
        /// update is queued with BeginInvoke and not awaited, so it runs after this handler has
        /// returned.
        /// </summary>
        private void CompleteMeasurementsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MeasurementInProgress")
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    // The button starts disabled on every change and is re-enabled below only when
                    // the licence and device checks pass. Its final state therefore does not
                    // depend on whether the measurement started or stopped.
                    downloadDataButton.IsEnabled = false;
                    // canDelete is true only while no measurement is in progress.
                    canDelete = !mainViewModel.CompleteMeasurementsViewModel.MeasurementInProgress;
                    // Example: the licence list contains EZSC3 and one connected ForcePod has
                    // SessionActive true, so the button ends enabled. If only devices of other
                    // types have active sessions, it stays disabled.
                    if (listLicTypes.Contains(CalvoMex.DRM.AuditFeature.EZSC3))
                    {
                        // Dispatcher.Invoke runs inline here, because this code is already
                        // executing on the dispatcher's thread.
                        if (mainViewModel.Connect.Devices.Any(m => (m.Type == DeviceType.EZEnergy || m.Type == DeviceType.EZSeries || m.Type == DeviceType.EZNextGen || m.Type == DeviceType.ForcePod) && m.SessionActive))
                            Application.Current.Dispatcher.Invoke(() => downloadDataButton.IsEnabled = true);
                    }
                    else
                    {
                        // Without the EZSC3 feature the button is left disabled, whatever devices
                        // are connected.
                        downloadDataButton.IsEnabled = false;
                    }
                }));
            }
        }
    }
}
