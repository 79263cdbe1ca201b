/*
 * Turns V55 messages that have already been framed and matched to a command into state changes and
 * events on the EZDevice they came from. Each handler gets the EssentialMessage and the device,
 * reads DataBytes at fixed offsets, sets device properties and then raises one of the device's
 * events. Most data handlers return early on a bare reply frame, while the maintenance handlers
 * pass the reply flag on to their event instead. The speed parser leaves
 * device.lastSpeedMeasurementId behind so that a later zero-speed frame can complete that same
 * measurement. Both settings handlers run through ParseDynamicSettings, which picks a payload
 * parser from the sub-command.
 */
using System;
using System.Linq;
using System.Text;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.EventArgs;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Log;
using static CalvoMex.EZAnything.Data.Models.EZDevice;

namespace CalvoMex.EZAnything.Data.MessageRouters
{
    /// <summary>
    /// Handlers for the device's identity, session, settings, firmware and maintenance messages.
    /// A reply (7-byte frame) acknowledges a command the program sent; other frames carry data.
    /// </summary>
    public partial class CommandRouterV55 : CommandRouterBase
    {
        #region Identity

        /// <summary>
        /// The device answers "SN" with its serial number in the frame header.
        /// </summary>
        public void ParseSerialNumber(EssentialMessage message, EZDevice device)
        {
            // The value is the decimal text of the 16-bit serial in the frame header, not data
            // bytes. ParseDeviceInfo uses it in the default name, so if device info is handled
            // first, that name carries the previous serial.
            device.SerialNumber = message.SerialNumber;
            Console.WriteLine($"Serial Number of {device.Name}: {device.SerialNumber}");
            device.FireSerialNumberReceived(new SerialNumberReceivedEventArgs(message.SerialNumber));
        }

        /// <summary>
        /// Device info: three status bytes, the firmware version as two digits ('4', '7' is
        /// firmware 47), the device-type letter, the laser algorithm and the flash size.
        /// </summary>
        public void ParseDeviceInfo(EssentialMessage message, EZDevice device)
        {
            // A reply frame holds a single 0 data byte. Returning here keeps every acknowledgement
            // from failing the length check below and being reported as an error.
            if (message.MesType == MessageType.Reply)
                return;
            var data = message.DataBytes;
            // Indices 3 to 5 are read, so six bytes are needed, and both firmware bytes must be
            // ASCII digits. If the check fails, an error is raised and no device property changes.
            if (data == null || data.Length < 6 || !char.IsDigit((char)data[3]) || !char.IsDigit((char)data[4]))
            {
                device.OnError(device, new ErrorEventArgs($"Could not parse databytes of received \"{message.Command}\" message.",
                    "Failed to Parse", new EZSimpleDevice(device)));
                return;
            }
            // Example: bytes 0x34 and 0x37 ('4', '7') give (52 - 48) * 10 + (55 - 48) = 47.
            var firmwareNum = ((char)data[3] - '0') * 10 + ((char)data[4] - '0');
            // Byte 5 goes through DeviceCode.Payload into a DeviceCode. An undefined code becomes
            // NotEzDevice instead of throwing, and a defined one is resolved together with the
            // device's connection type.
            DeviceCode code = (DeviceCode.Payload)data[5];
            var type = code.IsDefined ? code.GetDeviceType(device.ConnectionType) : DeviceType.NotEzDevice;
            device.FirmwareNum = firmwareNum;
            device.Type = type;
            // Only an empty name or the Connect.NewDeviceName placeholder is replaced, so a name
            // set elsewhere is kept. For example, type EZEnergy with serial 1234 becomes "EZEnergy
            // 1234".
            if (string.IsNullOrEmpty(device.Name) || device.Name == Connect.NewDeviceName)
                device.Name = $"{type} {device.SerialNumber}";
            Console.WriteLine($"Device info of {device.Name}: {type} firmware {firmwareNum}");
            device.FireDeviceInfoReceived(new DeviceInfoReceivedEventArgs(type, firmwareNum));
        }

