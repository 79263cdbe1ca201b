/*
 * Builds the outbound byte frames for one device protocol: a single GenerateMessage override
 * switches on MessageType and returns the bytes for that command. Most cases fill an eight-byte
 * frame of start char, two serial bytes, a two-byte command code looked up through
 * device.MessageDefinition, two argument bytes and an end char. Other cases build longer or
 * variable-length frames by joining a header, a payload taken from the parameter object, and the
 * end char. Values come from the EZDevice, and a few cases write back to it (door location, last
 * VIN size) or send a further message through it. The device's serial number must be set before
 * most cases are called.
 */
using System;
using System.Linq;
using System.Text;
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.InitialSettings.Messaging;
using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.Interfaces;

namespace CalvoMex.EZAnything.Data.MessageBuilders
{
    /// <summary>
    /// Protocol-specific builder whose behaviour lives entirely in GenerateMessage, which overrides
    /// the member declared on MessageBuilderBase.
    /// </summary>
    public class MessageBuilderV55 : MessageBuilderBase
    {
        /// <summary>
        /// Returns a newly allocated byte array for the requested type on each call. The device
        /// supplies the serial, the command codes, the framing chars and most argument values. What
        /// parameter must hold depends on the case: a string, a DoorLocation, a boxed UInt32, a
        /// byte array, a SaveToFlashOption, a DateTime or one of the argument interfaces. Wrong
        /// parameter types, a missing serial and unsupported types all end in exceptions rather
        /// than a partial frame.
        /// </summary>
        public override byte[] GenerateMessage(EZDevice device, MessageType type, object parameter = null)
        {
            // Every type except RequestSerialNumber and TriggerManualStart needs a serial number,
            // because the frame carries its low two bytes; a null or empty serial fails here
            // before any buffer is built. RequestSerialNumberNon55 is not exempt, so it also needs
            // a serial even though its frame does not use one.
            if (type != MessageType.RequestSerialNumber && string.IsNullOrEmpty(device.SerialNumber) && type != MessageType.TriggerManualStart)
                throw new ArgumentException("serial number null");

            // Shared eight-byte frame used by the fixed-size cases: index 0 start char, 1–2
            // serial, 3–4 command code, 5–6 arguments, 7 end char. Cases that need a different
            // length allocate their own array instead.
            var message = new byte[8];
            byte[] serial;
            // An empty serial takes the else branch. A non-empty serial is parsed as a decimal
            // Int32, so non-numeric text throws FormatException here, before the switch runs.
            if (device.SerialNumber != "")
            {
                // BitConverter follows host byte order. On a little-endian host the serial 1234
                // (0x000004D2) yields D2 04 00 00, and only D2 and 04 reach the frame, so serials
                // that differ only above the low 16 bits produce the same two bytes.
                serial = BitConverter.GetBytes(Int32.Parse(device.SerialNumber));
            }
            else
            {
                // Reached only by the exempt types when the serial is empty. Two zero bytes fill
                // the serial slots so that the serial[0] and serial[1] reads below still work.
                serial = new byte[2];
            }
            // Holds the two-byte command code that MessageDefinition returns for the chosen case;
            // each case reads only indexes 0 and 1.
            byte[] msg = null;

            switch (type)
            {
               
                // Fixed ASCII query with no start char, serial or end char, so it does not depend
                // on MessageDefinition at all; the last two bytes are zero.
                case MessageType.RequestSerialNumberNon55:
                    message[0] = (byte)'G';
                    message[1] = (byte)'E';
                    message[2] = (byte)'T';
                    message[3] = (byte)'S';
                    message[4] = (byte)'E';
                    message[5] = (byte)'R';
                    message[6] = (byte)0;
                    message[7] = 0;
                    
                    return message;
                // Serial slots are zero here because this request is how the serial is obtained;
                // the type is exempt from the check above.
                case MessageType.RequestSerialNumber:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (0);
                        message[2] = (0);
                        msg = device.MessageDefinition.MessageDefinition("SN");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;

                    }
                // The plain commands from here on share one layout: serial in 1–2, the case's code
                // in 3–4, and zeros in 5–6. Only the code string passed to MessageDefinition
                // differs between them.
                case MessageType.StartNewSession:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("SS");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;

                        return message;
                    }
                
