/*
 * Tracks an EZ device's connection state and keeps its setting profiles in step with the device.
 * On a status change it maps the network channel status to a connection status. When the channel
 * closes it resets the session, and if reconnecting is enabled it runs a countdown and then a
 * reconnect attempt on the device's exclusive scheduler. The file also holds event-argument types
 * for device messages, a helper that fetches names for settings that have none, and profile
 * classes that download a profile's data lazily, only when it is first needed. The profile
 * collection overrides clear the active profile when it is affected, then queue upload or delete
 * messages through StartChildTask and send failures to OnError.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using CalvoMex.Data;
using CalvoMex.DataTypes.Enum;
using CalvoMex.EZAnything.Data.DynamicSettings;
using System.Net;
using CalvoMex.MVVM;
using System.Collections;
using CalvoMex.DataTypes;
using System.Net.NetworkInformation;
using CalvoMex.EZAnything.IO;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using System.Threading.Tasks;
using CalvoMex.Tasks;
using CalvoMex.Extensions;
using CalvoMex.EZAnything.Data.SettingProfiles;
using CalvoMex.EZAnything.Data.SettingProfiles.Lazy;
using CalvoMex.Utils;
using System.IO;
using System.Threading;
using System.Management;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// Basic information about EZ devices.  we'll extend EZDevice's functionality
    /// </summary>
    public partial class EZDevice : BindableBase, IComparable<EZDevice>, IErrorSourceFactory
    {
        /// <summary>
        /// Carries only whether the reboot message was a reply; there is no other payload.
        /// </summary>
        public class RebootDeviceReceivedEventArgs : EventArgs
        {
            public bool IsReply { get; }

            public RebootDeviceReceivedEventArgs(bool isReply)
            {
                IsReply = isReply;
            }
        }
        /// <summary>
        /// Pairs a device snapshot with the reply flag for a save-to-flash message.
        /// </summary>
        public class SaveToFlashReceivedEventArgs : EventArgs
        {
            public EZSimpleDevice Device { get; }
            public bool IsReply { get; }

            public SaveToFlashReceivedEventArgs(EZSimpleDevice device, bool isReply)
            {
                Device = device;
                IsReply = isReply;
            }
        }

        public class UARTReceivedEventArgs : EventArgs
        {
            /// <summary>
            /// Each member's integer value is a character code, so casting that character's integer
            /// value to EventType gives the member.
            /// </summary>
            public enum EventType { On = (int)'D', Off = (int)'E' }
            public EventType Type { get; }
            public bool IsReply { get; }

            public UARTReceivedEventArgs(bool isReply, EventType type)
            {
                IsReply = isReply;
                Type = type;
            }
        }

        /// <summary>
        /// Bundles the device snapshot with the IP and MAC addresses reported for it.
        /// </summary>
        public class IPAddressReceivedEventArgs : EventArgs
        {
            public EZSimpleDevice Device { get; }
            public IPAddress IPAddress { get; }
            public PhysicalAddress MACAddress { get; }

            public IPAddressReceivedEventArgs(EZSimpleDevice Device, IPAddress IPAddress, PhysicalAddress MACAddress)
            {
                this.Device = Device;
                this.IPAddress = IPAddress;
                this.MACAddress = MACAddress;
            }
        }

        /// <summary>
        /// Has no data; raising it is the whole signal.
        /// </summary>
        public class BaseStatusReceivedEventArgs : EventArgs
        {
            public BaseStatusReceivedEventArgs()
            {
            }
        }

        public class LaserReceivedEventArgs : EventArgs
        {
            /// <summary>
            /// Like the UART enum, members take their integer values from character codes.
            /// </summary>
            public enum EventType { On = (int)'3', Off = (int)'1' }
            public EventType Type { get; }
            public bool IsReply { get; }

            public LaserReceivedEventArgs(bool isReply, EventType type)
            {
                IsReply = isReply;
                Type = type;
            }
        }

        public class FirmwareUpdateEventArgs : EventArgs
        {

            /// <summary>
            /// TypeOfEvent names the kind of event; the nullable properties start as null, so a
            /// handler can tell which ones were filled for this event.
            /// </summary>
            public enum EventType { Error, NotEnoughMemory, ReadyToReceive, ByteWriteAmount, Success, TooManyBytes, FlashError, InvalidImage };
            public EventType TypeOfEvent { get; set; }


            public bool? IsReadyToReceive { get; set; } = null;

            public uint? ByteWriteAmount { get; set; } = null;

            public bool? HasUpdatedSuccessfully { get; set; } = null;


        }
        #region Auto Restart

        /// <summary>
        /// Raises a Status change first, then maps the channel status onto ConnectionStatus; a
        /// Closed channel also starts the teardown and optional reconnect path.
        /// </summary>
        void ConnectionStatusUpdated()
        {
            OnPropertyChanged(nameof(Status));
            // A null messaging service counts as Closed, so a device with no service still goes
            // through the full teardown branch.
            switch (messagingService?.NetworkChannel.Status ?? NetworkChannelStatus.Closed)
            {
                case NetworkChannelStatus.Authenticating:
                    ConnectionStatus = ConnectionStatuses.Authenticating;
                    break;

                case NetworkChannelStatus.Opening:
                    ConnectionStatus = ConnectionStatuses.Connecting;
                    Console.WriteLine("Opening COM");
                    break;

                case NetworkChannelStatus.Opened:
                    ConnectionStatus = ConnectionStatuses.Connected;
                    Console.WriteLine("Opened COM");
                    break;

                case NetworkChannelStatus.Closing:
                    ConnectionStatus = ConnectionStatuses.Disconnecting;
                    Console.WriteLine("Closing COM");
                    break;

                case NetworkChannelStatus.Closed:
                    ConnectionStatus = ConnectionStatuses.Disconnected;
                    // Teardown resets the session flags and sets IsFirstConnect, so the next
                    // successful open is handled as a first connection.
                    Disconnect(DisconnectType.Unexpected);
                    Console.WriteLine("Closed COM");
                    Status = InitializationStatus.Uninitialized;
                    SessionActive = false;
                    CanReceiveData = false;
                    IsFirstConnect = true;

                    // Reconnecting is only considered when InitializeBool is set and the device is
                    // not on a COM port; otherwise a close just leaves the device disconnected.
                    if (InitializeBool && ConnectionType != ConnectionType.ComPort)
                    {
                        if (ReconnectIfDisconnected && PreviouslyConnected)
                        {
                            AttemptingReconnect = true;
                            OnPropertyChanged(nameof(ReconnectDevice));
                            Console.WriteLine("ReconnectIfDisconnectedTry " + Name);
                            // Step one runs on the thread pool: the countdown shows "Attempting
                            // Reconnect in N" and waits InitializeOpenChannelDelay for each step.
                            // With _reconnectCountdownTime at 5, it shows 5, 4, 3, 2, 1, so the
                            // wait is five delays. The loop stops early if PreviouslyConnected
                            // turns false.
                            Task.Run(async () =>
                            {
                                UserMessage = "Connection Lost";
                                Console.WriteLine(_reconnectCountdownTime.ToString() + " second delay to allow user time to turn back on device since last attempt failed to reconnect");
                                for (int i = _reconnectCountdownTime; i > 0; i--)
                                {
                                    if (PreviouslyConnected)
                                    {
                                        UserMessage = "Attempting Reconnect in " + i.ToString();
                                        await Task.Delay(InitializeOpenChannelDelay);
                                    }
                                    else
                                    {
                                        UserMessage = "No longer last connected device";
                                        break;
                                    }
                                }
                            }).ContinueWith(t =>
                            {
                                Console.WriteLine("ReconnectIfDisconnected START" + Name);
                                UserMessage = "Attempting Reconnect";
                                // All four conditions must hold before it tries again: still the
                                // last device, not connected, not initialized, and DeviceReady at
                                // its default value. Otherwise it reports failure through a
                                // property change.
                                if (PreviouslyConnected && connectionStatus != ConnectionStatuses.Connected && status != InitializationStatus.Initialized && DeviceReady == default(DeviceReadyStatus))
                                {
                                    UpdateStatusToConnecting(false);
                                }
                                else
                                {
                                    Console.WriteLine("New device connected, " + Name + " is no longer the last connected device");
                                    UserMessage = "Unable to Reconnect";
                                    OnPropertyChanged(nameof(ReconnectIfDisconnectedFailed));
                                }
                            }, CancellationToken.None,
                            TaskContinuationOptions.AttachedToParent,
                            DeviceScheduler.ExclusiveScheduler)
                            .ContinueWith(
                            t =>
                            {
                                AggregateException aggregateException = t.Exception;
                                System.Console.WriteLine("Task Error" + aggregateException.Message + " | " + aggregateException.StackTrace);
                                foreach (Exception exception in aggregateException.Flatten().InnerExceptions)
                                {
                                    System.Console.WriteLine("Task InnerExceptions " + exception.Message + " | " + exception.StackTrace);
                                }
                                System.Console.WriteLine("Task Error StackTrace " + aggregateException.StackTrace);
                            }, TaskContinuationOptions.OnlyOnFaulted);
                        }
                        else if (ReconnectIfDisconnected && PreviouslyConnected == false)
                        {
                            Console.WriteLine("New device connected, " + Name + " is no longer the last connected device");
                            OnPropertyChanged(nameof(ReconnectIfDisconnectedFailed));
                            UserMessage = "Unable to Reconnect";
                            Error?.Invoke(this, new ErrorEventArgs("The device failed to reconnect, please make sure your device is turned on and within range", "Reconnect failed", "reconnectifdisconnected", null, new EZSimpleDevice(this)));
                        }
                        else
                        {
                            Console.WriteLine("Software is set to not reconnect to disconnected devices.  Not attempting reconnect");
                            UserMessage = "";
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// The same countdown as the inline reconnect task, as a standalone awaitable method:
        /// _reconnectCountdownTime steps of InitializeOpenChannelDelay each, stopping if
        /// PreviouslyConnected turns false.
        /// </summary>
        private async Task ReconnectCountdown()
        {
            UserMessage = "Connection Lost";
            Console.WriteLine(_reconnectCountdownTime.ToString() + " second delay to allow user time to turn back on device since last attempt failed to reconnect");
            for (int i = _reconnectCountdownTime; i > 0; i--)
            {
                if (PreviouslyConnected)
                {
                    UserMessage = "Attempting Reconnect in " + i.ToString();
                    await Task.Delay(InitializeOpenChannelDelay);
                }
                else
                {
                    UserMessage = "No longer last connected device";
                    break;
                }
            }
        }
        /// <summary>
        /// Has the shape of a task continuation; it ignores the task it gets and makes the same
        /// reconnect decision as the inline continuation.
        /// </summary>
        void ConDisconnected(Task t)
        {
            Console.WriteLine("ReconnectIfDisconnected START" + Name);
            UserMessage = "Attempting Reconnect";
            if (PreviouslyConnected && connectionStatus != ConnectionStatuses.Connected && status != InitializationStatus.Initialized && DeviceReady == default(DeviceReadyStatus))
            {
                UpdateStatusToConnecting(false);
            }
            else
            {
                Console.WriteLine("New device connected, " + Name + " is no longer the last connected device");
                UserMessage = "Unable to Reconnect";
                OnPropertyChanged(nameof(ReconnectIfDisconnectedFailed));
            }
        }
        /// <summary>
        /// Writes the laser mode to the general settings, once they have been initialized.
        /// </summary>
        /// <param name="isManualMode"></param>
        void OnLaserStatusPropertyChanged(bool isManualMode)
        {
            if (_isInitialized_GeneralSettings)
            {
                DynamicSetting setting;
                // SENDDATAV is checked first and takes the bool as it is. Only when it is missing
                // is LASERMODE set, to CONTIN for manual mode or default(UEnum8) otherwise. With
                // neither key, nothing is written.
                if (GeneralSettings.TryGetValue(DynamicSettingInfo.Key.SENDDATAV, out setting))
                {
                    setting.Value = isManualMode;
                }
                else if (GeneralSettings.TryGetValue(DynamicSettingInfo.Key.LASERMODE, out setting))
                {
                    setting.Value = isManualMode ? LaserMode.CONTIN : default(UEnum8);
                }
            }
        }

        #endregion Auto Restart

        #region Routines
        #region EZAnything Specific

        #region Settings

        #region Static

        /// <summary>
        /// Asks the device for names of the given settings in the group, then builds a new set that
        /// keeps each setting's key, data type and default but uses the fetched name. ToDictionary
        /// throws on a repeated key, and the indexer throws if the reply lacks a requested key.
        /// missingNames is enumerated three times.
        /// </summary>
        DynamicSettingSet GetSuggestedAndMissingNamesThenClone(DynamicSettingGroup group, IEnumerable<DynamicSettingInfo> missingNames)
        {
            Console.WriteLine(String.Format("{0} DS: Getting NAMES of {1} settings missing them...", Name, missingNames.Count()));

            var suggestedNames = GetDynamicSettingNames(group, missingNames.SelectKeys()).ToDictionary(ks => ks.Key, ks => ks.Name);

            var cloned = new DynamicSettingSet(missingNames.Select(s => new DynamicSettingInfo(s.UniqueKey, new DataTypeValue(s.DataType, s.Default), suggestedNames[s.UniqueKey])));

            return cloned;
        }

        #endregion Static

        #region Profiles
        /// <summary>
        /// A profile known only by ID and checksum until its data is read. The base gets
        /// Checksum.None, and the real checksum stays in _checksum for the download request and for
        /// conflict checks.
        /// </summary>
        sealed class ConcreteLazySettingProfile : LazySettingProfile
        {
            readonly EZDevice _device;
            readonly LazyTask _downloadTask;
            readonly DynamicSetting.Checksum _checksum;
            public ConcreteLazySettingProfile(EZDevice device, SettingProfile.ID uniqueID, DynamicSetting.Checksum checksum)
                : base(uniqueID, DynamicSetting.Checksum.None)
            {
                _device = device ?? throw new ArgumentNullException(nameof(device));

                // One LazyTask serves both the date and the settings initializers, so the first of
                // them to be awaited starts a single download that fills both.
                _downloadTask = new LazyTask(DownloadAndInitializeProfile);

                _checksum = checksum;
            }

            #region Lazy Initialization
            protected override async Task<DateTimeOffset> InitializeDate()
            {
                Console.WriteLine($"{_device.Name} DS: {{{this}}} profile's date initializing. " +
                    (_downloadTask.IsValueCreated ? "Download ALREADY queued." : "Queued download."));
                // Awaiting the shared download is all this needs; DownloadAndInitializeProfile
                // assigns Date before the task completes.
                await _downloadTask.ConfigureAwait(false);
                //  ^ By now, date should have been initialized.

                return Date;
            }

            /// <summary>
            /// The name comes from its own GetSettingProfileNames message, so reading a name does
            /// not start the full download. Single() throws unless exactly one summary comes back.
            /// </summary>
            protected override Task<string> InitializeName()
            {
                // Copies the ID into a local before queuing, so the queued call uses the value
                // read at this point.
                var uniqueID = UniqueID;
                Console.WriteLine($"{_device.Name} DS: {{{this}}} profile's name initializing. " +
                    "Queued message.");
                return _device.RunOrStartTask(() => //  Queue a separate message:
                    _device
                        .GetSettingProfileNames(uniqueID.Yield()).Single()
                    .Name,
                onError: aex => _device.OnError(this, new ErrorEventArgs("Failed to get setting profile name from EZDevice.", "Setting Profiles - Get Setting Profile Names Failed", nameof(InitializeName), aex, new EZSimpleDevice(_device))));
            }

            protected override async Task<DynamicSettingCollection> InitializeSettings()
            {
                Console.WriteLine($"{_device.Name} DS: {{{this}}} profile's settings collection initializing. " + 
                    (_downloadTask.IsValueCreated ? "Download ALREADY queued." : "Queued download."));
                await _downloadTask.ConfigureAwait(false);
                //  ^ By now, settings should have been initialized.

                return Settings;
            }

            /// <summary>
            /// Downloads the definition through the device's task runner, stores its date in local
            /// time and its name, then merges its values with the device's profile settings.
            /// </summary>
            async Task DownloadAndInitializeProfile()
            {
                var definition = await _device.RunOrStartTask(() => //  Queue the message...
                    _device.DownloadSettingProfile(UniqueID, _checksum)
                , onError: aex => _device.OnError(this, new ErrorEventArgs("Failed to download setting profile from EZDevice.", "Setting Profiles - Download Setting Profile Failed", nameof(DownloadAndInitializeProfile), aex, new EZSimpleDevice(_device)))).ConfigureAwait(false);

                Date = definition.Date.ToLocalTime();
                Name = definition.Name;
                // Full join on key. Example with definition keys A,B and device settings B,C: A
                // becomes a setting with a null name; B keeps the device's info with the defined
                // value if the data types match, otherwise it is rebuilt with a null name; C comes
                // from the device's setting info alone.
                Settings =
                    new DynamicSettingCollection(
                        definition.Settings.FullJoin(
                            _device.ProfileSettings,
                            defined => defined.Key,
                            setting => setting.UniqueKey,
                            defined => new DynamicSetting(new DynamicSettingInfo(defined.Key, defined.AsDataTypeValue(), null)),
                            setting => new DynamicSetting((DynamicSettingInfo)setting),
                            (defined, setting) => defined.DataType == setting.DataType
                                ? new DynamicSetting(setting, defined.AsDataTypeValue())
                                : new DynamicSetting(new DynamicSettingInfo(defined.Key, defined.AsDataTypeValue(), null))));
            }
            #endregion Lazy Initialization

            #region Override(s)
            /// <summary>
            /// A null profile or one with a different ID never conflicts. While this profile is
            /// still lazy, it uses cheap tests instead of downloading: the other is also lazy, the
            /// names match, or the stored checksum equals the other's stripped checksum.
            /// </summary>
            public override bool MightHaveConflict(SettingProfile other)
            {
                //  Sanity checks!
                if (other is null || UniqueID != other.UniqueID)
                    return false;

                if (NeedsInitialization)
                    return other.NeedsInitialization ||
                            Name == other.Name ||
                            _checksum == other.ComputeStrippedChecksum(_device.ProfileSettingsCollection);
                else
                    return base.MightHaveConflict(other);
            }
            #endregion Override(s)
        }

        /// <summary>
        /// Fills the names of many lazy profiles with one GetSettingProfileNames message. Repeated
        /// IDs in the input make ToDictionary throw, and a returned ID that was not requested makes
        /// the indexer throw.
        /// </summary>
        class ConcreteLazyAwareSettingProfileCollection : LazyAwareSettingProfileCollection
        {
            protected EZDevice Device { get; }
            public ConcreteLazyAwareSettingProfileCollection(EZDevice device, IEnumerable<SettingProfile> profiles = null)
                : base(profiles)
            {
                Device = device ?? throw new ArgumentNullException(nameof(device));
            }

            protected sealed override async Task InitializeNames(IEnumerable<LazySettingProfile> lazyProfiles)
            {
                var profileDict = lazyProfiles.ToDictionary(lp => lp.UniqueID);

                Console.WriteLine($"{Device.Name} DS: {profileDict.Count} profiles' names initializing. " +
                    "Queued message.");
                foreach (var summary in await Device.RunOrStartTask(() => //  Queue a separate message:
                    Device
                        .GetSettingProfileNames(profileDict.Keys)
                , onError: aex => Device.OnError(this, new ErrorEventArgs("Failed to get setting profile names from EZDevice.", "Setting Profiles - Get Setting Profile Names Failed", nameof(InitializeNames), aex, new EZSimpleDevice(Device)))))
                    profileDict[summary.UniqueID].Name = summary.Name;
            }
        }

        sealed partial class DeviceSynchronizedSettingProfileCollection : ConcreteLazyAwareSettingProfileCollection
        {
            /// <summary>
            /// Drops profiles whose UniqueID repeats before the base stores them, so each ID maps
            /// to one profile.
            /// </summary>
            public DeviceSynchronizedSettingProfileCollection(EZDevice device, IEnumerable<SettingProfile> profiles = null)
                : base(device, profiles?.DistinctBy(p => p.UniqueID))
            {

            }

            /// <summary>
            /// Queues a message in the background with profile's stripped settings (and uniqueID, date and name), after filling the profile's missing names (if any).
            /// </summary>
            /// <param name="added">The setting profile that was just added or could have been replacing a previously removed profile.</param>
            /// <param name="removed">The setting profile that was just replaced, null to indicate an add-only operation (instead of replace).</param>
            void HandleAddOrReplace(SettingProfile added, SettingProfile removed)
            {
                //  Sanity checks.
                if (added is null)
                    throw new ArgumentException($"Cannot ADD a null profile.", nameof(added));

                // Add-only case: the stripped definition is built now, then an upload with its
                // checksum is queued as a child task.
                if (removed is null)
                {
                    var definition = SettingProfileDefinition.GetStripped(added, Device.ProfileSettingsCollection);
                    Console.WriteLine($"{Device.Name} DS: {{{added}}} profile added to collection. " +
                        "Queued upload.");
                    Device.StartChildTask(() => //  Queue a separate message:
                    {
                        Device.UploadSettingProfile(definition, definition.CalculateChecksum());
                    }, onError: aex => Device.OnError(this, new ErrorEventArgs("Failed to upload new setting profiles to EZDevice.", "Setting Profiles - Upload Profile Failed", nameof(Add), aex, new EZSimpleDevice(Device))));
                }
                else if (added.IdentityMatches(removed)) //  Identity did not change, but setting values might have:
                {
                    if (ReferenceEquals(Device.ActiveProfile, removed))
                    {
                        Console.WriteLine($"{Device.Name} DS:" +
                            $" {{{added}}} profile replaced IDENTICAL" +
                            $" {{{removed}}} ACTIVE profile in collection.");

                        Device.ActiveProfile = added; //  <-  This will RE-activate the profile!
                    }
                }
                else
                {
                    // Different identity: an active replaced profile is deactivated first, so its
                    // deactivation is queued ahead of the upload below.
                    if (ReferenceEquals(Device.ActiveProfile, removed))
                    {
                        Console.WriteLine($"{Device.Name} DS:" +
                            $" {{{added}}} profile replaced DIFFERENT" +
                            $" {{{removed}}} ACTIVE profile in collection. Deactivating...");

                        Device.ActiveProfile = null;
                        Console.WriteLine($"{Device.Name} DS: ...Done! Queued upload."); //  <-  The message below will be queued only AFTER this one.
                    }
                    else
                    {
                        Console.WriteLine($"{Device.Name} DS:" +
                            $" {{{added}}} profile replaced DIFFERENT" +
                            $" {{{removed}}} profile in collection. Queued upload.");
                    }
                    // Both paths in this branch end with the same stripped upload as an add.
                    var definition = SettingProfileDefinition.GetStripped(added, Device.ProfileSettingsCollection);
                    Device.StartChildTask(() => //  Queue a separate message:
                    {
                        Device.UploadSettingProfile(definition, definition.CalculateChecksum());
                    }, onError: aex => Device.OnError(this, new ErrorEventArgs("Failed to upload new setting profiles to EZDevice.", "Setting Profiles - Upload Profile Failed", nameof(Replace), aex, new EZSimpleDevice(Device))));
                }
            }

            #region Override(s)
            /// <summary>
            /// A null profile throws. A profile with ID.None is ignored: it is neither stored nor
            /// uploaded. Otherwise it is stored, its missing names are filled, and only then is the
            /// upload queued.
            /// </summary>
            public override void Add(SettingProfile profile)
            {
                if (profile is null)
                    throw new ArgumentNullException(nameof(profile));

                if (profile.UniqueID == SettingProfile.ID.None)
                    return;

                base.Add(profile);
                Device.FillMissingNames(profile);
                HandleAddOrReplace(profile, null);
            }

            /// <summary>
            /// An empty collection sends nothing. Otherwise the active profile is deactivated
            /// first, then one delete message carries every cleared ID.
            /// </summary>
            public override void Clear()
            {
                if (Dictionary.Values.Count == 0)
                    return;

                Console.WriteLine($"{Device.Name} DS: Clearing profile collection." +
                    $" Deactivating ACTIVE profile (if any)...");
                Device.ActiveProfile = null;

                // IDs are copied out before base.Clear, because the dictionary is empty
                // afterwards.
                var uniqueIDs = new SettingProfile.ID[Dictionary.Values.Count];
                int i = 0;
                foreach (var profile in Dictionary.Values)
                    uniqueIDs[i++] = profile.UniqueID;
                base.Clear();

                Console.WriteLine($"{Device.Name} DS: {uniqueIDs.Length} profiles cleared from collection. " +
                    "Queued message.");
                Device.StartChildTask(() => //  Queue a separate message:
                {
                    Device.DeleteProfilesByID(uniqueIDs);
                }, onError: aex => Device.OnError(this, new ErrorEventArgs("Failed to delete old setting profiles from EZDevice.", "Setting Profiles - Delete Profiles Failed", nameof(Clear), aex, new EZSimpleDevice(Device))));
            }

            public override bool Remove(SettingProfile profile)
            {
                if (profile is null)
                    throw new ArgumentNullException(nameof(profile));

                // The active profile is deactivated before removal is tried, even if the base then
                // fails to remove it.
                if (ReferenceEquals(Device.ActiveProfile, profile))
                {
                    Console.WriteLine($"{Device.Name} DS:" + 
                    $" {{{profile}}} ACTIVE profile removed from collection. " +
                    $"Deactivating...");
                    Device.ActiveProfile = null;
                }

                // The delete message goes out only when the base really removed the profile and
                // its ID is not None. A removed profile with ID None returns false.
                if (base.Remove(profile) && profile.UniqueID != SettingProfile.ID.None)
                {
                    var uniqueID = profile.UniqueID;
                    Console.WriteLine($"{Device.Name} DS:" + 
                    $" {{{profile}}} ACTIVE profile removed from collection. " +
                    $"Queued message.");
                    Device.StartChildTask(() => //  Queue a separate message:
                    {
                        Device.DeleteProfilesByID(uniqueID.Yield());
                    }, onError: aex => Device.OnError(this, new ErrorEventArgs("Failed to delete old setting profiles from EZDevice.", "Setting Profiles - Delete Profiles Failed", "RemoveProfile", aex, new EZSimpleDevice(Device))));

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returns false and does nothing for ID None. Otherwise whatever base.Replace reports
            /// is returned, while the sync work depends on the check below.
            /// </summary>
            public override bool Replace(SettingProfile profile)
            {
                if (profile is null)
                    throw new ArgumentNullException(nameof(profile));

                if (profile.UniqueID == SettingProfile.ID.None)
                    return false;

                SettingProfile removed;
                // removed becomes the stored profile with the same ID, or null when the stored one
                // is this very instance. In that case, if the call goes on, it is handled as an
                // add and uploaded again.
                if (TryGetProfile(profile.UniqueID, out removed))
                    removed = ReferenceEquals(profile, removed) ? null : removed;

                // wasEmpty is true when Contains reports the profile missing, so a first-time
                // Replace still fills names and queues an upload like Add.
                bool wasEmpty = !Contains(profile);

                bool replaced = base.Replace(profile);
                if (replaced | wasEmpty) //  <-  (Intentionally) using logical 'OR' (instead of short-circuit) to always ensure replace call, even if just to fetch the names (i.e., wasEmpty = true)!
                {
                    Device.FillMissingNames(profile);
                    HandleAddOrReplace(profile, removed);
                }
                
                return replaced;
            }
            #endregion Override(s)
        }
        #endregion Profiles
        #endregion Settings
        #endregion EZAnything Specific
        #endregion Routines
    }
}
