// Stand-in for an EZ device: its state and the handlers of the device-core commands (identity,
// settings, profiles, maintenance, firmware). See SimulatedEZDevice.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CalvoMex.Data;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;
using CalvoMex.EZAnything.Data.InitialSettings.Messaging;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging;
using static CalvoMex.EZAnything.Data.Models.EZDevice;

namespace EZDeviceSimulator
{
    public partial class SimulatedEZDevice
    {
        #region State

        public char DeviceCode { get; }
        public ushort SerialNumber { get; }
        public int FirmwareNumber { get; }
        public DeviceType Type { get; private set; }

        public DynamicSettingCollection GeneralSettings { get; private set; }
        public DynamicSettingCollection FactorySettings { get; private set; }
        private DynamicSetting.Checksum _generalDefaults, _factoryDefaults;

        /// <summary>
        /// Stored profiles by ID: name, date and setting values.
        /// </summary>
        public Dictionary<uint, (string Name, DateTimeOffset Date, List<DynamicSettingValue> Settings)> Profiles { get; }
            = new Dictionary<uint, (string, DateTimeOffset, List<DynamicSettingValue>)>();
        public uint ActiveProfile { get; private set; }

        public bool UartEnabled { get; private set; }
        public bool LaserEnabled { get; private set; }
        public byte BaseStatus { get; set; }
        public int Reboots { get; private set; }
        public byte? SavedToFlash { get; private set; }
        public DateTime? Clock { get; private set; }
        public bool SessionActive { get; private set; }
        public byte Mode { get; private set; }

        /// <summary>
        /// The error code (special codes have the top bit set) a save to flash answers with.
        /// </summary>
        public byte? SaveToFlashErrorCode { get; set; }

        public int FirmwareReceived { get; private set; }
        private long _firmwareRemaining;

        private void InitializeState()
        {
            CalvoMex.EZAnything.Data.DeviceCode code = (CalvoMex.EZAnything.Data.DeviceCode.Payload)(byte)DeviceCode;
            Type = code.GetDeviceType(ConnectionType.Wifi);
            GeneralSettings = Defaults(DynamicSettingGroup.GeneralSettings);
            FactorySettings = Defaults(DynamicSettingGroup.FactorySettings);
            _generalDefaults = GeneralSettings.Checksum;
            _factoryDefaults = FactorySettings.Checksum;
        }

        /// <summary>
        /// A device leaves the factory with the defaults its setting tables give for its type and
        /// firmware.
        /// </summary>
        private DynamicSettingCollection Defaults(DynamicSettingGroup group)
            => new DynamicSettingCollection(DefinedDynamicSettings.GetSetFor(group, Type, (uint)FirmwareNumber).Values.Select(info => new DynamicSetting(info)));

        private DynamicSettingCollection Group(string command) => command == "FS" ? FactorySettings : GeneralSettings;

        #endregion

        private void AddCoreHandlers()
        {
            Handlers["SN"] = frame => Send("SN", 0, 0);
            Handlers["DI"] = frame => Send("DI", DeviceInfo());
            Handlers["KA"] = frame => Send("KA", DeviceInfo());
            Handlers["IS"] = frame => Send("IS", Summary());
            Handlers["GS"] = frame => DynamicSettings(frame, frame.Data);
            Handlers["FS"] = frame => DynamicSettings(frame, frame.Data.Skip(32).ToArray());
            Handlers["SP"] = SettingProfiles;
            Handlers["SS"] = frame => { SessionActive = true; Reply(frame); };
            Handlers["SE"] = frame => { SessionActive = false; Reply(frame); };
            Handlers["CM"] = frame => { Mode = frame.Data[1]; Reply(frame); };
            Handlers["RB"] = frame =>
            {
                Reboots++;
                Reply(frame);
                Task.Delay(100).ContinueWith(t => DropLink());
            };
            Handlers["SF"] = frame =>
            {
                if (SaveToFlashErrorCode is byte code)
                {
                    SendError("SF", code);
                    return;
                }
                SavedToFlash = frame.Data[0];
                Reply(frame);
            };
            Handlers["UN"] = frame => { UartEnabled = true; Reply(frame); };
            Handlers["UF"] = frame => { UartEnabled = false; Reply(frame); };
            Handlers["LS"] = frame => { LaserEnabled = true; Reply(frame); };
            Handlers["RL"] = frame => { LaserEnabled = false; Reply(frame); };
            Handlers["BS"] = frame => Send("BS", BaseStatus, 0);
            Handlers["IP"] = frame =>
            {
                var ip = Dns.GetHostAddresses(Host).First(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).GetAddressBytes();
                Send("IP", new byte[] { 0, 0 }.Concat(ip).Concat(new byte[] { 0x02, 0x45, 0x5A, 0, (byte)(SerialNumber >> 8), (byte)SerialNumber }).ToArray());
            };
            Handlers["FT"] = frame =>
            {
                Clock = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(BitConverter.ToUInt32(frame.Data, 0));
                Reply(frame);
            };
            Handlers["ET"] = frame =>
            {
                Reply(frame);
                Send("ET", BitConverter.GetBytes(0.5f).Concat(BitConverter.GetBytes((ushort)1500)).Concat(new byte[] { 1 }).ToArray());
            };
            Handlers["FU"] = frame =>
            {
                _firmwareRemaining = BitConverter.ToUInt32(frame.Data, 0);
                FirmwareReceived = 0;
                Send("FU", (byte)'R', 0, 0, 0);
            };
        }