        /// <summary>
        /// The device info the device gives when asked again (every minute while the arm runs),
        /// its first status byte being the battery charge in percent.
        /// </summary>
        public void ParseInquireDeviceInfo(EssentialMessage message, EZDevice device)
        {
            // Firmware, type and name follow the rules of ParseDeviceInfo. The battery byte is
            // read afterwards whenever a non-reply frame has at least one data byte, even if
            // ParseDeviceInfo rejected the data.
            ParseDeviceInfo(message, device);
            if (message.MesType != MessageType.Reply && message.DataBytes.Length > 0)
                device.BatteryLevel = message.DataBytes[0];
        }

        public void ParseCheckSum(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            // The checksum is only written to the log; no device state changes and no event is
            // raised.
            EZLogger.LogIt(EZLogger.EZLoggerTypes.EventMessage, $"{device.Name} flash checksum", message.DataBytes);
        }

        #endregion

        #region Session and gauge state

        public void ParseSessionChanged(EssentialMessage message, EZDevice device)
        {
            // Only "SS" counts as an active session, so any other command routed here ends it. The
            // flag is set before either call, so the calls see the new state.
            device.SessionActive = message.Command == "SS";
            if (!device.SessionActive)
                device.OnSessionEnd();
            else
                device.StartSessionMeasurements();
        }

        /// <summary>
        /// The device switched itself off.
        /// </summary>
        public void ParseDeviceOff(EssentialMessage message, EZDevice device)
        {
            // No data is read and the message type is not checked, so a reply routed here also
            // disconnects the device with PowerOff.
            device.Disconnect(DisconnectType.PowerOff);
        }

        public void ParseLED(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            // "LF" clears the LEDs whatever the data holds. For other commands, byte 0 must be a
            // defined LedState number; otherwise the LEDs stay as they were.
            if (message.Command == "LF")
                device.Leds = LedState.None;
            else if (message.DataBytes.Length > 0 && Enum.IsDefined(typeof(LedState), (int)message.DataBytes[0]))
                device.Leds = (LedState)message.DataBytes[0];
        }

        public void ParseDeviceActivateDoor(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            // The first byte is cast straight to DoorLocation, so a number outside the enum is
            // stored as it is.
            device.CurrentDoorLocation = (DoorLocation)message.DataBytes[0];
        }

        public void ParseDeviceChangeMode(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            // The mode is taken from the second data byte; byte 0 is not read.
            device.Mode = (DeviceMode)message.DataBytes[1];
        }

        public void ParseDeviceUnitsOfMessurements(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            device.DeviceUnits = (EZUnits)message.DataBytes[0];
            device.DeviceUnitsMode = message.DataBytes[1];
            // The unit is derived from the raw units and from device.Type as it stands at this
            // moment, so it depends on device info having set the type.
            device.UnitsOfMeasurement = Utils.Utility.GetUnitOfMeasurementFromEZUnit(device.DeviceUnits, device.Type);
        }

