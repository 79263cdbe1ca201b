/*
 * SetupChart configures the main window's measurement charts from the current view model and
 * App.SessionSettings. For the speed, energy, pinch, energy-speed and energy-force charts it adds
 * pairs of boolean data filters to four series found by display name, so that each point is drawn
 * in one of four series. Before binding a chart it writes the session unit onto the items already
 * in some of the graph collections. It then binds every chart or series to its collection,
 * subscribes CollectionChanged handlers when the matching session setting is false, copies
 * settings into the axis and checkbox controls, and finishes by setting crosshair label patterns.
 */
using System.Linq;
using System.Windows;

using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Ribbon;
using CalvoMex.EZAnything.Data;

namespace Audit;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : DXRibbonWindow
{
    /// <summary>
    /// Needs mainViewModel, its CompleteMeasurementsViewModel and App.SessionSettings to be ready,
    /// and each filtered chart to hold series named exactly "Unclosed", "Closed", "Assumed Closed"
    /// and "Lowest Closed". First throws InvalidOperationException if a name is missing.
    /// DataFilters.Add appends, so every call adds another pair of filters to each series.
    /// </summary>
    private void SetupChart()
    {
        // The filters split points by IsClosed first. A point with IsClosed=false goes to Assumed
        // Closed if IsAssumedClosed is true, and otherwise to Unclosed. A point with IsClosed=true
        // goes to Lowest Closed if IsLowestClosed is true, and otherwise to Closed. For example,
        // IsClosed=true, IsAssumedClosed=true and IsLowestClosed=false fails Unclosed and Assumed
        // Closed (both need IsClosed=false), fails Lowest Closed, and shows only in Closed. This
        // holds only if each series combines its two filters with AND.
        ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, false));
        ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsAssumedClosed", "System.Boolean", DataFilterCondition.Equal, false));

        // Requiring IsLowestClosed=false keeps the lowest closed point out of this series, so it
        // is drawn once, in Lowest Closed.
        ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "System.Boolean", DataFilterCondition.Equal, false));

        // The IsClosed=false filter stops a point that is also flagged closed from appearing in
        // both this series and Closed or Lowest Closed.
        ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsAssumedClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezSpeedChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "System.Boolean", DataFilterCondition.Equal, true));

        // Only items already in the collection when this runs get the session speed unit here.
        // Items added later are not touched by this loop.
        foreach (var data in mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData)
        {
            data.Unit = App.SessionSettings.SpeedUnits;
        }

        // For metres per second the crosshair shows the value in default formatting. Every other
        // unit rounds it to three decimals with F3, so 0.31234 shows as "0.312" followed by the
        // unit abbreviation. {S} is the series name and {V} the point value.
        if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement_Legacy.mPERsec)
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

        // The data source is set after the filters, units and label patterns, so the first render
        // uses all of them.
        ezSpeedChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData;


        // The energy chart uses the same four-way split as the speed chart. Its collection gets no
        // unit stamping here.
        ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, false));
        ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsAssumedClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsAssumedClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezenergyEnergyChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "System.Boolean", DataFilterCondition.Equal, true));

        ezenergyEnergyChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData;

        ezpinchPinchChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, false));
        ezpinchPinchChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsAssumedClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezpinchPinchChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezpinchPinchChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezpinchPinchChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsAssumedClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezpinchPinchChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezpinchPinchChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezpinchPinchChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "System.Boolean", DataFilterCondition.Equal, true));

        // Pinch items take the pinch force unit, not the speed unit.
        foreach (var data in mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData)
        {
            data.Unit = App.SessionSettings.PinchForceUnits;
        }

        ezpinchPinchChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData;

        // The handler is subscribed only when the pinch graph is not limited to the active door.
        // When the setting is true, changes to the collection raise no handler from here.
        if (App.SessionSettings.ShowActiveDoorOnlyInPinchGraph == false)
        {
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.CollectionChanged += CurrentEZPinchForceGraphData_CollectionChanged;
        }

        // These series are bound one by one rather than through a chart. The three averaged axis
        // series share one collection, and the magnitude series each use their own.
        pinchForceSeriesMagnitude.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchMagnitudeGraphData;

        pinchAveragedForceSeriesX.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchAverageGraphData;
        pinchAveragedForceSeriesY.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchAverageGraphData;
        pinchAveragedForceSeriesZ.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchAverageGraphData;

        pinchAveragedForceSeriesMagnitude.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchMagnitudeAverageGraphData;



        ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, false));
        ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsAssumedClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsAssumedClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezEnergySpeedChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "System.Boolean", DataFilterCondition.Equal, true));

        // Units are stamped before FilterEnergySpeedGraph(true) runs, and that call comes before
        // the collection is bound to the chart.
        foreach (var data in mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData)
        {
            data.Unit = App.SessionSettings.EnergySpeedUnits;
        }
        FilterEnergySpeedGraph(true);

        ezEnergySpeedChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData;


        ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, false));
        ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Unclosed").DataFilters.Add(new DataFilter("IsAssumedClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsAssumedClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Assumed Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, false));

        ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsClosed", "System.Boolean", DataFilterCondition.Equal, true));
        ezEnergyForceChart.Diagram.Series.First(s => s.DisplayName == "Lowest Closed").DataFilters.Add(new DataFilter("IsLowestClosed", "System.Boolean", DataFilterCondition.Equal, true));

        // Energy-force items are given their unit through ForceUnit, not Unit.
        foreach (var data in mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData)
        {
            data.ForceUnit = App.SessionSettings.EnergyForceUnits;
        }

        ezEnergyForceChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData;

        // The pressure chart is bound with no series filters and no unit stamping.
        ezPressureChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData;

        // The energy-speed and energy-force subscriptions both depend on
        // ShowActiveDoorOnlyInEnergyGraph, the same setting that guards the energy chart
        // subscription further down.
        if (App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph == false)
        {
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.CollectionChanged += CurrentEZEnergySpeedGraphData_CollectionChanged;
        }
        if (App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph == false)
        {
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.CollectionChanged += CurrentEZEnergyForceGraphData_CollectionChanged;
        }

        // The controls are set from the session settings after all data sources are bound.
        showActiveMeasurementsCheckbox.IsChecked = App.SessionSettings.ShowActiveDoorOnlyInGraph;
        ezSpeedAxisOptionComboBox.SelectedIndex = App.SessionSettings.EzSpeedAxisOption;
        showToleranceLinesCheckbox.IsChecked = App.SessionSettings.ShowEzspeedToleranceLines;

        // The speed subscription depends on ShowActiveDoorOnlyInGraph, the setting just copied
        // into showActiveMeasurementsCheckbox, not on the energy or pinch settings.
        if (App.SessionSettings.ShowActiveDoorOnlyInGraph == false)
        {
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged += CurrentEZSpeedGraphData_CollectionChanged;
        }

        ezenergyEnergyAxisOptionComboBox.SelectedIndex = App.SessionSettings.EzEnergyEnergyAxisOption;
        showEnergyToleranceLinesCheckbox.IsChecked = App.SessionSettings.ShowEzenergyToleranceLines;

        showEnergyActiveMeasurementsCheckbox.IsChecked = App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph;

        // CurrentEnergyGraphData is subscribed under the same condition as the energy-speed and
        // energy-force collections above, so all three energy collections are either watched or
        // not watched together.
        if (App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph == false)
        {
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.CollectionChanged += CurrentEnergyGraphData_CollectionChanged;
        }

        // The average speed and average force series are bound directly to their own collections,
        // with no filters or unit stamping in this method.
        averageSpeedSeries.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAverageGraphData;

        averagedForceSeries.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentForceAverageGraphData;

        // This runs last, after every chart and series has its data source and the speed series
        // have their crosshair patterns from above.
        SetChartCrossHairLabelPattern();

    }
}