        /// <summary>
        /// Three status bytes, the firmware as two digits, the device-type letter, the laser
        /// algorithm and the flash size, then reserved bytes.
        /// </summary>
        private byte[] DeviceInfo()
        {
            var data = new byte[15];
            data[3] = (byte)('0' + FirmwareNumber / 10 % 10);
            data[4] = (byte)('0' + FirmwareNumber % 10);
            data[5] = (byte)DeviceCode;
            data[6] = (byte)'1';
            data[7] = (byte)'0';
            data[8] = (byte)'4';
            return data;
        }

        private byte[] Summary()
        {
            var summary = new SummaryMessage.SettingsSummaryPayload
            {
                Checksums = new SummaryMessage.SettingsSummaryPayload.GroupChecksumsPayload
                {
                    Factory = new SummaryMessage.SettingsSummaryPayload.GroupChecksumsPayload.GroupChecksumPairPayload { Default = (uint)_factoryDefaults, Current = (uint)FactorySettings.Checksum },
                    General = new SummaryMessage.SettingsSummaryPayload.GroupChecksumsPayload.GroupChecksumPairPayload { Default = (uint)_generalDefaults, Current = (uint)GeneralSettings.Checksum },
                },
                ActiveProfile = ActiveProfile,
                Profiles = Profiles.Select(p => new MultiChecksumMessage.ProfileChecksumPayload { UniqueID = p.Key, Checksum = (uint)ProfileChecksum(p.Value.Settings) }).ToSequencePayload(),
            };
            return new InitialSettingsResponseMessage(summary).GenerateMessageDataBytes().ToArray();
        }

        private static DynamicSetting.Checksum ProfileChecksum(IEnumerable<DynamicSettingValue> settings)
            => DynamicSetting.Checksum.Calculate(settings.Select(s => (s.Key, s.DataType, s.Value)));

        #region Dynamic settings

        private void DynamicSettings(Frame frame, byte[] messageData)
        {
            var settings = Group(frame.Command);
            var (command, payload) = DynamicSettingMessage.ParseMessageDataBytes(messageData);
            var keys = command == DynamicSettingMessage.MessageCommand.SetValues ? null
                     : KeyMessage.ParseKeyPayloads(payload).Select(k => (DynamicSettingInfo.Key)k.Value).ToList();
            DynamicSettingMessage answer;
            switch (command)
            {
                case DynamicSettingMessage.MessageCommand.GetAllKeys:
                    answer = new GetAllKeysResponseMessage(settings.Keys.Select(k => (UShortPayload)(ushort)k).ToSequencePayload());
                    break;
                case DynamicSettingMessage.MessageCommand.GetValues:
                    answer = new GetValuesResponseMessage(Values(keys.Select(k => settings[k]), s => s.AsDataTypeValue()));
                    break;
                case DynamicSettingMessage.MessageCommand.GetDefaults:
                    answer = new GetDefaultsResponseMessage(Values(keys.Select(k => settings[k]), s => new DataTypeValue(s.DataType, s.Default)));
                    break;
                case DynamicSettingMessage.MessageCommand.GetNames:
                    answer = new GetNamesResponseMessage(keys.Select(k => new NameMessage.SettingNamePayload { Key = (ushort)k, Name = settings[k].Name }).ToSequencePayload());
                    break;
                case DynamicSettingMessage.MessageCommand.SetValues:
                    var values = ValueMessage.ParseValuePayloads(payload).ToList();
                    foreach (var value in values)
                        settings[value.Key.Value].Value = ((DataTypeValue)value.TypedValue).Value;
                    answer = new SetValuesResponseMessage(values.ToSequencePayload());
                    break;
                case DynamicSettingMessage.MessageCommand.SetDefaults:
                    foreach (var key in keys)
                        settings[key].Value = settings[key].Default;
                    answer = new SetDefaultsResponseMessage(keys.Select(k => (UShortPayload)(ushort)k).ToSequencePayload());
                    break;
                default:
                    return;
            }
            Send(frame.Command, answer.GenerateMessageDataBytes().ToArray());
        }

        private static SequencePayload<DynamicSettingMessage.SettingValuePayload> Values(IEnumerable<DynamicSetting> settings, Func<DynamicSetting, DataTypeValue> value)
            => settings.Select(s => new DynamicSettingMessage.SettingValuePayload { Key = (ushort)s.UniqueKey, TypedValue = value(s) }).ToSequencePayload();

        #endregion

        #region Setting profiles