        /// <summary>
        /// A tolerance or angle the device reports, in the form the message builder sends it:
        /// limits in hundredths for EZEnergy outside Speed mode and for EZKinetic; gap tolerance
        /// and radius in hundredths for both in any mode; the speed angle in hundredths for
        /// EZEnergy; the maximum angle in tenths or, before that firmware, hundredths; whole
        /// numbers otherwise.
        /// </summary>
        public void ParseDeviceChangeOfSettings(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            // A signed little-endian 16-bit value at the start of the data. For example, bytes
            // 0xF4 0x01 give 500.
            double value = BitConverter.ToInt16(message.DataBytes, 0);
            bool energy = device.Type == DeviceType.EZEnergy || device.Type == DeviceType.EZKinetic;
            // Example: an EZEnergy in any mode other than Speed turns UT 500 into 5.0, while the
            // same device in Speed mode stores 500.
            double limitScale = (device.Type == DeviceType.EZEnergy && device.Mode != DeviceMode.Speed) || device.Type == DeviceType.EZKinetic ? 100.0 : 1.0;
            switch (message.Command)
            {
                case "UT": device.UpperTolerance = value / limitScale; break;
                case "UW": device.UpperWarning = value / limitScale; break;
                case "LT": device.LowerTolerance = value / limitScale; break;
                case "LW": device.LowerWarning = value / limitScale; break;
                // Unlike the limits, this scaling uses energy, which covers EZEnergy and EZKinetic
                // in every mode.
                case "GT": device.GapTolerance = energy ? value / 100.0 : value; break;
                case "CR": device.RadiusofCurvature = energy ? value / 100.0 : value; break;
                case "AS": device.AngleForSpeed = device.Type == DeviceType.EZEnergy ? value / 100.0 : value; break;
                case "MA":
                    // For EZEnergy and EZKinetic, firmware at or past the milestone divides by 10
                    // (500 gives 50.0) and earlier firmware by 100 (500 gives 5.0). Any command
                    // not listed leaves the device unchanged.
                    device.MaxAngle = !energy ? value
                        : value / (device.FirmwareAt(FirmwareMilestone.ToleranceData_SentAsInt32X100) ? 10.0 : 100.0);
                    break;
            }
        }

        /// <summary>
        /// Trigger start and stop only flip the measuring flag; no data is read.
        /// </summary>
        public void ParseDeviceTriggerStart(EssentialMessage message, EZDevice device) => device.IsCurrentlyMeasuring = true;

        public void ParseDeviceTriggerStop(EssentialMessage message, EZDevice device) => device.IsCurrentlyMeasuring = false;

        /// <summary>
        /// A speed measurement: current speed, highest and lowest closing speed and average gap
        /// (16-bit values at 8, 12, 16 and 20), then the LEDs at 24 (1 green, 10 yellow, 100 red,
        /// 111 all, each also plus 1000). A zero speed tells that the door closed: the gap values
        /// go to the last reading, as in the other value parsers.
        /// </summary>
        public void ParseSpeedValue(EssentialMessage message, EZDevice device)
        {
            var data = message.DataBytes;
            // The four values sit at 8, 12, 16 and 20, and the LED word at 24 needs two more
            // bytes, so the data must be at least 26 bytes long.
            short current = BitConverter.ToInt16(data, 8);
            short highest = BitConverter.ToInt16(data, 12);
            short lowest = BitConverter.ToInt16(data, 16);
            short gap = BitConverter.ToInt16(data, 20);
            if (gap == 999)
                gap = 0;
            // The remainder drops the added 1000, so 1010 and 10 both mean Yellow. Any other
            // remainder leaves the LEDs unchanged.
            switch (BitConverter.ToInt16(data, 24) % 1000)
            {
                case 0: device.Leds = LedState.None; break;
                case 1: device.Leds = LedState.Green; break;
                case 10: device.Leds = LedState.Yellow; break;
                case 100: device.Leds = LedState.Red; break;
                case 111: device.Leds = LedState.All; break;
            }
            // Measuring ends on every speed frame, closing or not.
            device.IsCurrentlyMeasuring = false;
            if (current == 0)
            {
                // The measurement to close is the one whose id was saved below. If it is missing,
                // for example when a closing frame arrives with no earlier reading, nothing is
                // updated and no event is raised.
                var closed = device.Measurements.LastOrDefault(m => m.Id == device.lastSpeedMeasurementId);
                if (closed == null)
                    return;
                closed.RawAverageValue = gap;
                closed.RawHighestUnclosedValue = highest;
                closed.RawLowestClosedValue = lowest;
                closed.Leds = device.Leds;
                closed.IsClosed = true;
                // DoorClosed is true only while the event handlers run, so they can tell a closing
                // event apart, and it is reset right after.
                device.DoorClosed = true;
                device.OnMeasurement(this, new CalvoMex.EZAnything.MeasurementEventArgs(closed, "DoorClosed", new EZSimpleDevice(device)));
                device.DoorClosed = false;
                return;
            }
            // The new measurement is built, stored and announced under the static
            // EZDevice.measurementLock.
            lock (EZDevice.measurementLock)
            {
                // A CompleteMeasurement is created only to supply a new Id for the measurement.
                var measurement = new Measurement(current, highest, lowest, gap, MeasurementType.Speed, new EZSimpleDevice(device),
                    device.Location, new CompleteMeasurement().Id, device.Leds, null, null);
                measurement.Model = device.CurrentModel;
                // The id is recorded before the measurement is stored so that the next zero-speed
                // frame can find it.
                device.lastSpeedMeasurementId = measurement.Id;
                device.AddMeasurement(measurement);
                device.DisplayValueOne = current;
                device.OnMeasurement(this, new CalvoMex.EZAnything.MeasurementEventArgs(measurement, "New", new EZSimpleDevice(device)));
                // MostRecentMeas is set after the event, so handlers of "New" still see the
                // previous measurement there.
                device.MostRecentMeas = measurement;
            }
        }

