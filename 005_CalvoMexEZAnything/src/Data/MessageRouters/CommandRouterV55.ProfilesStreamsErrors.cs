/*
 * Decodes incoming device messages into typed event arguments and raises them on the given
 * EZDevice. The message kinds are setting profiles, the initial settings summary, latch-wave
 * readings, errors, measurement streams, reconnection requests, calibrator responses, IP and MAC
 * addresses, grayscale images and diagnostic JSON. Each method takes the received EssentialMessage
 * and the device it came from. The methods share no state beyond that device. Every method except
 * ParseReconnectionRequest returns at once on Reply messages. Data that cannot be decoded is
 * reported through device.OnError instead of being thrown.
 */
using CalvoMex.Data;
using CalvoMex.Extensions;
using CalvoMex.EZAnything.Data.Calibration.Messaging;
using CalvoMex.EZAnything.Data.Calibration.Messaging.EventArgs;
using CalvoMex.EZAnything.Data.Diagnostics;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;
using AbstractError = CalvoMex.EZAnything.Data.Errors.Abstract.Error;
using UnknownError = CalvoMex.EZAnything.Data.Errors.Unknown.Error;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Errors.Interfaces.Extensions;
using CalvoMex.EZAnything.Data.Errors.Messaging;
using CalvoMex.EZAnything.Data.Errors.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Errors.Messaging.EventArgs;
using CalvoMex.EZAnything.Data.InitialSettings;
using CalvoMex.EZAnything.Data.InitialSettings.Messaging;
using CalvoMex.EZAnything.Data.MeasurementStreams;
using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging;
using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.EventArgs;
using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Data.SettingProfiles;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.EventArgs;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Log;
using System;
using System.Buffers.Binary;
using System.Buffers;
using System.ComponentModel.DataAnnotations;
using System.Drawing.Imaging;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net;
using System.Text;
using static CalvoMex.EZAnything.Data.Models.EZDevice;

