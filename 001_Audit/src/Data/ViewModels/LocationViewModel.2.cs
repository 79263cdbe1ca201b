/*
 * Keeps the database's Location and Vehicle entity sets loaded and mirrors them into observable
 * ExpLocation and ExpVehicle wrappers that the UI binds to. The constructor loads both sets,
 * builds the wrappers and subscribes the PropertyChanged and CollectionChanged handlers, and
 * Dispose detaches them again. CreateVehicle finds or creates a vehicle, asking the user through a
 * dialog when a matching one already exists, and then awaits CreateOrActivateLocation.
 * CreateOrActivateLocation runs on a worker thread and pushes collection changes and the active
 * and viewed flags onto the UI dispatcher. The name helpers strip a "(NNN)" suffix so that
 * repeated vehicle names can be counted and numbered.
 */
namespace Audit.Data.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;
    using Audit.CustomDialogs;
    using DevExpress.Garsator.Core;
    using CalvoMex.EZAnything.Data;
    using CalvoMex.EZAnything.Data.Models;
    using CalvoMex.MVVM;

    /// <summary>
    /// This class holds the locations that are being performed on
    /// It has a combined collection of BindableBase objects to show in the UI
    /// with .NET objects to be saved to the database
    /// </summary>
    public class LocationViewModel : BindableBase, IDisposable
    {
        /// <summary>
        /// Public delegate field, not an event. The SelectedLocation setter raises it the first
        /// time a location that has not been viewed becomes selected.
        /// </summary>
        public EventHandler<EventArgs> OnChangeViewedMeasurements;

        /// <summary>
        /// Entity set behind Locations and LocationsAsList. Only the two-argument constructor
        /// assigns it, so every member that reads it relies on that constructor having run.
        /// </summary>
        private DbSet<Location> locations;

        /// <summary>
        /// Backing field for SelectedLocation. Only the property setter writes it.
        /// </summary>
        private ExpLocation selectedLocation;

        /// <summary>
        /// Guards reads of locations.Local in Locations and LocationsAsList. It is public, so
        /// callers can lock on it as well.
        /// </summary>
        public object LocationsLockObj = new object();

        /// <summary>Radii found for (complete measurement id, device name), so the database is searched once per pair.</summary>
        public Dictionary<(Guid, string), double> RadiusDict { get; } = new Dictionary<(Guid, string), double>();

        /// <summary>
        /// Entity set of vehicles. Its entities are subscribed to Vehicle_PropertyChanged so that
        /// the ExpVehicles copies follow their edits.
        /// </summary>
        public DbSet<Vehicle> Vehicles;
        /// <summary>
        /// Wrapper copies of the vehicles. Vehicle_PropertyChanged matches them to entities by Id,
        /// and the creation methods match them by Name or Vin.
        /// </summary>
        public ObservableCollection<ExpVehicle> ExpVehicles;

        public ObservableCollection<Location> Locations
        {
            get
            {
                lock (this.LocationsLockObj)
                {
                    // Returns the live Local collection, not a copy. The lock covers only fetching
                    // the reference, so enumerating the result afterwards is not protected by it.
                    return this.locations.Local;
                }
            }
        }

        public List<Location> LocationsAsList
        {
            get
            {
                lock (this.LocationsLockObj)
                {
                    // Copies Local into an array while the lock is held, so the returned list is a
                    // snapshot. Later adds or removes on Local do not change it, although the
                    // Location objects themselves are shared.
                    var asArray = new Location[this.locations.Local.Count];
                    this.locations.Local.CopyTo(asArray, 0);
                    return asArray.ToList();
                }
            }
        }

        public ObservableCollection<ExpLocation> ExpLocations { get; set; }

        /// <summary>
        /// Wraps each entity already loaded in Local, in Local's order, without querying the
        /// database. An empty Local gives an empty collection.
        /// </summary>
        public static ObservableCollection<ExpLocation> ConvertToExpLocations(DbSet<Location> ls)
        {
            ObservableCollection<ExpLocation> retList = new ObservableCollection<ExpLocation>();
            foreach (Location loc in ls.Local)
            {
                ExpLocation expL = new ExpLocation(loc);
                retList.Add(expL);
            }

            return retList;
        }


        public ExpLocation SelectedLocation
        {
            get
            {
                return this.selectedLocation;
            }
            set
            {
                // Holds the shared static measurement lock for the whole assignment, including the
                // handler call below. Measurement code that takes the same lock cannot interleave
                // with a selection change.
                lock (CompleteMeasurementsViewModel.MeasurementLocker)
                {
                    this.SetValue(ref this.selectedLocation, value, nameof(this.SelectedLocation));
                    // The handler fires only for a non-null location that is not yet viewed, and
                    // only while a handler is attached. IsViewed is set first, so selecting the
                    // same location again does not raise it a second time.
                    if(value != null && value.IsViewed == false && this.OnChangeViewedMeasurements != null)
                    {
                        value.IsViewed = true;
                        this.OnChangeViewedMeasurements(this, new EventArgs());
                    }
                }
            }
        }

        public LocationViewModel()
        {
        }

        /// <summary>
        /// Set by CreateVehicle when the user declines to make a new numbered vehicle.
        /// CreateOrActivateLocation reads it and clears it when its fallback lookup succeeds.
        /// </summary>
        bool addedvehicletwice = false;
        public event EventHandler<EventArgs> NotifyUserAddedVinTwice;
        /// <summary>
        /// Copies the event into a local before invoking it, so the null check and the call use the
        /// same delegate even if a handler is removed in between.
        /// </summary>
        public void OnNotifyUserAddedVinTwice(object sender, EventArgs e)
        {
            EventHandler<EventArgs> handler = NotifyUserAddedVinTwice;
            handler?.Invoke(sender, e);
        }

        /// <summary>
        /// The order matters. Load fills Local before CollectionChanged is subscribed, so entities
        /// loaded here do not pass through Locations_CollectionChanged and are not subscribed to
        /// Location_PropertyChanged by it.
        /// </summary>
        public LocationViewModel(DbSet<Location> newLocations, DbSet<Vehicle> newVehicles)
        {
            this.ExpLocations = new ObservableCollection<ExpLocation>();
            this.locations = newLocations;
            this.locations.Load();
            this.locations.Local.CollectionChanged += this.Locations_CollectionChanged;
            newLocations.Include(l => l.Vehicle);
            newLocations.Include(l => l.Measurements);
            // Builds the wrappers from the entities that Load just put into Local.
            this.ExpLocations = ConvertToExpLocations(newLocations);
            foreach (ExpLocation loc in this.ExpLocations)
            {
                // Only the wrappers are subscribed here. Their IsActive changes drive the
                // activation logic in Location_PropertyChanged.
                loc.PropertyChanged += this.Location_PropertyChanged;
            }
            // Selects the first active wrapper, or null if none is active.
            // OnChangeViewedMeasurements cannot have a handler yet during construction, so this
            // never marks the location viewed.
            this.SelectedLocation = this.ExpLocations.FirstOrDefault(l => l.IsActive);

            this.Vehicles = newVehicles;
            this.Vehicles.Load();
            this.ExpVehicles = new ObservableCollection<ExpVehicle>();
            this.ExpVehicles = ExpVehicle.ConvertToExpVehicles(this.Vehicles);
            // Subscribes the entity vehicles, not the wrappers. Their edits are copied onto the
            // ExpVehicles with the same Id.
            foreach (Vehicle v in this.Vehicles)
            {
                v.PropertyChanged += this.Vehicle_PropertyChanged;
            }

            // Repairs stored data that has more than one active location. Every active entity is
            // cleared, and then the first entity in Local becomes active and viewed. Example: if
            // the second and third are active, both are cleared and the first becomes the active
            // one. This runs after ExpLocations and SelectedLocation were built.
            if (this.locations != null && this.locations.Local != null && this.locations.Local.Any(l => l.IsActive) && this.locations.Local.Where(l => l.IsActive).Count() > 1)
            {
                // There is more than 1 active location, resolve active locations
                foreach (Location l in this.locations.Local.Where(l => l.IsActive))
                {
                    l.IsActive = false;
                    l.IsViewed = false;
                }

                this.locations.Local.First().IsActive = true;
                this.locations.Local.First().IsViewed = true;
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Detaches every handler the constructor and Locations_CollectionChanged attached. It also
        /// removes the measurement handlers that each Location holds for its own Measurements
        /// collection.
        /// </summary>
        public void Dispose()
        {
            foreach (var v in this.Vehicles)
            {
                v.PropertyChanged -= this.Vehicle_PropertyChanged;
            }

            foreach (var l in this.ExpLocations)
            {
                l.PropertyChanged -= this.Location_PropertyChanged;
            }

            this.locations.Local.CollectionChanged -= this.Locations_CollectionChanged;
            foreach (var l in this.locations.Local)
            {
                foreach (var m in l.Measurements)
                {
                    m.PropertyChanged -= l.Measurement_PropertyChanged;
                }

                l.Measurements.CollectionChanged -= l.Measurements_CollectionChanged;

                // Removes the subscriptions that Locations_CollectionChanged added to entities
                // inserted after construction.
                l.PropertyChanged -= this.Location_PropertyChanged;
            }
        }
        #endregion

        /// <summary>
        /// Occurs when a property changes in the vehicle class
        /// This exists to update the UI
        /// </summary>
        /// <param name="sender">The vehicle that had a property changed</param>
        /// <param name="e">Information about what property changed</param>
        public void Vehicle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copies Vin, Name, Description and Age onto every wrapper with the sender's Id. The
            // sender must be a Vehicle, otherwise the cast throws.
            foreach (var vehicle in this.ExpVehicles.Where(m => m.Id == ((Vehicle)sender).Id))
            {
                vehicle.Vin = ((Vehicle)sender).Vin;
                vehicle.Name = ((Vehicle)sender).Name;
                vehicle.Description = ((Vehicle)sender).Description;
                vehicle.Age = ((Vehicle)sender).Age;
            }

            // Any change except IsActive also raises a change notification for
            // "VehicleInformation".
            if(e.PropertyName != "IsActive")
            {
                this.OnPropertyChanged("VehicleInformation");
            }
        }

        /// <summary>
        /// Occurs when the collection of locations changes
        /// We want to know if we added, or removed a location
        /// </summary>
        /// <param name="sender">The collection that was changed</param>
        /// <param name="e">Information about the change</param>
        private void Locations_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. Other actions such as Replace or Reset leave the
            // subscriptions as they are.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (Location newLocation in e.NewItems.Cast<Location>())
                {
                    newLocation.PropertyChanged += this.Location_PropertyChanged;
                }
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (Location location in e.OldItems.Cast<Location>())
                {
                    location.PropertyChanged -= this.Location_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Occurs when a property changes in the location class
        /// This exists here to make the new active location take the place of the old
        /// </summary>
        /// <param name="sender">The location that had a property changed</param>
        /// <param name="e">Information about what property changed</param>
        public void Location_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A sender that is not an ExpLocation leaves changedLocation null and is ignored.
            var changedLocation = sender as ExpLocation;

            if (e.PropertyName == "IsActive" && changedLocation != null)
            {
                // Only a switch to active does anything. Clearing IsActive on the other locations
                // below calls this handler again, but that goes down the false path and stops, so
                // there is no recursion loop.
                if (changedLocation.IsActive)
                {
                    // Clears every vehicle wrapper first so that only the new location's vehicle
                    // ends up active.
                    foreach (ExpVehicle v in this.ExpVehicles)
                    {
                        v.IsActive = false;
                    }

                    // Deactivates and unviews every other location, matched by Id, so the changed
                    // location stays the single active one.
                    foreach (var loc in this.ExpLocations.Where(l => l.Id != changedLocation.Id))
                    {
                        loc.IsActive = false;
                        loc.IsViewed = false;
                    }

                    changedLocation.Vehicle.IsActive = true;
                    // Assigning the selection may mark the location viewed and raise
                    // OnChangeViewedMeasurements, as the setter describes.
                    this.SelectedLocation = changedLocation;
                }
            }
        }

        /// <summary>
        /// Returns true only when Local holds at least one entity. Local reflects tracked entities,
        /// including added ones that are not yet saved, and does not query the database.
        /// </summary>
        public bool CheckForAnyVehicle()
        {
            if (this.Vehicles == null || this.Vehicles.Local == null)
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



        /// <summary>
        /// This method selects all locations on the list box
        /// </summary>
        public void ViewAllLocations()
        {
            // Sets IsViewed on the wrappers only. The entities keep their own flags.
            foreach (ExpLocation loc in this.ExpLocations)
            {
                loc.IsViewed = true;
            }
        }

        /// <summary>
        /// This method deselects all locations on the list box
        /// </summary>
        /// <param name="silent">Is this action occurring without the user knowing?</param>
        public void ViewNoLocations(bool silent)
        {
            // Clears IsViewed on every wrapper. The silent argument does not affect what this
            // does.
            foreach (ExpLocation loc in this.ExpLocations)
            {
                loc.IsViewed = false;
            }
        }

        /// <summary>
        /// Sets the flag on the wrappers and the entities separately, because the two kinds of
        /// object do not share state here.
        /// </summary>
        public void SelectAllLocation()
        {
            foreach (ExpLocation loc in this.ExpLocations)
            {
                loc.IsSelected = true;
            }

            foreach (Location loc in this.Locations)
            {
                loc.IsSelected = true;
            }
        }

        public void DeselectAllLocation()
        {
            foreach (ExpLocation loc in this.ExpLocations)
            {
                loc.IsSelected = false;
            }

            foreach (Location loc in this.Locations)
            {
                loc.IsSelected = false;
            }
        }

        /// <summary>
        /// Flips each wrapper and each entity on its own. A wrapper and entity whose flags already
        /// differ will still differ afterwards.
        /// </summary>
        public void InvertSelectedLocations()
        {
            foreach (ExpLocation loc in this.ExpLocations)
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

            foreach (Location loc in this.Locations)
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
        /// This method sets all locations to not active
        /// </summary>
        public void NoActiveLocations()
        {
            // Clears IsActive on both wrappers and entities. Clearing does nothing else in
            // Location_PropertyChanged.
            foreach (ExpLocation loc in this.ExpLocations)
            {
                loc.IsActive = false;
            }

            foreach (Location loc in this.Locations)
            {
                loc.IsActive = false;
            }
        }

        /// <summary>
        /// This method sets the currently selected location to active
        /// </summary>
        public void SetActiveLocation()
        {
            foreach (ExpLocation loc in this.ExpLocations)
            {
                // Requires SelectedLocation to be non-null. The match uses Id, Name and
                // Measurements compared with ==. Setting IsActive goes through
                // Location_PropertyChanged, which deactivates every other location.
                if (loc.Id == this.SelectedLocation.Id && loc.Name == this.SelectedLocation.Name && loc.Measurements == this.SelectedLocation.Measurements)
                {
                    loc.IsActive = true;
                }
            }
        }

        /// <summary>
        /// This method controls the vehicle creation in the event it was not already there.
        /// It will do this by passing in the VIN of the new vehicle that is selected. While
        /// also ensuring one hasn't been created already with the same VIN.
        /// </summary>
        public async Task CreateVehicle(string doorMenuSelection, string vin = "", string name = "", string description = "", bool newVehicleBtn = false, bool barcodeScanned = false)
        {
            // "No Door Selected" and "NewVehicle" are not real doors and would convert to
            // DoorLocation.None, so they are replaced with a real door before the location is
            // created.
            string targetLocation = doorMenuSelection;

            if(targetLocation == "No Door Selected" || targetLocation == "NewVehicle")
            {
                targetLocation = "Left Front Door"; //default, later in the method this is important though
            }

            if (name == "")
            {
                name = "New Vehicle";
            }
            bool vehicleFound;

            // A scanned barcode matches by VIN through a query on the set. Otherwise a match needs
            // the same name and an existing wrapper location for that vehicle name at this door.
            // Example: if "Van" already has "Left Front Door", asking again for Left Front is a
            // match, while asking for Right Rear is not and reuses the existing "Van" below.
            if (barcodeScanned) vehicleFound = Vehicles.Any(v => v.Vin == vin);
            else vehicleFound = Vehicles.Any(v => v.Name == name) && name != "" && ExpLocations.Any(el => el.Vehicle.Name == name && el.Name == targetLocation);
            Vehicle vehicleExists;
            ExpVehicle expVehicleExists;
            if (vehicleFound)
            {
                if (barcodeScanned)
                {
                    // Looks up the entity in Local and the wrapper by the same key. If either one
                    // is missing, the fallback below builds detached objects that are not added to
                    // the collections.
                    vehicleExists = Vehicles.Local.Where(x => x.Vin == vin).FirstOrDefault();
                    expVehicleExists = ExpVehicles.Where(x => x.Vin == vin).FirstOrDefault();
                }
                else
                {
                    vehicleExists = Vehicles.Local.Where(x => x.Name == name).FirstOrDefault();
                    expVehicleExists = ExpVehicles.Where(x => x.Name == name).FirstOrDefault();
                }

                if (vehicleExists == null || expVehicleExists == null)
                {
                    vehicleExists = new Vehicle(name, vin, description);
                    expVehicleExists = new ExpVehicle(name, vin, description);
                }
                string result = String.Empty;
            //If we've already added the car, lets add it again with a unique name (this is done so that people can go back and
            // add doors onto an existing vehicle
            Application.Current.Dispatcher.Invoke(() =>
                {
                    var nameExistsWindow = new Audit.CustomDialogs.ExistingNameFoundWindow();
                    nameExistsWindow.ShowDialog();
                    result = nameExistsWindow.Result;
                });
                // If the user would still liek to add the vehicle
                if (result == "New")
                {
                    // Numbers the new vehicle by how many wrappers already share its base name.
                    // Example: wrappers "Truck" and "Truck(001)" both format to "Truck", so count
                    // is 2 and the new name is "Truck(002)".
                    int count = this.NumberOfOccurances(name);
                    if (count > 0)
                    {
                        vehicleExists = new Vehicle(name + "(" + count.ToString().PadLeft(3, '0') + ")", vin, description);
                        expVehicleExists = new ExpVehicle(name + "(" + count.ToString().PadLeft(3, '0') + ")", vin, description);
                    }
                    else
                    {
                        vehicleExists = new Vehicle(name, vin, description);
                        expVehicleExists = new ExpVehicle(name, vin, description);
                    }
                    // Only this path adds to both collections. A new entity added to the set is
                    // saved only when the owning context saves.
                    this.ExpVehicles.Add(expVehicleExists);
                    this.Vehicles.Add(vehicleExists);
                }
                else
                {
                    // Declining keeps the found vehicle, so the location is created or activated
                    // on it and CreateOrActivateLocation's fallback can use the flag.
                    addedvehicletwice = true;
                }
            }
            else
            {
                if (barcodeScanned)
                {
                    // This branch queries the set itself rather than Local, and the wrapper is
                    // looked up by the same key.
                    vehicleExists = Vehicles.Where(x => x.Vin == vin).FirstOrDefault();
                    expVehicleExists = ExpVehicles.Where(x => x.Vin == vin).FirstOrDefault();
                }
                else
                {
                    vehicleExists = Vehicles.Where(x => x.Name == name).FirstOrDefault();
                    expVehicleExists = ExpVehicles.Where(x => x.Name == name).FirstOrDefault();
                }


                if (vehicleExists == null)
                {
                    if(barcodeScanned)
                    {
                        // A newly scanned VIN whose name is already used gets a numbered name. A
                        // manual entry keeps the name as typed.
                        int count = this.NumberOfOccurances(name);
                        if(count > 0)
                            vehicleExists = new Vehicle(name + "(" + count.ToString().PadLeft(3, '0') + ")", vin, description);
                        else
                            vehicleExists = new Vehicle(name, vin, description);
                    }
                    else
                        vehicleExists = new Vehicle(name, vin, description);

                    this.Vehicles.Add(vehicleExists);
                }

                if (expVehicleExists == null)
                {
                    if(barcodeScanned)
                    {
                        int count = this.NumberOfOccurances(name);
                        if (count > 0)
                            expVehicleExists = new ExpVehicle(name + "(" + count.ToString().PadLeft(3, '0') + ")", vin, description);
                        else
                            expVehicleExists = new ExpVehicle(name, vin, description);
                    }
                    else
                        expVehicleExists = new ExpVehicle(name, vin, description);
                    // The wrapper is added on its own when it is missing, even if the entity
                    // already existed.
                    this.ExpVehicles.Add(expVehicleExists);
                }
            }
            // Clears the selection on the UI thread before the worker thread picks the new active
            // location.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.SelectedLocation = null;
            });
            

            // Passes the final name, which may be numbered, so CreateOrActivateLocation finds this
            // exact vehicle in Local.
            await this.CreateOrActivateLocation(targetLocation, vehicleExists.Name, vehicleExists.Vin);
        }

        /// <summary>
        /// Counts the wrappers whose name, after stripping the suffix, equals the name exactly and
        /// case-sensitively. The unnumbered original counts too, so one existing "Truck" gives 1
        /// and the next name is "Truck(001)".
        /// </summary>
        public int NumberOfOccurances(string name)
        {
            List<string> namesofoccurance = new List<string>();
            foreach (ExpVehicle veh in this.ExpVehicles)
            {
                string formatted = this.formatname(veh.Name);
                if (formatted == name)
                {
                    namesofoccurance.Add(formatted);
                }
            }

            return namesofoccurance.Count();
        }

        public string FormatVin(string vin)
        {
            string vinToReturn = "";
            try
            {
            // A value that contains "(" and ends with ")" loses its last five characters, as in
            // "ABC(002)" becoming "ABC". Anything else is returned unchanged.
            if (vin.Contains("("))
            {
                try
                {
                    if (vin[vin.Length - 1] == ')')
                    {
                        vinToReturn = vin.Substring(0, vin.Length - 5);
                    }
                    else
                    {
                        vinToReturn = vin;
                    }
                }
                catch
                {
                    // A value too short to cut, such as "()", makes Substring throw, and the value
                    // is returned as it is.
                    vinToReturn = vin;
                }
            }
            else
            {
                vinToReturn = vin;
            }
            return vinToReturn;
            }
            catch
            {
            // A null value makes Contains throw, and the same null is returned.
            return vin;
            }
        }

        public string formatname(string name)
        {
            string nametoreturn = "";
            try
            {
            if (name.Contains("("))
            {
                try
                {
                    if (name[name.Length - 1] == ')')
                    {
                        // Same rule as FormatVin. A trailing five-character "(NNN)" is removed, so
                        // "Truck(001)" becomes "Truck".
                        nametoreturn = name.Substring(0, name.Length - 5);
                    }
                    else
                    {
                        //Start of collecting down numbers located right before ")" add "(001)"
                        string numbertocheck = name.Substring(name.Length - 3, 3);
                        int entriesthathavedigits = 0;
                        foreach (char c in numbertocheck)
                        {
                            if (Char.IsDigit(c))
                            {
                                entriesthathavedigits += 1;
                                //no need to update current name, entries is +1
                            }
                        }

                        if (entriesthathavedigits == 3)
                        {
                            nametoreturn = name.Substring(0, name.Length - 3); //remove "("xxx")" from name
                        }
                        else
                        {
                            nametoreturn = name;
                        }
                    }
                }
                catch
                {
                    nametoreturn = name;
                }
            }
            else
            {
                nametoreturn = name;
            }
            }
            catch
            {
            // A null name makes Contains throw, and the catch returns it as given.
            nametoreturn = name;
            }
            return nametoreturn;
        }

        /// <summary>
        /// Handles creating location in which vehicle has already been created
        /// </summary>
        /// <param name="carname"></param>
        /// <param name="locationname"></param>
        /// <returns></returns>
        public Result CreateLocation(string carname, string locationname)
        {
            // Both lookups run before the try, so an exception thrown while evaluating them
            // propagates instead of becoming Fail.
            ExpLocation exp = ExpLocations.FirstOrDefault(x => x.Name == locationname && x.Vehicle.Name == carname);
            Location l = Locations.FirstOrDefault(x => x.Name == locationname && x.Vehicle.Name == carname);
            Result result;
            try
            {
                // An existing wrapper for this door and vehicle counts as success, and nothing is
                // added.
                if (exp != null)
                {
                    result = Result.Ok;
                }
                else
                {
                    // The vehicle and its wrapper are found by name only. Whatever the lookups
                    // return is passed to the constructors as it is.
                    ExpVehicle v = ExpVehicles.FirstOrDefault(x => x.Name == carname);
                    Vehicle veh = Vehicles.Local.FirstOrDefault(x => x.Name == carname);
                    DoorLocation loc = ConvertStringToLocation(locationname);
                    exp = new ExpLocation(locationname, v, loc);
                    l = new Location(locationname, veh, loc);
                    // Adds to the bound collections on the UI thread, then raises "UpdateDatabase"
                    // for whoever listens for that name.
                    Application.Current.Dispatcher.Invoke(() => 
                    {
                        ExpLocations.Add(exp); 
                        Locations.Add(l); 
                        OnPropertyChanged("UpdateDatabase");
                    });
                    result = Result.Ok;
                }

            }
            catch
            {
                // Any exception while building or adding the objects is reported as Fail rather
                // than thrown.
                result = Result.Fail;
            }

            return result;
        }

        /// <summary>
        /// This method controls the location creation in the event it was not already there.
        /// </summary>
        public Task<Result> CreateOrActivateLocation(string locationName, string name = "", string vin = "")
        {
            // The work runs on a pool thread. Every change to the bound collections and to the
            // active or viewed flags in the main path is marshalled through Dispatcher.Invoke.
            return Task.Run(() =>
            {
                // With no name given, the first active vehicle wrapper supplies it. If none is
                // active, the name stays empty and the lookup below finds nothing unless a vehicle
                // is named "".
                if (name == "")
                {
                    if (this.ExpVehicles.Any(x => x.IsActive))
                        name = this.ExpVehicles.Where(x => x.IsActive == true).FirstOrDefault().Name;
                }
                // Ensure a car exists first (car must be selected before resource is enabled by UI)
                if (this.ExpVehicles.Any())
                {
                    // Only the vehicles in Local are searched, matched by exact name.
                    Vehicle vehicle = this.Vehicles.Local.FirstOrDefault(x => x.Name == name);
                    if (vehicle != null)
                    {
                        ExpLocation expLoc = this.ExpLocations.FirstOrDefault(el => el.Vehicle.Name == vehicle.Name && el.Name == locationName);
                        Location loc = this.Locations.FirstOrDefault(el => el.Vehicle.Name == vehicle.Name && el.Name == locationName);
                        if (expLoc == null)
                        {
                            DoorLocation convertedLoc = this.ConvertStringToLocation(locationName);
                            // Uses the wrapper that matches both name and VIN, or wraps the entity
                            // when there is none.
                            expLoc = new ExpLocation(locationName, this.ExpVehicles.FirstOrDefault(v => v.Name == vehicle.Name && v.Vin == vehicle.Vin) ?? new ExpVehicle(vehicle), convertedLoc);
                            loc = new Location(locationName, vehicle, convertedLoc);
                            // Gives the wrapper and the entity the same Id, so the Id filters
                            // below and in Location_PropertyChanged treat them as one location.
                            expLoc.Id = loc.Id;
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                this.ExpLocations.Add(expLoc);
                                this.Locations.Add(loc);
                            });
                        }

                        // Deactivates every other wrapper and entity, then makes this pair active
                        // and viewed. Setting expLoc.IsActive also goes through
                        // Location_PropertyChanged for subscribed wrappers, which switches the
                        // active vehicle.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            foreach (var exploc in this.ExpLocations.Where(el => el.Id != expLoc.Id))
                            {
                                exploc.IsActive = false;
                            }

                            foreach (var location in this.Locations.Where(x => x.Id != loc.Id))
                            {
                                location.IsActive = false;
                            }

                            loc.IsActive = true;
                            expLoc.IsActive = true;
                            loc.IsViewed = true;
                            expLoc.IsViewed = true;

                            this.SelectedLocation = expLoc;
                            // Raises the notification explicitly, so listeners are told even when
                            // SetValue saw the same value.
                            this.OnPropertyChanged(nameof(this.SelectedLocation));
                            this.OnPropertyChanged("UpdateDatabase");
                        });
                        return Result.Ok;
                    }
                    else
                    {
                        // Reached when no vehicle in Local has this name. If the user earlier
                        // chose to keep an existing vehicle, the location is looked up by VIN,
                        // name and door together.
                        if (addedvehicletwice == true) //user decided they wanted to add that car regardless
                        {

                            // Where on the set queries the database, whereas the wrapper search
                            // runs over the in-memory collection.
                            Location newlocation = locations.Where(x => x.Vehicle.Vin == vin && x.Vehicle.Name == name && x.Name == locationName).FirstOrDefault();
                            ExpLocation newexplocation = ExpLocations.Where(x => x.Vehicle.Vin == vin && x.Vehicle.Name == name && x.Name == locationName).FirstOrDefault();

                            if (newlocation != null && newexplocation != null)
                            {
                                foreach (ExpLocation expl in ExpLocations)
                                {

                                    expl.IsActive = false;
                                }

                                foreach (var l in Locations)
                                {
                                    l.IsActive = false;
                                }

                                newexplocation.IsViewed = true;
                                newexplocation.IsActive = true;

                                newlocation.IsViewed = true;
                                newlocation.IsActive = true;

                                // The flag is cleared only on success. A failed lookup leaves it
                                // set for the next call.
                                addedvehicletwice = false;

                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {

                                }));

                                return Result.Ok;

                            }
                            else
                            {
                                // The "(01)" caption marks a missing matching vehicle, while
                                // "(02)" below marks that no vehicle wrappers exist at all.
                                Application.Current.Dispatcher.Invoke(() => { DXMessageBox.Show("Please add a vehicle to proceed.", "No Active Vehicle (01)", MessageBoxButton.OK, MessageBoxImage.Hand); });
                                return Result.Fail;
                            }
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(() => { DXMessageBox.Show("Please add a vehicle to proceed.", "No Active Vehicle (01)", MessageBoxButton.OK, MessageBoxImage.Hand); });
                            return Result.Fail;
                        }
                    }
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() => { DXMessageBox.Show("Please add a vehicle to proceed.", "No Active Vehicle (02)", MessageBoxButton.OK, MessageBoxImage.Hand); });
                    return Result.Fail;
                }
            });
        }



        /// <summary>
        /// This method converts a string into the appropriate bit field for location
        /// </summary>
        /// <param name="locationName">The name of the doors or windows location that needs to be converted</param>
        /// <returns>A DoorLocation enum bitfield that represents the door or window</returns>
        public DoorLocation ConvertStringToLocation(string locationName)
        {
            // The match is exact and case-sensitive. A door and its window share one value, and
            // any other text, including "No Door Selected", gives DoorLocation.None.
            switch (locationName)
            {
                case "Left Front Door":
                case "Left Front Window":
                    return DoorLocation.LEFT_FRONT;
                case "Left Rear Door":
                case "Left Rear Window":
                    return DoorLocation.LEFT_REAR;
                case "Right Front Door":
                case "Right Front Window":
                    return DoorLocation.RIGHT_FRONT;
                case "Right Rear Door":
                case "Right Rear Window":
                    return DoorLocation.RIGHT_REAR;
                case "Trunk":
                    return DoorLocation.REAR_TRUNK;
                case "Hood":
                    return DoorLocation.FRONT_HOOD;
                default:
                    return DoorLocation.None;
            }
        }
    }
}
