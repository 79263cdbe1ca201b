using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Audit.Data.ViewModels;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using Xunit;

namespace Tests.Audit
{
    /// <summary>
    /// The naming rules behind vehicles and door locations (A4) and barcode VINs (A9): the ribbon's door names map
    /// to door locations, and a repeated vehicle gets a "(nnn)" suffix that the name and VIN rules take off again.
    /// </summary>
    [Collection("Audit")]
    public class LocationViewModelTests
    {
        [Fact] public void DoorNamesAndRepeatedVehicleNamesFollowTheRibbonsRules() => AuditDomain.Run(GetType(), nameof(DoorNamesAndRepeats));

        private static void DoorNamesAndRepeats()
        {
            var model = new LocationViewModel();
            Assert.Equal(DoorLocation.LEFT_FRONT, model.ConvertStringToLocation("Left Front Window"));
            Assert.Equal(DoorLocation.REAR_TRUNK, model.ConvertStringToLocation("Trunk"));
            Assert.Equal(DoorLocation.None, model.ConvertStringToLocation("Roof"));
            Assert.Equal(DoorLocation.LeftRear, global::Audit.Utility.ParseDoorLocation("Left Rear Window"));
            Assert.Equal("b", global::Audit.Utility.DoorByteFromEnum(DoorLocation.RightRear));
            var doors = new PlsViewModel();
            doors.MeasurementAddedFromDevice(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new Measurement { Location = new Location { Name = "Left Rear Door" } }));
            Assert.Single(doors.LeftRearFMeasurements);

            Assert.Equal("Sedan", model.formatname("Sedan(001)"));
            Assert.Equal("Sedan(", model.formatname("Sedan(001"));
            Assert.Equal("1HGCM82633A004352", model.FormatVin("1HGCM82633A004352(002)"));
            Assert.Equal("X)", model.FormatVin("X)"));

            model.ExpVehicles = new ObservableCollection<ExpVehicle> { new ExpVehicle("Sedan", "V1", ""), new ExpVehicle("Sedan(001)", "V1", ""), new ExpVehicle("Coupe", "V2", "") };
            Assert.Equal(2, model.NumberOfOccurances("Sedan"));
        }
    }
}
