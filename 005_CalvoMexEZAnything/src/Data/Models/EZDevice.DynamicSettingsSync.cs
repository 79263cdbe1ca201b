/*
 * Keeps a device's two dynamic-setting groups, general and factory, in step with the device over
 * its messaging service. Initialization asks the device for a group's keys, then its current
 * values, defaults and names, and builds the collection that the rest of the class works on. Later
 * edits to that collection arrive at the change handlers, which split them into resets-to-default
 * and explicit values and pass the writes to a task. Synchronization either pulls device values
 * into the local collection or pushes every local value to the device. Every device request first
 * goes through the shared precondition check.
 */
using CalvoMex.Data;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.EventArgs;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.MessageBuilderArguments;
using CalvoMex.EZAnything.Data.DynamicSettings.Persistence;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.IO;
using CalvoMex.MVVM;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Threading;

namespace CalvoMex.EZAnything.Data.Models
{
    public partial class EZDevice : BindableBase, IComparable<EZDevice>, IErrorSourceFactory
    {
        /// <summary>
        /// Must run after the device itself reports Initialized and only once per group; both
        /// checks throw before the try block, so they reach the caller rather than OnError. Group
        /// values other than the two handled cases skip the duplicate check.
        /// </summary>
        private void InitializeDynamicSettings(DynamicSettingGroup group)
        {
            if (Status != InitializationStatus.Initialized)
            {
                throw new InvalidOperationException($"EZDevice must be initialized before initializing dynamic settings.");
            }

            switch (group)
            {
                case DynamicSettingGroup.GeneralSettings:
                    if (_isInitialized_GeneralSettings)
                    {
                        throw new InvalidOperationException($"{nameof(DynamicSettingGroup.GeneralSettings)} is already initialized.");
                    }
                    break;
                case DynamicSettingGroup.FactorySettings:
                    if (_isInitialized_FactorySettings)
                    {
                        throw new InvalidOperationException($"{nameof(DynamicSettingGroup.FactorySettings)} is already initialized.");
                    }
                    break;
            }

            Console.WriteLine($"{Name} DS: Initializing {group}...");

            // Failures inside this block are reported through OnError and not rethrown, so the
            // group's initialized flag stays false and a later call can retry.
            try
            {
                Console.WriteLine($"{Name} DS: Getting all dynamic setting keys...");
                // The keys come back as an array, so the repeated Count() calls below do not
                // re-query the device.
                var keys = GetAllDynamicSettingKeys(group);

                Console.WriteLine($"{Name} DS: Getting the datatypes and values of all {keys.Count()} settings...");
                var values = GetDynamicSettingValues(group, keys).ToList();

                Console.WriteLine($"{Name} DS: Getting the DEFAULT values of {keys.Count()} unknown settings...");
                var defaults = GetDynamicSettingDefaults(group, keys);

                Console.WriteLine($"{Name} DS: Getting names of {keys.Count()} settings missing them...");
                // A key present in the defaults but absent from the names reply makes the lookup
                // in the next statement throw, which lands in the catch below.
                var suggestedNames = GetDynamicSettingNames(group, keys).ToDictionary(ks => ks.Key, ks => ks.Name);

                // The set of setting descriptions is built from defaults and names first, because
                // each live value below is bound to its description by key.
                var initSet = new DynamicSettingSet(defaults.Select(dsv =>
                    new DynamicSettingInfo(dsv.Key, new DataTypeValue(dsv.DataType, dsv.Value), suggestedNames[dsv.Key])));

                var collection = new DynamicSettingCollection(values.Select(dsv =>
                    new DynamicSetting(initSet[dsv.Key], new DataTypeValue(dsv.DataType, dsv.Value))));

                // The collection is stored and the flag set only after every device query
                // succeeded, so a partial result is never published.
                switch (group)
                {
                    case DynamicSettingGroup.GeneralSettings:
                        GeneralSettingsCollection = collection;
                        _isInitialized_GeneralSettings = true;
                        break;
                    case DynamicSettingGroup.FactorySettings:
                        FactorySettingsCollection = collection;
                        _isInitialized_FactorySettings = true;
                        break;
                }

                Console.WriteLine($"{Name} DS: ...DONE initializing {group}!");
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception Initializing Dynamic Settings " + e.ToString());
                OnError(this, new ErrorEventArgs(
                    "Error Initializing Dynamic Settings",
                    "Error Dynamic Settings",
                    "InitializeDynamicSettings",
                    e,
                    new EZSimpleDevice(this)));
            }
        }

