/*
 * Lets the user move the selected measurements to another vehicle and door location, either row by
 * row or all to one shared target. The constructor takes the selected measurements and the
 * vehicles from the main view model and builds one horizontal row per measurement in
 * SelectedMeasGrid: a vehicle combo, a location combo, a hidden ID label and read-only labels.
 * Picking a vehicle in a row fills that row's location combo; the two are paired by the digits at
 * the end of their names. On save the rows are read back by walking the visual tree and matching
 * control names, and each row goes through MakeDataBaseChangeAndSave. That method creates the
 * location, repoints the measurement and its readings, recomputes every location's derived values
 * and saves. ClosedByCancel records which button closed the window.
 */
using Audit.Converters;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Grid;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Audit.CustomDialogs
{
    /// <summary>
    /// Interaction logic for EditMeasurement.xaml
    /// </summary>
    public partial class EditMeasurement : UserControl
    {
        /// <summary>
        /// Set to true only by the Cancel button and to false by a completed save, so it tells
        /// which path closed the window.
        /// </summary>
        public bool ClosedByCancel = false;
        /// <summary>
        /// Chooses the save path: false reads each row's own combos, true applies cmbVehicleAll and
        /// cmbLocationAll to every row. It is changed only by the checkbox handler.
        /// </summary>
        public bool AllSame = false;
        public List<CompleteMeasurement> MeasurementToDelete = new List<CompleteMeasurement>();

        /// <summary>
        /// Source of the selected and complete measurements, the vehicles, the locations and the
        /// database save.
        /// </summary>
        private MainViewModel ViewModel;
        private List<CompleteMeasurement> SelectedMeasurements = new List<CompleteMeasurement>();
        private List<CompleteMeasurement> AllMeasurements = new List<CompleteMeasurement>();
        public List<CompleteMeasurement> NewMeasurements = new List<CompleteMeasurement>();

        public List<VehicleClassShort> VehicleList = new List<VehicleClassShort>();
        public EditMeasurement(MainViewModel viewmodel)
        {
            InitializeComponent();
            ViewModel = viewmodel;

            // Order matters: VehicleList must be filled before SetupDataGrid, because each row's
            // AvailableVehicles is copied from it.
            GetSelectedMeasurements();
            GetVehicles();
            GetAllMeasurements();
            SetupDataGrid();
        }

        private void GetSelectedMeasurements()
        {
            // Measurements the user selected elsewhere; one grid row is built for each.
            SelectedMeasurements = ViewModel.CompleteMeasurementsViewModel.GetSelectedMeasurements();
            lblnumberall.Content = SelectedMeasurements.Count.ToString() + " measurements selected to be moved";

            // Assigns the same list instance, not a copy, so MeasurementToDelete and
            // SelectedMeasurements refer to one list.
            MeasurementToDelete = SelectedMeasurements;
        }

        private void GetVehicles()
        {
            // Cleared first so that refilling does not add the vehicles twice.
            VehicleList.Clear();
            var tempvehicles = ViewModel.DataContext.Vehicles;

            foreach (var vehicle in tempvehicles)
            {
                VehicleList.Add(new VehicleClassShort(vehicle));
            }

            // The all-as-one combo is bound to the full list, which still includes any "Unassigned
            // Vehicle" entry; only the per-row copies drop it.
            cmbVehicleAll.ItemsSource = VehicleList;
        }

        private void GetAllMeasurements()
        {
            // Snapshot of the view model's measurements taken once at construction; later changes
            // to the collection are not seen here.
            AllMeasurements = ViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.ToList();
        }

        private void AddSelectedMeasurementsToGrid()
        {
        }

        private void PopulateVehicleComboBox()
        {
            // Groups by vehicle name and keeps the first measurement of each group, giving one
            // measurement per distinct vehicle.
            var uniquemaps = this.AllMeasurements.GroupBy(x => x.Vehicle)
                    .Select(y => y.First()).Distinct();

            List<string> vehichles = new List<string>();

            foreach (var compmeas in uniquemaps)
            {
                vehichles.Add(compmeas.Vehicle);
            }
        }
        private void PopulateDoorComboBox(string door)
        {
            // Groups are keyed by Location, and the filter keeps only the group equal to door, so
            // at most one measurement remains.
            var uniquemaps = this.AllMeasurements.GroupBy(x => x.Location)
                    .Select(y => y.First()).Distinct().Where(z => z.Location.ToString() == door);

            List<string> dooritems = new List<string>();

            foreach (var compmeas in uniquemaps)
            {
                dooritems.Add(compmeas.Location);
            }
       }

        private void SetupDataGrid()
        {
            foreach (CompleteMeasurement item in SelectedMeasurements)
            {   
                // Each measurement gets its own list copy, so removing an entry below leaves
                // VehicleList and the other rows untouched. The VehicleClassShort objects
                // themselves are shared.
                List<VehicleClassShort> temp = new List<VehicleClassShort>();
                temp.AddRange(VehicleList);
                item.AvailableVehicles = temp;

                // The per-row vehicle choices exclude the vehicle named "Unassigned Vehicle"; if
                // no such vehicle exists, the list is left as copied.
                VehicleClassShort removevehicle = item.AvailableVehicles.Where(x => x.Name == "Unassigned Vehicle").FirstOrDefault();
                if(removevehicle!=null)
                {
                    item.AvailableVehicles.Remove(removevehicle);
                }               
            }

            foreach (CompleteMeasurement item in SelectedMeasurements)
            {   
                // The row is added before AddStackPanel runs, so Count - 1 is the new row's index.
                // That index also becomes the numeric suffix of every named control in the row,
                // such as cmbAvailable3 and cmbLocations3.
                SelectedMeasGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                StackPanel stackItem = AddStackPanel(SelectedMeasGrid.RowDefinitions.Count - 1, item);
                SelectedMeasGrid.Children.Add(stackItem);
                
                Grid.SetRow(stackItem, SelectedMeasGrid.RowDefinitions.Count - 1);
            }
        }

        //Vehicle ComboBoxes
        private void SelectedAllVehicleChanged(object sender, SelectionChangedEventArgs e)
        {
            // Refills the shared location combo with the chosen vehicle's door locations, copied
            // into a new list so any earlier selection there is dropped.
            VehicleClassShort temp = (VehicleClassShort)cmbVehicleAll.SelectedItem;
            List<string> locations = new List<string>();

            foreach (string item in temp.DoorLocations)
            {
                locations.Add(item);
            }

            cmbLocationAll.ItemsSource = locations;
        }


        private void SelectedVehicleChanged(object sender, SelectionChangedEventArgs e)
        {   
            ComboBox box = (ComboBox)sender;
            string item = box.Name;
            // Takes every digit in the sender's name. For example, "cmbAvailable12" gives "12",
            // which is then matched to "cmbLocations12" in the same row.
            string num = new string(item.Where(c => char.IsDigit(c)).ToArray());

            VehicleClassShort temp = (VehicleClassShort)box.SelectedItem;
            List<string> locations = new List<string>();

            foreach (string item2 in temp.DoorLocations)
            {
                locations.Add(item2);
            }

            // Searches every row's combos by name, because the handler has only the sender and no
            // direct reference to its paired location combo.
            foreach (StackPanel stack in FindVisualChildren<StackPanel>(this.SelectedMeasGrid))
            {
                foreach (ComboBox cmb in FindVisualChildren<ComboBox>(stack))
                {
                    if(cmb.Name == "cmbLocations"+num)
                    {
                        cmb.ItemsSource = locations;
                    }
                }
            }
        }

        //Make StackPanels
        private StackPanel AddStackPanel(int count, CompleteMeasurement item)
        {
            // Builds one grid row. The fixed children come first (vehicle combo, location combo,
            // ID, timestamp, door, current vehicle), followed by one label per matching reading in
            // a fixed group order.
            StackPanel newStackPanel = new StackPanel()
            {
                Name = "stack" + count.ToString(),
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0,4,0,0)
            };

            ComboBox vehicle = new ComboBox()
            {
                Name = "cmbAvailable"+count.ToString(),
                ItemsSource = item.AvailableVehicles,
                Width = 120,
                Height = 35,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 10, 0)
            };
            // Only the vehicle combo gets a handler; the location combo starts empty and is filled
            // when a vehicle is picked.
            vehicle.SelectionChanged += SelectedVehicleChanged;

            ComboBox location = new ComboBox()
            {
                Name = "cmbLocations" + count.ToString(),
                ItemsSource = null,
                Width = 120,
                Height = 35,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 10, 0)
            };

            // Hidden, not collapsed, so the label still takes its width in the row. Its content is
            // the measurement Id that the save methods use to find the measurement again.
            Label GlobalID = new Label()
            {
                Name = "ID"+count.ToString(),
                Content = item.Id.ToString(),
                Height = 35,
                Width = 200,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 10, 0),
                Visibility = Visibility.Hidden
            };

            Label Timestamp = new Label()
            {
                Content = item.TimeStamp.ToString(),
                Height = 35,
                Width = 160,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 10, 0)
            };

            // Its name prefix "Location" is how the save methods find the current door text; an
            // empty content makes them skip the row.
            Label Door = new Label()
            {
                Name= "Location"+count.ToString(),
                Content = item.Location.ToString(),
                Height = 35,
                Width = 120,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 10, 0)
            };

            // Named with the prefix "Current" so the save methods can read the vehicle the
            // measurement had before the edit.
            Label currentvehicle = new Label()
            {
                Name = "Current" + count.ToString(),
                Content = item.Vehicle,
                Height = 35,
                Width = 120,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 10, 0)
            };

            string unit = "";

            newStackPanel.Children.Add(vehicle);
            newStackPanel.Children.Add(location);
            newStackPanel.Children.Add(GlobalID);
            newStackPanel.Children.Add(Timestamp);
            newStackPanel.Children.Add(Door);
            newStackPanel.Children.Add(currentvehicle);

            // Energy density, speed, position and energy labels come only from EOLForceDevice
            // readings. Each reading of a type gets its own label, so a measurement with two such
            // readings shows two labels.
            var energyDensities = item.Measurements.Where(x => (x.Type == MeasurementType.EnergyDensity)&&(x.EZDevice_Type == DeviceType.EOLForceDevice));
            foreach (var measurement in energyDensities)
            {
                // Energy density takes its unit from the reading's ForceUnit; speed, position and
                // energy below use fixed units instead.
                unit = Utility.GetUnitAbbrevation(measurement.ForceUnit);

                Label energydensity = new Label()
                {
                    Content = measurement.RawValue.ToString() + " " + unit.ToString(),
                    Height = 35,
                    Width = 120,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(10, 0, 10, 0)
                };
                newStackPanel.Children.Add(energydensity);
            }

            var speeds = item.Measurements.Where(x => (x.Type == MeasurementType.Speed) && (x.EZDevice_Type == DeviceType.EOLForceDevice));
            foreach (var measurement in speeds)
            {
                unit = Utility.GetUnitAbbrevation(UnitsOfMeasurement_Legacy.CraftsManshipUnit);

                Label speed = new Label()
                {
                    Content = measurement.RawValue.ToString() + " " + unit.ToString(),
                    Height = 35,
                    Width = 120,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(10, 0, 10, 0)
                };
                newStackPanel.Children.Add(speed);
            }

            var positions = item.Measurements.Where(x => (x.Type == MeasurementType.Position) && (x.EZDevice_Type == DeviceType.EOLForceDevice));
            foreach (var measurement in positions)
            {
                // Every item here already has Type Position, so its unit is the Degrees
                // abbreviation.
                if (measurement.Type == MeasurementType.Position) unit = Utility.GetUnitAbbrevation(UnitsOfMeasurement_Legacy.Degrees);
                else unit = Utility.GetUnitAbbrevation(measurement.Unit);

                Label positionlabel = new Label()
                {
                    Content = measurement.RawValue.ToString() + " " + unit.ToString(),
                    Height = 35,
                    Width = 120,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(10, 0, 10, 0)
                };
                newStackPanel.Children.Add(positionlabel);
            }

            var energies = item.Measurements.Where(x => (x.Type == MeasurementType.Energy) && (x.EZDevice_Type == DeviceType.EOLForceDevice));
            foreach (var measurement in energies)
            {
                unit = Utility.GetUnitAbbrevation(UnitsOfMeasurement_Legacy.Joules);

                Label joules = new Label()
                {
                    Content = measurement.RawValue.ToString() + " " + unit.ToString(),
                    Height = 35,
                    Width = 120,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(10, 0, 10, 0)
                };
                newStackPanel.Children.Add(joules);
            }

            // Force labels are not filtered by device type, unlike the groups above.
            var forces = item.Measurements.Where(x => (x.Type == MeasurementType.Force));
            foreach (var measurement in forces)
            {
                unit = Utility.GetUnitAbbrevation(measurement.Unit);

                Label newtonabel = new Label()
                {
                    Content = measurement.RawValue.ToString() + " " + unit.ToString(),
                    Height = 35,
                    Width = 120,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(10, 0, 10, 0)
                };
                newStackPanel.Children.Add(newtonabel);
            }

            // Pressure readings are selected by device type alone. Their raw value is converted
            // with ConvertEZPressureUnits and shown with the session's pressure unit abbreviation.
            var pressures = item.Measurements.Where(x => (x.EZDevice_Type == DeviceType.EOLPressureDevice));
            foreach (var measurement in pressures)
            {
                unit = Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits);

                Label pressure = new Label()
                {
                    Content = UnitConverters.ConvertEZPressureUnits(measurement.RawValue).ToString() + " " + unit.ToString(),
                    Height = 35,
                    Width = 120,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(10, 0, 10, 0)
                };
                newStackPanel.Children.Add(pressure);
            }

            return newStackPanel;
        }

        //Button Clicks
        private void chkallthesame_checked(object sender, RoutedEventArgs e)
        {   
            // With no selected measurements the checkbox does nothing, so AllSame and the visible
            // panel keep their current state.
            if (SelectedMeasurements.Count > 0)
            {
                if (chkEditAllSame.IsChecked == true)
                {
                    gridnormaledit.Visibility = Visibility.Collapsed;
                    Grideditall.Visibility = Visibility.Visible;

                    AllSame = true;
                }
                else
                {
                    gridnormaledit.Visibility = Visibility.Visible;
                    Grideditall.Visibility = Visibility.Collapsed;

                    AllSame = false;
                }
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // If the chosen save method returns false, because a required combo has no selection,
            // the window stays open so the user can complete it.
            if (!AllSame)
            {
                if (!SaveLocationChangesToDataBaseIndividual())
                    return;
            }
            else
            {
                if (!SaveLocationChangesToDataBaseAllAsOne())
                    return;
            }

            ClosedByCancel = false;
            Window.GetWindow(this).Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ClosedByCancel = true;
            Window.GetWindow(this).Close();
        }

        //Read and Save Selections
        private bool SaveLocationChangesToDataBaseIndividual()
        {   
            // Each StackPanel found under the grid is treated as one measurement row, and its
            // values are read back from controls by name prefix.
            foreach (StackPanel stack in FindVisualChildren<StackPanel>(this.SelectedMeasGrid))
            {
                string vehiclename = "";
                string vehiclelocation = "";
                string vehicleid = "";

                string currentvehiclename = "";
                string currentid = "";
                string currentdoorlocation = "";

                foreach (ComboBox cmb in FindVisualChildren<ComboBox>(stack))
                {
                    if (cmb.Name.Contains("cmbAvailable"))
                    {
                        VehicleClassShort item = (VehicleClassShort)cmb.SelectedItem;
                        if (item == null)
                        {
                            // Returning here leaves the window open, but rows handled earlier in
                            // this loop have already been passed to MakeDataBaseChangeAndSave.
                            return false;
                        }

                        vehiclename = item.Name;
                        vehicleid = item.ID; 
                    }
                    if (cmb.Name.Contains("cmbLocations"))
                    {
                        if(cmb.SelectedItem!=null)
                            vehiclelocation = cmb.SelectedItem.ToString();
                        else
                            return false;
                    }
                }

                // Labels are told apart only by their names. The timestamp and reading labels have
                // no name and so match none of these tests.
                foreach (Label lbl in FindVisualChildren<Label>(stack))
                {
                    if (lbl.Name.Contains("ID"))
                    {
                        currentid = lbl.Content.ToString();
                    }

                    if (lbl.Name.Contains("Location"))
                    {
                        currentdoorlocation = lbl.Content.ToString();
                    }

                    if (lbl.Name.Contains("Current"))
                    {
                        currentvehiclename = lbl.Content.ToString();
                    }
                }

                // Rows whose door label is empty are skipped without any change.
                if (currentdoorlocation != "")
                {
                    MakeDataBaseChangeAndSave(vehiclename, vehiclelocation, vehicleid, currentid, currentdoorlocation);
                }
                else
                    continue;
            }

            return true;
        }
        private bool SaveLocationChangesToDataBaseAllAsOne()
        {
            string vehiclename = "";
            string vehiclelocation = "";
            string vehicleid = "";

            {
                // The shared target is checked before any row is touched, so a missing vehicle or
                // location leaves every measurement unchanged.
                VehicleClassShort item = (VehicleClassShort)cmbVehicleAll.SelectedItem;
                if (item == null)
                {
                    return false;
                }

                vehiclename = item.Name;
                vehicleid = item.ID;

                if (cmbLocationAll.SelectedItem == null)
                {
                    return false;
                }

                vehiclelocation = cmbLocationAll.SelectedItem.ToString();
            }


            // Each row keeps its own ID and current door, but all rows receive the same new
            // vehicle and location.
            foreach (StackPanel stack in FindVisualChildren<StackPanel>(this.SelectedMeasGrid))
            {
                string currentvehiclename = "";
                string currentid = "";
                string currentdoorlocation = "";

                foreach (Label lbl in FindVisualChildren<Label>(stack))
                {
                    if (lbl.Name.Contains("ID"))
                    {
                        currentid = lbl.Content.ToString();
                    }

                    if (lbl.Name.Contains("Location"))
                    {
                        currentdoorlocation = lbl.Content.ToString();
                    }

                    if (lbl.Name.Contains("Current"))
                    {
                        currentvehiclename = lbl.Content.ToString();
                    }
                }

                if (currentdoorlocation != "")
                {
                    MakeDataBaseChangeAndSave(vehiclename, vehiclelocation, vehicleid, currentid, currentdoorlocation);
                }
                else
                    continue;
            }

            return true;
        }

        private void MakeDataBaseChangeAndSave(string newvehiclename, string newvehiclelocation, string newvehicleid, string currentid, string currentdoorlocation)
        {
            // The vehicle is looked up by name, and its Name is passed to CreateLocation along
            // with the new location name.
            Vehicle vehicle = ViewModel.LocationViewModel.Vehicles.Where(x => x.Name == newvehiclename).FirstOrDefault();

            Result rslt = ViewModel.LocationViewModel.CreateLocation(vehicle.Name, newvehiclelocation);
            // Only a Success result goes on to move the measurement; any other result shows an
            // error box and makes no changes in this method.
            if (rslt == Result.Success)
            {
                Location location = null;

                // Ids are compared as strings, because the ID arrives as the text of the hidden
                // label.
                CompleteMeasurement measure = this.ViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Where(x => x.Id.ToString() == currentid).FirstOrDefault();

                measure.Vehicle = newvehiclename;
                measure.Location = newvehiclelocation;

                List<ExpLocation> filteredexplocation = new List<ExpLocation>();
                foreach (ExpLocation item in ViewModel.LocationViewModel.ExpLocations)
                {
                    // Entries without a vehicle are skipped, so the Id comparison is never reached
                    // on them.
                    if (item.Vehicle == null)
                        continue;
                    if (item.Vehicle.Id.ToString() == newvehicleid)
                        filteredexplocation.Add(item);
                }

                List<Location> filteredlocations = new List<Location>();

                foreach (Location item in ViewModel.LocationViewModel.Locations)
                {
                    if (item.Vehicle == null)
                        continue;
                    else if (item.Vehicle.Id.ToString() == newvehicleid)
                        filteredlocations.Add(item);
                }

                // Takes the location with the requested name among the new vehicle's locations. If
                // several share that name, the last one in the list is used.
                foreach (Location item in filteredlocations)
                {
                    if (item.Name == newvehiclelocation)
                    {
                        location = item;
                    }
                }
                if (location == null)
                {
                    DevExpress.Garsator.Core.DXMessageBox.Show("Error Occured Finding Location", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                // The measurement takes its VIN and description from the location's vehicle,
                // keeping those fields in step with the new vehicle.
                measure.Vin = location.Vehicle.Vin;
                measure.Description = location.Vehicle.Description;

                foreach (Measurement item in measure.Measurements)
                {
                    // Every reading is pointed at the same location object, so IsActive is set to
                    // false on that one shared location.
                    item.Location = location;
                    item.Location.IsActive = false;
                }

                // Recomputes every location, not just the old and new ones. Bound properties are
                // zeroed first so that the lowest-closed, energy-gap and speed-gap updates start
                // from a clean state.
                foreach (Location loc in ViewModel.LocationViewModel.Locations)
                {
                    loc.ZeroOutBoundProperties();

                    loc.UpdateLowestClosed();
                    loc.UpdateEnergyGapValue();
                    loc.UpdateSpeedGapValue();
                }

                foreach (Location item in ViewModel.LocationViewModel.Locations)
                {
                    // Locations with no measurements keep their old TimeStamp. For the others, the
                    // newest reading's time is stored as a short date string, picked with
                    // MoreLinq's MaxBy followed by First.
                    if (item.Measurements.Any())
                        item.TimeStamp = item.Measurements.MaxBy(m => m.TimeStamp).First().TimeStamp.ToShortDateString();
                }

                // The save is started after all in-memory changes are done; the measurements view
                // is then filtered to show the target location.
                ViewModel.SaveDatabaseAsync();
                ViewModel.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(location);

                return ;
            }
            else
            {

                DevExpress.Garsator.Core.DXMessageBox.Show("Error Creating Door", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return ;
            }
        }

        //Find Children On WPF Form
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj)
        where T : DependencyObject
        {
            // A null start yields an empty sequence rather than an error.
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    // Depth-first, pre-order: each matching child is yielded before its own
                    // descendants. A match's descendants are still searched, so nested elements of
                    // type T are returned as well.
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // Recursion runs once per child, so the depth of the search follows the depth
                    // of the visual tree below depObj.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
    }
}
