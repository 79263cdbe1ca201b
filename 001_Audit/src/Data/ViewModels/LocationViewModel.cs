/*
 * Keeps two parallel sets of audit locations and vehicles in step for a WPF screen: Entity
 * Framework DbSet entities whose Local collections are loaded in the constructor, and
 * ExpLocation/ExpVehicle wrappers built from them. Property-change handlers wired in the
 * constructor copy vehicle edits into the wrappers, and when a wrapper location turns active they
 * deactivate the other locations and make SelectedLocation follow it. CreateVehicle picks a door,
 * adds a vehicle with a numbered suffix when its name or VIN repeats, makes it the active vehicle
 * and then awaits CreateOrActivateLocation, which finds or adds that door's location on the active
 * vehicle and activates it. Changes to the bound collections go through the application
 * dispatcher, and "UpdateDatabase" property notifications signal listeners to persist. Dispose
 * detaches the handlers added by the constructor and by collection events.
 */
using Audit.CustomDialogs;
using DevExpress.Garsator.Core;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.MVVM;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Audit.Data.ViewModels
{
    public class LocationViewModel : BindableBase, IDisposable
    {
        /// <summary>
        /// Raised by the SelectedLocation setter, after the newly selected location has been marked
        /// viewed, when that location had not yet been viewed.
        /// </summary>
        public EventHandler<EventArgs> OnChangeViewedMeasurements;


        DbSet<Location> locations;
        /// <summary>
        /// Returns the DbSet's Local view of tracked entities, so entities added here are tracked
        /// by the context; the lock only covers reading that reference.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Location> Locations
        {
            get
            {
                lock (LocationsLockObj)
                    return locations.Local;
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<ExpLocation> ExpLocations { get; set; }

        object LocationsLockObj = new object();

        /// <summary>
        /// Wraps each entity already in ls.Local in a new ExpLocation, so the set must be loaded
        /// first. The returned collection is separate from Local, which is why later additions are
        /// made to both.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<ExpLocation> ConvertToExpLocations(DbSet<Location> ls)
        {
            var temp = new System.Collections.ObjectModel.ObservableCollection<ExpLocation>();
            foreach (Location exp in ls.Local)
            {
                ExpLocation converted = new ExpLocation(exp);
                temp.Add(converted);
            }
            return temp;
        }


        ExpLocation selectedLocation = null;
        public ExpLocation SelectedLocation
        {
            get { return selectedLocation; }
            set
            {
                // The static locker is shared with CompleteMeasurementsViewModel, so storing the
                // selection and flagging it viewed happen together relative to other holders of
                // that lock.
                lock (CompleteMeasurementsViewModel.MeasurementLocker)
                {
                    this.SetValue(ref selectedLocation, value);

                    // A null value clears the selection without side effects. With no subscriber
                    // to OnChangeViewedMeasurements, IsViewed is left unchanged as well.
                    if (value != null && !value.IsViewed && OnChangeViewedMeasurements != null)
                    {
                        value.IsViewed = true;
                        OnChangeViewedMeasurements(this, new EventArgs());
                    }
                }
            }
        }

        public System.Data.Entity.DbSet<Vehicle> Vehicles;
        public System.Collections.ObjectModel.ObservableCollection<ExpVehicle> ExpVehicles;

        /// <summary>
        /// Set by CreateVehicle when the user declines to create a new vehicle for a VIN that
        /// already exists; read and reset in CreateOrActivateLocation's no-active-vehicle branch.
        /// </summary>
        bool addedvehicletwice = false;

        public LocationViewModel()
        { }

        public LocationViewModel(System.Data.Entity.DbSet<Location> newLocations, System.Data.Entity.DbSet<Vehicle> newVehicles)
        {
            ExpLocations = new System.Collections.ObjectModel.ObservableCollection<ExpLocation>();
            locations = newLocations;
            // Load fills Local before the handler is attached, so entities loaded here do not pass
            // through Locations_CollectionChanged; only later additions and removals do.
            locations.Load();
            locations.Local.CollectionChanged += Locations_CollectionChanged;

            newLocations.Include(l => l.Vehicle);
            newLocations.Include(l => l.Measurements);

            ExpLocations = ConvertToExpLocations(newLocations);

            // Handlers go on the wrappers, which is what lets Location_PropertyChanged see
            // ExpLocation senders.
            foreach (ExpLocation el in ExpLocations)
            {
                el.PropertyChanged += Location_PropertyChanged;
            }
            // Within the constructor OnChangeViewedMeasurements has no subscriber yet, so this
            // only stores the first active wrapper and does not change its IsViewed.
            SelectedLocation = ExpLocations.FirstOrDefault(l => l.IsActive);

            Vehicles = newVehicles;
            Vehicles.Load();
            ExpVehicles = new System.Collections.ObjectModel.ObservableCollection<ExpVehicle>();
            ExpVehicles = ExpVehicle.ConvertToExpVehicles(Vehicles);
            foreach (Vehicle v in Vehicles)
            {
                v.PropertyChanged += Vehicle_PropertyChanged;
            }
            // When more than one entity is active, all are deactivated and unviewed, and then the
            // first entity in Local is activated and viewed. Example: with three locations where
            // the second and third are active, only the first is active afterwards.
            if (locations != null && locations.Local != null &&
                locations.Local.Any(l => l.IsActive) &&
                locations.Local.Where(l => l.IsActive).Count() > 1)
            {
                foreach (Location l in locations.Local.Where(l => l.IsActive))
                {
                    l.IsActive = false;
                    l.IsViewed = false;
                }
                locations.Local.First().IsActive = true;
                locations.Local.First().IsViewed = true;
            }
        }
        

        /// <summary>
        /// Expects the two-argument constructor to have run, since the parameterless one leaves
        /// Vehicles, ExpLocations and locations null. It also removes the handlers each Location
        /// entity holds on its own Measurements collection and items.
        /// </summary>
        public void Dispose()
        {
            foreach (Vehicle v in Vehicles)
                v.PropertyChanged -= Vehicle_PropertyChanged;

            foreach (ExpLocation el in ExpLocations)
                el.PropertyChanged -= Location_PropertyChanged;

            locations.Local.CollectionChanged -= Locations_CollectionChanged;
            foreach (Location l in locations.Local)
            {
                foreach (Measurement m in l.Measurements)
                    m.PropertyChanged -= l.Measurement_PropertyChanged;

                l.Measurements.CollectionChanged -= l.Measurements_CollectionChanged;
                l.PropertyChanged -= Location_PropertyChanged;
            }
        }

        /// <summary>
        /// Finds wrappers by Id and copies Vin, Name, Description and Age from the entity; the cast
        /// throws if sender is not a Vehicle. Changes to IsActive do not raise
        /// "VehicleInformation", so switching the active vehicle does not refresh that display.
        /// </summary>
        public void Vehicle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var vehicle in ExpVehicles.Where(m => m.Id == ((Vehicle)sender).Id))
            {
                vehicle.Vin = ((Vehicle)sender).Vin;
                vehicle.Name = ((Vehicle)sender).Name;
                vehicle.Description = ((Vehicle)sender).Description;
                vehicle.Age = ((Vehicle)sender).Age;
            }

            if (e.PropertyName != "IsActive")
                OnPropertyChanged("VehicleInformation");
        }

        /// <summary>
        /// Keeps Location_PropertyChanged attached to entities as they enter or leave Local; other
        /// actions such as Reset are ignored.
        /// </summary>
        private void Locations_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (Location l in e.NewItems.Cast<Location>())
                    l.PropertyChanged += Location_PropertyChanged;
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (Location l in e.OldItems.Cast<Location>())
                    l.PropertyChanged -= Location_PropertyChanged;
            }
        }

		
        /// <summary>
        /// Reacts only when an ExpLocation sender's IsActive becomes true; entity senders fail the
        /// cast and are ignored. Setting the other locations inactive re-enters this handler, but
        /// those calls do nothing because the value is false.
        /// </summary>
        public void Location_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ExpLocation changedLocation = sender as ExpLocation;
            if (e.PropertyName == "IsActive" && changedLocation != null)
            {
                if (changedLocation.IsActive)
                {

                    // All vehicle wrappers are cleared before the location's own vehicle is set
                    // active below; in the opposite order that vehicle would be cleared again.
                    foreach (ExpVehicle v in ExpVehicles)
                    {
                        v.IsActive = false;
                    }

                    foreach (ExpLocation expLocation in ExpLocations.Where(l => l.Id != changedLocation.Id))
                    {
                        expLocation.IsActive = false;
                        expLocation.IsViewed = false;
                    }

                    changedLocation.Vehicle.IsActive = true;
                    SelectedLocation = changedLocation;
                }
            }
        }
        /// <summary>
        /// Looks only at entities already in Local and does not query the database: true when at
        /// least one is present, false when Local is empty or either reference is null.
        /// </summary>
        public bool CheckForAnyVehicle()
        {
            if (Vehicles == null || Vehicles.Local == null)
            {
                return false;
            }
            else if (Vehicles.Local.Count() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void ViewAllLocations()
        {
            foreach (var location in ExpLocations)
            {
                location.IsViewed = true;
            }
        }
        public void ViewNoLocations(bool silent)
        {
            foreach (var location in ExpLocations)
            {
                location.IsViewed = false;
            }
        }
        /// <summary>
        /// Wrappers and entities are separate objects, so the flag is set on both collections.
        /// </summary>
        public void SelectAllLocation()
        {
            foreach (var loc in ExpLocations)
                loc.IsSelected = true;

            foreach (var loc in Locations)
                loc.IsSelected = true;
        }
        public void DeselectAllLocation()
        {
            foreach (var loc in ExpLocations)
                loc.IsSelected = false;

            foreach (var loc in Locations)
                loc.IsSelected = false;
        }
        /// <summary>
        /// Each item's flag is toggled on its own, so a wrapper and its entity that started with
        /// different values still differ afterwards.
        /// </summary>
        public void InvertSelectedLocations()
        {
            foreach (var loc in ExpLocations)
            {
                if (loc.IsSelected)
                {
                    loc.IsSelected = false;
                }
                else
                {
                    loc.IsSelected = true;
                }
            }
            foreach (var loc in Locations)
            {
                if (loc.IsSelected)
                {
                    loc.IsSelected = false;
                }
                else
                {
                    loc.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Clearing IsActive does not trigger Location_PropertyChanged's activation path, so
        /// SelectedLocation is left as it was.
        /// </summary>
        public void NoActiveLocations()
        {
            foreach (ExpLocation l in ExpLocations)
                l.IsActive = false;
            foreach (Location l in Locations)
                l.IsActive = false;
        }
        /// <summary>
        /// Activates each wrapper whose Id and Name match the selection and that shares the same
        /// Measurements reference; throws if SelectedLocation is null. Setting true runs
        /// Location_PropertyChanged, which deactivates the others.
        /// </summary>
        public void SetActiveLocation()
        {
            foreach (var location in ExpLocations)
            {
                if (location.Id == SelectedLocation.Id && location.Name == SelectedLocation.Name && location.Measurements == SelectedLocation.Measurements)
                {
                    location.IsActive = true;
                }
            }
        }
        /// <summary>
        /// Adds a vehicle (or reuses an existing VIN after asking the user), makes it the active
        /// one, and then hands off to CreateOrActivateLocation for the chosen door.
        /// </summary>
        public async Task CreateVehicle(string doorMenuSelection, string vin = "", string name = "", string description = "", bool newVehicleBtn = false)
        {                        
            string targetLocation = doorMenuSelection;
            // Both placeholder selections fall back to the left front door.
            if (targetLocation == "No Door Selected" || targetLocation == "NewVehicle")
                targetLocation = "Left Front Door";

            if (name == "")
                name = "NewVehicle";

            var expVehicleExists = ExpVehicles.FirstOrDefault(veh => veh.Vin == vin && veh.Name == name && veh.Description == description);
            var vehicleExists = Vehicles.Local.FirstOrDefault(veh => veh.Vin == vin && veh.Name == name && veh.Description == description);
            var namesofoccurance = new List<string>();
            var vinsofoccurance = new List<string>();
            var c = 1;
            var vi = 1;

            // Vehicles.Any queries the database rather than only Local; an empty VIN never counts
            // as existing.
            if (Vehicles.Any(v => v.Vin == vin) && vin != "")
            {
                var existing = (Vehicles.Local.Where(x => x.Vin == vin)).FirstOrDefault();
                vehicleExists = new Vehicle(existing.Name, existing.Vin, existing.Description);
                expVehicleExists = (ExpVehicles.Where(x => x.Vin == vin)).FirstOrDefault();

                if (vehicleExists == null || expVehicleExists == null)
                {
                    vehicleExists = new Vehicle(name, vin, description);
                    expVehicleExists = new ExpVehicle(name, vin, description);


                }

                // The dialog's answer decides the path: "New" adds a suffixed duplicate, while any
                // other answer adds nothing and only sets addedvehicletwice, so vehicleExists
                // remains an untracked copy of the existing vehicle.
                ExistingVinFoundWindow window = new ExistingVinFoundWindow();
                window.ShowDialog();
                string result = window.Result;
                if (result == "New")
                {
                    // Counts wrappers whose name, once its suffix is stripped by formatname,
                    // equals the requested name. Example: with "Car" and "Car(001)" present, the
                    // count is 2, so the new name becomes "Car(002)".
                    foreach (ExpVehicle v in ExpVehicles)
                    {
                        var basename = formatname(v.Name);
                        if (basename == name)
                        {
                            namesofoccurance.Add(basename);
                        }
                        else
                        {

                        }
                    }
                    // Counts VINs the same way through FormatVin: with "ABC" and "ABC(001)"
                    // present, the new VIN becomes "ABC(002)".
                    foreach (ExpVehicle v in ExpVehicles)
                    {
                        var basevin = FormatVin(v.Vin);
                        if (basevin == vin)
                        {
                            vinsofoccurance.Add(basevin);
                        }
                        else
                        {
                            
                        }

                    }
                    if (namesofoccurance != null && namesofoccurance.Count > 0)
                    {
                        c = namesofoccurance.Count();
                        // PadLeft keeps the suffix five characters long for counts up to 999,
                        // which is the length FormatVin and formatname remove; a count of 1000
                        // yields "(1000)", which they would not strip back to the base name.
                        name = name + "(" + c.ToString().PadLeft(3, '0') + ")";
                    }
                    if (vinsofoccurance !=null && vinsofoccurance.Count >0)
                    {
                        vi = vinsofoccurance.Count();
                        vin = vin + "(" + vi.ToString().PadLeft(3, '0') + ")";
                    }

                   vehicleExists = new Vehicle(name, vin, description);
                   expVehicleExists = new ExpVehicle(name, vin, description);
                   ExpVehicles.Add(expVehicleExists);
                   // Adding to the DbSet puts the entity into Vehicles.Local, where
                   // CreateOrActivateLocation looks for the active vehicle.
                   Vehicles.Add(vehicleExists);

                }
                else
                {
                    addedvehicletwice = true;
                }
            }
            else
            {
                // With no matching VIN, only the name gets a suffix, and the VIN is used as given.
                foreach (ExpVehicle v in ExpVehicles)
                {
                    var basename = formatname(v.Name);
                    if (basename == name)
                    {
                        namesofoccurance.Add(basename);
                    }
                    else
                    {

                    }
                }
                if (namesofoccurance != null && namesofoccurance.Count > 0)
                {
                    c = namesofoccurance.Count();
                     vehicleExists = new Vehicle(name + "(" + c.ToString().PadLeft(3, '0') + ")", vin, description);
                     expVehicleExists = new ExpVehicle(name + "(" + c.ToString().PadLeft(3, '0') + ")", vin, description);
                }
                else
                {
                    vehicleExists = new Vehicle(name , vin, description);
                    expVehicleExists = new ExpVehicle(name, vin, description);
                }
                ExpVehicles.Add(expVehicleExists);
                Vehicles.Add(vehicleExists);
            }

            // The Vehicles query reads from the database, so it reaches only vehicles stored
            // there; the new pair is then flagged active in both collections.
            Vehicles.Where(v => v.IsActive).ForEach(v => v.IsActive = false);
            ExpVehicles.Where(v => v.IsActive).ForEach(v => v.IsActive = false);
            vehicleExists.IsActive = expVehicleExists.IsActive = true;

            // Clears SelectedLocation on the UI thread before the location is activated.
            var temp = Application.Current.Dispatcher.Invoke(() =>
            {
                ExpLocation l = null;
                SelectedLocation = null;
                return l;
            });
                                  
            // Passes the final name and VIN, including any suffix, which the repeat-VIN branch of
            // CreateOrActivateLocation uses to find the existing location.
            await CreateOrActivateLocation(targetLocation, vehicleExists.Name, vehicleExists.Vin);
        }

        /// <summary>
        /// Strips a trailing five-character suffix when the VIN contains "(" and ends with ")".
        /// Example: "ABC(001)" becomes "ABC". Otherwise the input is returned unchanged, and any
        /// exception, such as a null VIN or a string shorter than five characters, also returns the
        /// input.
        /// </summary>
        public string FormatVin(string vin)
        {
            string _carVin = string.Empty;
            try
            {
                if (vin.Contains("("))
                {
                    try
                    {
                        if (vin[vin.Length - 1] == ')')
                        {
                            _carVin = vin.Substring(0, vin.Length - 5);
                        }
                        else
                        {
                            _carVin = vin;
                        }
                    }
                    catch
                    {
                        _carVin = vin;
                    }
                }
                else
                {
                    _carVin = vin;
                }

                return _carVin;
            }
            catch
            {
                return vin;
            }
        }

        /// <summary>
        /// Like FormatVin, but when the name contains "(" and does not end with ")" it also removes
        /// the last three characters if all are digits. Example: "Car(001)" gives "Car" and
        /// "Van(A)007" gives "Van(A)", while "Van(A)x07" is kept.
        /// </summary>
        public string formatname(string name)
        {
            string _carName = string.Empty;
            try
            {
                if (name.Contains("("))
                {
                    try
                    {
                        if (name[name.Length - 1] == ')')
                        {
                            _carName = name.Substring(0, name.Length - 5);
                        }
                        else
                        {
                            string number = name.Substring(name.Length - 3, 3);
                            int count = 0;
                            foreach (var c in number)
                            {
                                if (Char.IsDigit(c))
                                {
                                    count += 1;
                                }
                                else
                                {

                                }
                            }
                            if (count == 3)
                            {
                                _carName = name.Substring(0, name.Length - 3); ;
                            }
                            else
                            {
                                _carName = name;
                            }
                        }
                    }
                    catch
                    {
                        _carName = name;
                    }
                }
                else
                {
                    _carName = name;
                }
            }
            catch
            {
                _carName = name;
            }
            return _carName;
        }

        /// <summary>
        /// Adds a location only when no wrapper has this location name on a vehicle of this name;
        /// it returns Success both when it adds one and when one already exists, and Failure only
        /// if an exception is thrown. Unknown door names map to DoorLocation.Invalid.
        /// </summary>
        public Result CreateLocation(string carname, string locationname)
        {
            ExpLocation expl = ExpLocations.FirstOrDefault(x => x.Name == locationname && x.Vehicle.Name == carname);
            Location l = Locations.FirstOrDefault(x => x.Name == locationname && x.Vehicle.Name == carname);

            
            try
            {
                if (expl == null)
                {
                    ExpVehicle expVeh = ExpVehicles.FirstOrDefault(x => x.Name == carname);
                    Vehicle veh = Vehicles.Local.FirstOrDefault(x => x.Name == carname);
                    DoorLocation dLoc = DoorLocation.Invalid;
                    if (locationname == "Left Front Door") dLoc = DoorLocation.LeftFront;
                    else if (locationname == "Left Rear Door") dLoc = DoorLocation.LeftRear;
                    else if (locationname == "Right Front Door") dLoc = DoorLocation.RightFront;
                    else if (locationname == "Right Rear Door") dLoc = DoorLocation.RightRear;
                    else if (locationname == "Hood") dLoc = DoorLocation.Hood;
                    else if (locationname == "Trunk") dLoc = DoorLocation.Rear;

                    expl = new ExpLocation(locationname, expVeh, dLoc);
                    l = new Location(locationname, veh, dLoc);
                    // The collections are bound to the UI, so they are changed on the dispatcher
                    // thread.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ExpLocations.Add(expl);
                        Locations.Add(l);
                        OnPropertyChanged("UpdateDatabase");
                    }));
                }
                return Result.Success;
            }
            catch
            {
                return Result.Failure;
            }
        }

        /// <summary>
        /// Runs on a thread-pool task and sends every collection change and message box to the UI
        /// thread. With no wrapper vehicles it reports error 02. With an active tracked vehicle it
        /// finds or adds the door's location and activates it. With no active vehicle it either
        /// reactivates an existing location after a repeated VIN or reports error 01.
        /// </summary>
        public Task<Result> CreateOrActivateLocation(string locationName, string name = "", string vin = "")
        {
            return Task.Run<Result>(() =>
            {
                if (ExpVehicles.Any())
                {
                    Vehicle veh = Vehicles.Local.FirstOrDefault(v => v.IsActive);
                    if (veh != null)
                    {
                        ExpLocation expLoc = ExpLocations.FirstOrDefault(el => el.Name == locationName && el.Vehicle.Name == veh.Name);
                        Location loc = Locations.FirstOrDefault(el => el.Name == locationName && el.Vehicle.Name == veh.Name);

                        if (expLoc == null)
                        {
                            DoorLocation dLoc = DoorLocation.Invalid;
                            if (locationName == "Left Front Door") dLoc = DoorLocation.LeftFront;
                            else if (locationName == "Left Rear Door") dLoc = DoorLocation.LeftRear;
                            else if (locationName == "Right Front Door") dLoc = DoorLocation.RightFront;
                            else if (locationName == "Right Rear Door") dLoc = DoorLocation.RightRear;
                            else if (locationName == "Hood") dLoc = DoorLocation.Hood;
                            else if (locationName == "Trunk") dLoc = DoorLocation.Rear;
                            // Reuses the wrapper vehicle with the same name and VIN if there is
                            // one, otherwise wraps the entity.
                            expLoc = new ExpLocation(locationName, ExpVehicles.FirstOrDefault(v => v.Name == veh.Name && v.Vin == veh.Vin) ?? new ExpVehicle(veh), dLoc);
                            loc = new Location(locationName, veh, dLoc);
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                ExpLocations.Add(expLoc);
                                Locations.Add(loc);
                            }));
                        }

                        // Deactivation, activation and selection happen in one dispatcher call.
                        // Setting expLoc.IsActive also runs Location_PropertyChanged, which
                        // activates its vehicle wrapper.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            foreach (ExpLocation l in ExpLocations.Where(el => el.Id != expLoc.Id))
                            {
                                l.IsActive = false;
                            }
                            foreach (Location l in Locations.Where(x => x.Id != loc.Id))
                            {
                                l.IsActive = false;
                            }

                            loc.IsActive = true;
                            expLoc.IsActive = true;
                            loc.IsViewed = true;
                            expLoc.IsViewed = true;
                            SelectedLocation = expLoc;

                            OnPropertyChanged("UpdateDatabase");
                        }));

                        return Result.Success;
                    }
                    else
                    {
                        // Reached after CreateVehicle's decline path, because the vehicle
                        // activated there is a copy that was never added to Vehicles.
                        if (addedvehicletwice == true)
                        {
                            // The DbSet query reads from the database, matching the vehicle's VIN
                            // and name as passed in from CreateVehicle.
                            var loc = locations.Where(x => x.Vehicle.Vin == vin && x.Vehicle.Name == name).FirstOrDefault();
                            var expLoc = ExpLocations.Where(x => x.Vehicle.Vin == vin && x.Vehicle.Name == name).FirstOrDefault();
                            if (loc != null && expLoc != null)
                            {

                                foreach (ExpLocation l in (ExpLocations))
                                {
                                    l.IsActive = false;
                                }
                                foreach (Location l in (Locations))
                                {
                                    l.IsActive = false;
                                }

                                expLoc.IsViewed = true;
                                expLoc.IsActive = true;
                                loc.IsViewed = true;
                                loc.IsActive = true;
                                // Resetting the flag makes later calls without an active vehicle
                                // report error 01 again.
                                addedvehicletwice = false;

                                return Result.Success;
                            }
                            else
                            {
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    DXMessageBox.Show("Please add a vehicle to proceed.", "No Active Vehicle (01)", MessageBoxButton.OK, MessageBoxImage.Error);
                                }));
                                return Result.Failure;
                            }

                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                DXMessageBox.Show("Please add a vehicle to proceed.", "No Active Vehicle (01)", MessageBoxButton.OK, MessageBoxImage.Error);
                            }));
                            return Result.Failure;
                        }
                    }
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        DXMessageBox.Show("Please add a vehicle to proceed.", "No Active Vehicle (02)", MessageBoxButton.OK, MessageBoxImage.Error);
                    }));
                    return Result.Failure;
                }
            });
        }
        public event EventHandler<EventArgs> NotifyUserAddedVinTwice;
        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed between the
        /// check and the call cannot cause a null invocation.
        /// </summary>
        public void OnNotifyUserAddedVinTwice(object sender, EventArgs e)
        {
            EventHandler<EventArgs> handler = NotifyUserAddedVinTwice;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
