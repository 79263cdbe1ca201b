/*
 * Partial code of the main ribbon window. It shows the license state in the status bar, and it
 * runs the workflow started when the operator selects a location. That workflow positions the
 * slave table and the robot, opens a device-specific tab, and, for the wide line laser probe,
 * measures the align ball height and saves it. Two helpers handle vehicles that get a new order
 * id: one resets the inspection counter, and the other drives the hardware back to the door
 * location and sets the frame and direction. Most hardware calls are awaited in sequence, so each
 * move finishes before the next step starts.
 */
using MahApps.Metro;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using CalvoMex;
using CalvoMex.Api;
using CalvoMex.EZAnything;
using System.Timers;

namespace Audit
{
  /// <summary>
  /// MainWindow.xaml
  /// </summary>
  public partial class MainWindow : DXRibbonWindow
  {
    /// <summary>
    /// Updates the license icon and the status text from the current license.
    /// </summary>
    /// 
    #region License Methods

    public void UpdateLicenseStatus()
    {
      // Declared outside the loop, so an enabled module whose result sets no message (Valid or
      // UpdateCheck) passes on the text left by an earlier module, or the empty string on the
      // first one.
      string MessageStatus = string.Empty;



      // Modules are walked in dictionary order and the loop stops at the first disabled one. Each
      // enabled module before that repeats the same license checks and status update, because
      // nothing below depends on the module itself.
      foreach (var module in Globals.Current.CurrentLicense.Modules)
      {
        if (module.Value == true)
        {
          // An invalid license shows the off icon whatever the result code says, and the switch is
          // skipped.
          if (Globals.Current.CurrentLicense.IsValid == false)
          {
            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/Resources/License_Off.ico"));
            MessageStatus = "No License Found";
          }
          else
          {
            // Yellow icon and the checking text are the default; the cases below only replace them
            // when they have something more specific.
            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/Resources/License_Yellow.ico"));
            SoftwareLicenseIcon.Content = "License is being checked...";

            switch (Globals.Current.CurrentLicense.LicenseResult)
            {

              // Valid keeps the yellow default and leaves the message unchanged.
              case LicenseResult.Valid:

                break;

              case LicenseResult.ValidAndIsBase:
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/Resources/License_Green.ico"));

                MessageStatus = "Licensed Audit Modules: ";

                break;

              case LicenseResult.WarnBeforeLicenseExpiry:
                //If reaching near expiry date
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/Resources/License_Yellow.ico"));
                MessageStatus = "License Date is about to expire!";


                break;

              case LicenseResult.WarnBeforeUsageCountLimit:
                //If near usage count limit
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/Resources/License_Yellow.ico"));
                MessageStatus = "License Usage Count near limit!";

                break;

              case LicenseResult.UpdateCheck:
                // If 24 hours pass and is being checked
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/Resources/License_Yellow.ico"));
                SoftwareLicenseIcon.Content = "License is being checked...";
                break;

              // This case sets LargeGlyph rather than Glyph and opens a modal error box, once for
              // every enabled module.
              case LicenseResult.HardLicenseExpire:
                SoftwareLicenseIcon.LargeGlyph = new BitmapImage(new Uri(@"pack://application:,,,/Resources/License_Red.ico"));
                MessageStatus = "Invalid License!";
                DXMessageBox.Show("Invalid License. (EZS0001)", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                break;

            }


          }

          // Runs once per enabled module, so with three enabled modules the status text is written
          // three times.
          SetStatusText(MessageStatus);
        }
        else break;
      }
    }

    private async void SelectLocation(object sender, RoutedEventArgs e)
    {

      // Position of the selected location in the master list, or -1 if its Id is absent. It is
      // passed to UpdateDatabaseColors at the end unless the laser path below reassigns it.
      var index = mainViewModel.LocationViewModel.MasterLocations.FindIndex(r => r.Id == mainViewModel.LocationViewModel.SelectedLocation.Id);

      // The service writes its messages into this window's rich text box, so it is assigned before
      // AllowSelectLocation is asked.
      LocationService.StatusRichTextBox = StatusRichTextBox;


      // The whole workflow, including the final status and colour updates, runs only when the
      // service allows this location.
      if (LocationService.AllowSelectLocation(mainViewModel.LocationViewModel.SelectedLocation))
      {
        // Starts from the light point probe, so a wide line laser selection later in the loop
        // begins from a known probe type.
        await connect.Device.SetTouchProbeTypeAsync((int)connect.Teach.TouchProbe.LightPointProbe);

        var startindex = mainViewModel.LocationViewModel.Locations.FindIndex(l => mainViewModel.LocationViewModel.SelectedLocation.Name == l.Name && mainViewModel.LocationViewModel.SelectedLocation.Vehicle.Vin == l.Vehicle.Vin && mainViewModel.LocationViewModel.SelectedLocation.Door == l.Door);
        var myLocations = new List<CalvoMex.EZAnything.Data.Models.Location>();

        // Collects every entry that shares the selected location's name, vehicle VIN and door.
        myLocations = mainViewModel.LocationViewModel.Locations
          .Where(l => l.Name == mainViewModel.LocationViewModel.SelectedLocation.Name
            && l.Vehicle.Vin == mainViewModel.LocationViewModel.SelectedLocation.Vehicle.Vin
            && mainViewModel.LocationViewModel.SelectedLocation.Door == l.Door).ToList();


        // Matches are tried in Id order. The break at the bottom ends the loop after the first
        // entry that is not manual, and manual entries continue to the next match.
        foreach (var orderedLocation in myLocations.OrderBy(l => l.Id))
        {
          var location = orderedLocation;

          //move to next location before hit prompt
          var masterindex = mainViewModel.LocationViewModel.MasterLocations.FindIndex(l => location.Name == l.Name && location.Vehicle.Vin == l.Vehicle.Vin && location.Door == l.Door);
          // Points the master index at this entry and then advances it before any prompt is shown.
          mainViewModel.LocationViewModel.MasterLocationIndex = masterindex;

          mainViewModel.LocationViewModel.SetNextMasterLocation();



          // Uses the taught slave table position, or the current X position when none was taught,
          // which leaves the table where it is.
          var stab = Convert.ToDouble(location.TeachSlaveTablePosition ?? connect.CalibrateSlaveTable.CurrentSlaveTableXPosition);


          // The move runs on the thread pool, but the outer await resumes on the UI thread, which
          // is why the progress bar can be reset afterwards.
          progressBar.IsIndeterminate = true;
          await Task.Run(async () =>
          {
            await connect.CalibrateSlaveTable.GoToPositionAsync(stab).ConfigureAwait(false);
          });
          progressBar.IsIndeterminate = false;


          // A manual location gets a blank grey 3D marker and a cleared error code, and then the
          // next matching entry is tried.
          if ((ManualApplicationPromptWindow.CheckManualLocationApplication(location.Name)) == true)
          {
            Point3DViewModel = new Point3DViewModel
            {
              Point = new Point3D(0, 0, 0),
              XCoord = 0,
              YCoord = 0,
              ZCoord = 0,
              ToolTip = "Applicable tool",
              DisplayTool = false,
              RectangleColor = Colors.Gray
            };

            if(location.Error != null)
            {
              CurrentGridRowPropertyInfo.UpdateErrorCode(location, "");
            }

            continue;
            
          }

          // When a rower position is stored, its value goes through a double and is truncated to
          // int, so 12.9 would become command 12.
          if (Globals.Current.RobotController != null && location.RobotProperty != null)
          {
            if (location.RobotProperty.RobotRowerPositionCommentNumber != null)
            {
              var cn = (int)Convert.ToDouble(location.RobotProperty.RobotRowerPositionCommentNumber);
              await Globals.Current.RobotController.MoveToCommendId(cn);
            }
          }


          // The operator is asked to confirm only when the service does not move the robot itself
          // and a robot controller exists.
          if (LocationService.DoRobotMove(mainViewModel.LocationViewModel.SelectedLocation) == false && Globals.Current.RobotController != null)
          {

            var setId = LocationService.RobotMoveToCommentId(location);

            string message = string.Empty;

            var name = Globals.Current.ThreeRivers.GetRobotCommentIdLabel(setId);

            var jbi = name.JBI_NAME;

            // For setId 9999 the prompt announces a home move instead of listing the parameters.
            if (setId == 9999)
            {
              message = string.Format("Robot will go to home position.");
            }
            else
            {

              // The detailed text is built from the selected location's fields, not from the
              // loop's current entry.
              var robotcomment = mainViewModel.LocationViewModel.SelectedLocation;
              message = string.Format("Robot will move to {0} for location {1}, SlaveTablePosition: {2}, BoxNumber: {3}, RobotPositionNumber: {4}, " +
                          "RobotRotationAngle: {5}, PoseAngle: {6}, LaserPraPosition {7}, RowerPosition, {8} and MaskerRotation: {9}.",
                                       jbi, mainViewModel.LocationViewModel.SelectedLocation.Name,
                                       robotcomment.TeachSlaveTablePosition,
                                       robotcomment.TeachInspectionConstructBoxNumber,
                                       robotcomment.RobotProperty.RobotPositionStationNumber,
                                      robotcomment.RobotProperty.RotationAngle,
                                      robotcomment.RobotProperty.RobotPoseSwitchNumber,
                                      robotcomment.RobotProperty.RobotLRAPosition,
                                      robotcomment.RobotProperty.RobotRowerPositionCommentNumber,
                                      robotcomment.RobotProperty.RobotMaskerPositionCommentNumber);
            }

            var result = MessageBox.Show(
                        message,
                        "Attention", MessageBoxButton.OKCancel, MessageBoxImage.Question);

            // Cancel sends command 0 and returns from the whole handler, so the master list,
            // status and colours at the end are not updated.
            if (result == MessageBoxResult.Cancel)
            {
              var jbiname = Globals.Current.ThreeRivers.GetRobotCommentIdLabel(setId).JBI_NAME;
              await Globals.Current.RobotController.MoveToCommendId(0); // Pulse Not Done
              SetStatusText("[x] Robot did not move to " + jbiname + ".");
              return;
            }
            else
            {
              // OK moves to the label's command and then sends 0, in that order.
              await Globals.Current.RobotController.MoveToCommendId(setId);
              var jbiname = Globals.Current.ThreeRivers.GetRobotCommentIdLabel(setId).JBI_NAME;
              SetStatusText("[x] Robot moved to " + jbiname + ".");

              await Globals.Current.RobotController.MoveToCommendId(0); // Pulse Done
            }
          }



          // Read after SetNextMasterLocation, so the controller is the one at whatever index that
          // call left.
          var controller = mainViewModel.LocationViewModel.AllController[mainViewModel.LocationViewModel.MasterLocationIndex];

          if (controller != null)
          {
            Point3DViewModel = new Point3DViewModel
            {
              Point = new Point3D(0, 0, 0),
              XCoord = 0,
              YCoord = 0,
              ZCoord = 0,
              ToolTip = "Applicable tool",
              DisplayTool = false,
              RectangleColor = Colors.Gray
            };

            // Resets the 3D marker before the device tab is built.
            ColorDevice(32);

            // Every selection adds a new tab; earlier tabs are not removed here.
            TabItem tabItem = new TabItem();
            tabItem.Header = string.Format($"Location {controller.Location.Name})");
            controlTabControl.Items.Add(tabItem);



            //Create instance of Teach Probe Device

            switch (controller.Device.ToString())
            {
              // The device's string form is matched against enum member names to choose the
              // control. The BvsAutomation and ThreeRiversRobot cases leave the tab empty.
              case nameof(EZSD.DynamicReferenceFrame):
                tabItem.Content = new RenroVik.Audit._3D.Core.DRF.DynamicReferenceFrameAdjustmentControl(controller, controller.Location);
                break;

              case nameof(EZSD.LaserTracker):
                tabItem.Content = new RenroVik.Audit._3D.Core.LT.LaserTrackerControl(controller, controller.Location);
                break;

              case nameof(EZSD.LaserRangPro):
                tabItem.Content = new RenroVik.Audit._3D.Core.LRP.LaserRangeProControl(controller, controller.Location);
                break;

              case nameof(EZSD.InspectionConstruct):
                tabItem.Content = new RenroVik.Audit._3D.Core.IC.InspectionConstructControl(controller, controller.Location);
                break;

              case nameof(EZSD.BvsAutomation):
                break;

              case nameof(EZSD.ThreeRiversRobot):
                break;
            }

          }
          else
          {
            // Without a controller the handler stops here and skips all later status and database
            // updates.
            MessageBox.Show("Controller is not assigned. Make sure that the target configuration or profile settings are correct.");
            return;
          }



          // With a robot present, the service issues the move, and a pulse follows only for
          // locations the service reports as pulsable.
          if (Globals.Current.RobotController != null)
          {
            LocationService.RobotMoveToCommentId(mainViewModel.LocationViewModel.SelectedLocation, false);
            SetStatusText("[x] Robot moved to " + location.RobotProperty?.RobotMoveCommentId + ".");

            bool locationIsPulsable = LocationService.LocationIsPulsable(mainViewModel.LocationViewModel.SelectedLocation);

            if (locationIsPulsable)
            {
              await Globals.Current.RobotController.PulseTheLocationAsync();
            }
          }



          // Retry loop for the wide line laser probe. end counts 1 through 11, so there are at
          // most eleven attempts. Each attempt sets the probe on the controller's device and reads
          // the probe type back from the connection's device.
          if (controller.GetTouchProbeType() == connect.Teach.TouchProbe.WideLineLaserProbe)
          {
            bool pause = true;
            int end = 0;
            const int max = 10; // if not found
            while (end <= max)
            {
              end += 1;

              await controller.Device.SetTouchProbeTypeAsync((int)connect.Teach.TouchProbe.WideLineLaserProbe);

              var touchProbe = await connect.Device.GetTouchProbeTypeAsync();

              // Measurement happens only when the read-back reports the light point probe.
              // Otherwise the loop waits 100 ms with Thread.Sleep, which holds the calling thread,
              // and tries again.
              if (touchProbe == connect.Teach.TouchProbe.LightPointProbe)
              {

                TrackerMeasurement measure;
                measure = new TrackerMeasurement(connect, LocationService.StatusRichTextBox);

                // With a faceplate the height is measured with a null offset. Without one, the
                // stored "Faceplate" offset is loaded and passed in.
                bool isFaceplateAvailable = Globals.Current.RobotController.GetIsfaceplateAvailable();

                if (isFaceplateAvailable)
                {
                  //If faceplate is available then measure the distance and load offset value as 0
                  await measure.MeasureAlgnBallHeight(null).ConfigureAwait(true);
                }
                else
                {
                  //Else load that offset value from the database and pass it to measure the distance
                  double offset = await Globals.Current.RobotController.GetLocationOffsetAsync("Faceplate");
                  await measure.MeasureAlgnBallHeight(offset).ConfigureAwait(true);
                }

                // The filtered measurement becomes the taught horizontal align position and is
                // also pushed to the device as the align ground distance.
                location.TeachHorizontalAlignPosition = measure.FilterValue;
                controller.Device.SetData(EZDV.DistanceToAlignGround, null, measure.FilterValue);
                pause = false;

                //Overwrite location using controller settings
                location = controller.Device.GetData<CalvoMex.EZAnything.Data.Models.Location>(EZDV.LocationData) ?? location;


                // Sets the wide line laser probe again after the measurement.
                await controller.Device.SetTouchProbeTypeAsync((int)connect.Teach.TouchProbe.WideLineLaserProbe);


                if (location != null)
                  LocationService.UpdateCalibratedRegion(location);
                LocationService.UpdatedMasterLocations(mainViewModel);

                // index now holds a position in the Locations list rather than the master list,
                // and this value is what UpdateDatabaseColors receives.
                index = mainViewModel.LocationViewModel.Locations.FindIndex(r => r.Id == location.Id);
                mainViewModel.LocationViewModel.Locations[index] = location;

                // Saved only after the updated entry replaces the one in the list, so the database
                // receives the measured values.
                mainViewModel.SaveDatabase();
                SetStatusText("[x] Robot prepared for loacation " + location.RobotProperty.RobotMoveCommentId + ", please push cycle to measure distant lights");
              }
              // Leaves the retry loop after one successful measurement.
              if (pause == false) break;
              System.Threading.Thread.Sleep(100);
            }
          }

          // Returns to the light point probe whether or not the laser path ran.
          await connect.Device.SetTouchProbeTypeAsync((int)connect.Teach.TouchProbe.LightPointProbe);

          LocationService.ChangeDeviceState(mainViewModel, location, (int)EZSD.BvsAutomation, (int)EZInt.EmptyValue);

          SetStatusText("[x] Location " + location.Name + " Ready.");
          // Only the first entry that is not manual is processed.
          break;
        }


        // Also reached when every match was manual or none matched.
        LocationService.UpdatedMasterLocations(mainViewModel);

        var messageStatus = "Location Selected: " + mainViewModel.LocationViewModel.SelectedLocation.Name;
        // The same text is stored on the license object as well as shown in the status bar.
        Globals.Current.CurrentLicense.SoftwareStatus = messageStatus;

        SetStatusText(messageStatus);

        LocationService.UpdateDatabaseColors(mainViewModel, index);
      }
    }


    /// <summary>
    /// Runs on the thread pool. It returns early when the vehicle has no controls or its counter is
    /// still 0. Otherwise the connection is asked about the order id, and a result of 0 resets the
    /// counter, regenerates the door location and registers the new order id.
    /// </summary>
    private async Task ResetInspectionCounter(CalvoMex.EZAnything.Data.Models.Location location)
    {
      await Task.Run(async () =>
      {
        if (location.Vehicle.Controls == null)
        {
          return;
        }
        else if (location.Vehicle.Controls.InspectionCounter == 0)
        {
          // This is the first inspection, do not reset
          return;
        }
        else
        {
          // It is not the first inspection so we need to determine if it is a new option code
          var counter = await connect.Part.AdvancedOperationCheckIfNewOrderIdExistsAsync(location.Vehicle.OrderId);

          if (counter == 0)
          {
            // This is a new vehicle option code
            location.Vehicle.Controls.InspectionCounter = 0;
            // The counter is zeroed both on the passed entity and on the context's tracked entity
            // before saving, so the database matches the in-memory value.
            context.Locations.FirstOrDefault(l => l.Id == location.Id).Vehicle.Controls.InspectionCounter = 0;
            context.SaveChanges();

            // Regeneration runs after the save and before the new order id is registered.
            await RegenerateLocationsForOrderIdAsync(location.Vehicle.OrderId);

            // Trigger the create vehicle
            await connect.Part.AdvancedOperationSetNewOrderIdAsync(location.Vehicle.OrderId);
          }

        }
      });
    }

    /// <summary>
    /// Takes the first location for this order whose DeviceType is 4 and that has a door, and
    /// reloads it by Id from the context. It moves the inspection construct to that location's box
    /// and then to its taught coordinates. Finally it sets the CPM frame and direction from the
    /// vehicle side.
    /// </summary>
    private async Task RegenerateLocationsForOrderIdAsync(string orderId)
    {
      await Task.Run(async () =>
      {
        var doorLocationId = context.Locations.Where(l => l.Vehicle.OrderId == orderId
                                                          && l.DeviceType == 4
                                                          && l.Door != null).FirstOrDefault().Id;
        var doorLocation = context.Locations.FirstOrDefault(l => l.Id == doorLocationId);

        await Task.Run(async () =>
        {
          // A missing box number becomes 0.
          double boxNumber = doorLocation.TeachInspectionConstructBoxNumber ?? default(double);
          await connect.Device.InspectionConstructMoveToBoxAsync(boxNumber);
        });

        // Each taught value that is null becomes 0.
        var coordinateVehicleViewModelForDoor = new CoordinateVehicleViewModel
        {
          XPosition = doorLocation.TeachSlaveTablePosition ?? default(double),
          YPosition = doorLocation.TeachHorizontalAlignPosition ?? default(double),
          ZPosition = doorLocation.TeachVerticalHeightPosition ?? default(double),
          ABC = new ABC
          {
            A = doorLocation.TeachRotationA ?? default(double),
            B = doorLocation.TeachRotationB ?? default(double),
            C = doorLocation.TeachRotationC ?? default(double)
          },
          GlobalXref = Guid.NewGuid(),
          Type = CalvoMex.EZAnything.Data.Models.Type.View
        };

        // Move to the door location
        await connect.Teach.MoveToCoordinateAsync(coordinateVehicleViewModelForDoor);

        // Takes the short name from the first controller whose location is of the CPM type and
        // passes it through DCSC; the result is only shown in the status text.
        var dcsn = DCSC(mainViewModel.LocationViewModel.AllController.Where(c => c.Location.DeviceType == (int)EZSD.CPM).FirstOrDefault().Location.ComponentTypeDcsShortName);

        // When FromLeftVehicleToRobotSystem returns true the frame is "Min" and the direction "-";
        // otherwise they are "Max" and "+".
        var world = MathService.FromLeftVehicleToRobotSystem(doorLocation.Name) == true ? "Min" : "Max";

        var direction = MathService.FromLeftVehicleToRobotSystem(doorLocation.Name) == true ? "-" : "+";
        SetStatusText($"[x] Setting the DCS ({dcsn})");

        // Set the Frame
        await connect.Device.CpmSetFrame((int)EZClasses.CpMinimum, null, world);
        // The frame is set before the direction, with a 50 ms pause between the two calls.
        SetStatusText($"[x] Setting the Frame ({world})");

        await Task.Delay(50);

        // Set the direction
        await connect.Device.CpmSetDirection(direction);
        SetStatusText($"[x] Setting the direction ({direction})");

        // Only the status is set here; the wait that follows is another 50 ms delay.
        SetStatusText($"[x] Measuring door ({doorLocation.Name})");

        await Task.Delay(50);
      });
    }

    #endregion
  }
}