        /// <summary>
        /// Counts general-setting writes that have been queued but have not finished; the general
        /// handler raises it before starting the write and lowers it on both the success and the
        /// error path. Factory writes do not touch it.
        /// </summary>
        internal int PendingSettingSets { get; private set; } = 0;

        /// <summary>
        /// Reacts to edits in the factory collection by writing the changed values back to the
        /// device. The sender check rejects events from any other collection.
        /// </summary>
        private void FactorySettings_SettingsChanged_Sync(object sender, DynamicSettingCollection.SettingsChangedEventArgs e)
        {
            if (FactorySettings != sender)
            {
                throw new ArgumentException($"Must be sent by {nameof(FactorySettings)}.", nameof(sender));
            }

            // Keeps only value changes flagged as real changes whose data type or value actually
            // differs, so a change to an equal value causes no device write.
            var newDSVs = e.SettingChanges.Values
                .Where(sc => sc.Kind == DynamicSettingCollection.SettingsChangedEventArgs.SettingChange.ChangeKind.Value && sc.IsChange)
                .Where(vc => !DynamicSetting.EqualsByProperties(
                    (vc.UniqueKey, vc.Before.Value.DataType, vc.Before.Value.Value),
                    (vc.UniqueKey, vc.After.Value.DataType, vc.After.Value.Value)));

            // A change counts as a reset when the new value and type equal the setting's default.
            // For example, A going 5 to 3 with default 3 is a reset, while B going 1 to 7 with
            // default 0 is an explicit value.
            var defaultedDSVs = newDSVs.Where(vc => DynamicSetting.EqualsByProperties(
                (vc.UniqueKey, vc.After.Setting.DataType, vc.After.Setting.Default),
                (vc.UniqueKey, vc.After.Value.DataType, vc.After.Value.Value)));

            // The two arrays are disjoint: in the example above, the defaulted keys hold A, and
            // the setting values hold B with 7.
            var defaultedKeys = defaultedDSVs.Select(dc => dc.UniqueKey).ToArray();
            var settingValues = newDSVs.Except(defaultedDSVs).Select(rc => new DynamicSettingValue(rc.UniqueKey, rc.After.Value)).ToArray();

            // The log lists every change in the event, including any that the filters above
            // dropped.
            if (e.SettingChanges.Count == 1)
            {
                var sc = e.SettingChanges.Values.First();
                Console.WriteLine($"{Name} DS: {{{sc.After.Setting}}} value changed from {{{sc.Before.Value}}}. Queued message.");
            }
            else
            {
                var output = new StringBuilder($"{Name} DS: {e.SettingChanges.Count} setting values changed.\n");

                foreach (var sc in e.SettingChanges.Values)
                {
                    output.Append($"{{{sc.After.Setting}}} value changed from {{{sc.Before.Value}}}.\n");
                }

                Console.WriteLine(output.Append("Queued message.").ToString());
            }

            // Defaults are reset before explicit values are set, and any failure is reported
            // through OnError rather than thrown here.
            StartTask(() =>
            {
                SetDynamicSettingDefaults(DynamicSettingGroup.FactorySettings, defaultedKeys);

                SetDynamicSettingValues(DynamicSettingGroup.FactorySettings, settingValues);
            },
            (aex) => OnError(this, new ErrorEventArgs(
                            "Failed to update EZDevice with new factory setting value",
                            "Factory Settings - Set Value Failed",
                            nameof(FactorySettings_SettingsChanged_Sync),
                            aex,
                            new EZSimpleDevice(this))));

            // Caching runs right after the write is handed to the task, not after the write
            // finishes.
            this.CacheSettings(CacheOptions.FastCache);
        }

