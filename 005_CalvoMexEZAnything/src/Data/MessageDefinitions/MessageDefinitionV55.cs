/*
 * Maps two-byte command codes to command names and MessageType entries held in the shared
 * MessageTable list, and renders raw frames as readable text. The lookups by bytes, by command
 * string or by message type all scan MessageTable.List. The instance lookups throw
 * NotFoundMessageDefinitionException on a miss, while VerifyValidDefinition returns an empty
 * string instead. DecodeMessageToString picks a layout by exact frame length, reading the serial
 * number from bytes 1–2 and the command from bytes 3–4. For 8-byte frames it calls DecodeData,
 * which resolves the command again through a fresh instance. DecodeMessageToParameter turns an
 * EssentialMessage's data bytes into a typed value, and reuses the 8-byte text decoder for
 * DisplayVin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CalvoMex.EZAnything.Data.MessageDefinitions
{
    /// <summary>
    /// The lookups read the static MessageTable.List rather than instance data, so any instance
    /// gives the same lookup results.
    /// </summary>
    public class MessageDefinitionV55 : MessageDefinitionBase
    {
        public int IntialTimeoutForRequestSerialNumber = 1200;

        public int SendMessageHoldTime = 300;

        public int LastVinSentSize;

        public byte MessageStartChar
        {
            get
            {
                return 42;
            }
        }

        public byte MessageEndChar
        {
            get
            {
                return 126;
            }
        }

        public byte MessageEndCharAlt
        {
            get
            {
                return 125;
            }
        }

        public int HeaderFooterLength
        {
            get
            {
                return 6;
            }
        }

        public static List<MessageDefinitions> GetListOfMessageDefinitions()
        {
            return MessageTable.List;
        }

        public byte[] MessageDefinition(string Command)
        {
            return GetCommandDefinition(Command).Bytes;
        }

        public string MessageDefinition(byte first, byte second)
        {
            return MessageDefinition(new byte[] { first, second });
        }

        public string MessageDefinition(byte[] Bytes)
        {
            // Only the first two bytes are compared, so a whole frame can be passed in directly.
            // An array shorter than two throws IndexOutOfRangeException before any match is tried.
            // If codes repeat in the table, the first matching entry wins.
            MessageDefinitions messageDefinitions = MessageTable.List.FirstOrDefault((MessageDefinitions mesdef) => mesdef.Bytes[0] == Bytes[0] && mesdef.Bytes[1] == Bytes[1]);
            if (messageDefinitions == null)
            {
                // The unmatched bytes are shown by UTF-8 decoding them, so codes that are not
                // valid text appear as replacement characters.
                throw new NotFoundMessageDefinitionException("could not find MessageDefinition: " + Encoding.UTF8.GetString(Bytes));
            }
            return messageDefinitions.Command;
        }

        public MessageDefinitions GetCommandDefinition(string Command)
        {
            // String == is ordinal and case-sensitive. The string constructor of
            // MessageDefinitions upper-cases its input before reaching this lookup.
            MessageDefinitions messageDefinitions = MessageTable.List.FirstOrDefault((MessageDefinitions mesdef) => mesdef.Command == Command);
            if (messageDefinitions == null)
            {
                throw new NotFoundMessageDefinitionException("could not find MessageDefinition: " + Command);
            }
            return messageDefinitions;
        }

        public MessageDefinitions GetMessageTypeDefinition(MessageType MessageType)
        {
            // SingleOrDefault demands uniqueness. Two entries sharing a MessageType make LINQ
            // throw InvalidOperationException rather than the custom exception below.
            MessageDefinitions messageDefinitions = MessageTable.List.SingleOrDefault((MessageDefinitions mesdef) => mesdef.MessageType == MessageType);
            if (messageDefinitions == null)
            {
                throw new NotFoundMessageDefinitionException("could not find unique MessageDefinition: " + MessageType);
            }
            return messageDefinitions;
        }

        public static string VerifyValidDefinition(byte first, byte second)
        {
            MessageDefinitions messageDefinitions = MessageTable.List.FirstOrDefault((MessageDefinitions mesdef) => mesdef.Bytes[0] == first && mesdef.Bytes[1] == second);
            if (messageDefinitions == null)
            {
                // On a miss, a blank MessageDefinitions is used, whose Command is the empty
                // string. Callers therefore test for "" instead of catching an exception.
                messageDefinitions = new MessageDefinitions();
            }
            return messageDefinitions.Command;
        }

        /// <summary>
        /// Returns null for any MessageType not listed in the switch.
        /// </summary>
        public static object DecodeMessageToParameter(EssentialMessage Message)
        {
            object result = null;
            switch (Message.MesType)
            {
                case MessageType.DisplayVin:
                    // Rebuilds an 8-byte frame with "*D" ahead of the five data bytes, so that
                    // long-mode decoding takes its "*D" branch and unpacks the 6-bit characters.
                    // DataBytes must hold at least five entries.
                    result = DecodeMessageToString(
                        new byte[]
                        {
                            Convert.ToByte('*'),
                            Convert.ToByte('D'),
                            Message.DataBytes[0],
                            Message.DataBytes[1],
                            Message.DataBytes[2],
                            Message.DataBytes[3],
                            Message.DataBytes[4],
                            Convert.ToByte('~')
                        }, false);
                    break;
                case MessageType.SetDoorSetting:
                case MessageType.DoorActivate:
                    // The first data byte is cast to DoorLocation without a range check, so an
                    // undefined value passes through as a numeric enum value.
                    result = (DoorLocation)Message.DataBytes[0];
                    break;
                case MessageType.Reply:
                    // Replies are returned whole, leaving their interpretation to the caller.
                    result = Message;
                    break;
                case MessageType.FirmwareUpdate:
                    // Reads data bytes 0–3 in the machine's byte order. When
                    // BitConverter.IsLittleEndian is true, 01 00 00 00 gives 1.
                    result = BitConverter.ToUInt32(Message.DataBytes, 0);
                    break;
            }
            return result;
        }

        /// <summary>
        /// shortModeDecode gives a bracketed summary of serial and command; false selects a full
        /// layout by exact length. Exceptions are printed to the console and swallowed, so the
        /// caller receives whatever text was built before the failure.
        /// </summary>
        public static string DecodeMessageToString(byte[] MessageBytes, bool shortModeDecode = true)
        {
            var result = "";
            try
            {
                // Example on a little-endian machine: bytes [x, 0x05, 0x00, 'S', 'D'] give serial
                // 5, padded to "0005", so the result is "[0005SD]".
                if (shortModeDecode)
                {
                    // Each field is added only when the array is long enough. A 1- or 2-byte array
                    // yields "[]", and a 4-byte array omits the second command character.
                    if (MessageBytes.Length >= 3)
                    {
                        result += DecodeSerialNumberString(MessageBytes);
                    }
                    if (MessageBytes.Length >= 4)
                    {
                        result += ((char)MessageBytes[3]).ToString();
                    }
                    if (MessageBytes.Length >= 5)
                    {
                        result += ((char)MessageBytes[4]).ToString();
                    }
                    return "[" + result + "]";
                }

                // This check is reached only in long mode; in short mode an empty array has
                // already returned "[]".
                if (MessageBytes.Length == 0)
                {
                    result = "Message Length 0";
                    return result;
                }

                else if (MessageBytes.Length == 7)
                {
                    // Seven-byte frames carry a single data byte at index 5, between the command
                    // bytes and the end byte.
                    result += ((char)MessageBytes[0]).ToString();
                    result += DecodeSerialNumberString(MessageBytes);
                    result += ((char)MessageBytes[3]).ToString();
                    result += ((char)MessageBytes[4]).ToString();
                    // Byte 5 is printed as binary with no leading zeros, so 5 becomes "[101]".
                    result += "[" + Convert.ToString(Convert.ToUInt16(MessageBytes[5]), 2) + "]";
                    result += ((char)MessageBytes[6]).ToString();
                    return result;
                }

                else if (MessageBytes.Length == 8)
                {
                    if (((char)MessageBytes[0]).ToString() + ((char)MessageBytes[1]) == "*D")
                    {
                        var data = "";
                        // Expands all 8 bytes into a 64-character bit string, most significant bit
                        // first, so the bit positions below index straight into it.
                        foreach (byte b in MessageBytes)
                        {
                            data += PadByte(b);
                        }

                        // Bits 16–19 are the high nibble of byte 2 and give how many decoded
                        // characters to keep. For example, a byte 2 of 0x3_ keeps three
                        // characters.
                        int length = Convert.ToInt16(data.Substring(16, 4).PadLeft(8, '0'), 2);

                        string serial = "";
                        // Six 6-bit groups run from bit 20 to bit 55, that is, from the low nibble
                        // of byte 2 through byte 6. Each group becomes a character by adding 48,
                        // so 000001 gives '1', and the values span 48 to 111.
                        serial += ((char)(Convert.ToInt16(data.Substring(20, 6).PadLeft(8, '0'), 2) + 48)).ToString();
                        serial += ((char)(Convert.ToInt16(data.Substring(26, 6).PadLeft(8, '0'), 2) + 48)).ToString();
                        serial += ((char)(Convert.ToInt16(data.Substring(32, 6).PadLeft(8, '0'), 2) + 48)).ToString();
                        serial += ((char)(Convert.ToInt16(data.Substring(38, 6).PadLeft(8, '0'), 2) + 48)).ToString();
                        serial += ((char)(Convert.ToInt16(data.Substring(44, 6).PadLeft(8, '0'), 2) + 48)).ToString();
                        serial += ((char)(Convert.ToInt16(data.Substring(50, 6).PadLeft(8, '0'), 2) + 48)).ToString();
                        result = "" + serial;
                        // If the length nibble exceeds 6, Substring throws
                        // ArgumentOutOfRangeException. The general catch logs it, and the six
                        // characters already stored in result are returned untruncated.
                        result = result.Substring(0, length);
                    }
                    else if (MessageBytes[0] == Convert.ToByte('G') && MessageBytes[1] == Convert.ToByte('E') && MessageBytes[2] == Convert.ToByte('T') && MessageBytes[3] == Convert.ToByte('S'))
                    {
                        // Frames that begin with GETS are echoed byte for byte as characters.
                        result += ((char)MessageBytes[0]).ToString();
                        result += ((char)MessageBytes[1]).ToString();
                        result += ((char)MessageBytes[2]).ToString();
                        result += ((char)MessageBytes[3]).ToString();
                        result += ((char)MessageBytes[4]).ToString();
                        result += ((char)MessageBytes[5]).ToString();
                        result += ((char)MessageBytes[6]).ToString();
                        result += ((char)MessageBytes[7]).ToString();
                    }
                    else
                    {
                        // All other 8-byte frames are rendered as start byte, serial, two command
                        // bytes, DecodeData's rendering of bytes 5–6, then end byte 7. An unknown
                        // command makes DecodeData throw. The catch swallows that exception and
                        // leaves the text built up to the command bytes.
                        result += ((char)MessageBytes[0]).ToString();
                        result += DecodeSerialNumberString(MessageBytes);
                        result += ((char)MessageBytes[3]).ToString();
                        result += ((char)MessageBytes[4]).ToString();
                        result += DecodeData(MessageBytes);
                        result += ((char)MessageBytes[7]).ToString();
                    }
                }
                else
                {
                    if (MessageBytes.Length == 10)
                    {
                        result += ((char)MessageBytes[0]).ToString();
                        result += DecodeSerialNumberString(MessageBytes);
                        result += ((char)MessageBytes[3]).ToString();
                        result += ((char)MessageBytes[4]).ToString();
                        // Appending a byte to a string adds its decimal digits, not a character,
                        // so 65 adds "65".
                        result += MessageBytes[5];
                        result += ((char)MessageBytes[6]).ToString();
                        result += ((char)MessageBytes[7]).ToString();
                        uint value = Convert.ToUInt16(MessageBytes[8]);
                        // Byte 8 is zero-padded to three digits, so 7 becomes "[007]".
                        result = result + "[" + Convert.ToString((int)value).PadLeft(3, '0') + "]";
                        result += ((char)MessageBytes[9]).ToString();
                    }
                    else
                    {
                        if (MessageBytes.Length == 13)
                        {
                            result += ((char)MessageBytes[0]).ToString();
                            result += DecodeSerialNumberString(MessageBytes);
                            result += ((char)MessageBytes[3]).ToString();
                            result += ((char)MessageBytes[4]).ToString();
                            // Thirteen-byte frames show byte 5 in decimal inside brackets, then
                            // bytes 6–12 as raw characters.
                            result = result + "[" + MessageBytes[5] + "]";
                            result += ((char)MessageBytes[6]).ToString();
                            result += ((char)MessageBytes[7]).ToString();
                            result += ((char)MessageBytes[8]).ToString();
                            result += ((char)MessageBytes[9]).ToString();
                            result += ((char)MessageBytes[10]).ToString();
                            result += ((char)MessageBytes[11]).ToString();
                            result += ((char)MessageBytes[12]).ToString();
                        }
                        else
                        {
                            if (MessageBytes.Length == 15)
                            {
                                // When bytes 3–4 spell DI, a labelled layout is used. Bytes 8–9
                                // form a dotted version, byte 10 is the device type, bytes 11–12
                                // form a dotted algorithm version and byte 13 is the flash size.
                                // Each of these is shown as its raw character.
                                if (((char)MessageBytes[3]).ToString() + ((char)MessageBytes[4]) == "DI")
                                {
                                    result += ((char)MessageBytes[0]).ToString();
                                    result += DecodeSerialNumberString(MessageBytes);
                                    result += ((char)MessageBytes[3]).ToString();
                                    result += ((char)MessageBytes[4]).ToString();
                                    result = result + "[" + MessageBytes[5] + "]";
                                    result += ((char)MessageBytes[6]).ToString();
                                    result += ((char)MessageBytes[7]).ToString();
                                    result += "Ver[" + ((char)MessageBytes[8]) + ".";
                                    result += ((char)MessageBytes[9]) + "]";
                                    result += "DeviceType[" + ((char)MessageBytes[10]) + "]";
                                    result += "Laser Alg[" + ((char)MessageBytes[11]) + ".";
                                    result += ((char)MessageBytes[12]) + "]";
                                    result += "FlashSize MCU[" + ((char)MessageBytes[13]) + "]";
                                    result += ((char)MessageBytes[14]).ToString();
                                    return result;
                                }
                                else
                                {
                                    result += ((char)MessageBytes[0]).ToString();
                                    result += DecodeSerialNumberString(MessageBytes);
                                    result += ((char)MessageBytes[3]).ToString();
                                    result += ((char)MessageBytes[4]).ToString();
                                    // Other 15-byte frames show bytes 5 and 6 as unpadded binary,
                                    // then bytes 7–14 as characters.
                                    result = result + "[" + Convert.ToString((int)Convert.ToUInt16(MessageBytes[5]), 2) + "]";
                                    result = result + "[" + Convert.ToString((int)Convert.ToUInt16(MessageBytes[6]), 2) + "]";
                                    result += ((char)MessageBytes[7]).ToString();
                                    result += ((char)MessageBytes[8]).ToString();
                                    result += ((char)MessageBytes[9]).ToString();
                                    result += ((char)MessageBytes[10]).ToString();
                                    result += ((char)MessageBytes[11]).ToString();
                                    result += ((char)MessageBytes[12]).ToString();
                                    result += ((char)MessageBytes[13]).ToString();
                                    result += ((char)MessageBytes[14]).ToString();
                                    return result;
                                }
                            }
                            else
                            {
                                if (MessageBytes.Length == 20)
                                {
                                    result = "";
                                    result += ((char)MessageBytes[0]).ToString();
                                    result += DecodeSerialNumberString(MessageBytes);
                                    result += ((char)MessageBytes[3]).ToString();
                                    result += ((char)MessageBytes[4]).ToString();
                                    // Twenty-byte frames show byte 5 as unpadded binary, followed
                                    // by bytes 7 through 19 as characters.
                                    result = result + "[" + Convert.ToString((int)Convert.ToUInt16(MessageBytes[5]), 2) + "]";
                                    result += ((char)MessageBytes[7]).ToString();
                                    result += ((char)MessageBytes[8]).ToString();
                                    result += ((char)MessageBytes[9]).ToString();
                                    result += ((char)MessageBytes[10]).ToString();
                                    result += ((char)MessageBytes[11]).ToString();
                                    result += ((char)MessageBytes[12]).ToString();
                                    result += ((char)MessageBytes[13]).ToString();
                                    result += ((char)MessageBytes[14]).ToString();
                                    result += ((char)MessageBytes[15]).ToString();
                                    result += ((char)MessageBytes[16]).ToString();
                                    result += ((char)MessageBytes[17]).ToString();
                                    result += ((char)MessageBytes[18]).ToString();
                                    result += ((char)MessageBytes[19]).ToString();
                                    return result;
                                }
                                else
                                {
                                    if (MessageBytes.Length == 36)
                                    {
                                        result += ((char)MessageBytes[0]).ToString();
                                        result += DecodeSerialNumberString(MessageBytes);
                                        result += ((char)MessageBytes[3]).ToString();
                                        result += ((char)MessageBytes[4]).ToString();
                                        // Thirty-six-byte frames show byte 5 in decimal, bytes 6–9
                                        // as characters and byte 10 in brackets. From byte 11 on,
                                        // the frame alternates two character bytes with one 16-bit
                                        // value.
                                        result += MessageBytes[5];
                                        result += ((char)MessageBytes[6]).ToString();
                                        result += ((char)MessageBytes[7]).ToString();
                                        result += ((char)MessageBytes[8]).ToString();
                                        result += ((char)MessageBytes[9]).ToString();
                                        result = result + "[" + Convert.ToString((int)MessageBytes[10]) + "]";
                                        result += ((char)MessageBytes[11]).ToString();
                                        result += ((char)MessageBytes[12]).ToString();
                                        // Bytes 13–14 are read unsigned, and the later values at
                                        // 17, 21, 25, 29 and 33 as signed Int16, all in machine
                                        // byte order. On a little-endian machine FF FF gives 65535
                                        // here but -1 in the later fields.
                                        result = result + "[" + BitConverter.ToUInt16(MessageBytes, 13) + "]";
                                        result += ((char)MessageBytes[15]).ToString();
                                        result += ((char)MessageBytes[16]).ToString();
                                        result = result + "[" + BitConverter.ToInt16(MessageBytes, 17) + "]";
                                        result += ((char)MessageBytes[19]).ToString();
                                        result += ((char)MessageBytes[20]).ToString();
                                        result = result + "[" + BitConverter.ToInt16(MessageBytes, 21) + "]";
                                        result += ((char)MessageBytes[23]).ToString();
                                        result += ((char)MessageBytes[24]).ToString();
                                        result = result + "[" + BitConverter.ToInt16(MessageBytes, 25) + "]";
                                        result += ((char)MessageBytes[27]).ToString();
                                        result += ((char)MessageBytes[28]).ToString();
                                        result = result + "[" + BitConverter.ToInt16(MessageBytes, 29) + "]";
                                        result += ((char)MessageBytes[31]).ToString();
                                        result += ((char)MessageBytes[32]).ToString();
                                        result = result + "[" + BitConverter.ToInt16(MessageBytes, 33) + "]";
                                        result += ((char)MessageBytes[35]).ToString();
                                        return result;
                                    }
                                    else
                                    {
                                        // For any other length, bytes 65–90 (A–Z) and the bytes 42
                                        // and 126 are written as characters. Every other byte is
                                        // written as decimal digits with no separator, so [42, 5,
                                        // 83] gives "*5S".
                                        foreach (byte b2 in MessageBytes)
                                        {
                                            if ((b2 >= 65 && b2 <= 90) || b2 == 42 || b2 == 126)
                                            {
                                                result += ((char)b2).ToString();
                                            }
                                            else
                                            {
                                                result = result + b2;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                // Both handlers only print to the console. Execution then falls through to the
                // final return with the partial result.
                Console.WriteLine("EZA DecodeMessageToString IndexOutOfRangeException " + ex.ToString());
                Console.WriteLine(ex.StackTrace);
            }
            catch (Exception ex2)
            {
                Console.WriteLine("EZA DecodeMessageToString Exception " + ex2.ToString());
            }
            return result;
        }

        /// <summary>
        /// Pads to at least four characters, so serial 7 becomes "0007". Five-digit values are not
        /// shortened.
        /// </summary>
        public static string DecodeSerialNumberString(byte[] Message)
        {
            return DecodeSerialNumber(Message).ToString().PadLeft(4, '0');
        }

        public static int DecodeSerialNumber(byte[] MessageBytes)
        {
            // Bytes 1–2 form a signed 16-bit value in machine byte order. On little-endian
            // hardware, 07 00 gives 7 and FF FF gives -1. The array needs at least three bytes.
            return BitConverter.ToInt16(
                new[]
                {
                    MessageBytes[1],
                    MessageBytes[2]
                }, 0);
        }

        /// <summary>
        /// Renders data bytes 5–6 of an 8-byte frame according to the command found in bytes 3–4.
        /// The lookup throws NotFoundMessageDefinitionException for an unknown code, and that
        /// exception propagates to DecodeMessageToString's catch.
        /// </summary>
        private static string DecodeData(byte[] Message)
        {
            var result = "";
            var definitions = new MessageDefinitionV55();
            var command = definitions.MessageDefinition(Message[3], Message[4]);
            if (command == "SD")
            {
                var bits = Convert.ToString(Message[5], 2);
                result = result + "[" + Message[5];
                // Shows byte 5 in decimal followed by its low six bits, then byte 6 in decimal.
                // For example, 37 pads to 00100101 and drops two leading bits, giving
                // "[37(100101)]".
                result = result + "(" + bits.PadLeft(8, '0').Substring(2) + ")]";
                result = result + "[" + Message[6] + "]";

            }
            else if (command == "AD")
            {
                var bits = Convert.ToString(Message[5], 2);
                result = result + "[" + Message[5];
                result = result + "(" + bits.PadLeft(8, '0').Substring(2) + ")]";

                result = result + "[" + Message[6];
                result = result + "(" + bits.PadLeft(8, '0').Substring(2) + ")]";
            }
            else if (command == "CU")
            {
                result = result + "[" + Message[5] + "]";
                result = result + "[" + Message[6] + "]";
            }
            else if (command == "UT" || command == "UW" || command == "LW" || command == "LT" || command == "GT" || command == "MA" || command == "AS" || command == "CR")
            {
                // These commands carry a 16-bit number with byte 6 as the high byte, so 0x2C 0x01
                // gives "[300]".
                result = result + "[" + DecodeInterger(new[] { Message[5], Message[6] }, "Int") + "]";
            }
            else if (command == "BF")
            {
                if (Message.Length == 8)
                {
                    // The two bytes are added arithmetically before conversion, so 3 and 4 give
                    // "[7]".
                    var str = (Message[5] + Message[6]).ToString();
                    result = result + "[" + str + "]";

                }
                else
                {
                    // For other lengths, only byte 5 is shown, as a character.
                    result = result + "[" + ((char)Message[5]).ToString() + "]";
                }
            }
            else
            {
                // Unlisted commands show both data bytes in decimal.
                result = result + "[" + Message[5] + "]";
                result = result + "[" + Message[6] + "]";
            }

            return result;
        }



        /// <summary>
        /// Builds the number from hex text rather than BitConverter.ToInt16, so the result is
        /// little-endian on any machine: "2C-01" is split and rejoined as "012C". Only the first
        /// two bytes are used. A type string other than "Int" or "uint16" returns 0.
        /// </summary>
        private static int DecodeInterger(byte[] Message, string IntergerType)
        {

            var hex = BitConverter.ToString(Message);
            var hexBytes = hex.Split('-');
            var result = 0;
            if (IntergerType == "Int")
            {
                result = Convert.ToInt32(hexBytes[1] + hexBytes[0], 16);
            }
            else if (IntergerType == "uint16")
            {
                result = Convert.ToUInt16(hexBytes[1] + hexBytes[0], 16);
            }
            return result;
        }

        /// <summary>
        /// Returns eight-character binary with leading zeros, so 5 becomes "00000101" and every
        /// byte occupies exactly eight positions of the bit string.
        /// </summary>
        private static string PadByte(byte b)
        {
            return Convert.ToString(b, 2).PadLeft(8, '0');
        }
    }
}
