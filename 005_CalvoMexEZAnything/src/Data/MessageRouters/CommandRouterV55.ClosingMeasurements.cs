/*
 * Turns device packets into stored Measurement objects on an EZDevice. The packets are either
 * already decoded (spring position, overslam) or raw byte arrays (spring, closing speed, energy,
 * force, pressure). Each handler sets the device LEDs from the packet's verdict or LED data and
 * builds a Measurement. Then, while holding the shared static EZDevice.measurementLock, it records
 * the measurement's id, adds it to the device, raises OnMeasurement with "New" and sets
 * MostRecentMeas. It then clears IsCurrentlyMeasuring and logs the values. The force and pressure
 * parsers also treat a packet whose current value is zero as closing the last recorded
 * measurement, which is updated later through OnUiThread, and they keep Device.MeasThatMatters
 * from the gap field.
 */
namespace CalvoMex.EZAnything.Data.MessageRouters
{
    using System;
    using System.Linq;
    using CalvoMex.EZAnything.Data.Models;

    public partial class CommandRouterV55 : CommandRouterBase
    {
        /// <summary>
        /// Handles an already decoded spring-position packet: the measurement comes from
        /// SpringPositionDeviceMeasurement and the text from FormatSpringPositionLog. Unlike the
        /// raw parsers below, the text only goes to the console and is not passed to EZLogger.
        /// </summary>
        public void OnSpringPositionPacket(DecodedSpringPosition decodedSpringPosition, EZDevice device)
        {
            Console.WriteLine("Action Started OnSpringPositionPacket");
            // LEDs are taken from the third verdict item and set before the lock, so a handler of
            // the OnMeasurement event raised below already sees the new LED state.
            device.Leds = decodedSpringPosition.VerdictEval.Item3;
            Measurement measurement = SpringPositionDeviceMeasurement(decodedSpringPosition, device);
            string logLine = FormatSpringPositionLog(decodedSpringPosition);

            Console.WriteLine("measurement Lock Start");
            // The lock is static and shared by every device, and OnMeasurement is raised while it
            // is held, so event handlers run inside it; a handler that waits for another thread
            // needing this lock would block both.
            lock (EZDevice.measurementLock)
            {
                // The force and pressure door-closed path looks up the measurement with this id,
                // so it finds whichever measurement was most recently recorded through this field,
                // including this one.
                device.lastSpeedMeasurementId = measurement.Id;
                device.AddMeasurement(measurement);
                device.OnMeasurement(this, new MeasurementEventArgs(measurement, "New", measurement.Device));
                device.MostRecentMeas = measurement;
            }
            Console.WriteLine("measurement Lock End");

            // Cleared only after the measurement is stored and announced, so anything polling the
            // flag sees the new measurement once it turns false.
            device.IsCurrentlyMeasuring = false;
            Console.WriteLine(" Measurement " + logLine);
        }

        /// <summary>
        /// Measurements has more than seven elements, so items eight to ten are reached through
        /// Rest. Items 1 and 2 are not printed. The lines are joined with Environment.NewLine, and
        /// one more newline is appended at the end.
        /// </summary>
        private static string FormatOverslamLog(DecodedOverslam decodedOverslam)
        {
            return string.Join(Environment.NewLine,
                                                    "~~~ Received Measurement ~~~",
                                                        $"   Current Overslam: {decodedOverslam.Measurements.Item3}",
                                                        $"   Current Normalized Overslam: {decodedOverslam.Measurements.Item4}",
                                                        $"   Current Speed: {decodedOverslam.Measurements.Item5}",
                                                        $"   Slope: {decodedOverslam.Measurements.Item6}",
                                                        $"   Low Point: {decodedOverslam.Measurements.Item7}",
                                                        $"   High Point: {decodedOverslam.Measurements.Rest.Item1}",
                                                        $"   Final Overslam: {decodedOverslam.Measurements.Rest.Item2}",
                                                        $"   Latched: {decodedOverslam.Measurements.Rest.Item3}",
                                                    "~~~ END MEASUREMENT ~~~") + Environment.NewLine;
        }

