/*
 * Binds the main window's charts to the view model's measurement collections and restores
 * chart-related controls from the saved session settings. SetupChart adds data filters to named
 * series, so that each point is routed into a series by its closed flags, or by its curve type on
 * the force and speed chart. It then stamps the session's units onto the items already in each
 * collection, sets crosshair label formats and assigns the data sources. It subscribes to
 * collection-change events only when the matching "active door only" setting is off.
 * UpdateWindowTitle sets the title from the executing assembly's version on the UI dispatcher.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Audit.Data.Models;
using DevExpress.Garsator.Editors;
using CalvoMex.EZAnything.Data;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Reflection;
using CalvoMex.Common.GraphingModels;
using DevExpress.Garsator.Charts;
using Audit.Data.Entity.Context;
using CalvoMex.Common;
using System.ComponentModel;
using CalvoMex.EZAnything.Data.Models;

namespace Audit
{
    public partial class MainWindow
    {
        /// <summary>
        /// Each call appends more filters and more event handlers and does not replace the earlier
        /// ones, so calling it twice stacks duplicate filters and duplicate subscriptions. Every
        /// series lookup uses LINQ First, which throws InvalidOperationException if the chart has
        /// no series with that exact DisplayName.
        /// </summary>
        private void SetupChart()
        {
            // The "Unclosed" series gets a point only if it passes both filters: IsClosed is false
            // and IsAssumedClosed is false.
            this.ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, false));
            this.ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsAssumedClosed", "Boolean", DataFilterCondition.Equal, false));
            
            // The "Closed" filters reject lowest-closed points. For example, a point with
            // IsClosed=true and IsLowestClosed=true fails here but passes both "Lowest Closed"
            // filters.
            this.ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, true));
            this.ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "Boolean", DataFilterCondition.Equal, false));

            // The "Assumed Closed" filters need IsAssumedClosed true and IsClosed false, so a
            // point that is both closed and assumed closed fails them and shows up under "Closed"
            // or "Lowest Closed".
            this.ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsAssumedClosed", "Boolean", DataFilterCondition.Equal, true));
            this.ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, false));

            // "Lowest Closed" is the closed subset with IsLowestClosed true, the complement of the
            // "Closed" filter pair.
            this.ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, true));
            this.ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "Boolean", DataFilterCondition.Equal, true));

            // Units are written onto the items present at this moment, before the collection is
            // bound. Items added to the collection later are not stamped by this loop.
            foreach (var m in this.mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData)
                m.Unit = App.SessionSettings.SpeedUnits;

            // In millimetres per second the crosshair shows the value unformatted. Any other unit
            // uses F3, so a value of 0.12345 is displayed as 0.123 followed by the unit
            // abbreviation.
            if (App.SessionSettings.SpeedUnits == CalvoMex.EZAnything.Data.UnitsOfMeasurement.InMillimeterPerSecond)
            {
                assumedclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                closepointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                lowestclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                unclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
            }
            else
            {
                assumedclosedpointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                closepointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                lowestclosedpointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                unclosedpointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
            }

            // The speed chart is bound only after its filters and unit stamping are in place.
            ezSpeedChart.DataSource = this.mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData;

            
            // The energy chart repeats the same four-way split on the closed flags. No units are
            // stamped on its collection here.
            this.ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, false));
            this.ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsAssumedClosed", "Boolean", DataFilterCondition.Equal, false));
            
            this.ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, true));
            this.ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "Boolean", DataFilterCondition.Equal, false));

            this.ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsAssumedClosed", "Boolean", DataFilterCondition.Equal, true));
            this.ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, false));

            this.ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, true));
            this.ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "Boolean", DataFilterCondition.Equal, true));
            
            this.ezenergyEnergyChart.DataSource = this.mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData;

            // Force and speed curves share one data source and are separated by the item's Type,
            // so each series gets only its own CurveType.
            this.ezenergyEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Force").DataFilters.Add(new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.Force));
            this.ezenergyEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Speed").DataFilters.Add(new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.Speed));

            this.ezenergyEnergyForceChart.DataSource = this.mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData;

            this.ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, false));
            this.ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsAssumedClosed", "Boolean", DataFilterCondition.Equal, false));

            this.ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, true));
            this.ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "Boolean", DataFilterCondition.Equal, false));

            this.ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsAssumedClosed", "Boolean", DataFilterCondition.Equal, true));
            this.ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, false));

            this.ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, true));
            this.ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "Boolean", DataFilterCondition.Equal, true));

            // Each energy-speed item gets both the radius base and the unit from the session, but
            // only for the items present now.
            foreach (var m in this.mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData)
            {
                m.Radius = App.SessionSettings.EzEnergyRaBase;
                m.Unit = App.SessionSettings.EnergySpeedUnits;
            }


            this.ezEnergySpeedChart.DataSource = this.mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData;


            this.ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, false));
            this.ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsAssumedClosed", "Boolean", DataFilterCondition.Equal, false));

            this.ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, true));
            this.ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "Boolean", DataFilterCondition.Equal, false));

            this.ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsAssumedClosed", "Boolean", DataFilterCondition.Equal, true));
            this.ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, false));

            this.ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsClosed", "Boolean", DataFilterCondition.Equal, true));
            this.ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "Boolean", DataFilterCondition.Equal, true));

            // The force unit is stamped onto each energy-force item before the chart is bound.
            foreach (var m in this.mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData)
                m.ForceUnit = App.SessionSettings.EnergyForceUnits;

            this.ezEnergyForceChart.DataSource = this.mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData;




            // The steps from here on restore UI controls from the session settings and do not
            // touch the chart filters.
            togglePressureLinesCheckbox.IsChecked = App.SessionSettings.PressureLinesVisible;

            // ConvertFromString returns an object that is cast to Color. A stored color string it
            // cannot parse throws, and that ends the rest of SetupChart.
            pressureSeries1ColorPicker.Color = (Color)System.Windows.Media.ColorConverter.ConvertFromString(App.SessionSettings.PressureSeries1Color);
            pressureSeries2ColorPicker.Color = (Color)System.Windows.Media.ColorConverter.ConvertFromString(App.SessionSettings.PressureSeries2Color);
            pressureSeries3ColorPicker.Color = (Color)System.Windows.Media.ColorConverter.ConvertFromString(App.SessionSettings.PressureSeries3Color);
            pressureSeries4ColorPicker.Color = (Color)System.Windows.Media.ColorConverter.ConvertFromString(App.SessionSettings.PressureSeries4Color);

            var source = this.mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData;

            ezPressureChart.DataSource = source;

            // The energy-speed handler is attached only when the energy graph is not limited to
            // the active door. When the setting is on, changes to this collection raise no handler
            // from this code.
            if (!App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph)
                this.mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.CollectionChanged += this.CurrentEZEnergySpeedGraphData_CollectionChanged;

            // This uses the same condition as the line above, but it wires the separate
            // energy-force collection.
            if (!App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph)
                this.mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.CollectionChanged += this.CurrentEZEnergyForceGraphData_CollectionChanged;

            // The speed chart's "active only" checkbox reads ShowActiveDoorOnlyInGraph, which is a
            // different setting from the energy chart's ShowActiveDoorOnlyInEnergyGraph.
            showActiveMeasurementsCheckbox.IsChecked = App.SessionSettings.ShowActiveDoorOnlyInGraph;

            // The stored axis option is used directly as a combo box index, so the settings value
            // must match the order of the combo items.
            ezSpeedAxisOptionComboBox.SelectedIndex = App.SessionSettings.EzSpeedAxisOption;

            showToleranceLinesCheckbox.IsChecked = App.SessionSettings.ShowEzspeedToleranceLines;

            // The speed-chart subscription depends on ShowActiveDoorOnlyInGraph, unlike the energy
            // subscriptions above.
            if (!App.SessionSettings.ShowActiveDoorOnlyInGraph)
                this.mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged += this.CurrentEZSpeedGraphData_CollectionChanged;


            ezenergyEnergyAxisOptionComboBox.SelectedIndex = App.SessionSettings.EzEnergyEnergyAxisOption;

            showEnergyToleranceLinesCheckbox.IsChecked = App.SessionSettings.ShowEzenergyToleranceLines;
            showEnergyActiveMeasurementsCheckbox.IsChecked = App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph;

            // The energy chart's collection handler follows the same rule and is attached only
            // when the energy "active door only" setting is off.
            if (!App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph)
                this.mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.CollectionChanged += this.CurrentEnergyGraphData_CollectionChanged;

            // The average series are bound one series at a time, not through a chart DataSource,
            // so they do not pass through the closed-flag filters.
            averageSpeedSeries.DataSource = this.mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAverageGraphData;
            averagedForceSeries.DataSource = this.mainViewModel.CompleteMeasurementsViewModel.CurrentForceAverageGraphData;

            // The crosshair label patterns are applied as the last step, after every data source
            // has been assigned.
            SetChartCrossHairLabelPattern();
        }



        /// <summary>
        /// The title is set through Application.Current.Dispatcher.Invoke, which runs the work
        /// synchronously on the UI thread, so the method can be called from a background thread.
        /// </summary>
        public void UpdateWindowTitle()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // The title is assembled in two assignments. Because this runs inside the same
                // dispatcher call, no other code on the UI thread sees the partial value "Audit ".
                Title = "Audit ";
                Title += "v. " + version;
            });
        }
    }
}