        /// <summary>
        /// A manual-mode curve: a 16-bit sample count, then the samples (16-bit, little-endian).
        /// </summary>
        public void ParseManualCurveData(EssentialMessage message, EZDevice device)
        {
            var data = message.DataBytes;
            int count = BitConverter.ToUInt16(data, 0);
            var curve = new System.Collections.ObjectModel.ObservableCollection<CurveData>();
            var id = new CompleteMeasurement().Id;
            // The loop stops at the count or at the first sample that no longer fits. Example:
            // count 5 with 8 data bytes reads offsets 2, 4 and 6 and yields three samples.
            for (int i = 0; i < count && 2 + i * 2 + 1 < data.Length; i++)
            {
                int value = BitConverter.ToInt16(data, 2 + i * 2);
                // The raw and actual values are the same sample, and every point shares one id.
                curve.Add(new CurveData { Id = id, RawValue = value, ActualValue = value, Time = i / device.SampleRate, DeviceName = device.Name });
            }
            // The previous curve is kept in LastCurveData before the new one replaces it.
            device.LastCurveData = device.CurveData;
            device.CurveData = curve;
            device.OnDataDownloaded(this, new DownloadDataEventArgs(curve, DateTime.Now, nameof(ParseManualCurveData), new EZSimpleDevice(device)));
        }

        /// <summary>
        /// Arm encoders: the three joint angles in radians (floats from data byte 0) and the base
        /// the arm sits on (byte 12); the long form adds the laser distance (float from byte 13).
        /// The arm driver takes them as a measurement.
        /// </summary>
        public void ParseArmEncoders(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            var data = message.DataBytes;
            // The position reading gets Guid.Empty and is not added to Measurements. It only
            // becomes MostRecentMeas and is passed on through the event.
            var measurement = new Measurement(0, MeasurementType.Position, new EZSimpleDevice(device), device.Location, Guid.Empty, 0, device.Leds, null, null)
            {
                Encoder1 = BitConverter.ToSingle(data, 0),
                Encoder2 = BitConverter.ToSingle(data, 4),
                Encoder3 = BitConverter.ToSingle(data, 8),
                BaseID = data[12],
                LaserDistance = data.Length >= 17 ? BitConverter.ToSingle(data, 13) : double.NaN,
            };
            EZLogger.LogIt(EZLogger.EZLoggerTypes.MeasurementMessage, $"{device.Name} encoders", data);
            device.MostRecentMeas = measurement;
            device.OnMeasurement(this, new CalvoMex.EZAnything.MeasurementEventArgs(measurement, "New", new EZSimpleDevice(device)));
        }

        #endregion

        #region Dynamic settings

        /// <summary>
        /// General and factory settings share one parser; only the MessageType given to the event
        /// args differs.
        /// </summary>
        public void ParseGeneralSettings(EssentialMessage message, EZDevice device) => ParseDynamicSettings(MessageType.GeneralSettings, message, device);

        public void ParseFactorySettings(EssentialMessage message, EZDevice device) => ParseDynamicSettings(MessageType.FactorySettings, message, device);