        /// <summary>
        /// Maps tuple positions onto Measurement.Overslam in this order: items 3 to 7, then Rest
        /// items 1 to 3, then item 1, then verdict item 2 before verdict item 1. Measurements item
        /// 2 is not passed.
        /// </summary>
        private static Measurement OverslamDeviceMeasurement(
            DecodedOverslam decodedOverslam,
            EZDevice device)
        {
            return Measurement.Overslam(
                decodedOverslam.Measurements.Item3,
                decodedOverslam.Measurements.Item4,
                decodedOverslam.Measurements.Item5,
                decodedOverslam.Measurements.Item6,
                decodedOverslam.Measurements.Item7,
                decodedOverslam.Measurements.Rest.Item1,
                decodedOverslam.Measurements.Rest.Item2,
                decodedOverslam.Measurements.Rest.Item3,
                decodedOverslam.Measurements.Item1,
                decodedOverslam.VerdictEval.Item2,
                decodedOverslam.VerdictEval.Item1,
                device);
        }

        /// <summary>
        /// Follows the same steps as OnSpringPositionPacket, with overslam data. The text is
        /// written to the console only.
        /// </summary>
        public void OnOverslamPacket(DecodedOverslam decodedOverslam, EZDevice device)
        {
            Console.WriteLine("Action Started OnOverslamPacket");
            device.Leds = decodedOverslam.VerdictEval.Item3;
            Measurement measurement = OverslamDeviceMeasurement(decodedOverslam, device);
            string logLine = FormatOverslamLog(decodedOverslam);

            Console.WriteLine("measurement Lock Start");
            lock (EZDevice.measurementLock)
            {
                // Overslam measurements are also recorded in lastSpeedMeasurementId, so a later
                // force or pressure door-closed packet can find them.
                device.lastSpeedMeasurementId = measurement.Id;
                device.AddMeasurement(measurement);
                device.OnMeasurement(this, new MeasurementEventArgs(measurement, "New", measurement.Device));
                device.MostRecentMeas = measurement;
            }
            Console.WriteLine("measurement Lock End");

            device.IsCurrentlyMeasuring = false;
            Console.WriteLine(" Measurement " + logLine);
        }

        /// <summary>
        /// Raw layout: byte 1 equal to 0x46 marks a verdict packet, a float at offset 4 is the
        /// reading and a float at offset 8 is the final value. A verdict code is read from byte 12
        /// only for verdict packets. An array shorter than 12 bytes, or 13 for a verdict packet,
        /// makes BitConverter or the indexer throw before anything is stored.
        /// </summary>
        public void ParseSpringMeasurement(EssentialMessage message, EZDevice device)
        {
            Console.WriteLine("Action Started ParseSpringMeasurement");
            byte[] dataBytes = message.DataBytes;
            bool IsVerdict = dataBytes[1] == 0x46;
            float reading = BitConverter.ToSingle(dataBytes, 4);
            float measure = BitConverter.ToSingle(dataBytes, 8);
            // These defaults (no verdict, Continue, LEDs off) stay in effect for non-verdict
            // packets and for any verdict code outside 0 to 4.
            Verdict verdict = Verdict.None;
            Evaluation SpringEvaluation = Evaluation.Continue;
            device.Leds = LedState.None;
            if (IsVerdict)
            {
                // Codes 0, 1 and 2 give Complete with Red/Failed, Yellow/Passed and Green/Passed.
                // Code 3 gives Continue with no verdict and LEDs off. Code 4 gives Incomplete with
                // Yellow LEDs and no verdict. For example, byte 12 equal to 1 gives a Passed
                // verdict with yellow LEDs.
                switch (dataBytes[12])
                {
                    case 0:
                        device.Leds = LedState.Red;
                        verdict = Verdict.Failed;
                        SpringEvaluation = Evaluation.Complete;
                        break;
                    case 1:
                        device.Leds = LedState.Yellow;
                        verdict = Verdict.Passed;
                        SpringEvaluation = Evaluation.Complete;
                        break;
                    case 2:
                        device.Leds = LedState.Green;
                        verdict = Verdict.Passed;
                        SpringEvaluation = Evaluation.Complete;
                        break;
                    case 3:
                        device.Leds = LedState.None;
                        verdict = Verdict.None;
                        SpringEvaluation = Evaluation.Continue;
                        break;
                    case 4:
                        device.Leds = LedState.Yellow;
                        SpringEvaluation = Evaluation.Incomplete;
                        verdict = Verdict.None;
                        break;
                }
            }
            else
            {
				device.Leds = LedState.None;
			}

            Console.WriteLine("measurement Lock Start");
            lock (EZDevice.measurementLock)
            {
                // Here the measurement is built inside the lock. IsVerdict is passed along, so
                // non-verdict readings are stored as well, with the Continue evaluation.
                Measurement measurement = Measurement.Spring(reading, measure, IsVerdict, SpringEvaluation, verdict, device);
                device.lastSpeedMeasurementId = measurement.Id;
                device.AddMeasurement(measurement);
                device.OnMeasurement(this, new MeasurementEventArgs(measurement, "New", measurement.Device));
                device.MostRecentMeas = measurement;
            }
            Console.WriteLine("measurement Lock End");
            device.IsCurrentlyMeasuring = false;
            string log = "~~~ Received Measurement ~~~ " + Environment.NewLine;
            log += $"   This Spring Measurement Value: {reading}" + Environment.NewLine;
            log += $"   Final Spring Measurement Value: {measure}" + Environment.NewLine;
            log += "~~~ END MEASUREMENT ~~~" + Environment.NewLine;
            // The formatted text is logged together with the raw packet bytes, after the
            // measurement has been stored and announced.
            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.MeasurementMessage, log ?? "", message.DataBytes);
            Console.WriteLine(" Measurement " + log);
            Console.WriteLine("Action Completed");
        }

