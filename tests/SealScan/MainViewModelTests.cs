using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using BRAVOVEX;
using SealScan.Models;
using Xunit;

namespace Tests.SealScan
{
    /// <summary>
    /// The view-model logic behind SealScan's tabs. The view model's constructor starts WPF, WMI, Bluetooth and
    /// the TCP server, and its Arm holds WPF types, none of which loads here, so each test builds the view
    /// model without its constructor and hands it the parts the tab uses.
    /// </summary>
    [Collection("BRAVOVEX user settings")]
    public class MainViewModelTests
    {
        private static MainViewModel ViewModel()
        {
            var vm = (MainViewModel)FormatterServices.GetUninitializedObject(typeof(MainViewModel));
            vm.ArmCalculations = new ArmCalculations();
            return vm;
        }

        [Fact]
        public void MeasurementsTabNumbersScanFilesAndNeverOverwritesOne()
        {
            var vm = ViewModel();
            string folder = Path.Combine(Path.GetTempPath(), "SealScan_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            vm.SessionPath = folder;
            vm.ScanNo = 2;
            try
            {
                Assert.True(vm.CreateMeasurementSessionFiles());
                string first = vm.ScanFilePath;
                Assert.True(vm.CreateMeasurementSessionFiles());

                Assert.EndsWith("Scan2.csv", first);
                Assert.EndsWith("Scan2(1).csv", vm.ScanFilePath);
                Assert.Equal(new[] { "E1,E2,E3,LD,X,Y", ",,,,," }, File.ReadAllLines(vm.ScanFilePath));
            }
            finally
            {
                Directory.Delete(folder, true);
                foreach (var stray in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(folder) + "*")) File.Delete(stray);
            }
        }

        [Fact]
        public void DeviceInfoOptionsAreInTheDeviceSettingOrder()
        {
            // DeviceReady and the CAD program's Setting$ commands pick options by the device's index.
            var vm = ViewModel();

            // Each option list holds each setting value once, at the position the device's index names.
            Assert.Equal(Enumerable.Range(0, 6), vm.SampleRateOptions.Select(o => (int)o));
            Assert.Equal(Enumerable.Range(0, 3), vm.SurfaceTypes.Select(o => (int)o));
            Assert.Equal(Enumerable.Range(0, 3), vm.AveragingOptions.Select(o => (int)o));
            Assert.Equal(Enumerable.Range(0, 4), vm.MaxSpeedOptions.Select(o => (int)o));
        }
    }
}