        /// <summary>
        /// Keys answer GetAllKeys and SetDefaults, names answer GetNames, and values answer the
        /// value and default requests.
        /// </summary>
        private void ParseDynamicSettings(MessageType messageType, EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            // The data is split into a sub-command and its payload. If that fails, an error is
            // raised and no settings event follows.
            if (!DynamicSettingMessage.TryParseMessageDataBytes(message.DataBytes, out var command, out var payload))
            {
                device.OnError(device, new ErrorEventArgs($"Could not parse databytes of received \"{message.Command}\" message.",
                    "Failed to Parse", new EZSimpleDevice(device)));
                return;
            }
            IDynamicSettingEventArgs args;
            switch (command)
            {
                case DynamicSettingMessage.MessageCommand.GetAllKeys:
                case DynamicSettingMessage.MessageCommand.SetDefaults:
                    // When a payload does not parse, goto default turns it into
                    // ReceivedUnparsableEventArgs plus an error, the same as an unknown
                    // sub-command.
                    if (KeyMessage.TryParseKeyPayloads(payload, out var keys))
                        args = new ReceivedKeysEventArgs(messageType, command, keys.Select(k => (DynamicSettingInfo.Key)k.Value));
                    else
                        goto default;
                    break;
                case DynamicSettingMessage.MessageCommand.GetNames:
                    if (NameMessage.TryParseNamePayloads(payload, out var names))
                        args = new ReceivedNamesEventArgs(messageType, command, names.Select(n => new DynamicSettingName(n.Key.Value, n.Name.Value)));
                    else
                        goto default;
                    break;
                case DynamicSettingMessage.MessageCommand.GetValues:
                case DynamicSettingMessage.MessageCommand.SetValues:
                case DynamicSettingMessage.MessageCommand.GetDefaults:
                    if (ValueMessage.TryParseValuePayloads(payload, out var values))
                        args = new ReceivedSettingsEventArgs(messageType, command, values.Select(v => new DynamicSettingValue(v.Key.Value, v.TypedValue.Value)));
                    else
                        goto default;
                    break;
                // This case also catches sub-commands not listed above. The settings event is
                // still raised below with the unparsable args.
                default:
                    args = new DynamicSettings.Messaging.EventArgs.ReceivedUnparsableEventArgs(messageType, command);
                    device.OnError(device, new ErrorEventArgs($"Could not parse payload of received \"{message.Command}\" message.",
                        "Failed to Parse", new EZSimpleDevice(device)));
                    break;
            }
            // TrimEnd drops the trailing newlines of the args' text from the log line.
            Console.WriteLine($"RECEIVED MESSAGE: {messageType}, WITH {args}".TrimEnd('\n'));
            device.FireReceivedDynamicSettings(args);
        }

        #endregion

        #region Firmware

        /// <summary>
        /// The answer to a firmware update request: 'R' ready to receive, 'M' not enough memory.
        /// </summary>
        public void ParseFirmwareUpdate(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            // 'R' means ready and 'M' means not enough memory; an empty payload or any other byte
            // is reported as Error.
            var ready = message.DataBytes.Length > 0 && message.DataBytes[0] == (byte)'R';
            device.FireFirmwareUpdateEvent(new FirmwareUpdateEventArgs
            {
                TypeOfEvent = ready ? FirmwareUpdateEventArgs.EventType.ReadyToReceive
                    : message.DataBytes.Length > 0 && message.DataBytes[0] == (byte)'M' ? FirmwareUpdateEventArgs.EventType.NotEnoughMemory
                    : FirmwareUpdateEventArgs.EventType.Error,
                IsReadyToReceive = ready,
            });
        }

        public void ParseFirmwareReady(EssentialMessage message, EZDevice device)
        {
            // No data or message type is checked: any message routed here reports the device as
            // ready.
            device.FireFirmwareUpdateEvent(new FirmwareUpdateEventArgs
            {
                TypeOfEvent = FirmwareUpdateEventArgs.EventType.ReadyToReceive,
                IsReadyToReceive = true,
            });
        }