        /// <summary>
        /// Raw layout: byte 1 equal to 0x41 marks a verdict packet. Floats sit at offset 4
        /// (reading), 8 (final), 12 (lowest closed), 16 (highest unclosed), 20 (multi-gap low) and
        /// 24 (multi-gap high). Byte 28 is the latched flag and byte 32 the verdict code. At least
        /// 29 bytes are needed, and 33 for a verdict packet.
        /// </summary>
        public void ParseClosingSpeedMeasurement(EssentialMessage message, EZDevice device)
        {
            Console.WriteLine("Action Started ParseClosingSpeedMeasurement");
            byte[] dataBytes = message.DataBytes;
            bool IsVerdict = dataBytes[1] == 0x41;
            float reading = BitConverter.ToSingle(dataBytes, 4);
            float LowestClosedSpeed = BitConverter.ToSingle(dataBytes, 12);
            float HighestUnclosedSpeed = BitConverter.ToSingle(dataBytes, 16);
            float MultiLowSpeed = BitConverter.ToSingle(dataBytes, 20);
            float MultiHighSpeed = BitConverter.ToSingle(dataBytes, 24);
            float measure = BitConverter.ToSingle(dataBytes, 8);
            // BitConverter.ToBoolean returns true for any nonzero byte, so a value of 2 there
            // still counts as latched.
            bool IsLatched = BitConverter.ToBoolean(dataBytes, 28);
            Verdict verdict = Verdict.None;
            Evaluation ClosingSpeedEvaluation = Evaluation.Continue;
            device.Leds = LedState.None;
            if (IsVerdict)
            {
                // Uses the same code mapping as the spring parser, read from byte 32. There is no
                // else branch because the LEDs were already switched off just above.
                switch (dataBytes[32])
                {
                    case 0:
                        device.Leds = LedState.Red;
                        verdict = Verdict.Failed;
                        ClosingSpeedEvaluation = Evaluation.Complete;
                        break;
                    case 1:
                        device.Leds = LedState.Yellow;
                        verdict = Verdict.Passed;
                        ClosingSpeedEvaluation = Evaluation.Complete;
                        break;
                    case 2:
                        device.Leds = LedState.Green;
                        verdict = Verdict.Passed;
                        ClosingSpeedEvaluation = Evaluation.Complete;
                        break;
                    case 3:
                        device.Leds = LedState.None;
                        verdict = Verdict.None;
                        ClosingSpeedEvaluation = Evaluation.Continue;
                        break;
                    case 4:
                        device.Leds = LedState.Yellow;
                        ClosingSpeedEvaluation = Evaluation.Incomplete;
                        verdict = Verdict.None;
                        break;
                    default:
                        break;
                }
            }

            Console.WriteLine("measurement Lock Start");
            Measurement m;
            lock (EZDevice.measurementLock)
            {
                // Argument order differs from the read order: highest unclosed comes before lowest
                // closed, and multi high before multi low. Keep this in step with
                // Measurement.ClosingSpeed when editing.
                m = Measurement.ClosingSpeed(
                    reading,
                    HighestUnclosedSpeed,
                    LowestClosedSpeed,
                    measure,
                    MultiHighSpeed,
                    MultiLowSpeed,
                    IsVerdict,
                    IsLatched,
                    ClosingSpeedEvaluation,
                    verdict,
                    device);
                // Recorded in lastSpeedMeasurementId, so a later force or pressure door-closed
                // packet can find this measurement.
                device.lastSpeedMeasurementId = m.Id;
                device.AddMeasurement(m);
                device.OnMeasurement(this, new MeasurementEventArgs(m, "New", m.Device));
                device.MostRecentMeas = m;
            }
            Console.WriteLine("measurement Lock End");
            device.IsCurrentlyMeasuring = false;
            string log = "~~~ Received Measurement ~~~ " + Environment.NewLine;
            log += $"   This Measurement Speed Value: {reading}" + Environment.NewLine;
            log += $"   This Measurement Lowest Closed Speed Value: {LowestClosedSpeed}" + Environment.NewLine;
            log += $"   This Measurement Highest Unclosed Speed Value: {HighestUnclosedSpeed}" + Environment.NewLine;
            log += $"   This Measurement Multi-Gap Lowest Speed Value: {MultiLowSpeed}" + Environment.NewLine;
            log += $"   This Measurement Multi-Gap Highest SpeedValue: {MultiHighSpeed}" + Environment.NewLine;
            log += $"   This Measurement Final Speed Value: {measure}" + Environment.NewLine;
            log += "~~~ END MEASUREMENT ~~~" + Environment.NewLine;
            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.MeasurementMessage, log ?? "", message.DataBytes);
            Console.WriteLine(" Measurement " + log);
            Console.WriteLine("Action Completed");
        }

        /// <summary>
        /// Uses the same byte layout as the closing-speed parser, but the verdict marker is 0x46,
        /// as in the spring parser. The verdict code is read from byte 32.
        /// </summary>
        public void ParseEnergyMeasurement(EssentialMessage message, EZDevice device)
        {
            Console.WriteLine("Action Started ParseEnergyMeasurement");
            byte[] dataBytes = message.DataBytes;
            bool IsVerdict = dataBytes[1] == 0x46;
            float energy = BitConverter.ToSingle(dataBytes, 4);
            float LowestClosedEnergy = BitConverter.ToSingle(dataBytes, 12);
            float HighestUnclosedEnergy = BitConverter.ToSingle(dataBytes, 16);
            float MultiLowEnergy = BitConverter.ToSingle(dataBytes, 20);
            float MultiHighEnergy = BitConverter.ToSingle(dataBytes, 24);
            float measure = BitConverter.ToSingle(dataBytes, 8);
            bool IsLatched = BitConverter.ToBoolean(dataBytes, 28);
            Verdict verdict = Verdict.None;
            Evaluation EnergyEvaluation = Evaluation.Continue;
            device.Leds = LedState.None;
            if (IsVerdict)
            {
                switch (dataBytes[32])
                {
                    case 0:
                        device.Leds = LedState.Red;
                        verdict = Verdict.Failed;
                        EnergyEvaluation = Evaluation.Complete;
                        break;
                    case 1:
                        device.Leds = LedState.Yellow;
                        verdict = Verdict.Passed;
                        EnergyEvaluation = Evaluation.Complete;
                        break;
                    case 2:
                        device.Leds = LedState.Green;
                        verdict = Verdict.Passed;
                        EnergyEvaluation = Evaluation.Complete;
                        break;
                    case 3:
                        device.Leds = LedState.None;
                        verdict = Verdict.None;
                        EnergyEvaluation = Evaluation.Continue;
                        break;
                    case 4:
                        device.Leds = LedState.Yellow;
                        EnergyEvaluation = Evaluation.Incomplete;
                        verdict = Verdict.None;
                        break;
                    default:
                        break;
                }
            }
            else
            {
				device.Leds = LedState.None;
			}

            Console.WriteLine("measurement Lock Start");
            lock (EZDevice.measurementLock)
            {
                // The argument order here is not the same as for ClosingSpeed: energy, final,
                // lowest closed, highest unclosed, multi low, multi high.
                Measurement m = Measurement.Energy(
                    energy,
                    measure,
                    LowestClosedEnergy,
                    HighestUnclosedEnergy,
                    MultiLowEnergy,
                    MultiHighEnergy,
                    IsVerdict,
                    IsLatched,
                    EnergyEvaluation,
                    verdict,
                    device);
                // Stored in lastEnergyMeasurementId rather than lastSpeedMeasurementId, so energy
                // readings never become the target of the force or pressure door-closed lookup.
                device.lastEnergyMeasurementId = m.Id;
                device.AddMeasurement(m);
                device.OnMeasurement(this, new MeasurementEventArgs(m, "New", m.Device));
                device.MostRecentMeas = m;
            }
            Console.WriteLine("measurement Lock End");
            device.IsCurrentlyMeasuring = false;
            string log = "~~~ Received Measurement ~~~ " + Environment.NewLine;
            log += $"   This Measurement Energy Value: {energy}" + Environment.NewLine;
            log += $"   This Measurement Lowest Closed Energy Value: {LowestClosedEnergy}" + Environment.NewLine;
            log += $"   This Measurement Highest Unclosed Energy Value: {HighestUnclosedEnergy}" + Environment.NewLine;
            log += $"   This Measurement Multi-Gap Lowest Energy Value: {MultiLowEnergy}" + Environment.NewLine;
            log += $"   This Measurement Multi-Gap Highest Energy Value: {MultiHighEnergy}" + Environment.NewLine;
            log += $"   This Measurement Final Energy Value: {measure}" + Environment.NewLine;
            log += "~~~ END MEASUREMENT ~~~" + Environment.NewLine;
            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.MeasurementMessage, log ?? "", message.DataBytes);
            Console.WriteLine(" Measurement " + log);
            Console.WriteLine("Action Completed");
        }

        /// <summary>
        /// The guard rejects a packet only when the mode is neither Multi nor Force and the device
        /// type is not ForcePod; a ForcePod passes in any mode. On rejection it clears
        /// IsCurrentlyMeasuring, raises OnError and returns without logging.
        /// </summary>
        public void ParseForceValue(EssentialMessage message, EZDevice Device)
        {
            if (Device.Mode != DeviceMode.Multi && Device.Mode != DeviceMode.Force && Device.Type != DeviceType.ForcePod)
            {
                Device.IsCurrentlyMeasuring = false;
                Device.OnError(this, new ErrorEventArgs("Please make sure you set the mode to Force, received a Measurement of ForceValue with the Mode of " + Device.Mode.ToString(), "Measurement And Mode Mismatched", "ParseForceValue", new Exception("Measurement And Mode Mismatched"), new EZSimpleDevice(ref Device)));
                return;
            }
            Console.WriteLine("Action Started ParseNewForce");
            string incomingSerialNumber = message.SerialNumber;
            // Raw layout: byte 5 is the selected door, and Int16 values sit at offsets 8
            // (current), 12, 16, 20 (gap), 24 (LED code) and 28 (measurement number). All of them
            // stay as unscaled shorts.
            int selectedDoor = message.DataBytes[5];
            short CurrentSpeedValue = BitConverter.ToInt16(message.DataBytes, 8);
            short closedSpeedValueHighest = BitConverter.ToInt16(message.DataBytes, 12);
            short lowestClosedValue = BitConverter.ToInt16(message.DataBytes, 16);
            short averageGapValue = BitConverter.ToInt16(message.DataBytes, 20);
            // A gap value of 999 is replaced with 0. This keeps MeasThatMatters from being
            // replaced below, and the log shows 0.
            if (averageGapValue == 999)
            {
                averageGapValue = 0;
            }
            short ledState = BitConverter.ToInt16(message.DataBytes, 24);
            // LED codes map as follows: 1000 to None, 1 or 1001 to Green, 10 or 1010 to Yellow,
            // 100 or 1100 to Red, and 111 or 1111 to All. For example, 1010 lights Yellow. Any
            // other code leaves Device.Leds unchanged, because this parser does not reset them
            // first.
            switch (ledState)
            {
                case 1000:
                    Device.Leds = LedState.None;
                    break;

                case 1:
                case 1001:
                    Device.Leds = LedState.Green;
                    break;

                case 1010:
                case 10:
                    Device.Leds = LedState.Yellow;
                    break;

                case 1100:
                case 100:
                    Device.Leds = LedState.Red;
                    break;

                case 1111:
                case 111:
                    Device.Leds = LedState.All;
                    break;
            }

            short measurementNumber = BitConverter.ToInt16(message.DataBytes, 28);
            // A packet whose serial number differs from the device's skips all measurement
            // handling. It is still logged and still clears IsCurrentlyMeasuring.
            if (incomingSerialNumber == Device.SerialNumber)
            {
                // A nonzero current value records a new reading. A zero value instead closes the
                // measurement recorded last through lastSpeedMeasurementId.
                if (CurrentSpeedValue != 0)
                {
                    Console.WriteLine("measurement Lock Start");
                    lock (EZDevice.measurementLock)
                    {
                        // In Force mode the lowest-closed and gap fields are overwritten with the
                        // current value. For example, current 42 and gap 17 store and display 42
                        // for both. In Multi mode the packet's own values are kept.
                        if (Device.Mode == DeviceMode.Force && Device.Mode != DeviceMode.Multi)
                        {
                            lowestClosedValue = CurrentSpeedValue;
                            averageGapValue = CurrentSpeedValue;
                        }

                        Measurement mForce = new Measurement(
                            CurrentSpeedValue,
                            closedSpeedValueHighest,
                            lowestClosedValue,
                            averageGapValue,
                            MeasurementType.Force,
                            new EZSimpleDevice(ref Device),
                            Device.Location,
                            new CompleteMeasurement().Id,
                            Device.Leds,
                            null,
                            null);
                        // Model is not a constructor argument, so it is copied from the device
                        // after construction.
                        mForce.Model = Device.CurrentModel;

                        Device.lastSpeedMeasurementId = mForce.Id;
                        Device.AddMeasurement(mForce);
                        // In Multi mode DisplayValueOne is left as it was.
                        if (Device.Mode != DeviceMode.Multi)
                        {
                            Device.DisplayValueOne = averageGapValue;
                        }
                        Device.OnMeasurement(this, new MeasurementEventArgs(mForce, "New", new EZSimpleDevice(ref Device)));

                        Device.MostRecentMeas = mForce;
                    }
                    Console.WriteLine("measurement Lock End");
                }
                else
                {
                    // In Multi mode a zero-value packet returns here. It makes no door-closed
                    // update, sets no MeasThatMatters and writes no log, but still clears
                    // IsCurrentlyMeasuring.
                    if (Device.Mode == DeviceMode.Multi)
                    {
                        Device.IsCurrentlyMeasuring = false;
                        Console.WriteLine("Supressed Speed Value measurement in Multimode");
                        return;
                    }
                    // In calibration mode a PeakPressure measurement is added straight to
                    // Measurements, without AddMeasurement and without a "New" event. Its id
                    // becomes the target that the door-closed update below closes.
                    if (Device.CalibrationMode)
                    {
                        Measurement post = new Measurement(
                            CurrentSpeedValue,
                            closedSpeedValueHighest,
                            lowestClosedValue,
                            averageGapValue,
                            MeasurementType.PeakPressure,
                            new EZSimpleDevice(ref Device),
                            Device.Location,
                            new CompleteMeasurement().Id,
                            Device.Leds,
                            null,
                            null);
                        Device.Measurements.Add(post);
                        Device.lastSpeedMeasurementId = post.Id;
                    }
                    // No stored measurement has this id when a closed-door packet arrives before
                    // any reading packet and calibration mode is off; there is none to close then.
                    Measurement meas = Device.Measurements.LastOrDefault(m => m.Id == Device.lastSpeedMeasurementId);
                    // The lookup above runs now, but the fields are written and the "DoorClosed"
                    // event is raised only when OnUiThread runs the action. DoorClosed is set
                    // false right after queuing, and the action sets it true when it runs, so the
                    // final value depends on when OnUiThread executes it.
                    OnUiThread(new Action(() =>
                    {
                        if (meas == null)
                            return;
                        // The existing measurement object is updated in place, and listeners
                        // receive it again under the "DoorClosed" event name rather than "New".
                        meas.RawAverageValue = averageGapValue;
                        meas.RawHighestUnclosedValue = closedSpeedValueHighest;
                        meas.RawLowestClosedValue = lowestClosedValue;
                        meas.Leds = Device.Leds;
                        meas.IsClosed = true;
                        Device.OnMeasurement(this, new MeasurementEventArgs(meas, "DoorClosed", new EZSimpleDevice(ref Device)));
                        Device.DoorClosed = true;
                    }));

                    Device.DoorClosed = false;
                }
                // MeasThatMatters is replaced only for a nonzero gap, which is passed as both
                // value arguments. After a gap of 0 or 999 the previous MeasThatMatters is kept.
                if (averageGapValue != 0)
                {
                    Device.MeasThatMatters = new Measurement(averageGapValue, MeasurementType.Force, new EZSimpleDevice(ref Device), Device.Location, new CompleteMeasurement().Id, averageGapValue, Device.Leds, null, null);
                    Device.MeasThatMatters.Model = Device.CurrentModel;
                }
            }
            // Reached for matching and non-matching serial numbers alike; only the guard and the
            // Multi-mode return skip it.
            Device.IsCurrentlyMeasuring = false;
            string log = "~~~ Received Measurement ~~~ " + Environment.NewLine;
            log += $"   Selected Door: {selectedDoor}" + Environment.NewLine;
            log += $"   This Measurement Value: {CurrentSpeedValue}" + Environment.NewLine;
            log += $"   Highest Unclosed: {closedSpeedValueHighest}" + Environment.NewLine;
            log += $"   Lowest Closed: {lowestClosedValue}" + Environment.NewLine;
            log += $"   Gap Average: {averageGapValue}" + Environment.NewLine;
            log += $"   LED: {ledState}" + Environment.NewLine;
            log += $"   Measurement Number: {measurementNumber}" + Environment.NewLine;
            log += "~~~ END MEASUREMENT ~~~" + Environment.NewLine;
            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.MeasurementMessage, log ?? "", message.DataBytes);
            Console.WriteLine(" Measurement " + log);
            Console.WriteLine("Action Completed");
        }

        /// <summary>
        /// Accepted only in Pressure, Live or Manual mode. On a mismatch it raises OnError and
        /// returns, and unlike the force guard it leaves IsCurrentlyMeasuring unchanged.
        /// </summary>
        public void ParsePressureValue(EssentialMessage message, EZDevice Device)
        {
            if (Device.Mode != DeviceMode.Pressure && Device.Mode != DeviceMode.Live && Device.Mode != DeviceMode.Manual)
            {
                Device.OnError(this, new ErrorEventArgs("Please make sure you Set the mode to Pressure, Recevied a Messurement of PressureValue with the Mode of " + Device.Mode.ToString(), "Measurement And Mode Mismatched", "ParsePressureValue", new Exception("Measurement And Mode Mismatched"), new EZSimpleDevice(ref Device)));
                return;
            }
            Console.WriteLine("Action Started ParseNewPressure");
            string incomingSerialNumber = message.SerialNumber;
            int selectedDoor = message.DataBytes[5];
            // The Int16 at offset 8 is divided by 100, so a raw 1234 gives 12.34. The one at
            // offset 12 is divided by 100 and negated, so a raw 250 gives -2.5. The values at
            // offsets 16 and 20 stay raw shorts.
            double CurrentSpeedValue = BitConverter.ToInt16(message.DataBytes, 8) / 100.0;
            double closedSpeedValueHighest = BitConverter.ToInt16(message.DataBytes, 12) / 100.0 * -1;
            short lowestClosedValue = BitConverter.ToInt16(message.DataBytes, 16);
            short averageGapValue = BitConverter.ToInt16(message.DataBytes, 20);
            if (averageGapValue == 999)
            {
                averageGapValue = 0;
            }
            short ledState = BitConverter.ToInt16(message.DataBytes, 24);
            switch (ledState)
            {
                case 1000:
                    Device.Leds = LedState.None;
                    break;

                case 1:
                case 1001:
                    Device.Leds = LedState.Green;
                    break;

                case 1010:
                case 10:
                    Device.Leds = LedState.Yellow;
                    break;

                case 1100:
                case 100:
                    Device.Leds = LedState.Red;
                    break;

                case 1111:
                case 111:
                    Device.Leds = LedState.All;
                    break;
            }

            short measurementNumber = BitConverter.ToInt16(message.DataBytes, 28);
            if (incomingSerialNumber == Device.SerialNumber)
            {
                // A raw value of 0 divides to exactly 0.0, so this comparison on a double splits
                // reading packets from closing packets in the same way as in the force parser.
                if (CurrentSpeedValue != 0)
                {
                    Console.WriteLine("measurement Lock Start");
                    lock (EZDevice.measurementLock)
                    {
                        Measurement post = new Measurement(
                            CurrentSpeedValue,
                            closedSpeedValueHighest,
                            lowestClosedValue,
                            averageGapValue,
                            MeasurementType.PeakPressure,
                            new EZSimpleDevice(ref Device),
                            Device.Location,
                            new CompleteMeasurement().Id,
                            Device.Leds,
                            null,
                            null);
                        post.Model = Device.CurrentModel;

                        Device.lastSpeedMeasurementId = post.Id;
                        Device.AddMeasurement(post);
                        Device.OnMeasurement(this, new MeasurementEventArgs(post, "New", new EZSimpleDevice(ref Device)));

                        // The three display values take the current, scaled offset-12 and
                        // offset-16 fields, which the log below labels value, vacuum and time.
                        Device.DisplayValueOne = CurrentSpeedValue;
                        Device.DisplayValueTwo = closedSpeedValueHighest;
                        Device.DisplayValueThree = lowestClosedValue;
                        Device.MostRecentMeas = post;

                        // In Manual mode the new measurement is also offered through
                        // OnDownloadDataReady while the lock is still held.
                        if (Device.Mode == DeviceMode.Manual)
                        {
                            Device.OnDownloadDataReady(this, new DownloadDataReadyArgs(post, true, new EZSimpleDevice(ref Device)));
                        }
                    }
                    Console.WriteLine("measurement Lock End");
                }
                else
                {
                    // Works like the force calibration branch. No Multi-mode check is needed here
                    // because the guard does not admit Multi mode.
                    if (Device.CalibrationMode)
                    {
                        Measurement post = new Measurement(
                            CurrentSpeedValue,
                            closedSpeedValueHighest,
                            lowestClosedValue,
                            averageGapValue,
                            MeasurementType.PeakPressure,
                            new EZSimpleDevice(ref Device),
                            Device.Location,
                            new CompleteMeasurement().Id,
                            Device.Leds,
                            null,
                            null);
                        Device.Measurements.Add(post);
                        Device.lastSpeedMeasurementId = post.Id;
                    }
                    // No stored measurement has this id when a closed-door packet arrives before
                    // any reading packet and calibration mode is off; there is none to close then.
                    Measurement meas = Device.Measurements.LastOrDefault(m => m.Id == Device.lastSpeedMeasurementId);
                    OnUiThread(() =>
                    {
                        if (meas == null)
                            return;
                        meas.RawAverageValue = averageGapValue;
                        meas.RawHighestUnclosedValue = closedSpeedValueHighest;
                        meas.RawLowestClosedValue = lowestClosedValue;
                        meas.Leds = Device.Leds;
                        meas.IsClosed = true;
                        Device.OnMeasurement(this, new MeasurementEventArgs(meas, "DoorClosed", new EZSimpleDevice(ref Device)));
                        Device.DoorClosed = true;
                    });
                    // Raised on the calling thread right after the update is queued, so a receiver
                    // may get meas before the UI action has written its raw values and IsClosed.
                    if (meas != null && Device.Mode == DeviceMode.Manual)
                    {
                        Device.OnDownloadDataReady(this, new DownloadDataReadyArgs(meas, true, new EZSimpleDevice(ref Device)));
                    }
                    Device.DoorClosed = false;
                }
                // Uses the same rule as the force parser, but the kept measurement is typed
                // PeakPressure.
                if (averageGapValue != 0)
                {
                    Device.MeasThatMatters = new Measurement(averageGapValue, MeasurementType.PeakPressure, new EZSimpleDevice(ref Device), Device.Location, new CompleteMeasurement().Id, averageGapValue, Device.Leds, null, null);
                    Device.MeasThatMatters.Model = Device.CurrentModel;
                }
            }
            Device.IsCurrentlyMeasuring = false;
            // The labels follow pressure meanings for the shared fields: offset 12 is the vacuum,
            // offset 16 a time in milliseconds, and the gap field is printed as blank.
            string log = "~~~ Received Measurement ~~~ " + Environment.NewLine;
            log += $"   Selected Door: {selectedDoor}" + Environment.NewLine;
            log += $"   This Measurement Value: {CurrentSpeedValue}" + Environment.NewLine;
            log += $"   Vacum: {closedSpeedValueHighest}" + Environment.NewLine;
            log += $"   Time : {lowestClosedValue} ms" + Environment.NewLine;
            log += $"   blank: {averageGapValue} " + Environment.NewLine;
            log += $"   LED: {ledState}" + Environment.NewLine;
            log += $"   Measurement Number: {measurementNumber}" + Environment.NewLine;
            log += "~~~ END MEASUREMENT ~~~" + Environment.NewLine;
            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.MeasurementMessage, log ?? "", message.DataBytes);
            Console.WriteLine(" Measurement " + log);
            Console.WriteLine("Action Completed");
        }
    }
}