        private void SettingProfiles(Frame frame)
        {
            if (!SettingProfileMessage.TryParseMessageDataBytes(frame.Data, out var command, out var payload))
                return;
            SettingProfileMessage answer;
            switch (command)
            {
                case SettingProfileMessage.MessageCommand.GetAllProfiles:
                    answer = new GetAllProfilesResponseMessage(Checksums(Profiles.Keys));
                    break;
                case SettingProfileMessage.MessageCommand.GetProfileChecksums:
                    answer = new GetProfileChecksumsResponseMessage(Checksums(MultiIdentificationMessage.ParseIdPayloads(payload).Select(id => id.Value).Where(Profiles.ContainsKey)));
                    break;
                case SettingProfileMessage.MessageCommand.GetActiveProfile:
                    answer = new GetActiveProfileResponseMessage(ActiveProfile);
                    break;
                case SettingProfileMessage.MessageCommand.SetActiveProfile:
                    ActiveProfile = IdentificationMessage.ParseIdPayload(payload).Value;
                    if (Profiles.TryGetValue(ActiveProfile, out var active))
                        foreach (var value in active.Settings.Where(v => GeneralSettings.ContainsKey(v.Key)))
                            GeneralSettings[value.Key].Value = value.Value;
                    answer = new SetActiveProfileResponseMessage(ActiveProfile);
                    break;
                case SettingProfileMessage.MessageCommand.UploadProfile:
                    var uploaded = ProfileMessage.ParseProfilePayload(payload);
                    var settings = uploaded.Settings.Select(s => new DynamicSettingValue(s.Key.Value, s.TypedValue.Value)).ToList();
                    Profiles[uploaded.UniqueID.Value] = (uploaded.Name.Value, (DateTimeOffset)uploaded.Date.Value, settings);
                    answer = new UploadProfileResponseMessage(Description(uploaded.UniqueID.Value));
                    break;
                case SettingProfileMessage.MessageCommand.DownloadProfile:
                    var id = IdentificationMessage.ParseIdPayload(payload).Value;
                    var profile = Profiles[id];
                    answer = new DownloadProfileResponseMessage(new ProfileMessage.ProfileDefinitionPayload
                    {
                        UniqueID = id,
                        Date = (CalvoMex.DataTypes.DateTime.UnixTime32)profile.Date,
                        Name = profile.Name,
                        Settings = profile.Settings.Select(s => new DynamicSettingMessage.SettingValuePayload { Key = (ushort)s.Key, TypedValue = s.AsDataTypeValue() }).ToSequencePayload(),
                    });
                    break;
                case SettingProfileMessage.MessageCommand.DeleteProfiles:
                    var deleted = MultiIdentificationMessage.ParseIdPayloads(payload).Select(i => i.Value).Where(Profiles.Remove).ToList();
                    answer = new DeleteProfilesResponseMessage(deleted.Select(i => (UIntPayload)i).ToSequencePayload());
                    break;
                case SettingProfileMessage.MessageCommand.GetProfileNames:
                    answer = new GetProfileNamesResponseMessage(MultiIdentificationMessage.ParseIdPayloads(payload).Select(i => i.Value).Where(Profiles.ContainsKey)
                        .Select(i => new MultiNameMessage.ProfileNamePayload { UniqueID = i, Name = Profiles[i].Name }).ToSequencePayload());
                    break;
                default:
                    return;
            }
            Send("SP", answer.GenerateMessageDataBytes().ToArray());
        }

        private SequencePayload<MultiChecksumMessage.ProfileChecksumPayload> Checksums(IEnumerable<uint> ids)
            => ids.Select(i => new MultiChecksumMessage.ProfileChecksumPayload { UniqueID = i, Checksum = (uint)ProfileChecksum(Profiles[i].Settings) }).ToSequencePayload();

        private DescriptionMessage.ProfileDescriptionPayload Description(uint id)
            => new DescriptionMessage.ProfileDescriptionPayload
            {
                UniqueID = id,
                Date = (CalvoMex.DataTypes.DateTime.UnixTime32)Profiles[id].Date,
                Checksum = (uint)ProfileChecksum(Profiles[id].Settings),
                Name = Profiles[id].Name,
            };

        #endregion

        #region Firmware and errors

        /// <summary>
        /// Image bytes come unframed after the update request; the device reports its progress
        /// and, at the end, the result.
        /// </summary>
        private void ReceiveFirmwareBytes(int count)
        {
            _firmwareRemaining -= count;
            FirmwareReceived += count;
            Send("FD", BitConverter.GetBytes((uint)FirmwareReceived));
            if (_firmwareRemaining == 0)
                Send("FN", (byte)'S', 0);
        }

        /// <summary>
        /// An error frame: the failing command's two characters, the error code, version 0, and
        /// an empty payload.
        /// </summary>
        public void SendError(string command, byte code)
            => Send("!!", (byte)command[0], (byte)command[1], code, 0, 0, 0);

        #endregion
    }
}
