/*
 * Draws the reference lines and gap band over the speed, energy and pinch charts, and rebuilds
 * chart data when an "active only" filter changes. Each Update*ChartLines method reads the
 * location list on a worker thread and takes the first active location. It then takes a lowest
 * closed value and a highest not-closed value from that chart's measurement collection, or hides
 * the overlays if either is missing. The Filter*Graph methods ask the view model to refilter,
 * reset the axis combo to index 1, refresh and rebind the chart, then store the choice in session
 * settings. The rest toggles device-connection controls, keeps the measurement grid's horizontal
 * scroll position, and finds a ScrollViewer in the visual tree.
 */
using Audit.Data;
using Audit.Data.Models;
using Audit.Data.ViewModels;
using DevExpress.Mvvm;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Docking;
using DevExpress.Garsator.Grid;
using CalvoMex.EZAnything.Data.Models;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO.Compression;
using System.Timers;
using Location = CalvoMex.EZAnything.Data.Models.Location;
using DevExpress.Garsator.Ribbon;
using DevExpress.DalratraReports.UI;
using CalvoMex.EZAnything.Data;
using System.Windows.Documents;

namespace Audit
{
    public partial class MainWindow
    {
        /// <summary>
        /// This is async void, so callers cannot await it: it returns at the first await and the
        /// chart changes below run later, on the context captured when it was called.
        /// </summary>
        private async void UpdateSpeedChartLines()
        {
            List<Location> locList = null;

            try
            {
                // Any exception while reading the list is swallowed and locList stays null, which
                // sends control to the final else that hides all four speed overlays.
                await Task.Run(() => locList = mainViewModel.LocationViewModel.LocationsAsList);
            }
            catch { }

            // This needs some viewed location and some active location, but they need not be the
            // same one; only the active one is used below.
            if (locList != null && locList.Count() > 0 && locList.Any(l => l.IsViewed) && locList.Any(l => l.IsActive))
            {
                // If several locations are flagged active, the first in list order wins.
                var activeLocation = locList.First(l => l.IsActive);
                Measurement LowestClosedSpeed = null;

                // The Any guard makes sure the MinBy/First chain below has at least one candidate.
                // MinBy yields every measurement tied for the smallest RawValue, and First keeps
                // one of them.
                if (mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.Any(m => m.IsClosed && m.Location != null && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.EzSpeed))
                    LowestClosedSpeed = mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.Where(m => m.IsClosed && m.Location != null && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.EzSpeed)
                        .MinBy(x => x.RawValue).First();

                // This only tests that an open, not-assumed-closed speed measurement exists. The
                // highest of these is worked out separately below.
                var HighestOpenSpeed = mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.FirstOrDefault(m => !m.IsClosed && !m.IsAssumedClosed && m.Location != null && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.EzSpeed);
                if (LowestClosedSpeed != null && HighestOpenSpeed != null)
                {
                    double lowestClosedSpeed = LowestClosedSpeed.ConvertedRawValue;
                    // This also excludes measurements flagged IsLowestClosed. The pick is by
                    // RawValue, but the value shown is ConvertedRawValue. For example, with raw
                    // values 3.1 and 4.2, the 4.2 measurement is chosen and its converted value is
                    // drawn.
                    double highestNotSpeed = mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.Where(m => !m.IsClosed && !m.IsAssumedClosed && !m.IsLowestClosed && m.Location != null && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.EzSpeed)
                        .MaxBy(m => m.RawValue).First().ConvertedRawValue;
                    string abbrev = Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);

                    SpeedLowestClosedLine.Value = lowestClosedSpeed;
                    SpeedHighestNotClosedLine.Value = highestNotSpeed;

                    // English units show whole numbers and other units show three decimals. For
                    // example, 12.6 shows as "13" under n0, and 0.4567 shows as "0.457" under n3,
                    // each followed by the unit abbreviation.
                    if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement_Legacy.English)
                    {
                        SpeedLowestClosedLine.Title.Content = $"Lowest Closed: " + string.Format("{0:n0} {1}", lowestClosedSpeed, abbrev);
                        SpeedHighestNotClosedLine.Title.Content = $"Highest Not Closed: " + string.Format("{0:n0} {1}", highestNotSpeed, abbrev);
                    }
                    else
                    {
                        SpeedLowestClosedLine.Title.Content = $"Lowest Closed: " + string.Format("{0:n3} {1}", lowestClosedSpeed, abbrev);
                        SpeedHighestNotClosedLine.Title.Content = $"Highest Not Closed: " + string.Format("{0:n3} {1}", highestNotSpeed, abbrev);
                    }

                    // Far alignment puts both titles at the far end of their lines.
                    SpeedLowestClosedLine.Title.Alignment = ConstantLineTitleAlignment.Far;
                    SpeedHighestNotClosedLine.Title.Alignment = ConstantLineTitleAlignment.Far;
                    SpeedLowestClosedLine.Visible = true;
                    SpeedHighestNotClosedLine.Visible = true;

                    // The gap overlay needs a positive gap on the active location and gap mode not
                    // disabled in session settings. Otherwise only the two bounding lines stay
                    // visible.
                    if (activeLocation.SpeedGapValue > 0 && !App.SessionSettings.EzSpeedGapModeDisabled)
                    {
                        string gapTitle = string.Empty;

                        // In English units the title shows SpeedGapValue as stored, while other
                        // units pass it through ConvertEZSpeedUnits. The line value below is
                        // always the converted figure.
                        if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement_Legacy.English)
                            gapTitle = $"Current Gap: " + string.Format("{0:n0} {1}", activeLocation.SpeedGapValue, abbrev);
                        else
                            gapTitle = $"Current Gap: " + string.Format("{0:n3} {1}", Converters.UnitConverters.ConvertEZSpeedUnits(activeLocation.SpeedGapValue), abbrev);

                        // The strip fills the band from the highest not-closed value up to the
                        // lowest closed value, between the two lines drawn above.
                        SpeedGapToleranceStrip.MinLimit = highestNotSpeed;
                        SpeedGapToleranceStrip.MaxLimit = lowestClosedSpeed;
                        SpeedCurrentGapLine.Value = Converters.UnitConverters.ConvertEZSpeedUnits(activeLocation.SpeedGapValue);
                        SpeedCurrentGapLine.Title.Content = gapTitle;
                        SpeedGapToleranceStrip.Visible = true;
                        SpeedCurrentGapLine.Visible = true;
                    }
                    else
                    {
                        SpeedGapToleranceStrip.Visible = false;
                        SpeedCurrentGapLine.Visible = false;
                    }
                }
                else
                {
                    // This is reached when the active location has no closed speed measurement or
                    // no open one, so no pair of lines can be drawn.
                    SpeedGapToleranceStrip.Visible = false;
                    SpeedCurrentGapLine.Visible = false;
                    SpeedLowestClosedLine.Visible = false;
                    SpeedHighestNotClosedLine.Visible = false;
                }
            }
            else
            {
                SpeedGapToleranceStrip.Visible = false;
                SpeedCurrentGapLine.Visible = false;
                SpeedLowestClosedLine.Visible = false;
                SpeedHighestNotClosedLine.Visible = false;
            }
        }

        /// <summary>
        /// This follows the speed version, but values are always shown in joules with two decimals
        /// and the gap value is used unconverted. Like the speed version, it returns to its caller
        /// at the await, before any line changes.
        /// </summary>
        private async void UpdateEnergyChartLines()
        {
            List<Location> locList = null;
            Measurement LowestClosedEnergy = null;

            try
            {
                await Task.Run(() => locList = mainViewModel.LocationViewModel.LocationsAsList);
            }
            catch (Exception ex)
            {
                // The failure is only written to the console; locList stays null and the
                // location-based overlays are hidden below.
                System.Console.WriteLine(ex.ToString());
            }

            if (locList != null && locList.Count() > 0 && locList.Any(l => l.IsViewed) && locList.Any(l => l.IsActive))
            {
                var activeLocation = locList.First(l => l.IsActive);
                // The Any check keeps the MinBy/First chain from running on an empty set. Ties on
                // the smallest RawValue resolve to the first yielded.
                if (mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.Any(m => m.IsClosed && m.Location != null && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.EzEnergy))
                    LowestClosedEnergy = mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.Where(m => m.IsClosed && m.Location != null && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.EzEnergy)
                    .MinBy(x => x.RawValue).First();

                var HighestOpenEnergy = mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.FirstOrDefault(m => !m.IsClosed && !m.IsAssumedClosed && m.Location != null && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.EzEnergy);
                if (LowestClosedEnergy != null && HighestOpenEnergy != null)
                {
                    double lowestClosedEnergy = LowestClosedEnergy.ConvertedRawValue;
                    // This uses the same exclusions as the speed chart, including IsLowestClosed.
                    // The largest RawValue decides which measurement's ConvertedRawValue is used.
                    double highestNotEnergy = mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.Where(m => !m.IsClosed && !m.IsAssumedClosed && !m.IsLowestClosed && m.Location != null && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.EzEnergy)
                        .MaxBy(m => m.RawValue).First().ConvertedRawValue;

                    energyLowestClosedLine.Value = lowestClosedEnergy;
                    energyHighestNotClosedLine.Value = highestNotEnergy;

                    // With "n2" and a fixed "J", 1.234 shows as "Lowest Closed: 1.23 J".
                    energyLowestClosedLine.Title.Content = $"Lowest Closed: " + string.Format("{0:n2} {1}", lowestClosedEnergy, "J");
                    energyHighestNotClosedLine.Title.Content = $"Highest Not Closed: " + string.Format("{0:n2} {1}", highestNotEnergy, "J");

                    energyLowestClosedLine.Title.Alignment = ConstantLineTitleAlignment.Far;
                    energyHighestNotClosedLine.Title.Alignment = ConstantLineTitleAlignment.Far;
                    energyLowestClosedLine.Visible = true;
                    energyHighestNotClosedLine.Visible = true;

                    // EnergyGapValue goes straight to the line and title with no unit conversion,
                    // unlike the speed gap.
                    if (activeLocation.EnergyGapValue > 0 && !App.SessionSettings.EzEnergyGapModeDisabled)
                    {
                        string gapTitle = string.Empty;
                        gapTitle = $"Current Gap: " + string.Format("{0:n2} {1}", activeLocation.EnergyGapValue, "J");


                        // The band spans from the highest not-closed energy to the lowest closed
                        // energy.
                        energyGapToleranceStrip.MinLimit = highestNotEnergy;
                        energyGapToleranceStrip.MaxLimit = lowestClosedEnergy;
                        energyCurrentGapLine.Value = activeLocation.EnergyGapValue;
                        energyCurrentGapLine.Title.Content = gapTitle;
                        energyGapToleranceStrip.Visible = true;
                        energyCurrentGapLine.Visible = true;
                    }
                    else
                    {
                        energyGapToleranceStrip.Visible = false;
                        energyCurrentGapLine.Visible = false;
                    }
                }
                else
                {
                    energyGapToleranceStrip.Visible = false;
                    energyCurrentGapLine.Visible = false;
                    energyLowestClosedLine.Visible = false;
                    energyHighestNotClosedLine.Visible = false;
                }
            }
            else
            {
                energyGapToleranceStrip.Visible = false;
                energyCurrentGapLine.Visible = false;
                energyLowestClosedLine.Visible = false;
                energyHighestNotClosedLine.Visible = false;
            }

            // Max Angle Base Lines
            if (App.SessionSettings.EnergyUnits == UnitsOfMeasurement_Legacy.Calipers)
            {
                // The max-angle line does not depend on the location checks above. It is shown
                // only in Calipers units, at the EzEnergyMaBase setting.
                maxAngleEnergyLine.Visible = true;
                maxAngleEnergyLine.Value = App.SessionSettings.EzEnergyMaBase;
            }
            else
            {
                maxAngleEnergyLine.Visible = false;
            }
        }

        /// <summary>
        /// Both branches hide all four pinch overlays, so after this runs the pinch chart shows no
        /// reference lines whatever the location state.
        /// </summary>
        private async void UpdatePinchChartLines()
        {
            List<Location> locList = null;

            try
            {
                await Task.Run(() => locList = mainViewModel.LocationViewModel.LocationsAsList);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }

            if (locList != null && locList.Count() > 0 && locList.Any(l => l.IsViewed) && locList.Any(l => l.IsActive))
            {
                var activeLocation = locList.First(l => l.IsActive);

                pinchGapToleranceStrip.Visible = false;
                pinchCurrentGapLine.Visible = false;
                pinchLowestClosedLine.Visible = false;
                pinchHighestNotClosedLine.Visible = false;
            }
            else
            {
                pinchGapToleranceStrip.Visible = false;
                pinchCurrentGapLine.Visible = false;
                pinchLowestClosedLine.Visible = false;
                pinchHighestNotClosedLine.Visible = false;
            }
        }

        /// <summary>
        /// Checking the box limits the speed graph to the active location's data, and unchecking
        /// reverses it.
        /// </summary>
        private void showActiveMeasurementsCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            FilterSpeedGraph(true);
        }

        private void showActiveMeasurementsCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            FilterSpeedGraph(false);
        }

        /// <summary>
        /// The collection-changed handler is removed from the current collection and added back to
        /// whatever CurrentEZSpeedGraphData holds afterwards. So if the refilter replaces the
        /// collection, the handler follows the new one.
        /// </summary>
        private void FilterSpeedGraph(bool active)
        {
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged -= CurrentEZSpeedGraphData_CollectionChanged;

            mainViewModel.CompleteMeasurementsViewModel.FilterSpeedGraphMeasurements(active);

            // The axis option resets to index 1 here and the same value is saved at the end, so
            // the combo and session settings agree.
            ezSpeedAxisOptionComboBox.SelectedIndex = 1;

            ezSpeedChart.UpdateData();
            // Because UpdateSpeedChartLines is async void, the DataSource binding and handler
            // re-attach below run before the lines are updated.
            UpdateSpeedChartLines();
            ezSpeedChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData;

            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged += CurrentEZSpeedGraphData_CollectionChanged;
            // Storing the flag in session settings keeps the filter choice for later.
            App.SessionSettings.ShowActiveDoorOnlyInGraph = active;
            App.SessionSettings.EzSpeedAxisOption = 1;
        }

        /// <summary>
        /// This mirrors FilterSpeedGraph for the energy chart, including removing and restoring its
        /// collection-changed handler around the refilter.
        /// </summary>
        private void FilterEnergyGraph(bool active)
        {
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.CollectionChanged -= CurrentEnergyGraphData_CollectionChanged;

            mainViewModel.CompleteMeasurementsViewModel.FilterEnergyGraphMeasurements(active);

            ezenergyEnergyAxisOptionComboBox.SelectedIndex = 1;

            ezenergyEnergyChart.UpdateData();

            UpdateEnergyChartLines();
            ezenergyEnergyChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData;

            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.CollectionChanged += CurrentEnergyGraphData_CollectionChanged;
            App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph = active;
            App.SessionSettings.EzEnergyEnergyAxisOption = 1;
        }

        /// <summary>
        /// Unlike the speed, energy and pinch filters, this one does not touch any
        /// collection-changed handler and draws no reference lines.
        /// </summary>
        private void FilterEnergySpeedGraph(bool active)
        {
            mainViewModel.CompleteMeasurementsViewModel.FilterEnergySpeedGraphMeasurements(active);

            ezEnergySpeedAxisOptionComboBox.SelectedIndex = 1;

            ezEnergySpeedChart.UpdateData();
            ezEnergySpeedChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData;

            App.SessionSettings.ShowActiveDoorOnlyInEnergySpeedGraph = active;
            App.SessionSettings.EZEnergySpeedAxisOption = 1;
        }
        /// <summary>
        /// This matches FilterEnergySpeedGraph, for the energy/force chart.
        /// </summary>
        private void FilterEnergyForceGraph(bool active)
        {
            mainViewModel.CompleteMeasurementsViewModel.FilterEnergyForceGraphMeasurements(active);

            ezEnergyForceAxisOptionComboBox.SelectedIndex = 1;

            ezEnergyForceChart.UpdateData();
            ezEnergyForceChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData;

            App.SessionSettings.ShowActiveDoorOnlyInEnergyForceGraph = active;
            App.SessionSettings.EZEnergyForceAxisOption = 1;
        }
        /// <summary>
        /// The pinch refilter removes and restores its collection handler the same way. Its line
        /// update always ends with the pinch overlays hidden.
        /// </summary>
        private void FilterPinchGraph(bool active)
        {
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.CollectionChanged -= CurrentEZPinchForceGraphData_CollectionChanged;

            mainViewModel.CompleteMeasurementsViewModel.FilterPinchForceGraphMeasurements(active);

            ezpinchPinchAxisOptionComboBox.SelectedIndex = 1;

            ezpinchPinchChart.UpdateData();

            UpdatePinchChartLines();
            ezpinchPinchChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData;

            mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.CollectionChanged += CurrentEZPinchForceGraphData_CollectionChanged;
            App.SessionSettings.ShowActiveDoorOnlyInPinchGraph = active;
            App.SessionSettings.EZPinchPinchAxisOption = 1;
        }

        /// <summary>
        /// state true means idle and usable: the list and ribbon group are enabled and the progress
        /// bar and message are collapsed. false shows the progress bar and message, adds a 35-unit
        /// top margin to the list, and disables input. The spinner is left alone while
        /// PermaSplashScreen is set.
        /// </summary>
        private void ToggleDeviceControls(bool state, string message = "")
        {
            ezDevicesListView.Margin = state ? new Thickness(0.0, 0.0, 0.0, 35.0) : new Thickness(0.0, 35.0, 0.0, 35.0);
            connectionProgressBar.Visibility = state ? Visibility.Collapsed : Visibility.Visible;
            if (!PermaSplashScreen)
                EnableSpinnyGif(!state);
            connectionMessageTextBlock.Visibility = state ? Visibility.Collapsed : Visibility.Visible;
            connectionMessageTextBlock.Text = message;
            ezDevicesListView.IsEnabled = state;
            connectionRibbonGroup.IsEnabled = state;
        }

        private void DataReadyToDownload(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Only additions raise the status message; removals, replacements and resets pass
        /// silently.
        /// </summary>
        private void DeviceMeasurements_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                SetStatusText(PositiveColor, $"Measurement Received");
            }
        }

        /// <summary>
        /// This keeps the grid's horizontal position when its content width changes. A plain
        /// horizontal scroll with unchanged extent records the offset in
        /// measurementGrid_LastValidOffset. Any change in extent width scrolls back to that
        /// recorded offset. For example, if the user sits at offset 240 and a reload widens the
        /// columns, the view returns to 240.
        /// </summary>
        private void MeasurementGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            ScrollViewer scroll = e.OriginalSource as ScrollViewer;
            if (scroll != null)
            {
                if (e.ExtentWidthChange == 0.0)
                {
                    if (e.HorizontalChange != 0.0)
                    {
                        measurementGrid_LastValidOffset = e.HorizontalOffset;
                    }
                }
                else
                {
                    if (e.ExtentWidthChange != 0.0)
                    {
                        scroll.ScrollToHorizontalOffset(measurementGrid_LastValidOffset);
                    }

                }
            }
            
        }

        /// <summary>
        /// This is a depth-first search for the first ScrollViewer below element; element itself is
        /// never tested. Each child is either returned, if it is a ScrollViewer, or searched fully
        /// before its next sibling. So a ScrollViewer nested under child 0 wins over a direct
        /// ScrollViewer at child 1. A null element, or a child that is not a UIElement, yields
        /// null, and the loop stops as soon as retour is set.
        /// </summary>
        public static ScrollViewer GetScrollViewer(UIElement element)
        {
            if (element == null)
                return null;

            ScrollViewer retour = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element) && retour == null; i++)
            {
                if (VisualTreeHelper.GetChild(element, i) is ScrollViewer)
                {
                    retour = (ScrollViewer)(VisualTreeHelper.GetChild(element, i));
                }
                else
                {
                    retour = GetScrollViewer(VisualTreeHelper.GetChild(element, i) as UIElement);
                }
            }

            return retour;
        }
    }
}