        /// <summary>
        /// Mirrors the factory handler for the general group, but also tracks the write in
        /// PendingSettingSets and starts it with StartChildTask.
        /// </summary>
        private void GeneralSettings_SettingsChanged_Sync(object sender, DynamicSettingCollection.SettingsChangedEventArgs e)
        {
            if (GeneralSettings != sender)
            {
                throw new ArgumentException($"Must be sent by {nameof(GeneralSettings)}.", nameof(sender));
            }

            var newDSVs = e.SettingChanges.Values
                .Where(sc => sc.Kind == DynamicSettingCollection.SettingsChangedEventArgs.SettingChange.ChangeKind.Value && sc.IsChange)
                .Where(vc => !DynamicSetting.EqualsByProperties(
                    (vc.UniqueKey, vc.Before.Value.DataType, vc.Before.Value.Value),
                    (vc.UniqueKey, vc.After.Value.DataType, vc.After.Value.Value)));

            var defaultedDSVs = newDSVs.Where(vc => DynamicSetting.EqualsByProperties(
                (vc.UniqueKey, vc.After.Setting.DataType, vc.After.Setting.Default),
                (vc.UniqueKey, vc.After.Value.DataType, vc.After.Value.Value)));

            var defaultedKeys = defaultedDSVs.Select(dc => dc.UniqueKey).ToArray();
            var settingValues = newDSVs.Except(defaultedDSVs).Select(rc => new DynamicSettingValue(rc.UniqueKey, rc.After.Value)).ToArray();

            // Raised before the task starts so the count already includes this write while it is
            // queued.
            PendingSettingSets++;

            if (e.SettingChanges.Count == 1)
            {
                var sc = e.SettingChanges.Values.First();
                Console.WriteLine($"{Name} DS: {{{sc.After.Setting}}} value changed from {{{sc.Before.Value}}}. Queued message.");
            }
            else
            {
                var output = new StringBuilder($"{Name} DS: {e.SettingChanges.Count} setting values changed.\n");

                foreach (var sc in e.SettingChanges.Values)
                {
                    output.Append($"{{{sc.After.Setting}}} value changed from {{{sc.Before.Value}}}.\n");
                }

                Console.WriteLine(output.Append("Queued message.").ToString());
            }

            StartChildTask(
            () =>
            {
                SetDynamicSettingDefaults(DynamicSettingGroup.GeneralSettings, defaultedKeys);

                SetDynamicSettingValues(DynamicSettingGroup.GeneralSettings, settingValues);

                PendingSettingSets--;
            },
            (aex) =>
            {
                OnError(this, new ErrorEventArgs(
                            "Failed to update EZDevice with new general setting values",
                            "General Settings - Set Value Failed",
                            nameof(GeneralSettings_SettingsChanged_Sync),
                            aex,
                            new EZSimpleDevice(this)));

                PendingSettingSets--;
            });

            this.CacheSettings(CacheOptions.FastCache);
        }

