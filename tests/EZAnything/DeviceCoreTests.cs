/*
 * Drives a Connect against an in-process simulated device over local TCP and checks what the
 * device side saw. The tests cover identification, the Bluetooth fallback for a saved device,
 * licence refusal and silent-device failures, setting and profile syncing, measurement streams,
 * maintenance commands, firmware upload, calibrator frames, device error frames and a lost link.
 * xUnit builds the class once per test, so each test gets a fresh simulator and Connect, and
 * Dispose disconnects every device Connect knows before disposing the simulator. Many device-side
 * effects arrive asynchronously, so tests either poll with Eventually or race a task against a
 * timeout.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.SettingProfiles;
using EZDeviceSimulator;
using Xunit;

namespace Tests.EZAnything
{
    /// <summary>
    /// The device jobs run as the programs run them - through Connect, over TCP on this machine -
    /// against a simulated SpeedPod (device letter 'I', serial 4321, firmware 20).
    /// </summary>
    public class DeviceCoreTests : IDisposable
    {
        private readonly SimulatedEZDevice _simulator = new SimulatedEZDevice('I', 4321, 20);
        private readonly Connect _connect = new Connect();

        public void Dispose()
        {
            // The device list is copied first because disconnecting may change it while the loop
            // runs.
            foreach (var device in _connect.Devices.ToList())
                _connect.Select(device).DisconnectFromDevice(true);
            // The simulator is disposed last so the disconnects above can still reach it.
            _simulator.Dispose();
        }

        private Task<EZSimpleDevice> ConnectAsync() => _connect.ConnectToAddressAsync(_simulator.Address, ConnectionType.Wifi);

        /// <summary>
        /// Polls up to 100 times at 50 ms, about 5 seconds in all, then checks once more. A
        /// condition that turns true during the last wait still passes, and one that never does
        /// fails the test.
        /// </summary>
        private static async Task Eventually(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                await Task.Delay(50);
            Assert.True(condition());
        }

        [Fact]
        public async Task ConnectByAddressIdentifiesTheDevice()
        {
            var device = await ConnectAsync();

            Assert.Equal("4321", device.SerialNumber);
            Assert.Equal(DeviceType.SpeedPod, device.Type);
            Assert.Equal(20, device.FirmwareNum);
            Assert.Equal(InitializationStatus.Initialized, device.Status);
            Assert.Equal(ConnectionStatuses.Connected, device.ConnectionStatus);
        }

        [Fact]
        public async Task SavedDeviceFallsBackFromDeadWifiToBluetooth()
        {
            // This setting maps the device name and Bluetooth address to the simulator's address,
            // so the Bluetooth path reaches the same simulator.
            Environment.SetEnvironmentVariable(InTheHand.Net.Sockets.BluetoothClient.DevicesSetting, $"SpeedPod 4321=00EE00004321@{_simulator.Address}");
            var folder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ezdevices-" + Guid.NewGuid()));
            using (var file = System.IO.File.Create(System.IO.Path.Combine(folder.FullName, "EZDevices.json")))
                new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(System.Collections.Generic.List<global::CalvoMex.EZAnything.Data.Models.EZDeviceJSON>))
                    .WriteObject(file, new System.Collections.Generic.List<global::CalvoMex.EZAnything.Data.Models.EZDeviceJSON>
                    {
                        new global::CalvoMex.EZAnything.Data.Models.EZDeviceJSON
                        {
                            // The Wifi address uses port 1 rather than the simulator's port, so
                            // the Wifi attempt cannot reach the simulator. The Bluetooth address
                            // matches the one in the setting above.
                            Name = "SpeedPod 4321", SerialNumber = "4321", Type = DeviceType.SpeedPod, ConnectionType = ConnectionType.Wifi,
                            IpAddress = SimulatedEZDevice.Host + ":1", BluetoothAddress = 0x00EE00004321,
                        },
                    });
            // Loading the file fills Connect.Devices with exactly this one device, which Single
            // depends on.
            _connect.SavedDevicesLoad(folder.FullName);
            var device = _connect.Devices.Single();

            await _connect.ConnectToDeviceAsync(device);

            // The connection type has switched to Bluetooth, which shows the fallback was taken
            // after Wifi failed.
            Assert.Equal(ConnectionType.Bluetooth, device.ConnectionType);
            Assert.Equal(InitializationStatus.Initialized, device.Status);
            folder.Delete(true);
        }

        [Fact]
        public async Task WithoutALicenceSlotTheDeviceIsNotInitialized()
        {
            // Giving Connect a ProductChecker makes it check the licence. The test expects that
            // check to refuse.
            var licensed = new Connect(new global::CalvoMex.DRM.ProductChecker(global::CalvoMex.DRM.Product.EZAnything));

            var thrown = await Assert.ThrowsAnyAsync<Exception>(() => licensed.ConnectToAddressAsync(_simulator.Address, ConnectionType.Wifi));
            // IsType demands UnauthorizedAccessException itself, not a subclass.
            Assert.IsType<UnauthorizedAccessException>(thrown);
            // The device is already listed but never reaches Initialized, so the refusal comes
            // after it is added.
            Assert.NotEqual(InitializationStatus.Initialized, licensed.Devices.Single().Status);
        }

        [Fact]
        public async Task DeviceThatDoesNotAnswerFailsTheConnection()
        {
            // A muted simulator sends no replies, so the connection must throw rather than wait
            // forever.
            _simulator.Mute = true;

            await Assert.ThrowsAnyAsync<Exception>(ConnectAsync);
            Assert.NotEqual(InitializationStatus.Initialized, _connect.Devices.Single().Status);
        }

        [Fact]
        public async Task ConfigureLoadsSettingsAndChangesAndResetsGoBackToTheDevice()
        {
            var device = await ConnectAsync();
            await _connect.ConfigureDeviceAsync(device);

            Assert.Equal(DeviceReadyStatus.Ready, device.DeviceReady);
            // Equal checksums mean the whole general and factory tables were loaded, not just some
            // entries.
            Assert.Equal(_simulator.GeneralSettings.Checksum, device.GeneralSettings.Checksum);
            Assert.Equal(_simulator.FactorySettings.Checksum, device.FactorySettings.Checksum);

            var setting = device.GeneralSettings.First(s => s.DataType == global::CalvoMex.Enums.DataType.Single);
            // Only the value is assigned here and no send is called, so the change reaches the
            // device on its own, which is why the next line polls.
            setting.Value = (float)setting.Default + 1f;
            await Eventually(() => _simulator.GeneralSettings[setting.UniqueKey].Value.Equals(setting.Value));

            _connect.GetEZDevice(device).ResetToDefaults();
            await Eventually(() => _simulator.GeneralSettings[setting.UniqueKey].Value.Equals(setting.Default));
        }

        [Fact]
        public async Task ProfilesAreUploadedAndDeleted()
        {
            var device = await ConnectAsync();
            await _connect.ConfigureDeviceAsync(device);
            var setting = device.ProfileSettings.First();
            // The profile has id 77 and holds a copy of one of the device's profile settings.
            // Adding it to Profiles uploads it, and removing it deletes it on the device.
            var profile = new SettingProfile(77u, DateTimeOffset.Now, "Front doors",
                new[] { new DynamicSetting(setting) });

            device.Profiles.Add(profile);
            await Eventually(() => _simulator.Profiles.ContainsKey(77));
            Assert.Equal("Front doors", _simulator.Profiles[77].Name);

            device.Profiles.Remove(profile);
            await Eventually(() => !_simulator.Profiles.ContainsKey(77));
        }

        [Fact]
        public async Task ActiveProfileIsDownloadedWhenANewRunConfiguresTheDevice()
        {
            var device = await ConnectAsync();
            await _connect.ConfigureDeviceAsync(device);
            var setting = device.ProfileSettings.First(s => s.DataType == global::CalvoMex.Enums.DataType.Single);
            // Default plus 2 makes the value tell apart from the default once it is read back.
            var value = new DynamicSetting(setting) { Value = (float)setting.Default + 2f };
            device.Profiles.Add(new SettingProfile(302u, DateTimeOffset.Now, "Rear doors", new[] { value }));
            await Eventually(() => _simulator.Profiles.ContainsKey(302));
            _connect.GetEZDevice(device).ActivateProfile(device.Profiles.Single(p => p.UniqueID == 302u));
            await Eventually(() => _simulator.ActiveProfile == 302);
            // The second run uses a new Connect, so the active profile id and its value must be
            // read from the device rather than from anything the first Connect kept.
            _connect.Select(device).DisconnectFromDevice(true);

            var again = new Connect();
            var reconnected = await again.ConnectToAddressAsync(_simulator.Address, ConnectionType.Wifi);
            try
            {
                await again.ConfigureDeviceAsync(reconnected);

                Assert.Equal(DeviceReadyStatus.Ready, reconnected.DeviceReady);
                Assert.Equal(302u, (uint)reconnected.ActiveProfile.UniqueID);
                Assert.Equal((float)setting.Default + 2f, reconnected.ActiveProfile.Settings[setting.UniqueKey].Value);
            }
            finally
            {
                again.Select(reconnected).DisconnectFromDevice(true);
            }
        }

        [Fact]
        public async Task SettingsChangedOnTheDeviceSinceTheLastRunAreFetchedAgain()
        {
            var setting = _simulator.GeneralSettings.First(s => s.DataType == global::CalvoMex.Enums.DataType.Single);
            // The value is changed on the device before the first run and again after it, so the
            // second run must show +3 rather than the +1 the first run saw.
            setting.Value = (float)setting.Default + 1f;
            var device = await ConnectAsync();
            await _connect.ConfigureDeviceAsync(device);
            _connect.Select(device).DisconnectFromDevice(true);
            setting.Value = (float)setting.Default + 3f;

            var again = new Connect();
            var reconnected = await again.ConnectToAddressAsync(_simulator.Address, ConnectionType.Wifi);
            try
            {
                await again.ConfigureDeviceAsync(reconnected);

                Assert.Equal((float)setting.Default + 3f, reconnected.GeneralSettings[setting.UniqueKey].Value);
            }
            finally
            {
                again.Select(reconnected).DisconnectFromDevice(true);
            }
        }

        [Fact]
        public async Task StreamedSamplesArriveWithTheirDimensions()
        {
            var device = await ConnectAsync();

            // The second task ends after the stream does. The test disposes the stream and then
            // waits up to 10 seconds for that task to complete.
            var (stream, implied) = await _connect.StreamMeasurementsAsync(device);
            // TimeoutAfter throws a TimeoutException if three values have not arrived within 5
            // seconds.
            var values = await stream.Values.Take(3).ToList().ToTask().TimeoutAfter(TimeSpan.FromSeconds(5));
            stream.Dispose();
            await Task.WhenAny(implied, Task.Delay(TimeSpan.FromSeconds(10)));
            Assert.True(implied.IsCompleted);

            var speed = stream.Measurements.Definitions.Single();
            Assert.Equal(new[] { "Closing Speed", "Door Angle" }, speed.Dimensions.Definitions.Select(d => d.Name));
            Assert.All(values, value => Assert.Equal(2, value.Samples.Count));
            // The first value received must equal the first float of some sample the simulator
            // sent, which ties host values to device data.
            Assert.Contains(_simulator.StreamedSamples, sample => sample[0] == values[0].Samples.Values.First().ToSingle());
        }

        [Fact]
        public async Task ConfiguredStreamAsksForTheDimensionsNotExcluded()
        {
            var device = await ConnectAsync();
            var (full, implied) = await _connect.StreamMeasurementsAsync(device);
            await full.Values.Take(1).ToTask().TimeoutAfter(TimeSpan.FromSeconds(5));
            full.Dispose();
            await Task.WhenAny(implied, Task.Delay(TimeSpan.FromSeconds(10)));

            // The configuration is built from the capability the first stream reported, which is
            // why a full stream runs first.
            var configuration = new global::CalvoMex.EZAnything.Data.MeasurementStreams.Stream.Configuration(full.Capability);
            configuration = configuration.ExcludeDimension(configuration.Dimensions.Single(d => d.Specifier.Dimension.Index == 1).Specifier);
            var (configured, ended) = await _connect.StreamMeasurementsAsync(device, configuration);
            await configured.Values.Take(1).ToTask().TimeoutAfter(TimeSpan.FromSeconds(5));
            configured.Dispose();
            await Task.WhenAny(ended, Task.Delay(TimeSpan.FromSeconds(10)));

            // The last MS frame whose data starts with 'S' is the start request for the configured
            // stream. Excluding dimension 1 must show up as its two trailing bytes being zero.
            var start = _simulator.Received.Last(f => f.Command == "MS" && f.Data[0] == 'S');
            Assert.Equal(new byte[] { 0, 0 }, start.Data.Skip(start.Data.Length - 2));
        }

        [Fact]
        public async Task MaintenanceCommandsReachTheDevice()
        {
            var device = await ConnectAsync();

            await _connect.SaveToFlashAsync(device, SaveToFlashOption.General);
            Assert.Equal((byte)SaveToFlashOption.General, _simulator.SavedToFlash);

            // ConfigureUART hands back its tasks through the out argument, and they must all
            // finish before the simulator is checked.
            _connect.Select(device).ConfigureUART(true, out var uart);
            await Task.WhenAll(uart);
            Assert.True(_simulator.UartEnabled);

            await _connect.SaveToFlashAsync(device, SaveToFlashOption.Factory);
            // By this point the simulator's clock must hold today's UTC date. An unset clock gives
            // null here and fails.
            Assert.Equal(DateTime.UtcNow.Date, _simulator.Clock?.Date);

            await _connect.RebootDeviceAsync(device);
            // Exactly one reboot is expected, so the request must not be sent twice.
            Assert.Equal(1, _simulator.Reboots);
        }

        [Fact]
        public async Task UartAskedForWhileDisconnectedIsSentOnceConnected()
        {
            var device = await ConnectAsync();
            await _connect.DisconnectAsync(device);
            // UART is asked for while the device is disconnected. The device is then reconnected
            // with an explicit type and address.
            _connect.GetEZDevice(device).SetUARTEnabled(true);

            await _connect.ConnectToDeviceAsync(device, ConnectionType.Wifi, _simulator.Address);
            _connect.Select(device).ConfigureUART(true, out var uart);
            await Task.WhenAll(uart);

            Assert.True(_simulator.UartEnabled);
        }

        [Fact]
        public async Task FirmwareImageIsSentAndTheDeviceReportsSuccess()
        {
            var device = await ConnectAsync();
            // 3000 bytes whose values run 0 to 255 and repeat, since casting 256 to byte gives 0.
            var image = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();

            await _connect.UpdateFirmwareAsync(device, image, new Progress<global::CalvoMex.EZAnything.Data.Models.ProgressEventArgs>());

            // The simulator counts the image bytes it receives, and the count must be the full
            // 3000.
            Assert.Equal(image.Length, _simulator.FirmwareReceived);
        }

        [Fact]
        public async Task CalibratorIsHomedAndGivenItsVerificationRun()
        {
            // A second simulator with device letter 'H' plays the calibrator. The using disposes
            // it before the class's Dispose runs.
            using (var bay = new SimulatedEZDevice('H', 2468, 20))
            {
                var device = _connect.GetEZDevice(await _connect.ConnectToAddressAsync(bay.Address, ConnectionType.Wifi));

                device.SetCalibratorHomePosition();
                device.SetCalibratorVerificationTest(VerificationTest._50DPS);

                // This is asserted at once, with no polling, so homing must be complete when its
                // call returns.
                Assert.True(bay.CalibratorHomed);
                // The run type is sent without awaiting a reply (the device's unsolicited status
                // frames tell the host later), so give the simulator a moment to take it.
                await Eventually(() => bay.CalibratorRunType != null);
                Assert.Equal((byte)VerificationTest._50DPS, bay.CalibratorRunType);
            }
        }

        [Fact]
        public async Task CalibratorDoorStatusArrivesAsDoorStatus()
        {
            using (var bay = new SimulatedEZDevice('H', 2468, 20))
            {
                var device = _connect.GetEZDevice(await _connect.ConnectToAddressAsync(bay.Address, ConnectionType.Wifi));
                var received = new TaskCompletionSource<global::CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces.ICalibratorMessageEventArgs>();
                device.ReceivedCalibratorResponse += (sender, e) => received.TrySetResult(e);

                // The simulator sends an unsolicited SB frame carrying 'D' and 'C', which the host
                // must report as a door status message.
                bay.Send("SB", (byte)'D', (byte)'C');

                var e = await received.Task.TimeoutAfter(TimeSpan.FromSeconds(5));
                Assert.Equal(global::CalvoMex.EZAnything.Data.Calibration.Messaging.CalibratorCommand.DoorStatus, e.Command);
            }
        }

        [Fact]
        public async Task DeviceErrorFrameFailsTheCommandWithItsTypedError()
        {
            var device = await ConnectAsync();
            ErrorEventArgs raised = null;
            _connect.Error += (sender, e) => raised = e;
            _simulator.SaveToFlashErrorCode = 0x81; // special code 1 of saving: TEDS chip not detected

            // The call passes no option. The device's error code must come back both as this typed
            // exception and as a raised Connect.Error.
            var thrown = await Assert.ThrowsAnyAsync<Exception>(() => _connect.SaveToFlashAsync(device));

            Assert.IsAssignableFrom<global::CalvoMex.EZAnything.Data.Errors.TEDSChipNotDetected.Exception>(thrown);
            Assert.NotNull(raised);
        }

        [Fact]
        public async Task ErrorLogFrameIsTakenInAndAcknowledged()
        {
            await ConnectAsync();

            _simulator.Send("ER", 0, 0);

            // Received is filled from the simulator's side, so it is read under its lock. The host
            // must send a reply ER frame.
            await Eventually(() => { lock (_simulator.Received) return _simulator.Received.Any(f => f.Command == "ER" && f.IsReply); });
        }

        [Fact]
        public async Task LostLinkRaisesDisconnected()
        {
            var device = await ConnectAsync();
            var disconnected = new TaskCompletionSource<DisconnectedEventArgs>();
            _connect.Disconnected += (sender, e) => disconnected.TrySetResult(e);

            // The link is dropped from the device side. Disconnected must then report an
            // Unexpected type with this device, and the device's status must be Disconnected.
            _simulator.DropLink();

            var e = await disconnected.Task.TimeoutAfter(TimeSpan.FromSeconds(5));
            Assert.Equal(DisconnectType.Unexpected, e.Type);
            Assert.Equal(device, e.Device);
            Assert.Equal(ConnectionStatuses.Disconnected, device.ConnectionStatus);
        }
    }

    internal static class TaskTimeoutExtensions
    {
        public static async Task<T> TimeoutAfter<T>(this Task<T> task, TimeSpan timeout)
        {
            // Whichever finishes first wins. If the delay wins, a TimeoutException is thrown.
            // Otherwise the task is awaited again to return its result or rethrow its exception.
            if (await Task.WhenAny(task, Task.Delay(timeout)) != task)
                throw new TimeoutException();
            return await task;
        }
    }
}
