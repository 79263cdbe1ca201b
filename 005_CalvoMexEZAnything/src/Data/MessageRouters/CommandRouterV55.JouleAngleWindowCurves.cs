/*
 * Turns raw device payloads into measurements or curve samples and pushes them onto an EZDevice.
 * Each parser reads fields at fixed offsets of message.DataBytes and maps any LED code to a
 * LedState. Under the static EZDevice.measurementLock it then builds a Measurement or a CurveData
 * list, stores it on the device and raises the device's events. The joule and angle parsers treat
 * a zero primary value as a door-closed notice. That notice updates the measurement whose Id was
 * saved in lastSpeedMeasurementId by the previous non-zero message. Most parsers end by clearing
 * IsCurrentlyMeasuring and logging a text summary along with the raw bytes.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Log;
using System.Runtime.Remoting.Channels;

namespace CalvoMex.EZAnything.Data.MessageRouters
{
    /// <summary>
    /// This class contains routers for message received from the multidoors
    /// </summary>
    public partial class CommandRouterV55 : CommandRouterBase
    {
        /// <summary>
        /// Accepts the message only in Energy, Multi or Manual mode. Each value field is a 16-bit
        /// integer read by BitConverter in the machine's byte order and divided by 100, so 300
        /// becomes 3.00, and the range is -327.68 to 327.67.
        /// </summary>
        public void ParseJouleValue(EssentialMessage message, EZDevice Device)
        {
            if (Device.Mode != DeviceMode.Energy && Device.Mode !=DeviceMode.Multi && Device.Mode !=   DeviceMode.Manual)
            {
                // Returning here skips everything below, so IsCurrentlyMeasuring stays unchanged
                // and the payload is not logged.
                Device.OnError(this, new ErrorEventArgs("Please make sure you Set the mode to Energy Or Manual, Recevied a Messurement of JouleValue with the Mode of " + Device.Mode.ToString(),
                    "Measurement And Mode Mismatched","ParseJouleValue",new Exception("Measurement And Mode Mismatched"), new EZSimpleDevice(ref Device)));
                return;
            }
            Console.WriteLine("Action Started ParseJouleValue");

            string SerialNumber = message.SerialNumber;
            // The single byte at offset 10 is cast to a char and is only used in the log text.
            char Group = (char)message.DataBytes[10];
            double JoulValue = BitConverter.ToInt16(message.DataBytes, 8) / 100.0; 
            double HGValue = BitConverter.ToInt16(message.DataBytes, 12) / 100.0; 
            double LGValue = BitConverter.ToInt16(message.DataBytes, 16) / 100.0; 
            double AGValue = BitConverter.ToInt16(message.DataBytes, 20) / 100.0; 
            short LED = BitConverter.ToInt16(message.DataBytes, 24); 
            short MeasurementCount = BitConverter.ToInt16(message.DataBytes, 28); 

            // Codes 1/1001, 10/1010, 100/1100 and 111/1111 map to Green, Yellow, Red and All. This
            // switch has no case for 0 or 1000, so any other code leaves Device.Leds at its
            // previous state.
            switch (LED)
            {
                case 1:
                case 1001:
                    Device.Leds = LedState.Green;
                    break;
                case 10:
                case 1010:
                    Device.Leds = LedState.Yellow;
                    break;
                case 100:
                case 1100:
                    Device.Leds= LedState.Red;
                    break;
                case 111:
                case 1111:
                    Device.Leds = LedState.All;
                    break;
            }

            // When the serial number differs from the device's, nothing is stored, but
            // IsCurrentlyMeasuring is still cleared and the message is still logged.
            if (SerialNumber == Device.SerialNumber)
            {
                // A non-zero energy value starts a new measurement, and so does any message in
                // Manual mode. A zero value in Energy or Multi mode goes to the door-closed branch
                // instead.
                if (JoulValue != 0 || Device.Mode == DeviceMode.Manual)
                {
                    Console.WriteLine("measurement Lock Start");
                    // The lock is static on EZDevice and is shared with every other parser in this
                    // class, so measurement adds and curve swaps from different threads do not
                    // interleave.
                    lock (EZDevice.measurementLock)
                    {
                        
                        Measurement measure;
                        if ((Device.Mode == DeviceMode.Manual))
                        {
                            // In Manual mode the measurement comes from Measurement.ManualMode,
                            // and none of the decoded gap values are passed in.
                            measure = Measurement.ManualMode(MeasurementType.Energy    ,  Device);
                        }
                        else
                        {
                            measure = new Measurement(JoulValue, HGValue, LGValue,
                                AGValue, MeasurementType.Energy, new EZSimpleDevice(ref Device), Device.Location
                                , new CompleteMeasurement().Id, Device.Leds,null, Device.RadiusofCurvature);
                        }

                        measure.Model = Device.CurrentModel;

                        // This Id is how the later zero-value message finds this measurement again
                        // in Device.Measurements.
                        Device.lastSpeedMeasurementId = measure.Id;
                        Device.AddMeasurement(measure);

                        Device.OnMeasurement(this, new MeasurementEventArgs(measure, "New", new EZSimpleDevice(ref Device)));


                        // The raw energy value goes both to the device display and to this
                        // router's qCurrentValue field, which only this parser sets.
                        Device.DisplayValueOne = JoulValue;
                        Device.MostRecentMeas = measure;
                        this.qCurrentValue = JoulValue;
                        if (Device.Mode == DeviceMode.Manual)
                        {
                           
                            // In Manual mode every message ends the session at once:
                            // download-ready fires with the new measurement, followed by a
                            // SessionEnd property change.
                            Device.OnDownloadDataReady(this, new DownloadDataReadyArgs(measure, true, new EZSimpleDevice(ref Device)));
                            OnUiThread(delegate
                            {
                            });
                            Device.FirePropertyChanged("SessionEnd");
                        }
                    }
                    Console.WriteLine("measurement Lock End");
                }
                else
                {
                    //Door has closed, take the last measurement and update it
                    Measurement meas = (Measurement)Device.Measurements.LastOrDefault(m => m.Id == Device.lastSpeedMeasurementId);
                    // The update runs through OnUiThread. The null check inside the delegate stops
                    // it when no measurement with the saved Id exists, for example when no
                    // non-zero message came first.
                    OnUiThread(delegate
                    {
                        if (meas == null)
                            return;
                        meas.RawAverageValue = AGValue;

                        meas.RawHighestUnclosedValue = HGValue;
                        // The lowest-closed value is copied unless it equals exactly 168.6. In
                        // that case the measurement keeps its earlier lowest-closed value.
                        if(LGValue != 168.6)
                        {
                            meas.RawLowestClosedValue = LGValue;
                        }

                        if (LGValue == 9999 && LGValue != 168.6)
                            Device.DisplayValueTwo =  0;
                        else
                            Device.DisplayValueTwo = LGValue;

                        // The measurement takes the LED state that this message's code just set on
                        // the device.
                        meas.Leds = Device.Leds;

                        meas.IsClosed = true;
                        // Subscribers receive the same measurement again, now tagged "DoorClosed"
                        // instead of "New" and marked closed.
                        Device.OnMeasurement(this, new MeasurementEventArgs(meas, "DoorClosed", new EZSimpleDevice(ref Device)));
                        Device.DoorClosed = true;
                    });
                    // In Manual mode the door-closed message also reports the download and ends
                    // the session. SessionActive is cleared on the UI thread, while the SessionEnd
                    // change fires from the calling thread.
                    if (Device.Mode == DeviceMode.Manual)
                    {
                        
                        Device.OnDownloadDataReady(this, new DownloadDataReadyArgs(meas, true, new EZSimpleDevice(ref Device)));
                        OnUiThread(delegate
                        {
                           Device.SessionActive= false;
                        });
                        Device.FirePropertyChanged("SessionEnd");
                    }
                    // DoorClosed is set to true inside the UI delegate and to false here, so the
                    // final value depends on when OnUiThread runs the delegate relative to this
                    // line.
                    Device.DoorClosed = false;
                }
            }
            // This runs on every path past the mode check, including a serial number mismatch.
            Device.IsCurrentlyMeasuring = false;

            string meassssage = "~~~ Received Measurement ~~~ " + Environment.NewLine;
            meassssage += $"   Selected Door: {Group}" + Environment.NewLine;
            meassssage += $"   This Measurement Value: {JoulValue}" + Environment.NewLine;
            meassssage += $"   Highest Unclosed: {HGValue}" + Environment.NewLine;
            meassssage += $"   Lowest Closed: {LGValue}" + Environment.NewLine;
            meassssage += $"   Gap Average: {AGValue}" + Environment.NewLine;
            meassssage += $"   LED: {LED}" + Environment.NewLine;
            meassssage += $"   Measurement Number: {MeasurementCount}" + Environment.NewLine;
            meassssage += $"~~~ END MEASUREMENT ~~~" + Environment.NewLine;
            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.MeasurementMessage, meassssage != null ? meassssage : "", message.DataBytes);
            Console.WriteLine(" Measurement " + meassssage);
            Console.WriteLine("Action Completed");
        }


        /// <summary>
        /// Accepts the message only in Angle mode. Unlike the joule parser, only the angle is
        /// scaled (by 10, so 455 becomes 45.5). The gap fields stay as raw shorts.
        /// </summary>
        public void ParseAngleValue(EssentialMessage message, EZDevice Device)
        {
            if (Device.Mode != DeviceMode.Angle)
            {
                // As in the joule parser, a mode mismatch returns before anything is decoded,
                // cleared or logged.
                Device.OnError(this, new ErrorEventArgs("Please make sure you Set the mode to Angle, Recevied a Messurement of AngleValue with the Mode of " + Device.Mode.ToString(),
                   "Measurement And Mode Mismatched" ,"ParseAngleValue",new Exception("Measurement And Mode Mismatched"), new EZSimpleDevice(ref Device)));
                return;
            }
            Console.WriteLine("Action Started ParseNewAngle");

            string SerialNumber = message.SerialNumber;
            // The group byte here comes from offset 5, not offset 10 as in the joule parser.
            int GroupByte = message.DataBytes[5];
            double AngleValue = (double)BitConverter.ToInt16(message.DataBytes, 8) / 10;
            short HighestUnclosed = BitConverter.ToInt16(message.DataBytes, 12);
            short LowestClosedValue = BitConverter.ToInt16(message.DataBytes, 16);
            short AverageGapValue = BitConverter.ToInt16(message.DataBytes, 20);
            // A gap average of 999 is replaced with 0. That 0 also skips the MeasThatMatters
            // update below.
            if (AverageGapValue == 999)
                AverageGapValue = 0;
            short LED = BitConverter.ToInt16(message.DataBytes, 24);
            short MeasurementCount = BitConverter.ToInt16(message.DataBytes, 28);

            
            switch (LED)
            {
                // This switch adds a case for 1000, which clears the LEDs. Any unlisted code still
                // leaves Device.Leds unchanged.
                case 1000:
                    Device.Leds = LedState.None;
                    break;
                case 1:
                case 1001:
                    Device.Leds = LedState.Green;
                    break;
                case 10:
                case 1010:
                    Device.Leds = LedState.Yellow;
                    break;
                case 100:
                case 1100:
                    Device.Leds = LedState.Red;
                    break;
                case 111:
                case 1111:
                    Device.Leds = LedState.All;
                    break;
            }

            
            if (SerialNumber == Device.SerialNumber)
            {
                // A non-zero angle creates a new measurement. An angle of exactly 0 is handled as
                // a door-closed update of the measurement saved in lastSpeedMeasurementId.
                if (AngleValue != 0)
                {
                    Console.WriteLine("measurement Lock Start");

                    lock (EZDevice.measurementLock)
                    {
                        Measurement measure = new Measurement(AngleValue, HighestUnclosed, LowestClosedValue,
                                                            AverageGapValue, MeasurementType.Angle, new EZSimpleDevice(ref Device), Device.Location, new CompleteMeasurement().Id
                                                            , Device.Leds,null, Device.RadiusofCurvature);
                        measure.Model =  Device.CurrentModel;

                        Device.lastSpeedMeasurementId = measure.Id;
                        Device.AddMeasurement(measure);
                        Device.OnMeasurement(this, new MeasurementEventArgs(measure, "New", new EZSimpleDevice(ref Device)));


                        // The primary display shows the gap average rather than the angle.
                        Device.DisplayValueOne = AverageGapValue;
                        Device.MostRecentMeas = measure;


                    }
                    Console.WriteLine("measurement Lock End");
                }
                else
                {
                    //Door has closed, take the last measurement and update it
                    Measurement meas = (Measurement)Device.Measurements.LastOrDefault(m => m.Id == Device.lastSpeedMeasurementId);
                    // The door-closed update copies the raw shorts without the 168.6 or 9999
                    // special cases used in the joule parser.
                    OnUiThread(delegate
                    {
                        if (meas == null)
                            return;
                        meas.RawAverageValue = AverageGapValue;

                        meas.RawHighestUnclosedValue = HighestUnclosed;
                        meas.RawLowestClosedValue = LowestClosedValue;

                        meas.Leds = Device.Leds;

                        meas.IsClosed = true;
                        Device.OnMeasurement(this, new MeasurementEventArgs(meas, "DoorClosed", new EZSimpleDevice(ref Device)));
                        Device.DoorClosed = true;
                    });
                    Device.DoorClosed = false;
                }
                // This runs on both branches and outside the lock. Every non-zero gap average
                // replaces MeasThatMatters with a new Measurement that carries the gap average in
                // two of its constructor arguments.
                if (AverageGapValue != 0)
                {
                    Device.MeasThatMatters = new Measurement(AverageGapValue, MeasurementType.Angle, new EZSimpleDevice(ref Device), Device.Location
                                                            , new CompleteMeasurement().Id, AverageGapValue, Device.Leds, null, Device.RadiusofCurvature);
                    Device.MeasThatMatters.Model = Device.CurrentModel;
                }

            }
            Device.IsCurrentlyMeasuring = false;

            string meassssage = "~~~ Received Measurement ~~~ " + Environment.NewLine;
            meassssage += $"   Selected Door: {GroupByte}" + Environment.NewLine;
            meassssage += $"   This Measurement Value: {AngleValue}" + Environment.NewLine;
            meassssage += $"   Highest Unclosed: {HighestUnclosed}" + Environment.NewLine;
            meassssage += $"   Lowest Closed: {LowestClosedValue}" + Environment.NewLine;
            meassssage += $"   Gap Average: {AverageGapValue}" + Environment.NewLine;
            meassssage += $"   LED: {LED}" + Environment.NewLine;
            meassssage += $"   Measurement Number: {MeasurementCount}" + Environment.NewLine;
            meassssage += $"~~~ END MEASUREMENT ~~~" + Environment.NewLine;
            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.MeasurementMessage, meassssage != null ? meassssage : "", message.DataBytes);
            Console.WriteLine(" Measurement " + meassssage);
            Console.WriteLine("Action Completed");
        }

        /// <summary>
        /// There is no mode check. Four floats sit 6 bytes apart at offsets 6, 12, 18 and 24,
        /// followed by shorts at 30 and 34. The window radius and radius of curvature come from the
        /// device, not from the message.
        /// </summary>
        public void ParseWindowVibration(EssentialMessage message, EZDevice Device)
        {

            Console.WriteLine("Action Started ParseWindowVibration");

            string SerialNumber = message.SerialNumber;
            int GroupByte = message.DataBytes[3];
            float DisplayValue = BitConverter.ToSingle(message.DataBytes, 6);

            float WindowDisplacement = BitConverter.ToSingle(message.DataBytes, 12);
            float OpeningSpeed = BitConverter.ToSingle(message.DataBytes, 18);
            float NominalValue = BitConverter.ToSingle(message.DataBytes, 24);

            short LED = BitConverter.ToInt16(message.DataBytes, 30);
            short MeasurementCount = BitConverter.ToInt16(message.DataBytes, 34);
            double WindowRadius = Device.WindowRadius;
            double RadiusofCurvature = Device.RadiusofCurvature;
            switch (LED)
            {
                // Unlike the other switches, a code of 0 also clears the LEDs.
                case 0:
                case 1000:
                    Device.Leds = LedState.None;
                    break;
                case 1:
                case 1001:
                    Device.Leds = LedState.Green;
                    break;
                case 10:
                case 1010:
                    Device.Leds = LedState.Yellow;
                    break;
                case 100:
                case 1100:
                    Device.Leds = LedState.Red;
                    break;
                case 111:
                case 1111:
                    Device.Leds = LedState.All;
                    break;
            }

            if (SerialNumber == Device.SerialNumber)
            {
           
                Console.WriteLine("measurement Lock Start");

                lock (EZDevice.measurementLock)
                {
                    // The final false argument is passed straight into the Measurement
                    // constructor, and its meaning is defined there.
                    Measurement measure = new Measurement(DisplayValue, WindowDisplacement,
                                                        OpeningSpeed, NominalValue, MeasurementType.WindowDisplacement, WindowRadius, RadiusofCurvature
                                                        , new EZSimpleDevice(ref Device), Device.Location
                                                        , new CompleteMeasurement().Id
                                                        , Device.Leds, false);
                    // The measurement is marked closed as soon as it is created, so no separate
                    // door-closed message is expected for this type.
                    measure.IsClosed = true;
                    measure.Model = Device.CurrentModel;

                    Device.lastSpeedMeasurementId = measure.Id;
                    Device.AddMeasurement(measure);
                    Device.OnMeasurement(this, new MeasurementEventArgs(measure, "New", new EZSimpleDevice(ref Device)));
                    Device.MostRecentMeas = measure;


                }
                Console.WriteLine("measurement Lock End");
            }
            Device.IsCurrentlyMeasuring = false;

            string meassssage = "~~~ Received Measurement ~~~ " + Environment.NewLine;
            meassssage += $"   Selected Door: {GroupByte}" + Environment.NewLine;
            meassssage += $"   Display Value: {DisplayValue}" + Environment.NewLine;
            meassssage += $"   Window Displacement: {WindowDisplacement}" + Environment.NewLine;
            meassssage += $"   Opening Speed: {OpeningSpeed}" + Environment.NewLine;
            meassssage += $"   Nominal Value: {NominalValue}" + Environment.NewLine;
            meassssage += $"   Window Radius: {WindowRadius}" + Environment.NewLine;
            meassssage += $"   LED: {LED}" + Environment.NewLine;
            meassssage += $"   Measurement Number: {MeasurementCount}" + Environment.NewLine;
            meassssage += $"~~~ END MEASUREMENT ~~~" + Environment.NewLine;

            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.MeasurementMessage, meassssage != null ? meassssage : "", message.DataBytes);
            Console.WriteLine(" Measurement " + meassssage);
            Console.WriteLine("Action Completed");
        }




        /// <summary>
        /// There is no mode check and no serial number check, so the payload is always stored on
        /// the device that was passed in. Byte 1 equal to 0x46 marks a completed run.
        /// </summary>
        public void ParseWindowVibrationMeasurement(EssentialMessage message, EZDevice device)
        {
            Console.WriteLine("Action Started ParseWindowVibrationMeasurement");

            bool isComplete = message.DataBytes[1] == 0x46;
            // The five floats are read at offsets 4, 8, 16, 20 and 12. The reaction force comes
            // from offset 12 even though it is read last.
            float osilationValue = BitConverter.ToSingle(message.DataBytes, 4);
            float currentShakeValue = BitConverter.ToSingle(message.DataBytes, 8);
            float currentSpeedValue = BitConverter.ToSingle(message.DataBytes, 16);
            float currentNominalShakeValue = BitConverter.ToSingle(message.DataBytes, 20);
            float currentReactionForce = BitConverter.ToSingle(message.DataBytes, 12);
            Verdict verdict = Verdict.None;
            Evaluation evaluation = Evaluation.Continue;
            // The LEDs are reset before the status byte is examined, so an incomplete run, or a
            // status value outside 0–4, ends with no LEDs, no verdict and Continue.
            device.Leds = LedState.None;

            if(isComplete)
            {
                // The status byte at offset 24 is only examined for completed runs. Values 0, 1
                // and 2 give Red/Failed, Yellow/Passed and Green/Passed, all with Complete. Value
                // 3 clears everything and keeps Continue. Value 4 gives Yellow with Incomplete and
                // no verdict.
                switch (message.DataBytes[24])
                {
                    //all red
                    //failed
                    //cs
                    case 0:
                        device.Leds = LedState.Red;
                        verdict = Verdict.Failed;
                        evaluation = Evaluation.Complete;
                        break;
                    //all yellow
                    //passed
                    //cs
                    case 1:
                        device.Leds = LedState.Yellow;
                        verdict = Verdict.Passed;
                        evaluation = Evaluation.Complete;
                        break;
                    //all green
                    //passed
                    //cs
                    case 2:
                        device.Leds = LedState.Green;
                        verdict = Verdict.Passed;
                        evaluation = Evaluation.Complete;
                        break;
                    //nothing
                    //cs
                    case 3:
                        device.Leds = LedState.None;
                        verdict = Verdict.None;
                        evaluation = Evaluation.Continue;
                        break;
                    //yellow
                    //no condition
                    //cont
                    case 4:
                        device.Leds = LedState.Yellow;
                        evaluation = Evaluation.Incomplete;
                        verdict = Verdict.None;
                        break;
                }
            }


            Console.WriteLine("measurement Lock Start");

            Measurement measure;

            lock (EZDevice.measurementLock)
            {
                // The factory receives the device itself rather than an EZSimpleDevice, and the
                // event below reuses the measurement's Device property.
                measure = Measurement.WindowVibration(
                        currentReactionForce,
                        currentShakeValue,
                        currentSpeedValue,
                        currentNominalShakeValue,
                        osilationValue,
                        isComplete,
                        evaluation,
                        verdict,
                        device);

                measure.IsClosed = true;
                measure.Model = device.CurrentModel;

                device.lastSpeedMeasurementId = measure.Id;
                device.AddMeasurement(measure);
                device.OnMeasurement(this, new MeasurementEventArgs(measure, "New", measure.Device));
                device.MostRecentMeas = measure;


            }
            Console.WriteLine("measurement Lock End");
            device.IsCurrentlyMeasuring = false;

            // The log labels do not follow the read order. The first line prints the reaction
            // force and the second prints the value from offset 8.
            string meassssage = "~~~ Received Window Vibration Measurement ~~~ " + Environment.NewLine;
            meassssage += $"   Current Shake Value: {currentReactionForce}" + Environment.NewLine;
            meassssage += $"   Current Normalized Shake Value: {currentShakeValue}" + Environment.NewLine;
            meassssage += $"   Current Speed Value: {currentSpeedValue}" + Environment.NewLine;
            meassssage += $"   Current Nominal Shake Value: {currentNominalShakeValue}" + Environment.NewLine;
            meassssage += $"   Final Shake Value: {osilationValue}" + Environment.NewLine;
            meassssage += $"~~~ END MEASUREMENT ~~~" + Environment.NewLine;

            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.MeasurementMessage, meassssage != null ? meassssage : "", message.DataBytes);
            Console.WriteLine(" Measurement " + meassssage);
            Console.WriteLine("Action Completed");
        }


        /// <summary>
        /// There is no serial number check. A point index byte at offset 4 is followed by three
        /// floats at unaligned offsets 5, 9 and 13.
        /// </summary>
        public void ParseWindowPenetrationMeasurement(EssentialMessage message, EZDevice device) 
        {

            Console.WriteLine("Action Started ParseWindowPenetrationMeasurement");

            byte pointIndex = message.DataBytes[4];
            float leftPenetration= BitConverter.ToSingle(message.DataBytes, 5);
            float rightPenetration = BitConverter.ToSingle(message.DataBytes, 9);
            float average= BitConverter.ToSingle(message.DataBytes, 13);
            Verdict verdict = Verdict.None;
            Evaluation evaluation = Evaluation.Continue;
            device.Leds = LedState.None;
            // Unlike the vibration parser, the status byte at offset 17 is evaluated on every
            // message. Its values 0–4 map the same way, and any other value leaves None, None and
            // Continue.
            switch (message.DataBytes[17])
            {
                //all red
                //failed
                //cs
                case 0:
                    device.Leds = LedState.Red;
                    verdict = Verdict.Failed;
                    evaluation = Evaluation.Complete;
                    break;
                //all yellow
                //passed
                //cs
                case 1:
                    device.Leds = LedState.Yellow;
                    verdict = Verdict.Passed;
                    evaluation = Evaluation.Complete;
                    break;
                //all green
                //passed
                //cs
                case 2:
                    device.Leds = LedState.Green;
                    verdict = Verdict.Passed;
                    evaluation = Evaluation.Complete;
                    break;
                //nothing
                //cs
                case 3:
                    device.Leds = LedState.None;
                    verdict = Verdict.None;
                    evaluation = Evaluation.Continue;
                    break;
                //yellow
                //no condition
                //cont
                case 4:
                    device.Leds = LedState.Yellow;
                    evaluation = Evaluation.Incomplete;
                    verdict = Verdict.None;
                    break;
            }

            Console.WriteLine("measurement Lock Start");

            lock (EZDevice.measurementLock)
            {
                Measurement measure = Measurement.WindowPenetration(
                        pointIndex,
                        leftPenetration,
                        rightPenetration,
                        average,
                        evaluation,
                        verdict,
                        device);

                // This parser sets neither the measurement's Model nor lastSpeedMeasurementId, so
                // a later door-closed message still targets the Id saved by an earlier parser.
                measure.IsClosed = true;
                device.AddMeasurement(measure);
                device.OnMeasurement(this, new MeasurementEventArgs(measure, "New", measure.Device));
                device.MostRecentMeas = measure;
            }
            Console.WriteLine("measurement Lock End");
            device.IsCurrentlyMeasuring = false;

            string meassssage = "~~~ Received Measurement ~~~ " + Environment.NewLine;
            meassssage += $"   This Measurement Point Number Value: {pointIndex}" + Environment.NewLine;
            meassssage += $"   This Measurement Left Penetration Value: {leftPenetration}" + Environment.NewLine;
            meassssage += $"   This Measurement Right Penetration Value: {rightPenetration}" + Environment.NewLine;
            meassssage += $"   This Measurement Average Penetration Value: {average}" + Environment.NewLine;
            meassssage += $"~~~ END MEASUREMENT ~~~" + Environment.NewLine;

            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.MeasurementMessage, meassssage != null ? meassssage : "", message.DataBytes);
            Console.WriteLine(" Measurement " + meassssage);
            Console.WriteLine("Action Completed");

        }

        /// <summary>
        /// The payload needs at least 2407 bytes. It holds 1200 big-endian 16-bit samples in bytes
        /// 3 through 2402, followed by a 4-byte big-endian checksum.
        /// </summary>
        public void ParseForceCurveData(EssentialMessage message, EZDevice Device)
        {
            Console.WriteLine("Action Started ParseForceCurveData");

            string SerialNumber = message.SerialNumber;
            // The checksum bytes are written in reverse order so that BitConverter on a
            // little-endian machine reads byte 2403 as the most significant. For example, 00 00 01
            // 2C gives 300.
            byte[] byteChecksum = new byte[4] { 0x00, 0x00, 0x00, message.DataBytes[2403] };
            byteChecksum[2] = message.DataBytes[2404];
            byteChecksum[1] = message.DataBytes[2405];
            byteChecksum[0] = message.DataBytes[2406];
            // The checksum is decoded before the serial number check, so a payload that is too
            // short throws even when it belongs to another device.
            int checkSum = BitConverter.ToInt32(byteChecksum, 0);
            int[] Data = new int[1200];
            int totalData = 0;
            for (int i = 0; i < 1200; i++)
            {
                int index = 3 + (i * 2);
                // The two bytes are swapped before conversion, so 0x01 0x2C at index and index+1
                // gives 300.
                int val = BitConverter.ToInt16(new byte[2] { message.DataBytes[index + 1], message.DataBytes[index] }, 0);
                // The sum is only logged next to the checksum. The two are never compared, and the
                // samples are stored either way.
                totalData += val;
                Data[i] = val;
            }

            ObservableCollection<CurveData> curveData = new ObservableCollection<CurveData>();
            if (SerialNumber == Device.SerialNumber)
            {
                Console.WriteLine("measurement Lock Start");
                lock (EZDevice.measurementLock)
                {
                    int count = 0;
                    // Each sample's time is its position divided by the sample rate. At 100 Hz,
                    // sample 5 gets 0.05 s. A rate of 0 makes 1/fs infinite, so the first time is
                    // NaN and every later time is infinity.
                    double fs = Device.SampleRate;
                    foreach (int item in Data)
                    {
                        // Every point gets an Id from a newly created CompleteMeasurement and a
                        // name from a newly created EZSimpleDevice. RawValue and ActualValue
                        // receive the same number.
                        curveData.Add(new CurveData()
                        {
                            Id = new CompleteMeasurement().Id,
                            RawValue = item,
                            ActualValue = item,
                            Time = count * (1.0 / fs),
                            DeviceName = new EZSimpleDevice(ref Device).Name.ToString(),
                            Type = CurveType.Force
                        });
                        count++;
                    }
                    // The previous curve moves to LastCurveData before the new one replaces it, so
                    // exactly one earlier curve is kept.
                    Device.LastCurveData = Device.CurveData;
                    Device.CurveData = curveData;
                    Device.OnDataDownloaded(this, new DownloadDataEventArgs(curveData, DateTime.Now, "ParseForceCurveData", new EZSimpleDevice(ref Device)));
                }
            }
            string msg = "~~~ Force Curve Data Measurement ~~~ " + Environment.NewLine;
            msg += $"   CheckSum: {checkSum}" + Environment.NewLine;
            msg += $"   Total: {totalData}" + Environment.NewLine;
            msg += $"~~~ END MEASUREMENT ~~~" + Environment.NewLine;
            // Only the first 20 raw bytes are logged, not the full payload.
            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.CurveMeasurementMessage, (msg != null ? msg : ""),
                message.DataBytes.Take(20).ToArray());
            Console.WriteLine(" Measurement " + msg);
            Console.WriteLine("Action Completed");
        }

        /// <summary>
        /// This is the same layout and flow as the force parser: 1200 big-endian samples at bytes
        /// 3–2402, a checksum at 2403–2406 and the same time base. Only the curve type and the log
        /// labels differ.
        /// </summary>
        public void ParseGyroCurveData(EssentialMessage message, EZDevice Device)
        {
            Console.WriteLine("Action Started ParseGyroCurveData");

            string SerialNumber = message.SerialNumber;
            byte[] byteChecksum = new byte[4] { 0x00, 0x00, 0x00, message.DataBytes[2403] };
            byteChecksum[2] = message.DataBytes[2404];
            byteChecksum[1] = message.DataBytes[2405];
            byteChecksum[0] = message.DataBytes[2406];
            int checkSum = BitConverter.ToInt32(byteChecksum, 0);
            int[] Data = new int[1200];
            int totalData = 0;
            for (int i = 0; i < 1200; i++)
            {
                int index = 3 + (i * 2);
                int val = BitConverter.ToInt16(new byte[2] { message.DataBytes[index + 1], message.DataBytes[index] }, 0);
                totalData += val;
                Data[i] = val;
            }

            ObservableCollection<CurveData> curveData = new ObservableCollection<CurveData>();
            if (SerialNumber == Device.SerialNumber)
            {
                Console.WriteLine("measurement Lock Start");
                lock (EZDevice.measurementLock)
                {
                    int count = 0;
                    double fs = Device.SampleRate;
                    foreach (int item in Data)
                    {
                        curveData.Add(new CurveData()
                        {
                            Id = new CompleteMeasurement().Id,
                            RawValue = item,
                            ActualValue = item,
                            Time = count * (1.0 / fs),
                            DeviceName = new EZSimpleDevice(ref Device).Name.ToString(),
                            Type = CurveType.Gyro
                        });
                        count++;
                    }
                    Device.LastCurveData = Device.CurveData;
                    Device.CurveData = curveData;
                    Device.OnDataDownloaded(this, new DownloadDataEventArgs(curveData, DateTime.Now, "ParseGyroCurveData", new EZSimpleDevice(ref Device)));
                }
            }
            string msg = "~~~ Gyro Curve Data Measurement ~~~ " + Environment.NewLine;
            msg += $"   CheckSum: {checkSum}" + Environment.NewLine;
            msg += $"   Total: {totalData}" + Environment.NewLine;
            msg += $"~~~ END MEASUREMENT ~~~" + Environment.NewLine;
            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.CurveMeasurementMessage, (msg != null ? msg : ""),
                message.DataBytes.Take(20).ToArray());
            Console.WriteLine(" Measurement " + msg);
            Console.WriteLine("Action Completed");
        }
        /// <summary>
        /// The payload needs at least 8007 bytes. It holds 4000 big-endian samples in bytes 3
        /// through 8002, followed by an unsigned 4-byte big-endian checksum in bytes 8003 through
        /// 8006.
        /// </summary>
        public void ParsePressureCurveData(EssentialMessage message, EZDevice Device)
        {
            Console.WriteLine("Action Started ParsePressureCurveData");

            string SerialNumber = message.SerialNumber;
            byte[] byteChecksum = new byte[4] { 0x00, 0x00, 0x00, message.DataBytes[8003] };
            byteChecksum[2] = message.DataBytes[8004];
            byteChecksum[1] = message.DataBytes[8005];
            byteChecksum[0] = message.DataBytes[8006];
            // The checksum is unsigned and scaled by 100 to match the samples. 0x000004D2 gives
            // 1234, which becomes 12.34.
            double checkSum = BitConverter.ToUInt32(byteChecksum, 0) / 100.0;
            double[] Data = new double[4000];
            double totalData = 0;
            for (int i = 0; i < 4000; i++)
            {
                int index = 3 + (i * 2);
                // Each sample is divided by 100, so 0x04 0xD2 becomes 12.34.
                double val = BitConverter.ToInt16(new byte[2] { message.DataBytes[index + 1], message.DataBytes[index] }, 0) / 100.0;
                totalData += val;
                Data[i] = val;
            }

            ObservableCollection<CurveData> curveData = new ObservableCollection<CurveData>();
            if (SerialNumber == Device.SerialNumber)
            {
                Console.WriteLine("measurement Lock Start");
                // The counter and the sample rate are read before the lock is taken. The rest of
                // the sequence matches the force parser.
                int count = 0;
                double fs = Device.SampleRate;
                lock (EZDevice.measurementLock)
                {
                    foreach (double item in Data)
                    {
                        curveData.Add(new CurveData()
                        {
                            Id = new CompleteMeasurement().Id,
                            RawValue = item,
                            ActualValue = item,
                            Time = count * (1.0 / fs),
                            DeviceName = new EZSimpleDevice(ref Device).Name.ToString(),
                            Type = CurveType.Pressure
                        });
                        count++;
                    }

                    Device.LastCurveData = Device.CurveData;
                    Device.CurveData = curveData;
                    Device.OnDataDownloaded(this, new DownloadDataEventArgs(curveData, DateTime.Now, "ParsePressureCurveData", new EZSimpleDevice(ref Device)));
                }
            }
            string msg = "~~~ Pressure Curve Data Measurement ~~~ " + Environment.NewLine;
            msg += $"   Count: {Data.Count()}" + Environment.NewLine;
            msg += $"   CheckSum: {Math.Round(checkSum, 2)}" + Environment.NewLine;
            msg += $"   Total: {Math.Round(totalData, 2)}" + Environment.NewLine;
            // A mismatch after rounding both values to two decimals only adds a warning line to
            // the log. The curve has already been stored and the event has already been raised.
            if (Math.Round(checkSum, 2) != Math.Round(totalData, 2))
                msg += $"      Checksum DOES NOT MATCH" + Environment.NewLine;
            msg += $"~~~ END MEASUREMENT ~~~" + Environment.NewLine;
            Log.EZLogger.LogIt(Log.EZLogger.EZLoggerTypes.CurveMeasurementMessage, (msg != null ? msg : ""),
                message.DataBytes.Take(20).ToArray());
            Console.WriteLine(" Measurement " + msg);
            Console.WriteLine("Action Completed");
        }
    }
}
