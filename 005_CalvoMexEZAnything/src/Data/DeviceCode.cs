using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalvoMex.EZAnything.Data
{
    /// <summary>
    /// Represents a unique device type identification code for an EZ Device.
    /// This value is used during Ping and Pong commands to identify the device type expected or connected.
    /// This value is also communicated via Bluetooth, so that connectable Devices and Cell Phones can identify each other before attempting to pair. This is done through the Bluetooth device's Alias field.
    /// </summary>
    public readonly struct DeviceCode : IEquatable<DeviceCode>
    {
        // This enum contains values that cross into EZSpeedNG
        // Thus the values *MUST* continue to match those used in EZSpeedNG
        // because we send these via the Bluetooth Device Alias field. So persists between versions.
        public enum Defined : int
        {
            /// <summary>ASCII 'S' - The value used by EZSpeed</summary>
            EZSpeed = (byte)'S',

            /// <summary>ASCII 'E' - The value used by EZEnergy</summary>
            EZEnergy = (byte)'E',

            /// <summary>ASCII 'P' - The value used by EZPressure</summary>
            EZPressure = (byte)'P',

            /// <summary>ASCII 'L' - The value used by EZSealScan (aka EZSeal)</summary>
            EZSealScan = (byte)'L',

            /// <summary>ASCII 'N' - The value used by EZForce (aka ForcePod)</summary>
            ForcePod = (byte)'N',

            /// <summary>ASCII 'I' - The value used by SpeedPod</summary>
            SpeedPod = (byte)'I',

            /// <summary>ASCII 'R' - The value used by PressurePod</summary>
            PressurePod = (byte)'R',

            /// <summary>ASCII 'A' - The value used by SensorPod</summary>
            SensorPod = (byte)'A',

            /// <summary>ASCII 'C' - The value used by SealScan</summary>
            SealScan = (byte)'C',

            /// <summary>ASCII 'G' - The value used by EnergyPod</summary>
            EnergyPod = (byte)'G',

            /// <summary>ASCII 'H' - The value used by SpeedBay</summary>
            SpeedBay = (byte)'H',

            /// <summary>ASCII 'W' - The value used by WindowSetter</summary>
            WindowSetter = (byte)'W',

            /// <summary>ASCII 'p' - The value used by ControlPack</summary>
            ControlPack = (byte)'p',

            /// <summary>ASCII 'i' - The value used by InertiaPack</summary>
            InertiaPack = (byte)'i',

            /// <summary>ASCII 't' - The value used by TireTempPack</summary>
            TireTempPack = (byte)'t',

            /// <summary>ASCII 'b' - The value used by BrakeTempPack</summary>
            BrakeTempPack = (byte)'b',

            /// <summary>ASCII 'g' - The value used by GPSPack</summary>
            GPSPack = (byte)'g',

            /// <summary>ASCII 's' - The value used by SlipAnglePack</summary>
            SlipAnglePack = (byte)'s',

            /// <summary>ASCII 'c' - The value used by CANPack</summary>
            CANPack = (byte)'c',

            /// <summary>ASCII 'r' - The value used by TrackTempPack</summary>
            TrackTempPack = (byte)'r',

            /// <summary>ASCII 'T' - The value used by StrikerPod</summary>
            StrikerPod = (byte)'T',

            /// <summary>ASCII 'a' - The value used by AeroPack</summary>
            AeroPack = (byte)'a',

            /// <summary>ASCII 'K' - The value used by CANPod</summary>
            CANPod = (byte)'K',

            /// <summary>ASCII 'x' - The value used by TrackerPack</summary>
            TrackerPack = (byte)'x',

            /// <summary>ASCII 'd' - The value used by DriverPack</summary>
            DriverPack = (byte)'d',

            /// <summary>ASCII 'o' - The value used by DriverIOPack</summary>
            DriverIOPack = (byte)'o',

            /// <summary>ASCII 'M' - The value used by Slam3</summary>
            Slam3 = (byte)'M',
        }

        // New Devices added should only be appended in the below section
        // Additions must be synchronized with the `DeviceTypeExtensions`

        /// <summary>ASCII 'S' - The code used by EZSpeed</summary>
        public static DeviceCode EZSpeed => new DeviceCode(Defined.EZSpeed);

        /// <summary>ASCII 'E' - The code used by EZEnergy</summary>
        public static DeviceCode EZEnergy => new DeviceCode(Defined.EZEnergy);

        /// <summary>ASCII 'P' - The code used by EZPressure</summary>
        public static DeviceCode EZPressure => new DeviceCode(Defined.EZPressure);

        /// <summary>ASCII 'L' - The code used by EZSealScan (aka EZSeal)</summary>
        public static DeviceCode EZSealScan => new DeviceCode(Defined.EZSealScan);

        /// <summary>ASCII 'N' - The code used by EZForce (aka ForcePod)</summary>
        public static DeviceCode ForcePod => new DeviceCode(Defined.ForcePod);

        /// <summary>ASCII 'I' - The code used by SpeedPod</summary>
        public static DeviceCode SpeedPod => new DeviceCode(Defined.SpeedPod);

        /// <summary>ASCII 'R' - The code used by PressurePod</summary>
        public static DeviceCode PressurePod => new DeviceCode(Defined.PressurePod);

        /// <summary>ASCII 'A' - The code used by SensorPod</summary>
        public static DeviceCode SensorPod => new DeviceCode(Defined.SensorPod);

        /// <summary>ASCII 'C' - The code used by SealScan</summary>
        public static DeviceCode SealScan => new DeviceCode(Defined.SealScan);

        /// <summary>ASCII 'G' - The code used by EnergyPod</summary>
        public static DeviceCode EnergyPod => new DeviceCode(Defined.EnergyPod);

        /// <summary>ASCII 'H' - The code used by SpeedBay</summary>
        public static DeviceCode SpeedBay => new DeviceCode(Defined.SpeedBay);

        /// <summary>ASCII 'W' - The code used by WindowSetter</summary>
        public static DeviceCode WindowSetter => new DeviceCode(Defined.WindowSetter);

        /// <summary>ASCII 'p' - The code used by ControlPack</summary>
        public static DeviceCode ControlPack => new DeviceCode(Defined.ControlPack);

        /// <summary>ASCII 'i' - The code used by InertiaPack</summary>
        public static DeviceCode InertiaPack => new DeviceCode(Defined.InertiaPack);

        /// <summary>ASCII 't' - The code used by TireTempPack</summary>
        public static DeviceCode TireTempPack => new DeviceCode(Defined.TireTempPack);

        /// <summary>ASCII 'b' - The code used by BrakeTempPack</summary>
        public static DeviceCode BrakeTempPack => new DeviceCode(Defined.BrakeTempPack);

        /// <summary>ASCII 'g' - The code used by GPSPack</summary>
        public static DeviceCode GPSPack => new DeviceCode(Defined.GPSPack);

        /// <summary>ASCII 's' - The code used by SlipAnglePack</summary>
        public static DeviceCode SlipAnglePack => new DeviceCode(Defined.SlipAnglePack);

        /// <summary>ASCII 'c' - The code used by CANPack</summary>
        public static DeviceCode CANPack => new DeviceCode(Defined.CANPack);

        /// <summary>ASCII 'r' - The code used by TrackTempPack</summary>
        public static DeviceCode TrackTempPack => new DeviceCode(Defined.TrackTempPack);

        /// <summary>ASCII 'T' - The code used by StrikerPod</summary>
        public static DeviceCode StrikerPod => new DeviceCode(Defined.StrikerPod);

        /// <summary>ASCII 'a' - The code used by AeroPack</summary>
        public static DeviceCode AeroPack => new DeviceCode(Defined.AeroPack);

        /// <summary>ASCII 'K' - The code used by CANPod</summary>
        public static DeviceCode CANPod => new DeviceCode(Defined.CANPod);

        /// <summary>ASCII 'x' - The code used by TrackerPack</summary>
        public static DeviceCode TrackerPack => new DeviceCode(Defined.TrackerPack);

        /// <summary>ASCII 'd' - The code used by DriverPack</summary>
        public static DeviceCode DriverPack => new DeviceCode(Defined.DriverPack);

        /// <summary>ASCII 'o' - The code used by DriverIOPack</summary>
        public static DeviceCode DriverIOPack => new DeviceCode(Defined.DriverIOPack);

        /// <summary>ASCII 'M' - The code used by Slam3</summary>
        public static DeviceCode Slam3 => new DeviceCode(Defined.Slam3);

        // new code should be appended before this line

        /// <summary>
        /// Gets the 8-bit value used as an identification code
        /// </summary>
        public byte Byte { get; }

        /// <summary>
        /// Gets the 8-bit value as an ASCII Character.
        /// </summary>
        public char Character => (char)Value;

        /// <summary>
        /// Gets the equivalent numeration value to the underlying byte.
        /// </summary>
        public Defined Value => (Defined)Byte;

        /// <summary>
        /// Determines whether this instance match a defined value.
        /// </summary>
        /// <returns>true if this instance match a defined value; otherwise, false.</returns>
        public bool IsDefined => Enum.IsDefined(typeof(Defined), Value);

        /// <summary>
        /// Determine the Device Type of the <seealso cref="CanvasBox"/> box that is named by this Device Code. Returns <see cref="DeviceType.NotEzDevice"/> if the device code does not have a supported box.
        /// </summary>
        public DeviceType BoxType
        {
            // Only the three codes with a separate box variant map to a box type here; every other
            // code, defined or not, falls through to NotEzDevice, which GetDeviceType uses as the
            // signal to fall back to MainType.
            get
            {
                switch(Value)
                {
                    case Defined.EZEnergy:
                        return DeviceType.EZEnergyBox;
                    // Unlike the other two cases this returns the plain EZPressure type rather
                    // than EZPressureBox, so a COM-port pressure device resolves to the same type
                    // as a Bluetooth one.
                    case Defined.EZPressure:
                        return DeviceType.EZPressure;
                    case Defined.EZSpeed:
                        return DeviceType.EZSpeedBox;
                    default:
                        return DeviceType.NotEzDevice;
                }
            }
        }

        /// <summary>
        /// Determine the Device Type of the <seealso cref="EZDevice"/> that is named by this Device Code. Returns <see cref="DeviceType.NotEzDevice"/> if the device code is not EZ.
        /// </summary>
        public DeviceType MainType
        {
            // Every member of Defined has its own case here; a code added to Defined without a
            // case will report NotEzDevice even though IsDefined is true for it.
            get
            {
                switch (Value)
                {
                    case Defined.EZSpeed:
                        return DeviceType.EZSpeed;
                    case Defined.EZEnergy:
                        return DeviceType.EZEnergy;
                    case Defined.EZPressure:
                        return DeviceType.EZPressure;
                    case Defined.EZSealScan:
                        return DeviceType.EZSealScan;
                    case Defined.ForcePod:
                        return DeviceType.ForcePod;
                    case Defined.SpeedPod:
                        return DeviceType.SpeedPod;
                    case Defined.PressurePod:
                        return DeviceType.PressurePod;
                    case Defined.SensorPod:
                        return DeviceType.SensorPod;
                    case Defined.SealScan:
                        return DeviceType.SealScan;
                    case Defined.EnergyPod:
                        return DeviceType.EnergyPod;
                    case Defined.SpeedBay:
                        return DeviceType.SpeedBay;
                    case Defined.WindowSetter:
                        return DeviceType.WindowSetter;
                    case Defined.ControlPack:
                        return DeviceType.ControlPack;
                    case Defined.InertiaPack:
                        return DeviceType.InertiaPack;
                    case Defined.TireTempPack:
                        return DeviceType.TireTempPack;
                    case Defined.BrakeTempPack:
                        return DeviceType.BrakeTempPack;
                    case Defined.GPSPack:
                        return DeviceType.GPSPack;
                    case Defined.SlipAnglePack:
                        return DeviceType.SlipAnglePack;
                    case Defined.CANPack:
                        return DeviceType.CANPack;
                    case Defined.TrackTempPack:
                        return DeviceType.TrackTempPack;
                    case Defined.StrikerPod:
                        return DeviceType.StrikerPod;
                    case Defined.AeroPack:
                        return DeviceType.AeroPack;
                    case Defined.CANPod:
                        return DeviceType.CANPod;
                    case Defined.TrackerPack:
                        return DeviceType.TrackerPack;
                    case Defined.DriverPack:
                        return DeviceType.DriverPack;
                    case Defined.DriverIOPack:
                        return DeviceType.DriverIOPack;
                    case Defined.Slam3:
                        return DeviceType.Slam3;
                    // Reached for any byte that is not a member of Defined, because the private
                    // byte constructor stores unchecked values.
                    default:
                        return DeviceType.NotEzDevice;
                }
            }
        }

        /// <summary>
        /// Private Constructor. Assigns code directly to `Byte`.
        /// </summary>
        /// <param name="code">Code to set.</param>
        private DeviceCode(byte code)
        {
            // No validation happens here, so a received byte outside Defined is kept as is and
            // later shows up as IsDefined false and NotEzDevice.
            Byte = code;
        }

        /// <summary>
        /// Constructor. Assigns the defined value to `Byte`.
        /// </summary>
        /// <param name="value">Defined value to set.</param>
        private DeviceCode(Defined value)
        {
            Byte = (byte)value;
        }

        /// <summary>
        /// Create a DeviceCode from a defined code. This will throw an InvalidEnumArgumentException if the value is not valid.
        /// </summary>
        /// <param name="value">Defined value to check and then set.</param>
        public static DeviceCode CreateDefined(Defined value)
        {
            // The cast through the enum narrows to a byte first, so an out-of-range enum value
            // such as 0x153 becomes 0x53 ('S') before the IsDefined check runs and is accepted as
            // EZSpeed.
            var code = new DeviceCode(value);

            if (!code.IsDefined)
                throw new InvalidEnumArgumentException(nameof(value), (int)value, typeof(Defined));

            return code;
        }

        /// <summary>
        /// Attempts to create a DeviceCode from a <seealso cref="DeviceType"/>.
        /// </summary>
        /// <param name="deviceType">An enumerated device type.</param>
        /// <returns>DeviceCode, or null if the device type is not EZ.</returns>
        public static DeviceCode? TryFrom(DeviceType deviceType)
        {
            // The box and non-box variants of EZSpeed, EZEnergy and EZPressure share one code, so
            // this mapping is not the inverse of GetDeviceType for the box types.
            switch (deviceType)
            {
                case DeviceType.EZSpeed:
                case DeviceType.EZSpeedBox:
                    return EZSpeed;
                case DeviceType.EZEnergy:
                case DeviceType.EZEnergyBox:
                    return EZEnergy;
                case DeviceType.EZPressure:
                case DeviceType.EZPressureBox:
                    return EZPressure;
                case DeviceType.EZSealScan:
                    return EZSealScan;
                case DeviceType.ForcePod:
                    return ForcePod;
                case DeviceType.SpeedPod:
                    return SpeedPod;
                case DeviceType.PressurePod:
                    return PressurePod;
                case DeviceType.SensorPod:
                    return SensorPod;
                case DeviceType.SealScan:
                    return SealScan;
                case DeviceType.EnergyPod:
                    return EnergyPod;
                case DeviceType.SpeedBay:
                    return SpeedBay;
                case DeviceType.WindowSetter:
                    return WindowSetter;
                case DeviceType.ControlPack:
                    return ControlPack;
                case DeviceType.InertiaPack:
                    return InertiaPack;
                case DeviceType.TireTempPack:
                    return TireTempPack;
                case DeviceType.BrakeTempPack:
                    return BrakeTempPack;
                case DeviceType.GPSPack:
                    return GPSPack;
                case DeviceType.SlipAnglePack:
                    return SlipAnglePack;
                case DeviceType.CANPack:
                    return CANPack;
                case DeviceType.TrackTempPack:
                    return TrackTempPack;
                case DeviceType.StrikerPod:
                    return StrikerPod;
                case DeviceType.AeroPack:
                    return AeroPack;
                case DeviceType.CANPod:
                    return CANPod;
                case DeviceType.TrackerPack:
                    return TrackerPack;
                case DeviceType.DriverPack:
                    return DriverPack;
                case DeviceType.DriverIOPack:
                    return DriverIOPack;
                case DeviceType.Slam3:
                    return Slam3;
                // NotEzDevice and any type without a code land here and give null instead of
                // throwing.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets a device type from the device code.
        /// </summary>
        /// <param name="connectionType">The manner by which the device is being connected - defaults to bluetooth</param>
        /// <returns>The Device Type of the this device</returns>
        public DeviceType GetDeviceType(ConnectionType connectionType = ConnectionType.Bluetooth)
        {
            // Box types are only chosen for COM-port connections; with Bluetooth the same code
            // always resolves to the main device type, so 'E' gives EZEnergyBox over COM port and
            // EZEnergy over Bluetooth.
            if (connectionType == ConnectionType.ComPort && this.BoxType != DeviceType.NotEzDevice)
                return this.BoxType;
            else
                return MainType;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string representation of this instance.</returns>
        public override string ToString() => $"'{Character}' ({Value})";

        #region Comparability
        /// <summary>
        /// Check if two device codes are comparable.
        /// </summary>
        public static bool operator ==(DeviceCode left, DeviceCode right) => left.Equals(right);

        /// <summary>
        /// Check if two device codes are not comparable.
        /// </summary>
        public static bool operator !=(DeviceCode left, DeviceCode right) => !(left == right);

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is DeviceCode code)
                return this.Equals(code);

            return false;
        }

        /// <inheritdoc/>
        public bool Equals(DeviceCode other)
        {
            // Equality compares the underlying byte through its enum view, so two codes built from
            // the same unknown byte are equal even though neither is defined.
            return Value == other.Value;
        }

        /// <summary>
        /// Serves as the hash function.
        /// </summary>
        /// <returns>A hash code for the underlying value.</returns>
        public override int GetHashCode()
        {
            // The hash is a fixed offset plus the enum hash, so equal codes always hash equally,
            // consistent with Equals comparing Value.
            int hashCode = -1937169414;
            hashCode = hashCode + Value.GetHashCode();
            return hashCode;
        }
        #endregion

        /// <summary>
        /// Create a conversion payload from a device code.
        /// </summary>
        public static Payload ToPayload(DeviceCode self) => self;

        /// <summary>
        /// Create a device type from a payload.
        /// </summary>
        public static DeviceCode FromPayload(Payload payload) => payload;

        /// <summary>
        /// Type representing how a device code is transmitted in an EZPack Payload Message.
        /// </summary>
        public struct Payload : ISizedPayload, IEquatable<Payload>
        {
            /// <summary>
            /// This payload only contains a simple Byte.
            /// </summary>
            public BytePayload Byte;

            /// <summary>
            /// Device Code Value
            /// </summary>
            public DeviceCode Value {
                // Builds the code with the unchecked byte constructor, so a payload can carry any
                // byte value, not only defined ones.
                get => new DeviceCode(Byte);
                set => Byte = value.Byte;
            }

            /// <inheritdoc/>
            public IEnumerable<byte> GetPayloadBytes() => Byte.GetPayloadBytes();

            /// <inheritdoc/>
            public void ParsePayloadBytes(byte[] payload, ref int index) => Byte.ParsePayloadBytes(payload, ref index);

            /// <inheritdoc/>
            public void ParsePayloadBytes(byte[] payload, int index) => ParsePayloadBytes(payload, ref index);

            /// <summary>
            /// Implicitly convert from DeviceCode to DeviceCode Payload.
            /// </summary>
            public static implicit operator Payload(DeviceCode code) => new Payload { Value = code };

            /// <summary>
            /// Implicitly convert from byte to DeviceCode Payload.
            /// </summary>
            public static implicit operator Payload(byte code) => new Payload { Byte = code };

            /// <summary>
            /// Explicitly convert from character to DeviceCode Payload.
            /// </summary>
            public static explicit operator Payload(char code) => new Payload { Byte = (byte)code };

            /// <summary>
            /// Implicitly convert from DeviceCode Payload to DeviceCode.
            /// </summary>
            public static implicit operator DeviceCode(Payload payload) => payload.Value;

            /// <summary>
            /// Implicitly convert from DeviceCode Payload to byte.
            /// </summary>
            public static implicit operator byte(Payload payload) => payload.Byte;

            /// <summary>
            /// Explicitly convert from DeviceCode Payload to character.
            /// </summary>
            public static explicit operator char(Payload payload) => payload.Value.Character;

            /// <inheritdoc/>
            public override string ToString() => Value.ToString();

            #region Comparability
            /// <inheritdoc/>
            public override bool Equals(object obj)
            {
                // Payload equality delegates to DeviceCode equality, so a payload compares equal
                // to another exactly when their bytes match.
                if (obj is Payload payload)
                    return this.Equals(payload);

                return false;
            }

            /// <inheritdoc/>
            public bool Equals(Payload other)
            {
                return Value.Equals(other.Value);
            }

            /// <inheritdoc/>
            public override int GetHashCode()
            {
                // Uses the same seed and formula as DeviceCode.GetHashCode, so a payload and its
                // code produce the same hash.
                int hashCode = -1937169414;
                hashCode = hashCode + Value.GetHashCode();
                return hashCode;
            }

            /// <inheritdoc/>
            public static bool operator ==(Payload left, Payload right) => left.Equals(right);

            /// <inheritdoc/>
            public static bool operator !=(Payload left, Payload right) => !(left == right);
            #endregion
        }
    }
}