        /// <summary>
        /// Returns quietly when the group has not been initialized yet, so callers can invoke it at
        /// any time.
        /// </summary>
        private void SynchronizeDynamicSettings(DynamicSettingGroup group, DynamicSettingSyncMode syncMode)
        {
            DynamicSettingLookup syncee = null;

            switch (group)
            {
                case DynamicSettingGroup.GeneralSettings:
                    if (_isInitialized_GeneralSettings)
                    {
                        syncee = GeneralSettings;
                    }
                    else
                    {
                        return;
                    }
                    break;
                case DynamicSettingGroup.FactorySettings:
                    if (_isInitialized_FactorySettings)
                    {
                        syncee = FactorySettings;
                    }
                    else
                    {
                        return;
                    }
                    break;
            }

            switch (syncMode)
            {
                // Reads the device's values for the keys already held locally and assigns each to
                // the matching local setting; keys that only the device knows are not added.
                case DynamicSettingSyncMode.MatchDevice:
                    Console.WriteLine($"{Name} DS: Synchronizing setting values to match device...");
                    foreach (var value in GetDynamicSettingValues(group, syncee.Keys))
                    {
                        syncee[value.Key].Value = value.Value;
                    }
                    break;
                case DynamicSettingSyncMode.MatchEZAnything:
                    Console.WriteLine($"{Name} DS: Synchronizing setting values to match EZAnything...");
                    // Sends every local setting, each converted to a DynamicSettingValue, to the
                    // device in one call.
                    SetDynamicSettingValues(group, syncee.Select(s => (DynamicSettingValue)s));
                    break;
            }
        }

        /// <summary>
        /// The checks run in a fixed order: support, connection, messaging service, channel
        /// present, channel opened. The first one that fails throws a plain Exception naming that
        /// condition.
        /// </summary>
        private void Assert_DynamicSetting_CommonPreconditions()
        {
            if (!HasDynamicSettings) { throw new Exception("Device Not Supported"); }

            if (ConnectionStatus != ConnectionStatuses.Connected) { throw new Exception("Device Not Connected"); }

            if (messagingService == null) { throw new Exception("No Messaging Service"); }

            if (messagingService?.NetworkChannel == null) { throw new Exception("No Network Channel"); }

            if (messagingService?.NetworkChannel.Status != NetworkChannelStatus.Opened) { throw new Exception("Network Channel Not Opened"); }
        }

        private IEnumerable<DynamicSettingInfo.Key> GetAllDynamicSettingKeys(DynamicSettingGroup group)
        {
            Assert_DynamicSetting_CommonPreconditions();

            ReceivedKeysEventArgs args;

            try
            {
                // The message type comes from casting the group, so the numeric values of the
                // group and message-type enums must match. The predicate accepts only a keys reply
                // for this same group and the GetAllKeys command, so other replies on the same
                // event source are ignored until the 5000 timeout.
                args = (ReceivedKeysEventArgs)this.SendMessageThenWaitForResponseEvent<IDynamicSettingEventArgs>(
                                                    (MessageType)group,
                                                    ReceivedDynamicSettingsRef,
                                                    5000,
                                                    e => e is ReceivedKeysEventArgs k &&
                                                         (int)k.MessageType == (int)group &&
                                                         k.Command == DynamicSettingMessage.MessageCommand.GetAllKeys,
                                                    new GetAllArgument(DynamicSettingMessage.MessageCommand.GetAllKeys));
            }
            catch (CalvoMex.EZAnything.Data.Errors.Abstract.Error.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs(
                            "EZDevice GetAllKeys request failed.",
                            "Dynamic Settings - Get All Keys",
                            nameof(GetAllDynamicSettingKeys),
                            ex,
                            new EZSimpleDevice(this)));
                // The error is reported here and then rethrown, so when it is called from
                // InitializeDynamicSettings the same failure is reported a second time by that
                // method's catch.
                throw ex;
            }
            catch (TimeoutException tex)
            {
                Console.WriteLine(tex.ToString());
                OnError(this, new ErrorEventArgs(
                            "EZDevice did not respond to GetAllKeys request.",
                            "Dynamic Settings - Get All Keys",
                            nameof(GetAllDynamicSettingKeys),
                            tex,
                            new EZSimpleDevice(this)));
                throw tex;
            }

            // Copied into an array so that callers can enumerate and count the keys repeatedly
            // without going back to the reply.
            return args.Keys.ToArray();
        }
    }
}
