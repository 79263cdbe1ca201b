/*
 * Decodes binary measurement packets and records each one on a device. ParsePodMeasurement reads
 * the first two bytes as an ASCII code and picks a handler. The Parse methods read values at byte
 * offsets, decide from the code's second character whether the packet is V-series, and for
 * V-series packets usually turn a status byte into LED colour, verdict and evaluation. Each Parse
 * method then builds a Measurement under the static EZDevice.measurementLock, stores it on the
 * device as the latest and in its collection, raises OnMeasurement, clears IsCurrentlyMeasuring
 * and logs a text summary with the raw bytes. The alignment path instead takes already decoded
 * values and uses small static helpers to build the measurement and its text.
 */
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CalvoMex.EZAnything.Data.MessageRouters
{
	public partial class CommandRouterV55 : CommandRouterBase
	{
		/// <summary>
		/// Handlers get the whole packet, code included, so their offsets count from the code's
		/// first byte; bytes 2 and 3 are read by none of the Parse methods here. A code that
		/// matches no case is dropped without a log or any change to the device. Each pair of codes
		/// goes to one handler, which tells the two apart by the second byte: "FF" and "FC" both
		/// reach ParseForceMeasurement, which treats only "FF" as V-series.
		/// </summary>
		public void ParsePodMeasurement(EssentialMessage message, EZDevice device)
		{
			Console.WriteLine("Action Started ParsePodMeasurement");
			// A packet shorter than two bytes makes GetString throw before any case is tried.
			switch (Encoding.ASCII.GetString(message.DataBytes, 0, 2))
			{
				// For these three pairs the bytes are first wrapped in a decoded object, and the
				// handler reads its values from that object rather than from offsets.
				case "AF" or "AL": OnAlignmentPacket(new DecodedAlignment(message.DataBytes), device); break;
				case "VF" or "VC": OnSpringPositionPacket(new DecodedSpringPosition(message.DataBytes), device); break;
				case "OF" or "OV": OnOverslamPacket(new DecodedOverslam(message.DataBytes), device); break;
				case "FF" or "FC":
					ParseForceMeasurement(message, device);
					break;
				case "DF" or "DA":
					ParseDoorAngleMeasurement(message, device);
					break;
				case "HF" or "HG":
					ParseHingetipMeasurement(message, device);
					break;
				case "FN" or "FR":
					ParseFrictionMeasurement(message, device);
					break;
				case "PF" or "PC":
					ParsePressureMeasurement(message, device);
					break;
				case "EF" or "ED" or "EC":
					ParseEnergyMeasurement(message, device);
					break;
				case "SA" or "SD" or "SC":
					ParseClosingSpeedMeasurement(message, device);
					break;
				case "SF" or "SR":
					ParseSpringMeasurement(message, device);
					break;
				case "UF" or "UC":
					ParsePushMeasurement(message, device);
					break;
				case "WS":
					ParseWindowPenetrationMeasurement(message, device);
					break;
				case "WF" or "WC":
					ParseWindowVibrationMeasurement(message, device);
					break;
			}
		}

		/// <summary>
		/// Layout: floats at 4, 8, 12, 16 and 20 hold the current, maximum, minimum, median and
		/// average values. A V-series packet then has its status byte at 24 and X, Y, Z at 25, 29
		/// and 33; any other packet has X, Y, Z at 24, 28 and 32. All packets need at least 24
		/// bytes for the first five reads.
		/// </summary>
		public void ParseForceMeasurement(EssentialMessage message, EZDevice device)
		{
			Console.WriteLine("Action Started ParseForceMeasurement");

			bool vSeries = message.DataBytes[1] == 0x46; // For V-Series, 'F', For P6, 'A'
			// BitConverter reads in the host's byte order, so these offsets only give sensible
			// floats when the sender's layout matches the machine's.
			float thisMeasurement = BitConverter.ToSingle(message.DataBytes, 4);
			float maximumForceValue = BitConverter.ToSingle(message.DataBytes, 8);
			float minimumForceValue = BitConverter.ToSingle(message.DataBytes, 12);
			float medianForceValue = BitConverter.ToSingle(message.DataBytes, 16);
			float avgForceValue = BitConverter.ToSingle(message.DataBytes, 20);
			// NaN marks axes the packet did not carry; it reaches the Measurement factory and the
			// log unchanged.
			float forceX = float.NaN;
			float forceY = float.NaN;
			float forceZ = float.NaN;
			Verdict verdict = Verdict.None;
			Evaluation evaluation = Evaluation.Continue;

			// A V-series packet needs 37 bytes for the axes (status at 24, X at 25-28, Y at 29-32,
			// Z at 33-36); any other packet needs 36 (X at 24-27, Z at 32-35). Shorter packets
			// keep NaN for all three axes.
			if (vSeries && message.DataBytes.Length >= (24 + 4 + 4 + 4 + 1))
			{
				forceX = BitConverter.ToSingle(message.DataBytes, 24 + 1);
				forceY = BitConverter.ToSingle(message.DataBytes, 24 + 4 + 1);
				forceZ = BitConverter.ToSingle(message.DataBytes, 24 + 4 + 4 + 1);
			}
			else if (message.DataBytes.Length >= (24 + 4 + 4 + 4))
			{
				forceX = BitConverter.ToSingle(message.DataBytes, 24);
				forceY = BitConverter.ToSingle(message.DataBytes, 24 + 4);
				forceZ = BitConverter.ToSingle(message.DataBytes, 24 + 4 + 4);
			}

			if (vSeries)
			{
				// Byte 24 is read whenever the packet is V-series, even if it was too short for
				// the axes, so a V-series packet must be at least 25 bytes long. 0 fails with red,
				// 1 and 2 pass with yellow and green, 3 means no verdict yet, 4 is incomplete with
				// yellow. Any other value keeps Verdict.None and Evaluation.Continue, and because
				// this path never resets Leds first, the device's LEDs stay as they were.
				switch (message.DataBytes[24])
				{
					case 0: device.Leds = LedState.Red; verdict = Verdict.Failed; evaluation = Evaluation.Complete; break;
					case 1: device.Leds = LedState.Yellow; verdict = Verdict.Passed; evaluation = Evaluation.Complete; break;
					case 2: device.Leds = LedState.Green; verdict = Verdict.Passed; evaluation = Evaluation.Complete; break;
					case 3: device.Leds = LedState.None; verdict = Verdict.None; evaluation = Evaluation.Continue; break;
					case 4: device.Leds = LedState.Yellow; evaluation = Evaluation.Incomplete; verdict = Verdict.None; break;
				}
			}
			else
			{
				// Non-V-series packets carry no status byte, so the LEDs are cleared and the
				// verdict stays None with Continue.
				device.Leds = LedState.None;
			}

			Console.WriteLine("measurement Lock Start");
			// The lock is a static on EZDevice, so building, storing and announcing a measurement
			// is serialized across all devices, not per device, and OnMeasurement is called while
			// the lock is still held.
			lock (EZDevice.measurementLock)
			{
				// The factory takes the average before the median, the reverse of their order in
				// the packet (median at 16, average at 20).
				var measurement = Measurement.Force(
					forceX, forceY, forceZ, thisMeasurement, maximumForceValue, minimumForceValue, avgForceValue, medianForceValue, vSeries, evaluation, verdict, device
				);

				// Every handler in this file writes lastSpeedMeasurementId, whatever the
				// measurement type.
				device.lastSpeedMeasurementId = measurement.Id;

				// Here MostRecentMeas is set before the measurement is added and announced; the
				// other handlers assign it only after OnMeasurement has been called.
				device.MostRecentMeas = measurement;

				device.AddMeasurement(measurement);
				device.OnMeasurement(this, new MeasurementEventArgs(measurement, "New", measurement.Device));
			}
			Console.WriteLine("measurement Lock End");


			// Cleared only after the lock is released, so the flag drops once the measurement is
			// stored and announced.
			device.IsCurrentlyMeasuring = false;

			// Missing axes print as NaN in this text.
			string consoleString = "~~~ Received Measurement ~~~ " + Environment.NewLine;
			consoleString += $"   This Measurement Value: {thisMeasurement}" + Environment.NewLine;
			consoleString += $"   Highest Force Value: {maximumForceValue}" + Environment.NewLine;
			consoleString += $"   Lowest Force Value: {minimumForceValue}" + Environment.NewLine;
			consoleString += $"   Median Force Value: {medianForceValue}" + Environment.NewLine;
			consoleString += $"   Average Value: {avgForceValue}" + Environment.NewLine;
			consoleString += $"   Force X: {forceX}" + Environment.NewLine;
			consoleString += $"   Force Y: {forceY}" + Environment.NewLine;
			consoleString += $"   Force Z: {forceZ}" + Environment.NewLine;
			consoleString += "~~~ END MEASUREMENT ~~~" + Environment.NewLine;

			// The raw packet bytes go to the logger together with the text.
			EZLogger.LogIt(EZLogger.EZLoggerTypes.MeasurementMessage, consoleString ?? "", message.DataBytes);
			Console.WriteLine(" Measurement " + consoleString);
			Console.WriteLine("Action Completed");
		}


		/// <summary>
		/// Same layout, offsets, length checks and status mapping as ParseForceMeasurement,
		/// including unchanged LEDs for an unknown V-series status byte; only the Measurement.Push
		/// factory differs. "UF" is the V-series code and "UC" the other.
		/// </summary>
		public void ParsePushMeasurement(EssentialMessage message, EZDevice device)
		{
			Console.WriteLine("Action Started ParsePushMeasurement");
			
			bool vSeries = message.DataBytes[1] == 0x46; // For V-Series, 'F', For P6, 'A'
			float thisMeasurement = BitConverter.ToSingle(message.DataBytes, 4);
			float maximumForceValue = BitConverter.ToSingle(message.DataBytes, 8);
			float minimumForceValue = BitConverter.ToSingle(message.DataBytes, 12);
			float medianForceValue = BitConverter.ToSingle(message.DataBytes, 16);
			float avgForceValue = BitConverter.ToSingle(message.DataBytes, 20);
			float forceX = float.NaN;
			float forceY = float.NaN;
			float forceZ = float.NaN;
			Verdict verdict = Verdict.None;
			Evaluation evaluation = Evaluation.Continue;

			if (vSeries && message.DataBytes.Length >= (24 + 4 + 4 + 4 + 1))
			{
				forceX = BitConverter.ToSingle(message.DataBytes, 24 + 1);
				forceY = BitConverter.ToSingle(message.DataBytes, 24 + 4 + 1);
				forceZ = BitConverter.ToSingle(message.DataBytes, 24 + 4 + 4 + 1);
			}
			else if (message.DataBytes.Length >= (24 + 4 + 4 + 4))
			{
				forceX = BitConverter.ToSingle(message.DataBytes, 24);
				forceY = BitConverter.ToSingle(message.DataBytes, 24 + 4);
				forceZ = BitConverter.ToSingle(message.DataBytes, 24 + 4 + 4);
			}

			if (vSeries)
			{
				switch (message.DataBytes[24])
				{
					case 0: device.Leds = LedState.Red; verdict = Verdict.Failed; evaluation = Evaluation.Complete; break;
					case 1: device.Leds = LedState.Yellow; verdict = Verdict.Passed; evaluation = Evaluation.Complete; break;
					case 2: device.Leds = LedState.Green; verdict = Verdict.Passed; evaluation = Evaluation.Complete; break;
					case 3: device.Leds = LedState.None; verdict = Verdict.None; evaluation = Evaluation.Continue; break;
					case 4: device.Leds = LedState.Yellow; evaluation = Evaluation.Incomplete; verdict = Verdict.None; break;
				}
			}
			else
			{
				device.Leds = LedState.None;
			}

			Console.WriteLine("measurement Lock Start");
			lock (EZDevice.measurementLock)
			{
				// As in the force handler, the average is passed before the median.
				var measurement = Measurement.Push(
					forceX, forceY, forceZ, thisMeasurement, maximumForceValue, minimumForceValue, avgForceValue, medianForceValue,
					vSeries, evaluation, verdict, device
				);

				device.lastSpeedMeasurementId = measurement.Id;
				device.MostRecentMeas = measurement;

				device.AddMeasurement(measurement);
				device.OnMeasurement(this, new MeasurementEventArgs(measurement, "New", measurement.Device));
			}
			Console.WriteLine("measurement Lock End");


			device.IsCurrentlyMeasuring = false;

			string consoleString = "~~~ Received Measurement ~~~ " + Environment.NewLine;
			consoleString += $"   This Measurement Value: {thisMeasurement}" + Environment.NewLine;
			consoleString += $"   Highest Force Value: {maximumForceValue}" + Environment.NewLine;
			consoleString += $"   Lowest Force Value: {minimumForceValue}" + Environment.NewLine;
			consoleString += $"   Median Force Value: {medianForceValue}" + Environment.NewLine;
			consoleString += $"   Average Value: {avgForceValue}" + Environment.NewLine;
			consoleString += $"   Force X: {forceX}" + Environment.NewLine;
			consoleString += $"   Force Y: {forceY}" + Environment.NewLine;
			consoleString += $"   Force Z: {forceZ}" + Environment.NewLine;
			consoleString += "~~~ END MEASUREMENT ~~~" + Environment.NewLine;

			EZLogger.LogIt(EZLogger.EZLoggerTypes.MeasurementMessage, consoleString ?? "", message.DataBytes);
			Console.WriteLine(" Measurement " + consoleString);
			Console.WriteLine("Action Completed");
		}

		/// <summary>
		/// Layout: current angle float at 4, final angle float at 8, status byte at 12 for
		/// V-series, and a dynamic-capture flag at 13 that is read for every packet, so at least 14
		/// bytes are needed. ToBoolean treats any nonzero byte as true. "DF" is V-series, "DA" is
		/// not.
		/// </summary>
		public void ParseDoorAngleMeasurement(EssentialMessage message, EZDevice device)
		{
			Console.WriteLine("Action Started ParseDoorAngleMeasurement");

			bool vSeries = message.DataBytes[1] == 0x46; // For V-Series, 'F', For P6, 'A'
			float thisMeasurement = BitConverter.ToSingle(message.DataBytes, 4);
			float finalMeasurementValue = BitConverter.ToSingle(message.DataBytes, 8);
			bool isDynamicCapture = BitConverter.ToBoolean(message.DataBytes, 13);

			Verdict verdict = Verdict.None;
			Evaluation evaluation = Evaluation.Continue;
			// The LEDs are cleared first, so a non-V-series packet or a status byte above 4 leaves
			// them off rather than at their previous colour.
			device.Leds = LedState.None;

			if (vSeries)
			{
				switch (message.DataBytes[12])
				{
					case 0: device.Leds = LedState.Red; verdict = Verdict.Failed; evaluation = Evaluation.Complete; break;
					case 1: device.Leds = LedState.Yellow; verdict = Verdict.Passed; evaluation = Evaluation.Complete; break;
					case 2: device.Leds = LedState.Green; verdict = Verdict.Passed; evaluation = Evaluation.Complete; break;
					case 3: device.Leds = LedState.None; verdict = Verdict.None; evaluation = Evaluation.Continue; break;
					case 4: device.Leds = LedState.Yellow; evaluation = Evaluation.Incomplete; verdict = Verdict.None; break;
				}
			}
			

			Console.WriteLine("measurement Lock Start");
			lock (EZDevice.measurementLock)
			{
				var measurement = Measurement.DoorAngle(
					thisMeasurement, finalMeasurementValue, vSeries,
					isDynamicCapture, evaluation, verdict, device
				);
				device.lastSpeedMeasurementId = measurement.Id;
				device.AddMeasurement(measurement);
				device.OnMeasurement(this, new MeasurementEventArgs(measurement, "New", measurement.Device));
				// Assigned after OnMeasurement, so code run from that call still sees the previous
				// measurement in MostRecentMeas.
				device.MostRecentMeas = measurement;
			}
			Console.WriteLine("measurement Lock End");


			device.IsCurrentlyMeasuring = false;

			string consoleString = "~~~ Received Measurement ~~~ " + Environment.NewLine;
			consoleString += $"   This Measurement Value: {thisMeasurement}" + Environment.NewLine;
			consoleString += $"   Final Door Angle Value: {finalMeasurementValue}" + Environment.NewLine;
			consoleString += "~~~ END MEASUREMENT ~~~" + Environment.NewLine;

			EZLogger.LogIt(EZLogger.EZLoggerTypes.MeasurementMessage, consoleString ?? "", message.DataBytes);
			Console.WriteLine(" Measurement " + consoleString);
			Console.WriteLine("Action Completed");
		}

		/// <summary>
		/// Layout: current X and Y floats at 4 and 8, final X and Y at 12 and 16, status byte at 20
		/// for V-series and a dynamic-capture flag at 21 read for every packet, so at least 22
		/// bytes are needed. "HF" is V-series, "HG" is not.
		/// </summary>
		public void ParseHingetipMeasurement(EssentialMessage message, EZDevice device)
		{
			Console.WriteLine("Action Started ParseHingetipMeasurement");

			bool vSeries = message.DataBytes[1] == 0x46; // For V-Series, 'F', For P6, 'A'
			float x = BitConverter.ToSingle(message.DataBytes, 4);
			float y = BitConverter.ToSingle(message.DataBytes, 8);
			float finalX = BitConverter.ToSingle(message.DataBytes, 12);
			float finalY = BitConverter.ToSingle(message.DataBytes, 16);
			bool isDynamicCapture = BitConverter.ToBoolean(message.DataBytes, 21);
			Verdict verdict = Verdict.None;
			Evaluation evaluation = Evaluation.Continue;
			// Cleared up front for the same reason as in the door-angle handler: unknown status
			// bytes and non-V-series packets end with the LEDs off.
			device.Leds = LedState.None;

			if (vSeries)
			{
				switch (message.DataBytes[20])
				{
					case 0: device.Leds = LedState.Red; verdict = Verdict.Failed; evaluation = Evaluation.Complete; break;
					case 1: device.Leds = LedState.Yellow; verdict = Verdict.Passed; evaluation = Evaluation.Complete; break;
					case 2: device.Leds = LedState.Green; verdict = Verdict.Passed; evaluation = Evaluation.Complete; break;
					case 3: device.Leds = LedState.None; verdict = Verdict.None; evaluation = Evaluation.Continue; break;
					case 4: device.Leds = LedState.Yellow; evaluation = Evaluation.Incomplete; verdict = Verdict.None; break;
				}
			}

			Console.WriteLine("measurement Lock Start");
			lock (EZDevice.measurementLock)
			{
				var measurement = Measurement.HingeTip(
					x, y, finalX, finalY, vSeries,
					isDynamicCapture, evaluation, verdict, device
				);
				device.lastSpeedMeasurementId = measurement.Id;
				device.AddMeasurement(measurement);
				device.OnMeasurement(this, new MeasurementEventArgs(measurement, "New", measurement.Device));
				// As with door angle, MostRecentMeas changes only after the event call.
				device.MostRecentMeas = measurement;
			}
			Console.WriteLine("measurement Lock End");




			device.IsCurrentlyMeasuring = false;

			string consoleString = "~~~ Received Measurement ~~~ " + Environment.NewLine;
			consoleString += $"   This Measurement X Value: {x}" + Environment.NewLine;
			consoleString += $"   This Measurement Y Value: {y}" + Environment.NewLine;
			consoleString += $"   Final Measurement X Value: {finalX}" + Environment.NewLine;
			consoleString += $"   Final Measurement Y Value: {finalY}" + Environment.NewLine;
			consoleString += "~~~ END MEASUREMENT ~~~" + Environment.NewLine;

			EZLogger.LogIt(EZLogger.EZLoggerTypes.MeasurementMessage, consoleString ?? "", message.DataBytes);
			Console.WriteLine(" Measurement " + consoleString);
			Console.WriteLine("Action Completed");
		}

		/// <summary>
		/// Layout: seven floats at 4 through 28 (friction, normalized friction, speed, slope, low
		/// point, high point, final friction), status byte at 32 and a continuous flag at 33, so at
		/// least 34 bytes are needed. Unlike the other handlers, V-series is detected by 'N' as the
		/// second byte, so "FN" is V-series and "FR" is not.
		/// </summary>
		public void ParseFrictionMeasurement(EssentialMessage message, EZDevice device)
		{
			Console.WriteLine("Action Started ParseFrictionMeasurement");

			bool vSeries = message.DataBytes[1] == 0x4E; // For V-Series, 'N'
			float frictionValue = BitConverter.ToSingle(message.DataBytes, 4);
			float normalizedFrictionValue = BitConverter.ToSingle(message.DataBytes, 8);
			float frictionSpeed = BitConverter.ToSingle(message.DataBytes, 12);
			float slope = BitConverter.ToSingle(message.DataBytes, 16);
			float lowPoint = BitConverter.ToSingle(message.DataBytes, 20);
			float highPoint = BitConverter.ToSingle(message.DataBytes, 24);
			float finalFrictionValue = BitConverter.ToSingle(message.DataBytes, 28);
			bool isContinuous = BitConverter.ToBoolean(message.DataBytes, 33);
			Verdict verdict = Verdict.None;
			Evaluation evaluation = Evaluation.Continue;
			// Cleared first so a non-V-series packet or unknown status byte ends with the LEDs
			// off.
			device.Leds = LedState.None;

			if (vSeries)
			{
				switch (message.DataBytes[32])
				{
					case 0: device.Leds = LedState.Red; verdict = Verdict.Failed; evaluation = Evaluation.Complete; break;
					case 1: device.Leds = LedState.Yellow; verdict = Verdict.Passed; evaluation = Evaluation.Complete; break;
					case 2: device.Leds = LedState.Green; verdict = Verdict.Passed; evaluation = Evaluation.Complete; break;
					case 3: device.Leds = LedState.None; verdict = Verdict.None; evaluation = Evaluation.Continue; break;
					case 4: device.Leds = LedState.Yellow; evaluation = Evaluation.Incomplete; verdict = Verdict.None; break;
				}
			}

			Console.WriteLine("measurement Lock Start");
			lock (EZDevice.measurementLock)
			{
				var measurement = Measurement.Friction(
					frictionValue, normalizedFrictionValue, frictionSpeed, slope,
					lowPoint, highPoint, finalFrictionValue, vSeries, isContinuous,
					evaluation, verdict, device
				);
				device.lastSpeedMeasurementId = measurement.Id;
				device.AddMeasurement(measurement);
				device.OnMeasurement(this, new MeasurementEventArgs(measurement, "New", measurement.Device));
				device.MostRecentMeas = measurement;
			}
			Console.WriteLine("measurement Lock End");


			device.IsCurrentlyMeasuring = false;

			string consoleString = "~~~ Received Measurement ~~~ " + Environment.NewLine;
			consoleString += $"   This Measurement Friction Value: {frictionValue}" + Environment.NewLine;
			consoleString += $"   This Measurement Normalized Friction Value: {normalizedFrictionValue}" + Environment.NewLine;
			consoleString += $"   This Measurement Speed Value: {frictionSpeed}" + Environment.NewLine;
			consoleString += $"   This Measurement Slope Value: {slope}" + Environment.NewLine;
			consoleString += $"   This Measurement Low Point Value: {lowPoint}" + Environment.NewLine;
			consoleString += $"   This Measurement High Point Value: {highPoint}" + Environment.NewLine;
			consoleString += $"   Final Measurement Friction Value: {finalFrictionValue}" + Environment.NewLine;
			consoleString += "~~~ END MEASUREMENT ~~~" + Environment.NewLine;

			EZLogger.LogIt(EZLogger.EZLoggerTypes.MeasurementMessage, consoleString ?? "", message.DataBytes);
			Console.WriteLine(" Measurement " + consoleString);
			Console.WriteLine("Action Completed");
		}

		/// <summary>
		/// Six floats at 4 through 24 are always read, so every packet needs at least 28 bytes.
		/// </summary>
		public void ParsePressureMeasurement(EssentialMessage message, EZDevice device)
		{
			Console.WriteLine("Action Started ParsePressureMeasurement");
			bool vSeries = message.DataBytes[1] == 0x46; // For V-Series, 'F', For P6, 'A'
			float maxValue = BitConverter.ToSingle(message.DataBytes, 4);
			float minValue = BitConverter.ToSingle(message.DataBytes, 8);
			float leverageValue = BitConverter.ToSingle(message.DataBytes, 12);
			float avgMaxValue = BitConverter.ToSingle(message.DataBytes, 16);
			float avgMinValue = BitConverter.ToSingle(message.DataBytes, 20);
			float avgLeverageValue = BitConverter.ToSingle(message.DataBytes, 24);
			float pMaxValue = float.NaN;
			float pMinValue = float.NaN;
			float pLeverageValue = float.NaN;
			Verdict verdict = Verdict.None;
			Evaluation evaluation = Evaluation.Continue;
			// The three extra values are read whenever the packet reaches 40 bytes, V-series or
			// not; a 39-byte packet leaves all three as NaN, and they stay NaN in the measurement
			// and log.
			if (message.DataBytes.Length >= 28 + 4 + 4 + 4)
			{
				pMaxValue = BitConverter.ToSingle(message.DataBytes, 28);
				pMinValue = BitConverter.ToSingle(message.DataBytes, 28 + 4);
				pLeverageValue = BitConverter.ToSingle(message.DataBytes, 28 + 4 + 4);
			}

			device.Leds = LedState.None;

			// A V-series packet shorter than 40 bytes must still have 29, or reading its status
			// byte at 28 throws.
			if (vSeries && message.DataBytes.Length != 28 + 4 + 4 + 4)
			{
				// The verdict byte follows whatever comes last in the packet. A packet of more than
				// 40 bytes has the three extra averages at 28, 32 and 36, and its verdict is read
				// at offset 40. A shorter packet has its verdict at offset 28. A packet of exactly
				// 40 bytes carries no verdict byte and keeps the defaults.
				switch (message.DataBytes.Length > 28 + 4 + 4 + 4 ? message.DataBytes[28 + 4 + 4 + 4] : message.DataBytes[28])
				{
					case 0: device.Leds = LedState.Red; verdict = Verdict.Failed; evaluation = Evaluation.Complete; break;
					case 1: device.Leds = LedState.Yellow; verdict = Verdict.Passed; evaluation = Evaluation.Complete; break;
					case 2: device.Leds = LedState.Green; verdict = Verdict.Passed; evaluation = Evaluation.Complete; break;
					case 3: device.Leds = LedState.None; verdict = Verdict.None; evaluation = Evaluation.Continue; break;
					case 4: device.Leds = LedState.Yellow; evaluation = Evaluation.Incomplete; verdict = Verdict.None; break;
				}
			}


			Console.WriteLine("measurement Lock Start");
			lock (EZDevice.measurementLock)
			{
				var measurement = Measurement.Pressure(
					maxValue, minValue, leverageValue, avgMaxValue, avgMinValue, avgLeverageValue,
					pMaxValue, pMinValue, pLeverageValue, vSeries, evaluation, verdict, device
				);
				device.lastSpeedMeasurementId = measurement.Id;
				device.AddMeasurement(measurement);
				device.OnMeasurement(this, new MeasurementEventArgs(measurement, "New", measurement.Device));
				device.MostRecentMeas = measurement;
			}
			Console.WriteLine("measurement Lock End");

			device.IsCurrentlyMeasuring = false;

			string consoleString = "~~~ Received Measurement ~~~ " + Environment.NewLine;
			consoleString += $"   This Measurement Maximum Value: {maxValue}" + Environment.NewLine;
			consoleString += $"   This Measurement Minimum Value: {minValue}" + Environment.NewLine;
			// The log labels the leverage values as area, the second group of three as normalized
			// and the extra three as averages.
			consoleString += $"   This Measurement Area Value: {leverageValue}" + Environment.NewLine;
			consoleString += $"   Normalized Maximum Value: {avgMaxValue}" + Environment.NewLine;
			consoleString += $"   Normalized Minimum Value: {avgMinValue}" + Environment.NewLine;
			consoleString += $"   Normalized Area Value: {avgLeverageValue}" + Environment.NewLine;
			// extra data
			consoleString += $"   Average Maximum Value: {pMaxValue}" + Environment.NewLine;
			consoleString += $"   Average Minimum Value: {pMinValue}" + Environment.NewLine;
			consoleString += $"   Average Area Value: {pLeverageValue}" + Environment.NewLine;

			consoleString += "~~~ END MEASUREMENT ~~~" + Environment.NewLine;

			EZLogger.LogIt(EZLogger.EZLoggerTypes.MeasurementMessage, consoleString ?? "", message.DataBytes);
			Console.WriteLine(" Measurement " + consoleString);
			Console.WriteLine("Action Completed");
		}

		/// <summary>
		/// Maps a status byte to the same verdict, evaluation and LED triple the inline switches
		/// use. Unlike those switches, which keep their defaults for a byte above 4, this throws
		/// KeyNotFoundException for any such value.
		/// </summary>
		private static (Verdict Verdict, Evaluation Evaluation, LedState Leds) GetVerdictEval(byte verdictByte)
			=> verdictByte switch
			{
				0 => (Verdict.Failed, Evaluation.Complete, LedState.Red),
				1 => (Verdict.Passed, Evaluation.Complete, LedState.Yellow),
				2 => (Verdict.Passed, Evaluation.Complete, LedState.Green),
				3 => (Verdict.None, Evaluation.Continue, LedState.None),
				4 => (Verdict.None, Evaluation.Incomplete, LedState.Yellow),
				_ => throw new KeyNotFoundException($"No verdict mapping for byte {verdictByte}.")
			};

		/// <summary>
		/// The text and "Action Completed" are written in one call; since the formatters here end
		/// their text with a newline, "Action Completed" lands on its own line.
		/// </summary>
		private static void WriteMeasurementToConsole(string consoleString)
		{
			Console.WriteLine(" Measurement " + consoleString + "Action Completed");
		}

		/// <summary>
		/// Passes the third and fourth Measurements items, which FormatAlignmentLog prints as the
		/// current and final values, then the first item; the second item isn't used. From
		/// VerdictEval, Item2 is passed before Item1, while Item3 is used by OnAlignmentPacket for
		/// the LEDs.
		/// </summary>
		private static Measurement AlignmentDeviceMeasurement(DecodedAlignment decodedAlignment, EZDevice device)
			=>	Measurement.Alignment(
				decodedAlignment.Measurements.Item3,
				decodedAlignment.Measurements.Item4, 
				decodedAlignment.Measurements.Item1, 
				decodedAlignment.VerdictEval.Item2, 
				decodedAlignment.VerdictEval.Item1, 
				device);

		/// <summary>
		/// Joined with NewLine plus one trailing newline, giving the same shape as the summaries
		/// built by the Parse methods.
		/// </summary>
		private static string FormatAlignmentLog(DecodedAlignment decodedAlignment) => string.Join(
			Environment.NewLine, "~~~ Received Measurement ~~~",
			$"   This decodedAlignment Measurement Value: {decodedAlignment.Measurements.Item3}",
			$"   Final decodedAlignment Measurement Value: {decodedAlignment.Measurements.Item4}",
			"~~~ END MEASUREMENT ~~~") + Environment.NewLine;

		/// <summary>
		/// The LEDs come straight from the decoded packet and are set before anything else. The
		/// measurement and its text are built before taking the lock, so only storing and
		/// announcing are serialized. The text is written to the console only and is not passed to
		/// EZLogger with the packet bytes as in the Parse methods.
		/// </summary>
		public void OnAlignmentPacket(DecodedAlignment decodedAlignment, EZDevice device)
		{
			Console.WriteLine("Action Started OnAlignmentPacket");
			device.Leds = decodedAlignment.VerdictEval.Item3;
			Measurement mostRecentAlignment = AlignmentDeviceMeasurement(decodedAlignment, device);
			string consoleString = FormatAlignmentLog(decodedAlignment);

			Console.WriteLine("measurement Lock Start");
			lock (EZDevice.measurementLock)
			{
				device.lastSpeedMeasurementId = mostRecentAlignment.Id;
				device.AddMeasurement(mostRecentAlignment);
				device.OnMeasurement(this, new MeasurementEventArgs(mostRecentAlignment, "New", mostRecentAlignment.Device));
				// Set after OnMeasurement, as in most Parse methods, so code run from that call
				// sees the previous MostRecentMeas.
				device.MostRecentMeas = mostRecentAlignment;
			}
			Console.WriteLine("measurement Lock End");
			// Cleared after the lock is released, matching the Parse methods.
			device.IsCurrentlyMeasuring = false;
			Console.WriteLine(" Measurement " + consoleString);
		}

		/// <summary>
		/// Same argument choice as AlignmentDeviceMeasurement: third and fourth Measurements items,
		/// then the first, then VerdictEval Item2 before Item1.
		/// </summary>
		private static Measurement SpringPositionDeviceMeasurement(DecodedSpringPosition decodedSpringPosition, EZDevice device)
			=> Measurement.SpringPosition(
				decodedSpringPosition.Measurements.Item3,
				decodedSpringPosition.Measurements.Item4,
				decodedSpringPosition.Measurements.Item1,
				decodedSpringPosition.VerdictEval.Item2,
				decodedSpringPosition.VerdictEval.Item1,
				device);

		/// <summary>
		/// Same two-value summary shape as FormatAlignmentLog, with the third item shown as the
		/// current value and the fourth as the final one.
		/// </summary>
		private static string FormatSpringPositionLog(DecodedSpringPosition decodedSpringPosition) => string.Join(
			Environment.NewLine, "~~~ Received Measurement ~~~",
			$"   This decodedSpringPosition Measurement Value: {decodedSpringPosition.Measurements.Item3}",
			$"   Final decodedSpringPosition Measurement Value: {decodedSpringPosition.Measurements.Item4}",
			"~~~ END MEASUREMENT ~~~") + Environment.NewLine;
	}
}