namespace CalvoMex.EZAnything.Data.MessageRouters
{
    public partial class CommandRouterV55 : CommandRouterBase
    {
        /// <summary>
        /// Splits the data into a profile subcommand and its payload, decodes the payload in the
        /// shape that subcommand carries, and raises FireReceivedSettingProfiles with the result. A
        /// payload that fails to decode still raises the event, with unparsable args, after an
        /// error is reported. Only a failure to split the data bytes skips the event.
        /// </summary>
        public void ParseSettingProfiles(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            if (SettingProfileMessage.TryParseMessageDataBytes(message.DataBytes, out var command, out var dataBytes))
            {
                ISettingProfileEventArgs args;
                // Every case either assigns args and breaks or jumps to default, so args is always
                // assigned before it is used after the switch. Subcommands not listed here also
                // land in default.
                switch (command)
                {
                    // Both checksum subcommands share one payload shape, a list of unique ID and
                    // checksum pairs, cast to the profile ID and setting checksum types.
                    case SettingProfileMessage.MessageCommand.GetProfileChecksums:
                    case SettingProfileMessage.MessageCommand.GetAllProfiles:
                        if (MultiChecksumMessage.TryParseChecksumPayloads(dataBytes, out var checkPayloads))
                        {
                            // Select is deferred, so these casts and constructions run when the
                            // sequence is enumerated, not at this line.
                            var checksums = checkPayloads.Select(cp =>
                                new SettingProfileChecksum((SettingProfile.ID)cp.UniqueID.Value, (DynamicSetting.Checksum)cp.Checksum.Value));
                            args = new ReceivedChecksumsEventArgs(command, checksums);
                        }
                        else
                            goto default;
                        break;
                    case SettingProfileMessage.MessageCommand.DeleteProfiles:
                        // A delete carries only a list of profile IDs.
                        if (MultiIdentificationMessage.TryParseIdPayloads(dataBytes, out var idPayloads))
                        {
                            var ids = idPayloads.Select(ip => (SettingProfile.ID)ip.Value);
                            args = new ReceivedManyIDsEventArgs(command, ids);
                        }
                        else
                            goto default;
                        break;
                    case SettingProfileMessage.MessageCommand.SaveProfile:
                    case SettingProfileMessage.MessageCommand.UploadProfile:
                        // Save and upload carry one profile description: ID, date, checksum and
                        // name.
                        if (DescriptionMessage.TryParseDescriptionPayload(dataBytes, out var descrPayload))
                        {
                            var description = new SettingProfileDescription(
                                (SettingProfile.ID)descrPayload.UniqueID.Value,
                                (System.DateTimeOffset)descrPayload.Date.Value,
                                (DynamicSetting.Checksum)descrPayload.Checksum.Value,
                                descrPayload.Name.Value);
                            args = new ReceivedDescriptionEventArgs(command, description);
                        }
                        else
                            goto default;
                        break;
                    case SettingProfileMessage.MessageCommand.GetActiveProfile:
                    case SettingProfileMessage.MessageCommand.SetActiveProfile:
                        // Getting and setting the active profile share a single-ID payload.
                        if (IdentificationMessage.TryParseIdPayload(dataBytes, out var idPayload))
                        {
                            var id = (SettingProfile.ID)idPayload.Value;
                            args = new ReceivedUniqueIdEventArgs(command, id);
                        }
                        else
                            goto default;
                        break;
                    case SettingProfileMessage.MessageCommand.DownloadProfile:
                        // A download carries the full profile, which is its header plus each
                        // setting as a key and typed-value pair.
                        if (ProfileMessage.TryParseProfilePayload(dataBytes, out var profPayload))
                        {
                            var profile = new SettingProfileDefinition(
                                (SettingProfile.ID)profPayload.UniqueID.Value,
                                (System.DateTimeOffset)profPayload.Date.Value,
                                profPayload.Name.Value,
                                profPayload.Settings.Select(sp =>
                                    new DynamicSettingValue((DynamicSettingInfo.Key)sp.Key.Value, (DataTypeValue)sp.TypedValue)));
                            args = new ReceivedProfileEventArgs(command, profile);
                        }
                        else
                            goto default;
                        break;
                    case SettingProfileMessage.MessageCommand.GetProfileNames:
                    case SettingProfileMessage.MessageCommand.SetProfileNames:
                        // Both name subcommands carry a list of ID and name pairs.
                        if (MultiNameMessage.TryParseNamePayloads(dataBytes, out var nameProfPayloads))
                        {
                            var profSets = nameProfPayloads.Select(np =>
                                new SettingProfileName((SettingProfile.ID)np.UniqueID.Value, np.Name.Value));
                            args = new ReceivedNamesEventArgs(command, profSets);
                        }
                        else
                            goto default;
                        break;
                    default:
                        // Written fully qualified because the imported profile, error and stream
                        // EventArgs namespaces each have a ReceivedUnparsableEventArgs. This one
                        // is the profile variant.
                        args = new SettingProfiles.Messaging.EventArgs.ReceivedUnparsableEventArgs(command);
                        // The error text names message.Command, the outer message's command, not
                        // the profile subcommand.
                        device.OnError(device, new ErrorEventArgs("Could not parse payload of received \"" + message.Command + "\" message.",
                            "Failed to Parse", new EZSimpleDevice(device)));
                        break;
                }
                // TrimEnd strips trailing newlines from the args text so the console entry ends on
                // one line.
                Console.WriteLine($"RECEIVED MESSAGE: {command}, WITH {args}".TrimEnd('\n'));
                device.FireReceivedSettingProfiles(args);
            }
            else
                device.OnError(device, new ErrorEventArgs("Could not parse databytes of received \"" + message.Command + "\" message.",
                    "Failed to Parse", new EZSimpleDevice(device)));
            // Printed on every non-reply path, including both failure paths.
            Console.WriteLine("Action Completed");
        }
        /// <summary>
        /// Decodes in two stages, first the message data and then the summary payload. The
        /// &amp;&amp; short-circuits, so the summary is never parsed when the first stage fails.
        /// Either failure produces one error report and no event.
        /// </summary>
        public void ParseInitialSettings(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            if (InitialSettingsMessage.TryParseMessageDataBytes(message.DataBytes, out var dataBytes)
             && SummaryMessage.TryParseSummaryPayload(dataBytes, out var payload))
            {
                // The factory and general groups each hold a default and a current checksum. The
                // summary also carries the active profile ID and a checksum for each listed
                // profile.
                var settings = new InitialSettingsSummary(
                    groupChecksums: new (
                        factory: new (
                            (DynamicSetting.Checksum)payload.Checksums.Factory.Default.Value,
                            (DynamicSetting.Checksum)payload.Checksums.Factory.Current.Value),
                        general: new (
                            (DynamicSetting.Checksum)payload.Checksums.General.Default.Value,
                            (DynamicSetting.Checksum)payload.Checksums.General.Current.Value)),
                    activeProfile: (SettingProfile.ID)payload.ActiveProfile.Value,
                    profiles: payload.Profiles.Select(pp =>
                        new SettingProfileChecksum((SettingProfile.ID)pp.UniqueID.Value, (DynamicSetting.Checksum)pp.Checksum.Value))
                );
                    
                Console.WriteLine($"RECEIVED MESSAGE: {MessageType.InitialSettings}, WITH {settings}".TrimEnd('\n'));
                device.FireReceivedInitialSettings(new ReceivedSettingsSummaryEventArgs(settings));
            }
            else
            {
                device.OnError(device, new ErrorEventArgs("Could not parse databytes of received \"Initial Settings\" message.",
                    "Failed to Parse", new EZSimpleDevice(device)));
            }
            Console.WriteLine("Action Completed");
        }
        /// <summary>
        /// Reads four floats from fixed offsets of the raw data bytes and raises
        /// FireLatchDetectReceived with them.
        /// </summary>
        public void ParseLatchDetect(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;

            // A reading is refused with an error unless the device is in LatchDetect mode.
            if (device.Mode != DeviceMode.LatchDetect)
            {
                // This report, unlike the others here, is raised with the router as sender, wraps
                // an exception and uses the ref overload of EZSimpleDevice.
                device.OnError(this, new ErrorEventArgs($"Please make sure you Set the mode to Manual, Recevied a Measurement of LatchWaveValues with the Mode of {device.Mode}.", "Measurement And Mode Mismatched",
                    "ParseLatchDetect", new System.Exception("Measurement And Mode Mismatched"), new EZSimpleDevice(ref device)));
                return;
            }
            // The last float starts at offset 23 and is 4 bytes long, so at least 27 bytes are
            // needed. For example, a 26-byte message is refused here rather than throwing inside
            // BitConverter.
            if (message.DataBytes is null || message.DataBytes.Length < 23 + sizeof(float))
            {
                device.OnError(device, new ErrorEventArgs("Could not parse databytes of received \"" + message.Command + "\" message.",
                    "Failed to Parse", new EZSimpleDevice(device)));
                return;
            }
            // BitConverter reads in the machine's byte order. Bytes 0 to 4 and the two-byte gaps
            // between the values (9–10, 15–16, 21–22) are not read.
            var CloseSpeed = BitConverter.ToSingle(message.DataBytes, 5);
            var GWaveValue = BitConverter.ToSingle(message.DataBytes, 11);
            var AWaveValue = BitConverter.ToSingle(message.DataBytes, 17);
            var VWaveValue = BitConverter.ToSingle(message.DataBytes, 23);

            var msg = "~~~ Received Latch Wave ~~~ " + Environment.NewLine +
                $"   Closing Speed: {CloseSpeed} {Environment.NewLine}" +
                $"   G-Wave Value: {GWaveValue} {Environment.NewLine}" +
                $"   A-Wave Value: {AWaveValue} {Environment.NewLine}" +
                $"   V-Wave Value: {VWaveValue} {Environment.NewLine}" +
                "~~~ END LATCH WAVE ~~~ " + Environment.NewLine;

            // The raw data bytes are logged alongside the formatted text.
            EZLogger.LogIt(EZLogger.EZLoggerTypes.EventMessage, msg, message.DataBytes);
            Console.WriteLine(" Latch Detect "+msg);
            device.FireLatchDetectReceived(new LatchDetectReceivedEventArgs(CloseSpeed, GWaveValue, AWaveValue, VWaveValue, new EZSimpleDevice(device)));
            Console.WriteLine("Action Completed");
        }
        /// <summary>
        /// Reads a header of source specifier, error code and version. It then resolves the error
        /// through the device's source lookup, then the source's kind lookup, then the kind's
        /// version-specific parser.
        /// </summary>
        public void ParseError(EssentialMessage message, EZDevice device)
        {
            // Fallbacks for the lookups. When no source matches the specifier, or no kind matches
            // the code, they build Unknown source and kind objects from the raw values so the
            // chain can continue.
            static IErrorSource UnknownSource(IErrorSourceFactory f, AbstractError.Source.Specifier source) => new UnknownError.Source(source);
            static IErrorKind UnknownKind(IErrorSource source, AbstractError.Code code) => new UnknownError.Kind(code).WithSource(source);

            if (message.MesType == MessageType.Reply)
                return;
            
            if (AbstractError.Message.TryParseMessageDataBytes(message.DataBytes, out var header, out var dataBytes))
            {
                var (sourceSpecifier, errorCode, errorVersion) = header;
                // ParseErrorOrDefault can still yield null. The branch below treats null as a
                // payload that could not be decoded.
                var error = device
                    .GetErrorSourceOrDefault(sourceSpecifier, UnknownSource)
                    .GetKindOrDefault(errorCode, UnknownKind)
                    .ParseErrorOrDefault(errorVersion, dataBytes);

                IErrorMessageEventArgs args;
                if (error is not null)
                {
                    args = new ReceivedErrorEventArgs(message.MesType, error);
                    // Only decoded errors are passed to
                    // HandlePotentialManualModeBufferAllocationFailure, and this happens before
                    // the event fires.
                    device.HandlePotentialManualModeBufferAllocationFailure(error);
                }
                else
                {
                    // The unparsable args keep the header, so handlers still get the source, code
                    // and version.
                    args = new Errors.Messaging.EventArgs.ReceivedUnparsableEventArgs(message.MesType, header);
                    device.OnError(device, new ErrorEventArgs($"Could not parse payload of received \"{message.Command}\" message.",
                        "Failed to Parse", new EZSimpleDevice(device)));
                }
                Console.WriteLine($"RECEIVED MESSAGE: {message.MesType}, WITH {args}".TrimEnd('\n'));
                device.FireReceivedErrorMessage(args);
            }
            else
            {
                device.OnError(device, new ErrorEventArgs($"Could not parse databytes of received \"{message.Command}\" message.",
                    "Failed to Parse", new EZSimpleDevice(device)));
            }
            Console.WriteLine("Action Completed");
        }
        public void ParseMeasurementStream(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;

            // The stream subcommand is read from offset 0 of the data bytes, and the rest becomes
            // the payload.
            if (SubcommandMessage.TryParseMessageDataBytes<MeasurementStreamMessage.MessageCommand>(message.DataBytes, 0, out var command, out var dataBytes))
            {
                // As in ParseSettingProfiles, every case assigns args or jumps to default, and
                // payloads that fail to decode still raise the event with unparsable args.
                IMeasurementStreamEventArgs args;
                switch (command)
                {
                    case MeasurementStreamMessage.MessageCommand.StartStream:
                        if (StreamHeaderMessage.TryParsePayload(dataBytes, out var payload))
                            args = new ReceivedStreamEventArgs(command, new Stream.Description(payload));
                        else
                            goto default;
                        break;
                    case MeasurementStreamMessage.MessageCommand.StopStream:
                        // A StopStream acknowledgement is valid only with an empty payload. Any
                        // trailing bytes make it unparsable.
                        if (dataBytes.Length == 0)
                            args = new ReceivedResponseEventArgs(command);
                        else
                            goto default;
                        break;
                    case MeasurementStreamMessage.MessageCommand.StreamValue:
                        // The decoded value is cast to Stream.Value for the sample args.
                        if (StreamValueMessage.TryParsePayload(dataBytes, out var value))
                            args = new ReceivedSampleEventArgs(command, (Stream.Value)value);
                        else
                            goto default;
                        break;
                    default:
                        args = new MeasurementStreams.Messaging.EventArgs.ReceivedUnparsableEventArgs(command);
                        device.OnError(device, new ErrorEventArgs($"Could not parse payload of received \"{message.Command}\" message.",
                            "Failed to Parse", new EZSimpleDevice(device)));
                        break;
                }

                // The console entries in this method appear only while
                // ShouldLogAccumulatedBytesToFile is set. Elsewhere in this class they are
                // unconditional.
                if (device.messagingService.ShouldLogAccumulatedBytesToFile)
                    Console.WriteLine($"RECEIVED MESSAGE: {command}, WITH {args}".TrimEnd('\n')) ;

                device.FireReceivedMeasurementStream(args);
            }
            else
            {
                device.OnError(device, new ErrorEventArgs($"Could not parse databytes of received \"{message.Command}\" message.",
                    "Failed to Parse", new EZSimpleDevice(device)));
            }

            if (device.messagingService.ShouldLogAccumulatedBytesToFile)
                Console.WriteLine("Action Completed");
        }
        /// <summary>
        /// Fires for any message type, replies included, and never reads the message contents.
        /// </summary>
        public void ParseReconnectionRequest(EssentialMessage message, EZDevice device)
        {
            Console.WriteLine("Action Started Parse Reconnection Request");
            device.FireReconnectRequested();
            Console.WriteLine("Action Completed");
        }
        /// <summary>
        /// The first data byte selects the calibrator command. For the four handled commands, the
        /// second byte carries the response value.
        /// </summary>
        public void ParseCalibratorCommands(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            if (message.DataBytes is null || message.DataBytes.Length < 1)
            {
                device.OnError(device, new ErrorEventArgs("Could not parse databytes of received \"" + message.Command + "\" message.",
                    "Failed to Parse", new EZSimpleDevice(device)));
                return;
            }
            // The byte is cast without a range check. Values no case matches pass the checks,
            // leave the switch with no event, and print only the completion line.
            CalibratorCommand command = (CalibratorCommand)message.DataBytes[0];
            // Each of the four handled commands reads a second byte. For example, a one-byte Home
            // message stops here with an error instead of an index exception.
            if (message.DataBytes.Length < 2
                && command is CalibratorCommand.Start or CalibratorCommand.Home or CalibratorCommand.DoorStatus or CalibratorCommand.RunType)
            {
                device.OnError(device, new ErrorEventArgs("Could not parse payload of received \"" + message.Command + "\" message.",
                    "Failed to Parse", new EZSimpleDevice(device)));
                return;
            }
            switch (command)
            {
                case CalibratorCommand.Start:
                    char collectionType = (char)message.DataBytes[1];
                    Console.WriteLine($"RECEIVED MESSAGE: {CalibratorCommand.Start}, WITH {collectionType}");
                    device.FireReceivedCalibratorResponse(new ReceivedStartEventArgs(new EZSimpleDevice(device), collectionType));
                    break;
                case CalibratorCommand.Home:
                    // Only the byte 'R' counts as success. Any other byte gives false.
                    bool success = message.DataBytes[1] == (byte)'R';
                    Console.WriteLine($"RECEIVED MESSAGE: {CalibratorCommand.Home}, WITH {success}");
                    device.FireReceivedCalibratorResponse(new ReceivedHomeEventArgs(new EZSimpleDevice(device), success));
                    break;
                case CalibratorCommand.DoorStatus:
                    // Letters other than 'C' and 'O' map to None rather than failing.
                    CalibratorDoorStatus status = (char)message.DataBytes[1] switch
                    {
                        'C' => CalibratorDoorStatus.Closed,
                        'O' => CalibratorDoorStatus.Open,
                        _ => CalibratorDoorStatus.None
                    };
                    Console.WriteLine($"RECEIVED MESSAGE: {CalibratorCommand.DoorStatus}, WITH {status}");
                    device.FireReceivedCalibratorResponse(new ReceivedDoorActionEventArgs(new EZSimpleDevice(device), status));
                    break;
                case CalibratorCommand.RunType:
                    // Codes 0 to 6 map to the named tests. Any other byte yields 255 cast to
                    // VerificationTest, which is still passed on in the event.
                    VerificationTest _runType = message.DataBytes[1] switch
                    {
                        0 => VerificationTest.Static,
                        1 => VerificationTest._6DPS,
                        2 => VerificationTest._25DPS,
                        3 => VerificationTest._50DPS,
                        4 => VerificationTest._100DPS,
                        5 => VerificationTest._190DPS,
                        6 => VerificationTest._390DPS,
                        _ => (VerificationTest)255
                    };
                    Console.WriteLine($"RECEIVED MESSAGE: {CalibratorCommand.RunType}, WITH {_runType}");
                    device.FireReceivedCalibratorResponse(new ReceivedRunTypeEventArgs(new EZSimpleDevice(device), _runType));
                    break;
            }
            Console.WriteLine("Action Completed");
        }
        /// <summary>
        /// Expects bytes 2–5 to hold an IPv4 address and bytes 6–11 a MAC address. Bytes 0 and 1
        /// are not read.
        /// </summary>
        public void ParseIPAddress(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            // One snapshot is shared by the error reports and the event.
            var ezDevice = new EZSimpleDevice(device);

            IPAddress ip;
            try
            {
                byte[] ipBytes = new byte[4];
                // Array.Copy throws on null data or on fewer than 6 bytes. The catch turns that
                // into an error report and returns.
                Array.Copy(message.DataBytes, 2, ipBytes, 0, 4);
                ip = new IPAddress(ipBytes);
            }
            catch
            {
                device.OnError(device, new ErrorEventArgs("Could not parse IP address of received \"IP\" message.",
                    "Failed to parse", ezDevice));
                return;
            }

            PhysicalAddress mac;
            try
            {
                byte[] macBytes = new byte[6];
                // The MAC copy needs at least 12 bytes in total.
                Array.Copy(message.DataBytes, 6, macBytes, 0, 6);
                mac = new PhysicalAddress(macBytes);
            }
            catch
            {
                device.OnError(device, new ErrorEventArgs("Could not parse MAC address of received \"IP\" message.",
                    "Failed to parse", ezDevice));
                return;
            }

            // The device's address strings change only after both parts decode, so a bad message
            // leaves the previous values in place.
            device.IpAddress = ip.ToString();
            device.MacAddress = mac.ToString();
            device.FireIPAddressReceived(new IPAddressReceivedEventArgs(ezDevice, ip, mac));
            Console.WriteLine("Action completed");
        }
        /// <summary>
        /// Layout: width as 2 bytes at 0, height as 2 bytes at 2, depth as 1 byte at 4, then pixel
        /// data from offset 5.
        /// </summary>
        public void ParseImage(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
            var ezDevice = new EZSimpleDevice(device);

            System.Windows.Media.Imaging.BitmapSource bitmap;
            try
            {
                ushort width = BitConverter.ToUInt16(message.DataBytes, 0);
                ushort height = BitConverter.ToUInt16(message.DataBytes, 2);
                byte depth = message.DataBytes[4];
                // Takes width*height*depth bytes. For example, 640×480 at depth 1 is 307200 pixel
                // bytes, so 307205 bytes in total.
                byte[] pixelBytes = message.DataBytes.Segment(5, width * height * depth).ToArray();
                int bytesPerRow = width * depth;
                // Built at 96 DPI as 8-bit gray with the 256-level gray palette, using width*depth
                // bytes per row as the stride.
                bitmap = System.Windows.Media.Imaging.BitmapSource.Create(width, height, 96, 96,
                    System.Windows.Media.PixelFormats.Gray8, System.Windows.Media.Imaging.BitmapPalettes.Gray256, pixelBytes, bytesPerRow);
                // Freeze makes the WPF bitmap read-only, which lets it be used from threads other
                // than the one that created it.
                bitmap.Freeze();
            }
            catch
            {
                device.OnError(device, new ErrorEventArgs("Could not parse bitmap of received \"IM\" message.",
                    "Failed to parse", ezDevice));
                return;
            }

            device.FireImageRecieved(new ImageEventArgs() { Bitmap = bitmap, Device = ezDevice });
            Console.WriteLine("Action completed");
        }
        public void ParseEnterDeepSleep(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;
        }
        /// <summary>
        /// Reads a length-prefixed UTF-8 string: a 2-byte count in the machine's byte order, then
        /// that many bytes. For example, a count of 5 reads bytes 2 to 6, so at least 7 bytes are
        /// needed. Shorter or null data throws, and the exception message is reported.
        /// </summary>
        public void ParseDiagnosticJson(EssentialMessage message, EZDevice device)
        {
            if (message.MesType == MessageType.Reply)
                return;

            string str;
            try
            {
                var count = BitConverter.ToUInt16(message.DataBytes, 0);
                str = Encoding.UTF8.GetString(message.DataBytes, 2, count);
            }
            catch (Exception ex)
            {
                device.OnError(device, new ErrorEventArgs(ex.Message, "Unable to parse \"JS\" message.", new EZSimpleDevice(device)));
                return;
            }
            // The handlers are invoked directly with a null-conditional call, so nothing is raised
            // when there are no subscribers.
            device.ReceivedDiagnosticJsonHandlers?.Invoke(device, new ReceivedDiagnosticJsonEventArgs(new EZSimpleDevice(device), str));
            Console.WriteLine("Action completed");
        }
    }
}