        /// <summary>
        /// How many image bytes the device has written so far (32-bit).
        /// </summary>
        public void ParseFirmwareData(EssentialMessage message, EZDevice device)
        {
            // This needs at least four data bytes to read the 32-bit count.
            device.FireFirmwareUpdateEvent(new FirmwareUpdateEventArgs
            {
                TypeOfEvent = FirmwareUpdateEventArgs.EventType.ByteWriteAmount,
                ByteWriteAmount = BitConverter.ToUInt32(message.DataBytes, 0),
            });
        }

        /// <summary>
        /// The update's result: 'S' success, 'T' too many bytes, 'F' flash error, 'I' invalid image.
        /// </summary>
        public void ParseFirmwareEnd(EssentialMessage message, EZDevice device)
        {
            // Empty data becomes '\0', which falls through to Error.
            var result = message.DataBytes.Length > 0 ? (char)message.DataBytes[0] : '\0';
            var type = result == 'S' ? FirmwareUpdateEventArgs.EventType.Success
                     : result == 'T' ? FirmwareUpdateEventArgs.EventType.TooManyBytes
                     : result == 'F' ? FirmwareUpdateEventArgs.EventType.FlashError
                     : result == 'I' ? FirmwareUpdateEventArgs.EventType.InvalidImage
                     : FirmwareUpdateEventArgs.EventType.Error;
            device.FireFirmwareUpdateEvent(new FirmwareUpdateEventArgs
            {
                TypeOfEvent = type,
                HasUpdatedSuccessfully = type == FirmwareUpdateEventArgs.EventType.Success,
            });
        }

        #endregion

        #region Maintenance

        /// <summary>
        /// Instead of returning on a reply, these maintenance handlers pass on whether the frame
        /// was a bare reply, so listeners also see the acknowledgements.
        /// </summary>
        public void ParseRebootDevice(EssentialMessage message, EZDevice device)
            => device.FireRebootDeviceReceived(new RebootDeviceReceivedEventArgs(message.MesType == MessageType.Reply));

        public void ParseSaveToFlash(EssentialMessage message, EZDevice device)
            => device.FireSaveToFlashReceived(new SaveToFlashReceivedEventArgs(new EZSimpleDevice(device), message.MesType == MessageType.Reply));

        public void ParseSetUARTOn(EssentialMessage message, EZDevice device)
            => device.FireUARTReceived(new UARTReceivedEventArgs(message.MesType == MessageType.Reply, UARTReceivedEventArgs.EventType.On));

        public void ParseSetUARTOff(EssentialMessage message, EZDevice device)
            => device.FireUARTReceived(new UARTReceivedEventArgs(message.MesType == MessageType.Reply, UARTReceivedEventArgs.EventType.Off));

        public void ParseTriggerLaserOn(EssentialMessage message, EZDevice device)
            => device.FireLaserReceived(new LaserReceivedEventArgs(message.MesType == MessageType.Reply, LaserReceivedEventArgs.EventType.On));

        public void ParseTriggerLaserOff(EssentialMessage message, EZDevice device)
            => device.FireLaserReceived(new LaserReceivedEventArgs(message.MesType == MessageType.Reply, LaserReceivedEventArgs.EventType.Off));

        /// <summary>
        /// The arm's base status: which base it sits on (first data byte), or a bare reply.
        /// </summary>
        public void ParseBaseStatus(EssentialMessage message, EZDevice device)
        {
            // Byte 0 is applied only for a non-reply frame with a defined SealScanBaseStatus
            // value. The event below is raised in every case, so BaseStatus may be unchanged when
            // listeners read it.
            if (message.MesType != MessageType.Reply && message.DataBytes.Length > 0 && Enum.IsDefined(typeof(SealScanBaseStatus), (int)message.DataBytes[0]))
                device.BaseStatus = (SealScanBaseStatus)message.DataBytes[0];
            device.FireBaseStatusEvent(new BaseStatusReceivedEventArgs());
        }

        #endregion
    }
}