                case MessageType.EndCurrentSession:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("SE");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                        
                    }
                // The Bluetooth and LED switches come in pairs of codes (BN/BF, LN/LF) and carry
                // no argument bytes.
                case MessageType.SetBluetoothOn:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("BN");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                        
                    }
                case MessageType.SetBluetoothOff:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("BF");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;

                        return message;
                    }
                case MessageType.LEDsOn:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("LN");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                case MessageType.LEDsOff:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("LF");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                case MessageType.DeviceInfo:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("DI");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                    
                case MessageType.CheckSum:
                {
                    message[0] = device.MessageDefinition.MessageStartChar;
                    message[1] = (serial[0]);
                    message[2] =(serial[1]);
                    msg = device.MessageDefinition.MessageDefinition("CC");
                    message[3] = (msg[0]);
                    message[4] = (msg[1]);
                    message[5] = (0);
                    message[6] = (0);
                    message[7] = device.MessageDefinition.MessageEndChar;
                    return message;
                }
                // Returns a 20-byte frame: the usual eight-byte header with a mode byte in slot 5,
                // followed by ten ASCII payload bytes and the two trailer bytes '*' and '$'. The
                // parameter must be a string. Any other type throws InvalidCastException, null
                // throws when its first character is read, and an empty string throws
                // IndexOutOfRangeException.
                case MessageType.AdjustDevice:
                    {
                        var messageL = new byte[20];
                        var s = ((String)parameter);
                        var c = s[0];
                        var mode = (byte)0;
                        // The first character selects mode 0–3 and is not part of the payload; any
                        // other first character throws.
                        if(c == '0')
                        {
                             mode = 0;
                        } 
                        else if (c == '1')
                        {
                             mode = 1;
                        }
                        else if (c == '2')
                        {
                             mode = 2;
                        }
                        else if(c == '3') {
                            mode = 3;
                        } else {
                            throw new Exception("Incorrect parameter");
                        }

                        // The rest of the string becomes the ten-character payload. A remainder of
                        // 1 to 9 characters is right-padded with '0' to ten, so "2123" gives mode
                        // 2 and payload "1230000000". A remainder of ten or more is used as it
                        // stands, and characters past the tenth are dropped. The remainder must
                        // not be empty, because slots 8–17 index characters 0–9.
                        var finalPartMessage = s.Substring(1);
                        if (finalPartMessage.Length > 0 && finalPartMessage.Length < 12)
                        {
                           finalPartMessage = finalPartMessage.PadRight(10,'0');
                        }
                        // The first eight bytes follow the standard frame, including the end char
                        // at index 7, even though more bytes follow it in this message.
                        messageL[0] = device.MessageDefinition.MessageStartChar;
                        messageL[1] = (serial[0]);
                        messageL[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("AT");
                        messageL[3] = (msg[0]);
                        messageL[4] = (msg[1]);
                        messageL[5] = (mode);
                        messageL[6] = ((byte) 0);
                        messageL[7] = device.MessageDefinition.MessageEndChar;
                        // Each character is cast directly to a byte, which keeps only its low
                        // eight bits, so only single-byte characters such as ASCII digits pass
                        // through unchanged.
                        messageL[8] = ((byte) finalPartMessage[0]);
                        messageL[9] = ((byte) finalPartMessage[1]);
                        messageL[10] = ((byte) finalPartMessage[2]);
                        messageL[11] = ((byte) finalPartMessage[3]);
                        messageL[12] = ((byte) finalPartMessage[4]);
                        messageL[13] = ((byte) finalPartMessage[5]);
                        messageL[14] = ((byte) finalPartMessage[6]);
                        messageL[15] = ((byte) finalPartMessage[7]);
                        messageL[16] = ((byte) finalPartMessage[8]);
                        messageL[17] = ((byte) finalPartMessage[9]);
                        messageL[18] = ((byte) '*');
                        messageL[19] = ((byte) '$');
                        return messageL;
                    }
                // The parameter is converted with Convert.ToInt32, and only the first character of
                // its decimal text is sent, as an ASCII byte in slot 5. A value of 2 sends '2'
                // (0x32), 27 also sends '2', and a negative value sends '-'. A null parameter
                // converts to 0 and sends '0'.
                case MessageType.ToleranceRelated:
                    {
                        
                        int toleranceType = Convert.ToInt32(parameter);
                        char type_tor = toleranceType.ToString()[0];

                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] =(serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("TR");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = ((byte)type_tor);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // With a DoorLocation parameter, the location is stored on the device as
                // CurrentDoorLocation and also sent in slot 5. That stored value is what later
                // DoorActivate calls fall back to. The test compares exact runtime types, so a
                // plain integer or null skips this branch.
                case MessageType.SetDoorSetting:
                    {
                        if (parameter?.GetType() == typeof(DoorLocation))
                        {
                            // Casting the enum to byte gives its underlying numeric value, and
                            // that value is what the device receives.
                            var location = (byte) ((DoorLocation) parameter);
                            device.CurrentDoorLocation = (DoorLocation) parameter;


                            message[0] = device.MessageDefinition.MessageStartChar;
                            message[1] = (serial[0]);
                            message[2] =(serial[1]);
                            msg = device.MessageDefinition.MessageDefinition("SD");
                            message[3] = (msg[0]);
                            message[4] = (msg[1]);
                            message[5] = (location);
                            message[6] = (0);
                            message[7] = device.MessageDefinition.MessageEndChar;
                            return message;
                        }

                        // Without a DoorLocation parameter, the previously stored location is sent
                        // again and nothing is written to the device.
                        var preSetLocation = (byte)device.CurrentDoorLocation;
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] =(serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("SD");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (preSetLocation);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // The door comes from a DoorLocation parameter, or else from the device's stored
                // location, and is written to both argument slots 5 and 6. Unlike SetDoorSetting,
                // this case does not store the parameter. The parameter must be non-null, because
                // GetType is called on it directly.
                case MessageType.DoorActivate:
                    {
                        
                        var door = DoorLocation.None;

                        if (parameter.GetType() == typeof(DoorLocation))
                        {
                            door =  (DoorLocation)parameter;
                        } else
                        {
                            door = (DoorLocation)device.CurrentDoorLocation;
                        }

                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("AD");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = ((byte)door);
                        message[6] = ((byte)door);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Sends the mode already held in device.Mode, not the parameter, so the caller
                // must update the device first. Slot 5 stays zero and the mode value goes in slot
                // 6.
                case MessageType.ChangeMode:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] =(serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("CM");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = ((byte)device.Mode);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Units and units mode are read from the device, cast to bytes, and placed in
                // slots 5 and 6; the parameter is ignored.
                case MessageType.ChangeUnit:
                {
                    message[0] = device.MessageDefinition.MessageStartChar;
                    message[1] = (serial[0]);
                    message[2] =(serial[1]);
                    msg = device.MessageDefinition.MessageDefinition("CU");
                    message[3] = (msg[0]);
                    message[4] = (msg[1]);
                    message[5] = ((byte)device.DeviceUnits);
                    message[6] = ((byte)device.DeviceUnitsMode);
                    message[7] = device.MessageDefinition.MessageEndChar;
                    return message;
                }
                // The value goes out as the low two bytes of an Int32. For EZEnergy outside Speed
                // mode, and for EZKinetic, it is scaled by 100 first, so an UpperTolerance of 1.25
                // becomes 125 (7D 00). Other devices get the truncated whole number, here 1 (01
                // 00). Scaled values beyond 16 bits lose their upper bytes.
                case MessageType.SetUpperTolerance:
                    {
                        byte[] tolerance = BitConverter.GetBytes((Int32)device.UpperTolerance);
                        if ((device.Type == DeviceType.EZEnergy && device.Mode != DeviceMode.Speed) ||
                            device.Type == DeviceType.EZKinetic 
                            )
                        {
                            // Multiplying before the cast keeps two decimal places, and the cast
                            // then truncates toward zero, so 1.239 becomes 123.
                            tolerance = BitConverter.GetBytes((Int32)(device.UpperTolerance * 100.0));
                        }

                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("UT");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (tolerance[0]);
                        message[6] = (tolerance[1]);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Uses the same device and mode rule, scaling and byte layout as
                // SetUpperTolerance, applied to UpperWarning with the UW code.
                case MessageType.SetUpperWarning:
                    {

                        byte[] warning = BitConverter.GetBytes((Int32)device.UpperWarning);
                        if ((device.Type == DeviceType.EZEnergy && device.Mode != DeviceMode.Speed) ||
                            device.Type == DeviceType.EZKinetic
                            )
                        {
                            warning = BitConverter.GetBytes((Int32)(device.UpperWarning * 100.0));
                        }
                        
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("UW");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (warning[0]);
                        message[6] = (warning[1]);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Mirrors SetUpperWarning for LowerWarning. Because the casts truncate toward
                // zero, -0.5 unscaled sends 0, while scaled it sends -50 (CE FF).
                case MessageType.SetLowerWarning:
                    {
                        byte[] warning = BitConverter.GetBytes((Int32)device.LowerWarning);

                        if ((device.Type == DeviceType.EZEnergy && device.Mode != DeviceMode.Speed) ||
                            device.Type == DeviceType.EZKinetic
                            )
                        {
                            warning = BitConverter.GetBytes((Int32)(device.LowerWarning * 100.0));
                        }

                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("LW");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (warning[0]);
                        message[6] = (warning[1]);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                case MessageType.SetLowerTolerance:
                    {
                        // The unscaled lower tolerance is cast to Int16, while the scaled path
                        // uses Int32 like the other limits. Only two bytes are sent in either
                        // case, so values within the 16-bit range produce the same bytes.
                        byte[] tolerance = BitConverter.GetBytes((Int16)device.LowerTolerance);
                        if ((device.Type == DeviceType.EZEnergy && device.Mode != DeviceMode.Speed) ||
                            device.Type == DeviceType.EZKinetic
                            )
                        {
                            tolerance = BitConverter.GetBytes((Int32)(device.LowerTolerance * 100.0));
                        }

                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("LT");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (tolerance[0]);
                        message[6] = (tolerance[1]);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Unlike the upper and lower limits, the gap tolerance is scaled by 100 for every
                // EZEnergy device regardless of mode, as well as for EZKinetic.
                case MessageType.SetGapTolerance:
                    {
                        byte[] tolerance = BitConverter.GetBytes((Int32)device.GapTolerance);

                        if (device.Type == DeviceType.EZEnergy ||
                            device.Type == DeviceType.EZKinetic
                            )
                        {
                            tolerance = BitConverter.GetBytes((Int32)(device.GapTolerance * 100.0));
                        }

                       

                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("GT");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (tolerance[0]);
                        message[6] = (tolerance[1]);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // EZEnergy and EZKinetic send a scaled Int32 angle, and all other devices send the
                // truncated Int16 value. Only the low two bytes go in slots 5 and 6.
                case MessageType.SetMaxAngle:
                    {
                        byte[] angle = BitConverter.GetBytes((Int16)device.MaxAngle);

                        if (device.Type == DeviceType.EZEnergy ||
                            device.Type == DeviceType.EZKinetic 
                            )
                        {

                            // The scale factor depends on firmware: 10 when device.FirmwareAt
                            // reports the ToleranceData_SentAsInt32X100 milestone, otherwise 100.
                            // A MaxAngle of 45.5 therefore sends 455 (C7 01) or 4550 (C6 11).
                            if (device.FirmwareAt(EZDevice.FirmwareMilestone.ToleranceData_SentAsInt32X100))
                            {
                                angle = BitConverter.GetBytes((Int32)(device.MaxAngle * 10.0));
                            }
                            else
                            {
                                angle = BitConverter.GetBytes((Int32)(device.MaxAngle * 100.0));
                            }
                        }

                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("MA");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (angle[0]);
                        message[6] = (angle[1]);
                        message[7] = device.MessageDefinition.MessageEndChar;

                        
                        return message;
                    }
                // The radius is scaled by 100 for EZEnergy and EZKinetic and truncated to Int16
                // for other devices. Scaled values above 65535 do not fit in the two bytes sent.
                case MessageType.SetRadiusofCurvature:
                    {
                        byte[] curvature = BitConverter.GetBytes((Int16)device.RadiusofCurvature);

                        if (device.Type == DeviceType.EZEnergy ||
                            device.Type == DeviceType.EZKinetic
                            )
                        {
                            curvature = BitConverter.GetBytes((Int32)(device.RadiusofCurvature * 100.0));
                        }

                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("CR");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (curvature[0]);
                        message[6] = (curvature[1]);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Only EZEnergy scales this value by 100; EZKinetic and other types send the
                // truncated whole number.
                case MessageType.SetAngleforSpeed:
                    {
                        byte[] speedAngle = BitConverter.GetBytes((Int16)device.AngleForSpeed);
                        if (device.Type == DeviceType.EZEnergy)
                        {
                            speedAngle = BitConverter.GetBytes((Int32)(device.AngleForSpeed * 100.0));
                        }

                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("AS");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (speedAngle[0]);
                        message[6] = (speedAngle[1]);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                   
                // Builds a packed eight-byte VIN display frame that carries no serial bytes. Slot
                // 1 holds only the first byte of the DV code, and the frame ends with
                // MessageEndCharAlt instead of MessageEndChar. A null parameter returns the
                // EraseVin frame instead.
                case MessageType.DisplayVin:
                    {
                        if (parameter != null)
                        {
                            // Each helper method takes two characters and yields one byte, and
                            // together their results fill slots 2–6.
                            var vinHelper = new DisplayVinHelper();
                            //send EraseVin protocol before sending a new VIN if the VIN being sent does not 
                            //equal to the most recent sent VIN size and the device is legacy
                            if (parameter.ToString().Count() != device.MessageDefinition.LastVinSentSize && device.IsLegacy)
                            {
                                // On legacy devices, a VIN whose raw length differs from the last
                                // one sent causes an EraseVin message to be sent through the
                                // device before this frame is returned. The check uses the length
                                // before the empty and out-of-range handling below. With
                                // LastVinSentSize 5, an eight-character VIN triggers an erase and
                                // is then replaced by five '?' characters.
                                device.SendMessage(MessageType.EraseVin);
                            }
                            
                            if (parameter.ToString().Count() == 0)
                            {
                                
                                // An empty VIN yields eight zero bytes rather than a framed
                                // message, and LastVinSentSize is left unchanged.
                                return new byte[]{0,0,0,0,0,0,0,0};
                            }

                            // Lengths outside 4–6 are logged and replaced by five '?' characters,
                            // which then take the five-character branch.
                            if (parameter.ToString().Count() > 6 || parameter.ToString().Count() < 4)
                            {
                                Console.WriteLine("VIN was greater then 6 or less then 4, VIN turned into ?'s.  Original VIN :" + parameter);
                                parameter = "?????";
                            }
                            
                            if (parameter.ToString().Count() == 4)
                            {
                                // Records the size so that the next call can compare against it in
                                // the legacy erase check.
                                device.MessageDefinition.LastVinSentSize = 4;
                                
                                var vinPart = new byte[8];
                                var VIN = parameter.ToString().ToUpper().PadLeft(4, '0');
                                // The length digit '4' goes into the first packed byte together
                                // with the first VIN character, and positions past the fourth
                                // character are filled with 'Z'. ToUpper runs before packing, so
                                // lowercase input packs as uppercase.
                                var c = '4';
                                vinPart[0] = device.MessageDefinition.MessageStartChar;
                                msg = device.MessageDefinition.MessageDefinition("DV");
                                vinPart[1] = (msg[0]);
                                vinPart[2] = (vinHelper.byteMe_4Int_4First(c, VIN[0]));
                                vinPart[3] = (vinHelper.byteMe_2Last_6First(VIN[0], VIN[1]));
                                vinPart[4] = (vinHelper.byteMe_6first_2Last(VIN[2], VIN[3]));
                                vinPart[5] = (vinHelper.byteMe_4Last_4First(VIN[3], ('Z')));
                                vinPart[6] = (vinHelper.byteMe_2Last_6First('Z', 'Z'));
                                vinPart[7] = device.MessageDefinition.MessageEndCharAlt;
                                return vinPart;
                            }

                            // Same layout with the length digit '5'; only the last packed byte
                            // needs a 'Z' filler.
                            if (parameter.ToString().Count() == 5)
                            {
                                device.MessageDefinition.LastVinSentSize = 5;
                                var vinPart = new byte[8];
                                var VIN = parameter.ToString().ToUpper().PadLeft(5, '0');
                                var c = '5';
                                vinPart[0] = device.MessageDefinition.MessageStartChar;
                                msg = device.MessageDefinition.MessageDefinition("DV");
                                vinPart[1] = (msg[0]);
                                vinPart[2] = (vinHelper.byteMe_4Int_4First(c, VIN[0]));
                                vinPart[3] = (vinHelper.byteMe_2Last_6First(VIN[0], VIN[1]));
                                vinPart[4] = (vinHelper.byteMe_6first_2Last(VIN[2], VIN[3]));
                                vinPart[5] = (vinHelper.byteMe_4Last_4First(VIN[3],VIN[4]));
                                vinPart[6] = (vinHelper.byteMe_2Last_6First(VIN[4],'Z'));
                                vinPart[7] = device.MessageDefinition.MessageEndCharAlt;
                                return vinPart;
                            }

                            // With six characters every slot from 2 to 6 is filled from the VIN,
                            // so no 'Z' filler is used.
                            if (parameter.ToString().Count() == 6)
                            {
                                device.MessageDefinition.LastVinSentSize = 6;
                                
                                var vinPart = new byte[8];
                                var VIN = parameter.ToString().ToUpper().PadLeft(6, '0');
                                var c = '6';
                                vinPart[0] = device.MessageDefinition.MessageStartChar;
                                msg = device.MessageDefinition.MessageDefinition("DV");
                                vinPart[1] = (msg[0]);
                                vinPart[2] = (vinHelper.byteMe_4Int_4First(c, VIN[0]));
                                vinPart[3] = (vinHelper.byteMe_2Last_6First(VIN[0], VIN[1]));
                                vinPart[4] = (vinHelper.byteMe_6first_2Last(VIN[2], VIN[3]));
                                vinPart[5] = (vinHelper.byteMe_4Last_4First(VIN[3], VIN[4]));
                                vinPart[6] = (vinHelper.byteMe_2Last_6First(VIN[4], VIN[5]));
                                vinPart[7] = device.MessageDefinition.MessageEndCharAlt;
                                return vinPart;
                            }

                            Console.WriteLine("VIN NOT ACCEPTED, original VIN : " + parameter);
                            throw new Exception("DisplayVin Can only accept 4,5 or 6 digits");
    
                        }

                        // A null parameter produces the EraseVin frame by calling GenerateMessage
                        // again; unlike the legacy path above, nothing is sent through the device
                        // here.
                        return GenerateMessage(device, MessageType.EraseVin);
                    }
                // Standard eight-byte frame with the EV code. DisplayVin returns it for a null
                // VIN, and on legacy devices sends it before a VIN of a new length.
                case MessageType.EraseVin:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("EV");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Exempt from the serial check, so with an empty serial slots 1–2 are zero. Slot 5
                // carries a fixed 3.
                case MessageType.TriggerManualStart:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("TS");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (3);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Slot 5 carries a fixed 1, whereas TriggeringAllowed below leaves it at zero.
                case MessageType.NoTriggering:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("NT");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (1);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                case MessageType.TriggeringAllowed:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("TA");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                case MessageType.TriggerManualStop:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("TP");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // The read requests from here through ReadFlashSettings (RF, RG, RP, RN, RI, RR,
                // FR) carry no arguments and differ only in their code.
                case MessageType.ReadForceData:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("RF");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                case MessageType.ReadGyroData:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("RG");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                case MessageType.ReadPressureData:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("RP");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                case MessageType.Read3DForceData:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("RN");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                case MessageType.Read6DInertialData:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("RI");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                case MessageType.ReadManualData:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("RR");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                case MessageType.ReadFlashSettings:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("FR");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                   
                // Returns the shared buffer untouched, so the result is eight zero bytes with no
                // start char, code or end char.
                case MessageType.ReadErrorLogs:
                    return message;

                // Sends a command code back to the device in a seven-byte frame with a single zero
                // data byte. The parameter must be an EssentialMessage: any other type throws
                // InvalidCastException, and null throws when Command is read.
                case MessageType.Reply:
                {
                    var command = device.MessageDefinition.MessageDefinition(((EssentialMessage)parameter).Command);
                    return new byte[]
                    {
                        device.MessageDefinition.MessageStartChar,
                        serial[0],
                        serial[1],
                        command[0],
                        command[1],
                        0,
                        device.MessageDefinition.MessageEndChar
                    };
                }
                   
                case MessageType.Encoders:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("EN");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Uses the same DI code as DeviceInfo, so both types produce identical bytes for a
                // given device.
                case MessageType.FirmwareVersion:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("DI");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                  
                case MessageType.BaseStatus:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("BS");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Laser off uses RL and laser on uses LS; both send zero arguments.
                case MessageType.TriggerLaserOFF:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("RL");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // TestCommunication has no frame and always throws NotImplementedException.
                case MessageType.TestCommunication:
                    throw new NotImplementedException("Test Communication not implemented");
                case MessageType.TriggerLaserON:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("LS");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Slot 5 carries device.LaserStatusByte as currently stored on the device; the
                // parameter is not used.
                case MessageType.LaserRange:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("LR");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = device.LaserStatusByte;
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Builds a ten-byte frame whose four argument bytes hold a block offset in host
                // byte order. The parameter must be a boxed UInt32: unboxing a boxed int or
                // another type throws InvalidCastException, and null throws
                // NullReferenceException. Because the value is unsigned, the <= 0 test rejects
                // only zero.
                case MessageType.FirmwareUpdate:
                    {
                        var message1 = new byte[10];
                        var blockOffset = (UInt32) parameter;
                        if (blockOffset <= 0)
                        {
                            throw new ArgumentException(String.Format("{0} parameter should be uint!",type));
                        }

                        // On a little-endian host an offset of 4096 (0x00001000) becomes 00 10 00
                        // 00, filling slots 5–8 in that order.
                        var offsetBytes = BitConverter.GetBytes(blockOffset);

                        message1[0] = device.MessageDefinition.MessageStartChar;
                        message1[1] = (serial[0]);
                        message1[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("FU");
                        message1[3] = (msg[0]);
                        message1[4] = (msg[1]);
                        message1[5] = (offsetBytes[0]);
                        message1[6] = (offsetBytes[1]);
                        message1[7] = (offsetBytes[2]);
                        message1[8] = (offsetBytes[3]);
                        message1[9] = device.MessageDefinition.MessageEndChar;
                        return message1;
                    }
                // Wraps a chunk of firmware bytes in a variable-length frame: five header bytes,
                // then the chunk, then the end char. The FD command definition must list exactly
                // one length, because Single throws otherwise, and that length minus 6 is the
                // largest chunk accepted.
                case MessageType.FirmwareData:
                    {
                        var payloadLength = device.MessageDefinition.GetCommandDefinition("FD")
                            .LengthList.Single();

                        // Parameters that are not byte arrays, including null, are rejected before
                        // any allocation.
                        if (!(parameter is Byte[] fileUpdateData))
                        {
                            throw new ArgumentException(String.Format("{0} parameter is NOT byte[]!", type));
                        }

                        // With a listed length of 64, chunks of up to 58 bytes pass and a 59-byte
                        // chunk throws.
                        if (fileUpdateData.Length > payloadLength - 6)
                        {
                            throw new ArgumentException(String.Format("{0} parameter is of length greater than {1}!",
                                type, payloadLength - device.MessageDefinition.HeaderFooterLength));
                        }

                        // The array is sized using HeaderFooterLength, which must be at least 6 so
                        // that the end char, written at 5 plus the chunk length, fits. For a
                        // 58-byte chunk and a HeaderFooterLength of 6, the frame is 64 bytes, with
                        // data in 5–62 and the end char at 63.
                        var message1 = new byte[fileUpdateData.Length + device.MessageDefinition.HeaderFooterLength];

                        message1[0] = device.MessageDefinition.MessageStartChar;
                        message1[1] = (serial[0]);
                        message1[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("FD");
                        message1[3] = (msg[0]);
                        message1[4] = (msg[1]);

                        Array.Copy(fileUpdateData, 0, message1, 5, fileUpdateData.Length);
                        message1[5 + fileUpdateData.Length] = device.MessageDefinition.MessageEndChar;
                        return message1;
                    }
                case MessageType.FirmwareEnd:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("FN");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                case MessageType.RebootDevice:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("RB");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = (0);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
 

                // The SaveToFlashOption parameter maps to a scope byte in slot 5: Everything 0,
                // General 1, Factory 2. A parameter of another type, null, or an undefined option
                // value throws ArgumentException with the same message.
                case MessageType.SaveToFlash:
                    {
                        var data = 0;

                        if (parameter is SaveToFlashOption param)
                        {
                            switch (param)
                            {
                                case SaveToFlashOption.Everything:
                                    data = 0;
                                    break;
                                case SaveToFlashOption.General:
                                    data = 1;
                                    break;
                                case SaveToFlashOption.Factory:
                                    data = 2;
                                    break;
                                default:
                                    throw new ArgumentException(
                                        $"Must be value of type {nameof(SaveToFlashOption)} for {MessageType.SaveToFlash}.",
                                        nameof(parameter));
                            }
                        }
                        else
                        {
                            throw new ArgumentException(
                                $"Must be value of type {nameof(SaveToFlashOption)} for {MessageType.SaveToFlash}.",
                                nameof(parameter));
                        }


                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = (serial[0]);
                        message[2] = (serial[1]);
                        msg = device.MessageDefinition.MessageDefinition("SF");
                        message[3] = (msg[0]);
                        message[4] = (msg[1]);
                        message[5] = ((byte) data);
                        message[6] = (0);
                        message[7] = device.MessageDefinition.MessageEndChar;
                        return message;
                    }
                // Variable-length frame: five header bytes, whatever the IDynamicSettingArgument
                // returns from GetMessageDataBytes, and the end char. A null parameter, or one
                // that does not implement the interface, throws ArgumentException.
                case MessageType.GeneralSettings:
                {
                    var definition = device.MessageDefinition.MessageDefinition("GS");

                    var settingMessageArgument =
                        parameter as IDynamicSettingArgument ??
                        throw new ArgumentException(
                            $"Must implement {nameof(IDynamicSettingArgument)} for {MessageType.GeneralSettings}.",
                            nameof(parameter));

                    // Five-byte header shared by the variable-length cases: start char, two serial
                    // bytes, two code bytes.
                    var firstPart = new byte[] { device.MessageDefinition.MessageStartChar, serial[0], serial[1], definition[0], definition[1] };

                    var messageData = settingMessageArgument.GetMessageDataBytes();

                    var lastPart = new byte[] { device.MessageDefinition.MessageEndChar };

                    // The frame length is the payload length plus six, so an empty payload yields
                    // only the header and the end char.
                    return firstPart.Concat(messageData).Concat(lastPart).ToArray();
                }

                // Same shape as GeneralSettings but with the FS code, plus a fixed 32-byte key
                // field inserted between the header and the setting data.
                case MessageType.FactorySettings:
                {
                    var definition = device.MessageDefinition.MessageDefinition("FS");

                    var settingMessageArgument =
                        parameter as IDynamicSettingArgument ??
                        throw new ArgumentException(
                            $"Must implement {nameof(IDynamicSettingArgument)} for {MessageType.FactorySettings}.",
                            nameof(parameter));

                    var firstPart = new[] { device.MessageDefinition.MessageStartChar, serial[0], serial[1], definition[0], definition[1] };

                    // The device's FactorySettingsKey is ASCII-encoded. If it is null, empty, or
                    // any length other than 32 bytes, it is replaced by 32 zero bytes and a
                    // console line is written, so the field always takes exactly 32 bytes.
                    var secret = device.FactorySettingsKey ?? string.Empty;
                    var secretMessage = Encoding.ASCII.GetBytes(secret);
                    if (secretMessage.Length != 32)
                    {
                        secretMessage = Enumerable.Repeat<byte>(0, 32).ToArray();
                        Console.WriteLine($"Factory key was not of correct byte length, defaulting to 0's ");
                    }
                        
                    
                    var messageData = settingMessageArgument.GetMessageDataBytes();

                    var lastPart = new byte[] { device.MessageDefinition.MessageEndChar };

                    // Resulting layout: header in 0–4, key in 5–36, setting data from 37 onward,
                    // and the end char last.
                    return firstPart.Concat(secretMessage).Concat(messageData).Concat(lastPart).ToArray();
                }
                    
                // Follows the same header, payload and end-char pattern, with the SP code and a
                // payload from an ISettingProfileArgument.
                case MessageType.SettingProfiles:
                {
                    var definition = device.MessageDefinition.MessageDefinition("SP");

                    var settingMessageArgument =
                        parameter as ISettingProfileArgument ??
                        throw new ArgumentException(
                            $"Must implement {nameof(ISettingProfileArgument)} for {MessageType.SettingProfiles}.",
                            nameof(parameter));

                    var firstPart = new[] { device.MessageDefinition.MessageStartChar, serial[0], serial[1], definition[0], definition[1] };

                    var messageData = settingMessageArgument.GetMessageDataBytes();

                    var lastPart = new byte[] { device.MessageDefinition.MessageEndChar };

                    return firstPart.Concat(messageData).Concat(lastPart).ToArray();
                }

                // Calibration commands use the SB code with a payload from an
                // ICalibrationMessageArgument; any other parameter throws ArgumentException.
                case MessageType.CalibratorCommands:
                {
                    var definition = device.MessageDefinition.MessageDefinition("SB");

                    var calibrationMessageArgument =
                        parameter as ICalibrationMessageArgument ??
                        throw new ArgumentException(
                            $"Must implement {nameof(ICalibrationMessageArgument)} for {MessageType.CalibratorCommands}.",
                            nameof(parameter));

                    var firstPart = new[] { device.MessageDefinition.MessageStartChar, serial[0], serial[1], definition[0], definition[1] };

                    var messageData = calibrationMessageArgument.GetMessageDataBytes();

                    var lastPart = new byte[] { device.MessageDefinition.MessageEndChar };

                    return firstPart.Concat(messageData).Concat(lastPart).ToArray();
                }
                // The parameter must be a SaveMeasurementHolder. The cast throws
                // InvalidCastException for other types, and null fails when its properties are
                // read.
                case MessageType.WriteMeasurement:
                {
                    var definition = device.MessageDefinition.MessageDefinition("WM");

                    var writeMeasurementMessage = (SaveMeasurementHolder)parameter;
                    

                    // Only the first byte of each converted value is sent, so the format
                    // identifier and the string length each take a single byte. The length comes
                    // from StringLength as given and is not measured from FileName.
                    var enumByte = BitConverter.GetBytes((byte)writeMeasurementMessage.EnumerationIdentifier);
                    var strLength = BitConverter.GetBytes(writeMeasurementMessage.StringLength);
                    
                    var stringBytes = Encoding.ASCII.GetBytes(writeMeasurementMessage.FileName);


                    // After the header, ASCII markers tag each field: '$EN' before the format
                    // byte, 'SL' before the length byte, and 'FN' before the file name. The name
                    // follows with no terminator before the end char.
                    var firstPart = new byte[]
                    {
                        device.MessageDefinition.MessageStartChar, serial[0], serial[1], definition[0], definition[1],
                        0x24,   // $
                        0x45,   // E
                        0x4E,   // N

                        enumByte[0], // format

                        0x53,   // S
                        0x4C,   // L


                        strLength[0],   // String Length

                        0x46,   // F
                        0x4E,   // N
                    };
                    
                    var lastPart = new byte[] {device.MessageDefinition.MessageEndChar};

                    return firstPart.Concat(stringBytes).Concat(lastPart).ToArray();
                }

                // Ignores the parameter; the payload comes from a freshly constructed
                // InitialSettingsCommandMessage and is wrapped in the usual header and end char.
                case MessageType.InitialSettings:
                {
                    var definition =
                        device.MessageDefinition.MessageDefinition("IS");
                    
                    var firstPart = new[]
                        {device.MessageDefinition.MessageStartChar, serial[0], serial[1], definition[0], definition[1] };

                    var messageData = new InitialSettingsCommandMessage().GenerateMessageDataBytes().ToArray();

                    var lastPart = new byte[] { device.MessageDefinition.MessageEndChar };

                    return firstPart.Concat(messageData).Concat(lastPart).ToArray();
                }
                // UART on and off differ only in their codes (UN and UF); neither carries argument
                // bytes.
                case MessageType.SetUARTOn:
                {
                    message[0] = device.MessageDefinition.MessageStartChar;
                    message[1] = serial[0];
                    message[2] = serial[1];
                    msg = device.MessageDefinition.MessageDefinition("UN");
                    message[3] = msg[0];
                    message[4] = msg[1];
                    message[5] = 0;
                    message[6] = 0;
                    message[7] = device.MessageDefinition.MessageEndChar;
                    return message;

                }
                case MessageType.SetUARTOff:
                {
                    message[0] = device.MessageDefinition.MessageStartChar;
                    message[1] = serial[0];
                    message[2] = serial[1];
                    msg = device.MessageDefinition.MessageDefinition("UF");
                    message[3] = msg[0];
                    message[4] = msg[1];
                    message[5] = 0;
                    message[6] = 0;
                    message[7] = device.MessageDefinition.MessageEndChar;
                    return message;

                }
                // Stream control follows the header, payload and end-char pattern, with the MS
                // code and a payload from an IMeasurementStreamArgument.
                case MessageType.MeasurementStream:
                    {
                        var definition = device.MessageDefinition.MessageDefinition("MS");

                        var streamMessageArgument =
                            parameter as IMeasurementStreamArgument ??
                            throw new ArgumentException(
                                $"Must implement {nameof(IMeasurementStreamArgument)} for {MessageType.MeasurementStream}.",
                                nameof(parameter));

                        var firstPart = new[] { device.MessageDefinition.MessageStartChar, serial[0], serial[1], definition[0], definition[1] };

                      
                        var messageData = streamMessageArgument.GetMessageDataBytes();

                        var lastPart = new byte[] { device.MessageDefinition.MessageEndChar };

                        return firstPart.Concat(messageData).Concat(lastPart).ToArray();
                    }

                // This case and the IP, DS, JS and ET cases below use the plain eight-byte layout
                // with zero arguments.
                case MessageType.InquireDeviceInfo:
                {
                    message[0] = device.MessageDefinition.MessageStartChar;
                    message[1] = serial[0];
                    message[2] = serial[1];
                    msg = device.MessageDefinition.MessageDefinition("KA");
                    message[3] = msg[0];
                    message[4] = msg[1];
                    message[5] = 0;
                    message[6] = 0;
                    message[7] = device.MessageDefinition.MessageEndChar;
                    return message;

                }

                case MessageType.InquireIPAddress:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = serial[0];
                        message[2] = serial[1];
                        msg = device.MessageDefinition.MessageDefinition("IP");
                        message[3] = msg[0];
                        message[4] = msg[1];
                        message[5] = 0;
                        message[6] = 0;
                        message[7] = device.MessageDefinition.MessageEndChar;

                        return message;

                    }
                case MessageType.EnterDeepSleep:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = serial[0];
                        message[2] = serial[1];
                        msg = device.MessageDefinition.MessageDefinition("DS");
                        message[3] = msg[0];
                        message[4] = msg[1];
                        message[5] = 0;
                        message[6] = 0;
                        message[7] = device.MessageDefinition.MessageEndChar;

                        return message;
                    }
                case MessageType.DiagnosticJson:
                    {
                        message[0] = device.MessageDefinition.MessageStartChar;
                        message[1] = serial[0];
                        message[2] = serial[1];
                        msg = device.MessageDefinition.MessageDefinition("JS");
                        message[3] = msg[0];
                        message[4] = msg[1];
                        message[5] = 0;
                        message[6] = 0;
                        message[7] = device.MessageDefinition.MessageEndChar;

                        return message;
                    }

                // A DateTime parameter is used as given, and anything else, including null, takes
                // the current local time. ToUniversalTime treats a value of Unspecified kind as
                // local before the epoch offset is taken.
                case MessageType.SetRtcClock:
                {
                    var currentTime = parameter is DateTime customTime ? customTime : DateTime.Now; 
                    // Whole seconds since the Unix epoch, with the fraction dropped by the UInt32
                    // cast. A time 100 seconds after the epoch gives 0x64, sent as 64 00 00 00 on
                    // a little-endian host.
                    var epochTime = BitConverter.GetBytes((UInt32)(currentTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);


                    // Ten bytes in total: the five-byte header, four epoch bytes in slots 5–8, and
                    // the end char at 9.
                    var finalMessage = new byte[10];
                    msg = device.MessageDefinition.MessageDefinition("FT");

                    finalMessage[0] = device.MessageDefinition.MessageStartChar;
                    finalMessage[1] = serial[0];
                    finalMessage[2] = serial[1];
                    finalMessage[3] = msg[0];
                    finalMessage[4] = msg[1];
                    finalMessage[5] = epochTime[0];
                    finalMessage[6] = epochTime[1];
                    finalMessage[7] = epochTime[2];
                    finalMessage[8] = epochTime[3];
                    finalMessage[9] = device.MessageDefinition.MessageEndChar;
                    
                    return finalMessage;
                }

                case MessageType.InquireEncoderTimeout:
                {
                    message[0] = device.MessageDefinition.MessageStartChar;
                    message[1] = serial[0];
                    message[2] = serial[1];
                    msg = device.MessageDefinition.MessageDefinition("ET");
                    message[3] = msg[0];
                    message[4] = msg[1];
                    message[5] = 0;
                    message[6] = 0;
                    message[7] = device.MessageDefinition.MessageEndChar;
                    return message;
                }
                    

                // Any MessageType without a case throws ArgumentOutOfRangeException naming the
                // type.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
