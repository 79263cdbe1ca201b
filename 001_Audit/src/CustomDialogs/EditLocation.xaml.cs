/*
 * Lets the user act on the locations marked as selected in the view model's database context. On
 * construction it copies the selected locations into LocationList and shows their count. The
 * delete handler walks that list, gathers each location's complete measurements and their curve
 * data, and passes both to RemoveRange on the context. The archive and export handlers build save
 * dialogs, and the exit handler closes the hosting window. LocationList is filled only in the
 * constructor, so later selection changes are not reflected by an existing instance.
 */
using Audit.Data.ViewModels;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Utils;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Audit.CustomDialogs
{
    /// <summary>
    /// Interaction logic for EditLocation.xaml
    /// </summary>
    public partial class EditLocation : UserControl
    {

        /// <summary>
        /// Snapshot of the selected locations. Its count feeds both the label and the delete
        /// confirmation text.
        /// </summary>
        public List<Location> LocationList = new List<Location>();
        private MainViewModel ViewModel;
        public EditLocation(MainViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            // The list must be filled before the label is set, because the label reports its
            // count.
            GetSelectedLocation();
            UpdateNumberOfLocations();
        }

        private void GetSelectedLocation()
        {
            // Cleared first so that repeated calls do not add duplicates.
            LocationList.Clear();
            DbSet<Location> Locations = ViewModel.DataContext.Locations;
            // Enumerating the DbSet queries every location, and the IsSelected filter is then
            // applied in memory.
            foreach (Location loc in Locations)
            {
                if (loc.IsSelected)
                {
                    LocationList.Add(loc);
                }
            }
        }

        private void UpdateNumberOfLocations()
        {
            lblnumofcarslabel.Content = LocationList.Count().ToString() + " Vehicles Selected";
        }

        private void btnArchiveVehicles_Clicked(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Filter = "MDF file | *.mdf";
            dialog.AddExtension = true;

            foreach (Location location in LocationList)
            {
                IQueryable<Location> already_there_location = ViewModel.DataContext.Locations.Where(x => x == location);
            }
        }

        private void btnExportVehicles_Clicked(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Filter = "Archive (*.zip)|*.zip";
            dialog.AddExtension = true;
        }

        private void btnDeleteVehicles_Clicked(object sender, RoutedEventArgs e)
        {

            MessageBoxResult result = DevExpress.Garsator.Core.DXMessageBox.Show("Are you sure you want to delete " + LocationList.Count().ToString() + " Vehicles?", "Delete Vehicles?", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                foreach (Location location in LocationList)
                {
                    // These lists are created per location, so a failure while collecting for one
                    // location discards only that location's items.
                    List<CompleteMeasurement> complete_measurements_to_remove = new List<CompleteMeasurement>();
                    List<CurveData> curve_data_to_remove = new List<CurveData>();

                    try
                    {
                        // Every complete measurement whose location matches is collected.
                        foreach (CompleteMeasurement cm in ViewModel.DataContext.CompleteMeasurements)
                        {
                            if (cm.GetLocation().Id == location.Id)
                            {
                                curve_data_to_remove.AddRange(ViewModel.DataContext.CurveData.Where(d => d.CompleteMeasurementId == cm.Id));
                                complete_measurements_to_remove.Add(cm);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DevExpress.Garsator.Core.DXMessageBox.Show(ex.Message, "Delete Vehicles", MessageBoxButton.OK);
                        // On any error while collecting, the message is shown and this location is
                        // skipped, leaving its measurements and curve data untouched.
                        continue;
                    }


                    // Curve data rows matched by CompleteMeasurementId are removed together with
                    // the measurements they belong to.
                    ViewModel.DataContext.CurveData.RemoveRange(curve_data_to_remove);
                    ViewModel.DataContext.CompleteMeasurements.RemoveRange(complete_measurements_to_remove);

                }
            }
            else
            {
            }
        }
        private void btnExit_Clicked(object sender, RoutedEventArgs e)
        {
            // The control sits inside a window, so the enclosing window is looked up and closed.
            Window.GetWindow(this).Close();
        }
    }
}
