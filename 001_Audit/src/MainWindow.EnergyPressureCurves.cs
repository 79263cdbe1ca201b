/*
 * Builds the series and marker lines of the main window's pressure and energy charts from the
 * measurement view model, and colours them. The pressure code takes CurrentEZPressureGraphData,
 * keeps one entry per pair of measurement and device whose device name contains "Pressure", and
 * gives each pair a line series plus a peak and a vacuum constant line on the Y axis. The energy
 * code does the same for devices named with "Energy" and gives each pair up to four series (force,
 * speed, averaged force, averaged speed) over shared source lists narrowed by data filters.
 * Session settings supply units, digit counts and the visibility of the pressure lines, which
 * TogglePressureLines writes back. The CustomDrawSeries handlers colour each series by its index
 * through GetSeriesColor.
 */
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Ribbon;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Audit.Data.ViewModels;

namespace Audit
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : DXRibbonWindow
	{
		/// <summary>
		/// Rebuilds the peak and vacuum lines from the current pressure data, so it must run after
		/// that data is loaded, and it replaces whatever lines were there before.
		/// </summary>
		private void UpdatePressureLineValues()
		{
		    ConstantLineCollection constantLines = pressureDiagram.AxisY.ConstantLinesInFront;
			// DistinctBy keeps the first entry per pair of measurement and device, so each
			// pressure device of a measurement gives one pair of marker lines.
			List<CurveData> pressureCurves = (from d in mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.DistinctBy((CurveData d) => d.CompleteMeasurementId.ToString() + d.DeviceName)
                where d.DeviceName.Contains("Pressure")
                select d).ToList();
            // True when no device name repeats across measurements; the name alone then identifies
            // a pair and titles leave out the timestamp. Example: "Pressure 1" in two measurements
            // gives 2 pairs but 1 distinct name, so this is false and titles get the timestamp.
            bool deviceNamesUnique = pressureCurves.Count == pressureCurves.DistinctBy(d => d.DeviceName).Count();
            // Clearing first stops repeated calls from stacking duplicate lines.
            constantLines.Clear();
            foreach (CurveData pressure in pressureCurves)
            {
                // The 0.0 start values are replaced by the measured extremes below.
                ConstantLine peakLine = new ConstantLine(0.0, "PeakLine");
                ConstantLine vacuumLine = new ConstantLine(0.0, "VacuumLine");
                // Falls back to an empty string when no measurement has this id or its TimeStamp
                // is null.
                string timeStamp = (!deviceNamesUnique) ? (mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.FirstOrDefault((CompleteMeasurement c) => c.Id == pressure.CompleteMeasurementId)?.TimeStamp ?? string.Empty) : string.Empty;
                // The filter always matches at least the entry this pair came from, so the
                // sequence MaxBy returns is never empty and First cannot throw; with several equal
                // maxima First takes one of them.
                double peakValue = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.Where((CurveData d) => d.CompleteMeasurementId == pressure.CompleteMeasurementId && d.DeviceName == pressure.DeviceName).MaxBy((CurveData d) => d.GraphValue).First()
                    .GraphValue;
                double vacuumValue = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.Where((CurveData d) => d.CompleteMeasurementId == pressure.CompleteMeasurementId && d.DeviceName == pressure.DeviceName).MinBy((CurveData d) => d.GraphValue).First()
                    .GraphValue;
                peakLine.Value = peakValue;
                vacuumLine.Value = vacuumValue;
                // The unit decides the decimals and the n format adds group separators: maxG shows
                // none, per square inch one, every other unit two. Example: a peak of 1234.56 in
                // per square inch reads "1,234.6".
                if (App.SessionSettings.PressureUnits == UnitsOfMeasurement_Legacy.pressure_maxG)
                {
                    peakLine.Title.Content = pressure.DeviceName + " " + timeStamp + " Peak Pressure: " + $"{peakValue:n0} {Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)}";
                    vacuumLine.Title.Content = pressure.DeviceName + " " + timeStamp + " Vacuum Pressure: " + $"{vacuumValue:n0} {Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)}";

                }
                else if (App.SessionSettings.PressureUnits == UnitsOfMeasurement_Legacy.pressure_sq_inch)
                {
                    peakLine.Title.Content = pressure.DeviceName + " " + timeStamp + " Peak Pressure: " + $"{peakValue:n1} {Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)}";
                    vacuumLine.Title.Content = pressure.DeviceName + " " + timeStamp + " Vacuum Pressure: " + $"{vacuumValue:n1} {Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)}";

                }
                else
                {
                    peakLine.Title.Content = pressure.DeviceName + " " + timeStamp + " Peak Pressure: " + $"{peakValue:n2} {Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)}";
                    vacuumLine.Title.Content = pressure.DeviceName + " " + timeStamp + " Vacuum Pressure: " + $"{vacuumValue:n2} {Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits)}";

                }
                constantLines.Add(peakLine);
                constantLines.Add(vacuumLine);
            }

            // Reapplies the stored visibility so freshly made lines match the current setting.
            TogglePressureLines(App.SessionSettings.PressureLinesVisible);
		}
        /// <summary>
        /// Sets visibility on every line currently on the Y axis and saves the state, so the next
        /// rebuild through UpdatePressureLineValues keeps it.
        /// </summary>
        private void TogglePressureLines(bool show)
        {

            ConstantLineCollection constantLineCollection = pressureDiagram.AxisY.ConstantLinesInFront;

            foreach (ConstantLine line in constantLineCollection)
            {
                line.Visible = show;
            }

            App.SessionSettings.PressureLinesVisible = show;

        }
        /// <summary>
        /// The colour follows the series' position in the diagram, so the same index always gets
        /// the same palette colour.
        /// </summary>
        private void ezPressureChart_CustomDrawSeries(object sender, CustomDrawSeriesEventArgs e)
        {
            e.DrawOptions.Color = GetSeriesColor(pressureDiagram.Series.IndexOf(e.Series));
        }

        private void ezEnergyChart_CustomDrawSeries(object sender, CustomDrawSeriesEventArgs e)
        {
            e.DrawOptions.Color = GetSeriesColor(energyForceDiagram.Series.IndexOf(e.Series));
        }

        /// <summary>
        /// IndexOf gives -1 for a series not in the list, which here gets a fresh random colour on
        /// each draw. Indexes inside screenComparisonColors take that colour; beyond it a colour
        /// seeded by the index is used. Example: with 8 palette colours, index 10 gets the
        /// Random(10) colour every time.
        /// </summary>
        public Color GetSeriesColor(int seriesIndex)
		{
			if (seriesIndex < 0)
			{
				return GenerateRandomColor();
			}
			Color[] array = Data.SessionSettings.screenComparisonColors;
			return (seriesIndex < array.Length) ? array[seriesIndex] : GetUndefinedSeriesColor(seriesIndex);
		}

		public Color GetUndefinedSeriesColor(int seriesIndex)
		{
			// Seeding with the index makes the three draws, and so the colour, the same on every
			// call for that index.
			Random random = new Random(seriesIndex);
			// Next(256) returns 0 to 255, so Convert.ToByte never overflows.
			return Color.FromRgb(Convert.ToByte(random.Next(256)), Convert.ToByte(random.Next(256)), Convert.ToByte(random.Next(256)));
		}

		public Color GenerateRandomColor()
		{
			// Uses the shared _rng without a seed, so each call can give a different colour.
			return Color.FromRgb(Convert.ToByte(_rng.Next(256)), Convert.ToByte(_rng.Next(256)), Convert.ToByte(_rng.Next(256)));
		}

		private void togglePressureLinesCheckbox_Checked(object sender, RoutedEventArgs e)
		{
		    TogglePressureLines(true);
            // UpdateLayout makes the chart redraw with the changed line visibility.
            ezPressureChart.UpdateLayout();
        }

		private void togglePressureLinesCheckbox_Unchecked(object sender, RoutedEventArgs e)
		{
		    TogglePressureLines(false);
            ezPressureChart.UpdateLayout();
        }
		/// <summary>
		/// Rebuilds the energy chart: one group of series per measurement and device pair, each
		/// bound to a whole source list and narrowed by type, device and measurement filters.
		/// </summary>
		public void UpdateEnergyCurveSeries()
		{
		    ObservableCollection<CompleteMeasurement> completeMeasurements = mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements;
			List<CurveData> forceAndSpeedDataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData;
			List<CurveData> forceAverageDataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentForceAverageGraphData;
			List<CurveData> speedAverageDataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAverageGraphData;
			List<CurveData> angleDataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData;
			List<CurveData> forceAngleAverageDataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentForceAngleAverageGraphData;
			List<CurveData> speedAngleAverageDataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAngleAverageGraphData;
			List<CurveData> energyCurves = (from d in forceAndSpeedDataSource.DistinctBy((CurveData d) => d.CompleteMeasurementId.ToString() + d.DeviceName)
                where d.DeviceName.Contains("Energy")
                select d).ToList();
			SeriesCollection series = ezenergyEnergyForceChart.Diagram.Series;
			// Index 0 of cmbcurvetime keeps the time-based lists; any other index swaps in the
			// angle lists, while the argument member stays "Time".
			bool useAngleDatasource = cmbcurvetime.SelectedIndex != 0;
			// These counts decide the series name prefix: a single device drops the device name,
			// and one measurement per device drops the timestamp. Example: devices A and B with
			// one measurement each give prefix "A - "; one device with two measurements gives
			// "<timestamp> - ".
			int deviceCount = energyCurves.DistinctBy((CurveData d) => d.DeviceName).Count();
			bool singleDevice = deviceCount <= 1;
			bool oneMeasurementPerDevice = deviceCount == energyCurves.Count;
			series.Clear();
			foreach (CurveData energy in energyCurves)
			{
				
				string deviceName = (!singleDevice) ? (energy.DeviceName ?? string.Empty) : string.Empty;
				string timeStamp = (!oneMeasurementPerDevice) ? (completeMeasurements.FirstOrDefault((CompleteMeasurement c) => c.Id == energy.CompleteMeasurementId)?.TimeStamp ?? string.Empty) : string.Empty;
				string namePrefix = deviceName + " " + timeStamp;
				// Trim removes the separating space when one part is empty; when both are empty
				// the name is just the curve name, such as "Force".
				namePrefix = (string.IsNullOrWhiteSpace(namePrefix) ? string.Empty : (namePrefix.Trim() + " - "));
				List<LineSeries2D> deviceSeries = new List<LineSeries2D>();
				// Each check looks at the whole source list, not at this pair, so every pair gets
				// a given curve type once any row of that type exists.
				if (forceAndSpeedDataSource.Any((CurveData d) => d.Type == CurveType.Force))
				{
					LineSeries2D forceCurve = new LineSeries2D();
					forceCurve.DisplayName = namePrefix + "Force";
					forceCurve.ArgumentScaleType = ScaleType.Numerical;
					forceCurve.ArgumentDataMember = "Time";
					forceCurve.ValueDataMember = "GraphValue";
					forceCurve.MarkerSize = 5;
					forceCurve.Visible = true;
					// DataSource is the full list; the type filter below and the pair filters
					// added later select the points.
					forceCurve.DataSource = (useAngleDatasource ? angleDataSource : forceAndSpeedDataSource);
					forceCurve.DataFilters.Add(new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.Force));
					deviceSeries.Add(forceCurve);
				}
				if (forceAndSpeedDataSource.Any((CurveData d) => d.Type == CurveType.Speed))
				{
					LineSeries2D speedCurve = new LineSeries2D();
					speedCurve.DisplayName = namePrefix + "Speed";
					speedCurve.ArgumentScaleType = ScaleType.Numerical;
					speedCurve.ArgumentDataMember = "Time";
					speedCurve.ValueDataMember = "GraphValue";
					speedCurve.MarkerSize = 5;
					speedCurve.Visible = true;
					speedCurve.DataSource = (useAngleDatasource ? angleDataSource : forceAndSpeedDataSource);
					speedCurve.DataFilters.Add(new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.Speed));
					// Speed curves go to speedAxis, a second Y axis, while force curves stay on
					// the diagram's default axis.
					XYDiagram2D.SetSeriesAxisY(speedCurve, speedAxis);
					deviceSeries.Add(speedCurve);
				}
				if (forceAverageDataSource.Any((CurveData d) => d.Type == CurveType.Force))
				{
					LineSeries2D averagedForceCurve = new LineSeries2D();
					averagedForceCurve.DisplayName = namePrefix + "Averaged Force";
					averagedForceCurve.ArgumentScaleType = ScaleType.Numerical;
					averagedForceCurve.ArgumentDataMember = "Time";
					averagedForceCurve.ValueDataMember = "GraphValue";
					averagedForceCurve.MarkerSize = 5;
					averagedForceCurve.Visible = true;
					// The choice of forceAverageDataSource is checked in both modes, even when the
					// angle-based average list is bound.
					averagedForceCurve.DataSource = (useAngleDatasource ? forceAngleAverageDataSource : forceAverageDataSource);
					averagedForceCurve.DataFilters.Add(new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.Force));
					deviceSeries.Add(averagedForceCurve);
				}
				if (speedAverageDataSource.Any((CurveData d) => d.Type == CurveType.Speed))
				{
					LineSeries2D averagedSpeedCurve = new LineSeries2D();
					averagedSpeedCurve.DisplayName = namePrefix + "Averaged Speed";
					averagedSpeedCurve.ArgumentScaleType = ScaleType.Numerical;
					averagedSpeedCurve.ArgumentDataMember = "Time";
					averagedSpeedCurve.ValueDataMember = "GraphValue";
					averagedSpeedCurve.MarkerSize = 5;
					averagedSpeedCurve.Visible = true;
					averagedSpeedCurve.DataSource = (useAngleDatasource ? speedAngleAverageDataSource : speedAverageDataSource);
					averagedSpeedCurve.DataFilters.Add(new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.Speed));
					XYDiagram2D.SetSeriesAxisY(averagedSpeedCurve, speedAxis);
					deviceSeries.Add(averagedSpeedCurve);
				}

				// The label format is picked by whether the display name contains "Force" or
				// "Speed"; "Averaged Force" and "Averaged Speed" match too.
				foreach (LineSeries2D lineSeries in deviceSeries)
				{
					string crosshairLabelPattern = "{S}: {V}";
					if (lineSeries.DisplayName.Contains("Force"))
					{
						
						// Force shows no decimals for force_oz_4dig and two otherwise, followed by
						// the unit abbreviation.
						switch (App.SessionSettings.EnergyForceUnits)
						{
						case UnitsOfMeasurement_Legacy.force_oz_4dig:
							crosshairLabelPattern = "{S}: {V:F0} ";
							break;
						default:
							crosshairLabelPattern = "{S}: {V:F2} ";
							break;
						}
						crosshairLabelPattern += Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
					}
					else if (lineSeries.DisplayName.Contains("Speed"))
					{
						// Speed shows 0, 1 or 3 decimals by unit. Example: 12.3456 reads "12.3"
						// for velocity_ips_1dig and "12.346" for the default.
						switch (App.SessionSettings.EnergySpeedUnits)
						{
						case UnitsOfMeasurement_Legacy.velocity_ips_0dig:
							crosshairLabelPattern = "{S}: {V:F0} ";
							break;
						case UnitsOfMeasurement_Legacy.velocity_ips_1dig:
							crosshairLabelPattern = "{S}: {V:F1} ";
							break;
						default:
							crosshairLabelPattern = "{S}: {V:F3} ";
							break;
						}
						crosshairLabelPattern += Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
					}
					lineSeries.CrosshairLabelPattern = crosshairLabelPattern;
					// The device and measurement filters tie each series to this pair's rows in
					// the shared source list.
					lineSeries.DataFilters.Add(new DataFilter("DeviceName", "System.String", DataFilterCondition.Equal, energy.DeviceName));
					lineSeries.DataFilters.Add(new DataFilter("CompleteMeasurementId", "System.Guid", DataFilterCondition.Equal, energy.CompleteMeasurementId));
				}
				// The order series are added in sets their indexes, and so their palette colours.
				series.AddRange(deviceSeries);
			}

            // Dispatcher.Invoke runs the layout pass on the UI thread and waits for it; called
            // from the UI thread it runs directly.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyEnergyForceChart.UpdateLayout();
            });

        }
		/// <summary>
		/// Rebuilds the pressure chart with one series per measurement and device pair, named by
		/// device and, when names repeat, the measurement timestamp.
		/// </summary>
		public void UpdatePressureSeries()
		{
	        ObservableCollection<CompleteMeasurement> completeMeasurements = mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements;
			List<CurveData> source = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData;
			// This gives one series per pair of device and measurement, as for the marker lines.
			List<CurveData> pressureCurves = (from d in source.DistinctBy((CurveData d) => d.CompleteMeasurementId.ToString() + d.DeviceName)
                where d.DeviceName.Contains("Pressure")
                select d).ToList();
			SeriesCollection series = ezPressureChart.Diagram.Series;
			// Same rule as for the marker lines, so series names and line titles show timestamps
			// in the same cases.
			bool deviceNamesUnique = pressureCurves.Count == pressureCurves.DistinctBy((CurveData d) => d.DeviceName).Count();
			series.Clear();
			foreach (CurveData pressure in pressureCurves)
			{
				//Get ready the comleteMeasurementInfo such as DeviceName and comleteMeasurements.TimeStamp of the current pressure
				string timeStamp = (!deviceNamesUnique) ? (completeMeasurements.FirstOrDefault((CompleteMeasurement c) => c.Id == pressure.CompleteMeasurementId)?.TimeStamp ?? string.Empty) : string.Empty;
				LineSeries2D lineSeries2D = new LineSeries2D();
				lineSeries2D.ArgumentScaleType = ScaleType.Numerical;
				lineSeries2D.ArgumentDataMember = "Time";
				lineSeries2D.ValueDataMember = "GraphValue";
				lineSeries2D.MarkerSize = 5;
				lineSeries2D.DisplayName = pressure.DeviceName + " " + timeStamp;
				lineSeries2D.Visible = true;
				lineSeries2D.ShowInLegend = true;
                lineSeries2D.DataFilters.Clear();
				lineSeries2D.DataFilters.Add(new DataFilter("DeviceName", "System.String", DataFilterCondition.Equal, pressure.DeviceName));
				lineSeries2D.DataFilters.Add(new DataFilter("CompleteMeasurementId", "System.Guid", DataFilterCondition.Equal, pressure.CompleteMeasurementId));
                // Pressure digits follow the unit as in the line titles, and time always shows two
                // decimals; the "#" pattern drops a leading zero, so 0.5 s reads ".50 sec".
                if (App.SessionSettings.PressureUnits == UnitsOfMeasurement_Legacy.pressure_maxG)
                {
                    lineSeries2D.CrosshairLabelPattern = "{S}: Pressure = {V:} " + Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits) + " - Time: {A:#.00} sec";
                }
                else if (App.SessionSettings.PressureUnits == UnitsOfMeasurement_Legacy.pressure_sq_inch)
                {
                    lineSeries2D.CrosshairLabelPattern = "{S}: Pressure = {V:#.0} " + Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits) + " - Time: {A:#.00} sec";
                }
                else
                {
                    lineSeries2D.CrosshairLabelPattern = "{S}: Pressure = {V:#.00} " + Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits) + " - Time: {A:#.00} sec";
                }
				// The first pair added is index 0 and gets the first palette colour when drawn.
				series.Add(lineSeries2D);
			}

            // The layout pass runs on the UI thread, waiting for it as in UpdateEnergyCurveSeries.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezPressureChart.UpdateLayout();
            });
        }

	}
}
