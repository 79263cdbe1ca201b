/*
 * These tests check the SealScan main view model's tab logic on an object built without running
 * its constructor; each test sets just the members that its path reads. Tests that need an Arm run
 * a private static method, by name, through AuditDomain.Run, and the async bodies are blocked on
 * with GetAwaiter().GetResult(). The device tests connect the Arm to a simulated device and
 * disconnect it in finally. Handler binds the private Arm_PropertyChanged so that arm property
 * changes reach the view model.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BRAVOVEX;
using BRAVOVEX.TCP;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.DynamicSettings;
using EZDeviceSimulator;
using SealScan.Models;
using Xunit;
using Measurement = CalvoMex.EZAnything.Data.Models.Measurement;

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
        /// <summary>
        /// GetUninitializedObject runs no constructor and no field initializers, so every field
        /// starts null or zero until a test sets it.
        /// </summary>
        private static MainViewModel ViewModel()
        {
            var vm = (MainViewModel)FormatterServices.GetUninitializedObject(typeof(MainViewModel));
            vm.ArmCalculations = new ArmCalculations();
            return vm;
        }

        [Fact]
        public void MeasurementsTabNumbersScanFilesAndNeverOverwritesOne()
        {
            // With ScanNo 2 the first file is Scan2.csv. A second call finds that name taken and
            // makes Scan2(1).csv instead of overwriting it. A new file holds the header and one
            // empty row.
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
                // Also deletes temp files whose names start with the session folder's name, since
                // the folder is gone by then.
                foreach (var stray in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(folder) + "*")) File.Delete(stray);
            }
        }

        [Fact]
        public void MeasurementsTabSavesAScanFromLaserOnToLaserOff() => global::Tests.Audit.AuditDomain.Run(typeof(MainViewModelTests), nameof(ScanFromLaserOnToLaserOff));

        /// <summary>
        /// The arm's laser status drives the scan file, as the view model's constructor joins it. Arm holds WPF
        /// types, so this runs where tests/Audit installs their stand-ins.
        /// </summary>
        private static void ScanFromLaserOnToLaserOff()
        {
            var vm = ViewModel();
            // Arm and TCPServer are set before the handler is attached, so that laser status
            // changes reach the view model.
            vm.Arm = new Arm();
            vm.TCPServer = new TCPServer();
            vm.Arm.PropertyChanged += Handler(vm, "Arm_PropertyChanged");
            vm.ArmCalculations = new ArmCalculations { B0 = 0, D0 = 82, D1 = 300, D2 = 250, DL1 = 2.5, DL2 = 79 };
            string folder = Path.Combine(Path.GetTempPath(), "SealScan_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            vm.SessionPath = folder;
            vm.SaveFilesSetting = true;
            vm.ScanNo = 1;
            try
            {
                // A row already in Csv before the scan starts.
                vm.ArmCalculations.Csv.Add("an earlier scan's row");
                vm.Arm.LaserStatus = "On Measurement";
                // The measurement arrives while the laser status is "On Measurement": E1 = π/2 and
                // a laser distance of 10.
                vm.ArmCalculations.OnMeasurement(null, new Measurement { Encoder1 = Math.PI / 2, LaserDistance = 10 });
                vm.Arm.LaserStatus = "Out Of Range";
                // The scan ends after "Out Of Range" and then "Power Off". ScanNo goes from 1 to
                // 2, and the file holds three lines, ending with the measurement row. That row
                // begins "π/2,0,0,10,", matching E1, E2, E3 and LD in the header.
                vm.Arm.LaserStatus = "Power Off";

                Assert.Equal(2, vm.ScanNo);
                var lines = File.ReadAllLines(vm.ScanFilePath);
                Assert.Equal(3, lines.Length);
                Assert.StartsWith($"{Math.PI / 2},0,0,10,", lines[2]);
            }
            finally
            {
                Directory.Delete(folder, true);
                foreach (var stray in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(folder) + "*")) File.Delete(stray);
            }
        }

        [Fact]
        public void CalibrationTabSavesTheCalibrationToTheArm() => global::Tests.Audit.AuditDomain.Run(typeof(MainViewModelTests), nameof(SaveToDevice));

        /// <summary>Save To Device: the view model writes the calibration into the arm's factory settings, then the arm saves them to flash.</summary>
        private static void SaveToDevice() => SaveToDeviceAsync().GetAwaiter().GetResult();

        private static async Task SaveToDeviceAsync()
        {
            // Arm firmware 23 on has the calibration among its factory settings.
            using (var simulator = new SimulatedEZDevice('C', 1357, 23))
            {
                var vm = ViewModel();
                vm.Arm = await global::Tests.BRAVOVEX.ArmDriverTests.ConnectedArm(simulator);
                // Every value is a binary fraction that is exact in float, so the float values
                // that come back from the device equal the doubles set here.
                vm.ArmCalculations = new ArmCalculations { D0 = 81.5, D1 = 301.25, D2 = 249.5, DL1 = 2.5, DL2 = 79.75, DT1 = 0.5, DT2 = 80.25, B0 = 0.125 };
                vm.ArmCalculations.O2Deg = -0.75;
                try
                {
                    Assert.True(vm.SaveCalibrationDataToDevice());
                    // Writing the settings and saving them to flash are separate steps, and the
                    // test performs both.
                    await vm.Arm.ScanConnect.SaveToFlashAsync(vm.Arm.SimpleDevice, SaveToFlashOption.SaveAll);
                }
                finally
                {
                    // Disconnects even when an assert above has failed, before the simulator is
                    // disposed.
                    vm.Arm.ScanConnect.Select(vm.Arm.SimpleDevice).DisconnectFromDevice(true);
                }

                // The simulator records the option byte of the last flash save.
                Assert.Equal((byte)SaveToFlashOption.SaveAll, simulator.SavedToFlash);
                object Stored(ushort key) => simulator.FactorySettings[key].Value;
                // The expected values follow the order of the key list. O2 holds O2Deg, which is
                // set on its own above.
                Assert.Equal(new object[] { 81.5f, 301.25f, 249.5f, 2.5f, 79.75f, 0.5f, 80.25f, -0.75f, 0.125f },
                             new[] { DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_D0, DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_D1, DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_D2,
                                     DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_DL1, DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_DL2, DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_DT1,
                                     DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_DT2, DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O2, DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_B0 }.Select(Stored));
            }
        }

        [Fact]
        public void ConnectedArmHandsItsCalibrationAndSettingsToTheTabs() => global::Tests.Audit.AuditDomain.Run(typeof(MainViewModelTests), nameof(DeviceReady));

        /// <summary>
        /// The arm's connection statuses in the view model: FetchingCalibration starts the calibration watchdog; DeviceReady
        /// reads the arm's calibration, encoder timeout and scanner settings and stops the watchdog; Disconnected forgets
        /// the calibration files.
        /// </summary>
        private static void DeviceReady() => DeviceReadyAsync().GetAwaiter().GetResult();

        private static async Task DeviceReadyAsync()
        {
            using (var simulator = new SimulatedEZDevice('C', 1357, 23))
            {
                // The settings are seeded with the types the device stores: float, ushort, float
                // and byte. The frequency goes into the general settings rather than the factory
                // settings.
                simulator.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_D0].Value = 81.5f;
                simulator.FactorySettings[DynamicSettingKeys.SEALSCAN_ENCODER_TIMEOUT].Value = (ushort)300;
                simulator.FactorySettings[DynamicSettingKeys.SEALSCAN_ENCODER_TIMEOUT_SAMPLE_PERCENTAGE].Value = 0.25f;
                simulator.GeneralSettings[DynamicSettingKeys.SEALSCAN_FREQUENCY].Value = (byte)2;
                var vm = ViewModel();
                vm.TCPServer = new TCPServer();
                // The uninitialized view model has no timer. A fresh one is placed in the private
                // field so that its Enabled flag shows the watchdog starting and stopping.
                var watchdog = new System.Timers.Timer();
                typeof(MainViewModel).GetField("CalibrationDataTimer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(vm, watchdog);
                vm.Arm = await global::Tests.BRAVOVEX.ArmDriverTests.ConnectedArm(simulator);
                var changed = Handler(vm, "Arm_PropertyChanged");
                vm.Arm.PropertyChanged += changed;
                try
                {
                    vm.Arm.ConnectionStatus = ConnectionStatuses.FetchingCalibration;
                    Assert.True(watchdog.Enabled);
                    // DeviceReady is raised by calling the handler directly with that property
                    // name.
                    changed(vm.Arm, new PropertyChangedEventArgs("DeviceReady"));

                    Assert.False(watchdog.Enabled);
                    Assert.Equal(81.5, vm.ArmCalculations.D0_arm);
                    Assert.Equal(300, vm.Arm.EncoderTimeout);
                    Assert.Equal(0.25f, vm.Arm.EncoderTimeoutSamplePercentage);
                    // SelectedSampleRate 2 comes from the seeded frequency byte.
                    Assert.Equal(2, (int)vm.SelectedSampleRate);

                    vm.AvailableCalibFiles = new System.Collections.Generic.List<string> { "Calibration_1357_240703_1405.csv" };
                    vm.Arm.ConnectionStatus = ConnectionStatuses.Disconnected;
                    // The Disconnected status clears the calibration file list.
                    Assert.Null(vm.AvailableCalibFiles);
                }
                finally
                {
                    vm.Arm.ScanConnect.Select(vm.Arm.SimpleDevice).DisconnectFromDevice(true);
                }
            }
        }

        /// <summary>
        /// Binds the private instance method on the target. If no method has that name, GetMethod
        /// returns null and CreateDelegate throws.
        /// </summary>
        private static PropertyChangedEventHandler Handler(object target, string method) =>
            (PropertyChangedEventHandler)Delegate.CreateDelegate(typeof(PropertyChangedEventHandler), target, target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic));

        [Fact]
        public void DeviceInfoOptionsAreInTheDeviceSettingOrder()
        {
            // DeviceReady and the CAD program's Setting$ commands pick options by the device's index.
            var vm = ViewModel();

            // Each option list holds each setting value once, at the position the device's index names.
            Assert.Equal(Enumerable.Range(0, 6), vm.SampleRateOptions.Select(o => (int)o));
            // The counts show the list sizes: six sample rates, three surface types, three
            // averaging options and four speeds.
            Assert.Equal(Enumerable.Range(0, 3), vm.SurfaceTypes.Select(o => (int)o));
            Assert.Equal(Enumerable.Range(0, 3), vm.AveragingOptions.Select(o => (int)o));
            Assert.Equal(Enumerable.Range(0, 4), vm.MaxSpeedOptions.Select(o => (int)o));
        }
    }
}
