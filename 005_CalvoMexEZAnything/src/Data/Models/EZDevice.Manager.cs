/*
 * Loads a device's dynamic general and factory settings and its setting profiles, and supplies the
 * helpers that send a message, wait for its reply and report device errors.
 * InitializeAllSettingsAndProfiles asks the device for a summary of checksums through
 * GetInitialSettingSummary. That call sends an InitialSettings message and waits for the
 * ReceivedInitialSettings event, which FireReceivedInitialSettings raises. For each settings
 * group, the method then picks a cached set, the default pathway or a full paged fetch. It builds
 * the profile collection, assigns the results and caches them. Every
 * SendMessageThenWaitForResponseEvent overload ends in one of two core versions, which watch the
 * message's error source while they wait.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CalvoMex;
using CalvoMex.Enums;
using CalvoMex.Collections;
using System.ComponentModel.DataAnnotations;
using DataTypeEnum = CalvoMex.Enums.DataTypeEnum;
using CalvoMex.EZAnything.Data.MessageDefinitions;
using static CalvoMex.EZAnything.Data.Models.EZDevice;
using CalvoMex.Utils;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System.IO.Ports;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.Errors;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using static CalvoMex.EZAnything.Data.Errors.CommonErrors.FailedAllocation.Info;
using FailedAllocationError = CalvoMex.EZAnything.Data.Errors.CommonErrors.FailedAllocation.Error;
using Specifier = CalvoMex.EZAnything.Data.Errors.Abstract.Error.Source.Specifier;
using CalvoMex.EZAnything.Data.DynamicSettings.Persistence;
using CalvoMex.EZAnything.Data.InitialSettings;
using CalvoMex.EZAnything.Data.SettingProfiles;
using CalvoMex.EZAnything.Data.SettingProfiles.Persistence;
using CalvoMex.EZAnything.Data.SettingProfiles.Lazy;
using CalvoMex.EZAnything.Data.Errors.Legacy;
using CalvoMex.Events;
using CalvoMex.Events.Extensions;
using CalvoMex.Extensions;
using CalvoMex.DataTypes;
using CalvoMex.DataTypes.Enum;
using CalvoMex.MVVM;
using MessageErrorSource = CalvoMex.EZAnything.Data.Errors.Sources.MessageErrorSource;

namespace CalvoMex.EZAnything.Data.Models
{
    public partial class EZDevice : BindableBase, IComparable<EZDevice>, IErrorSourceFactory
    {
        /// <summary>
        /// Requires Status to be Initialized and neither settings group to be loaded yet; these
        /// guards throw before the try. Any failure after them is logged and passed to OnError
        /// rather than rethrown, so a caller cannot tell success from the absence of an exception.
        /// </summary>
        private void InitializeAllSettingsAndProfiles(DynamicSettingsOptions options = DynamicSettingsOptions.Unspecified)
        {
            // A caller that passes nothing gets the Everything flags, so profiles are loaded too
            // unless the caller names a narrower set of options.
            if (options == DynamicSettingsOptions.Unspecified)
            {
                options |= DynamicSettingsOptions.Everything;
            }

            // The summary and settings come from messages to the device, so its own initialization
            // must be complete first.
            if (Status != InitializationStatus.Initialized)
            {
                throw new InvalidOperationException("EZDevice must be initialized before initializing dynamic settings.");
            }

            // General and factory settings are always blocked from loading twice, whatever the
            // options are; profiles are only checked when they are requested.
            if (_isInitialized_FactorySettings)
            {
                throw new InvalidOperationException($"{DynamicSettingGroup.FactorySettings} is already initialized.");
            }
            if (_isInitialized_GeneralSettings)
            {
                throw new InvalidOperationException($"{DynamicSettingGroup.GeneralSettings} is already initialized.");
            }
            if (_isInitialized_Profiles && options.HasFlag(DynamicSettingsOptions.SettingProfiles))
            {
                throw new InvalidOperationException("Setting profiles are already initialized.");
            }

            Console.WriteLine($"{Name} DS: Initializing ALL settings and profiles...");
            // region try
            try
            {
                /*
                 * Settings Retrieval Strategy
                 *   1. get initial setting summary from device
                 *      building checksum based approach (where efficient)
                 *          determine if settings caches exist and are still valid
                 *              if so, use those
                 *              else, retrieve on demand
                 *      * should alleviate the need to retrieve all settings when possible *
                 *   2. load cache if applicable
                 *   3. verify cache checksums against what the device reported, or the other checksums if cache isn't applicable
                 *   4. create EZ's setting collections
                 *   5. assign properties
                 *   6. cache collections
                 *   
                 *   * Need to make sure that regardless of where settings come from, they are verified against
                 *     device reported checksums before making it to GeneralSettings or FactorySettings
                 */

                DynamicSettingCollection cachedGeneralSet = null, cachedFactorySet = null;
                // These stay null when profiles are not requested, so ProfileSettingsCollection,
                // Profiles and ActiveProfile are then set to null below.
                DynamicSettingCollection profileSettings = null;
                (LazyAwareSettingProfileCollection, SettingProfile)? profileInfo = null;

                Console.WriteLine($"{Name} DS: Getting a summary of the device's current setting state...");
                // On a timeout or device error this throws after it has raised its own OnError;
                // the catch below then reports the same failure a second time.
                InitialSettingsSummary summary = GetInitialSettingSummary();
                bool hasRetrievedCachedSets = false;
                // Caches are read only when at least one group differs from its defaults. If both
                // groups are still at defaults, no cache is read and both groups take the default
                // pathway.
                if (summary.Checksums.General.Default != summary.Checksums.General.Current
                    || summary.Checksums.Factory.Default != summary.Checksums.Factory.Current)
                {
                    (cachedGeneralSet, cachedFactorySet) = (CheckForGeneralSettingsCache(), CheckForFactorySettingsCache());
                }

                // A cached set wins when its checksum matches the device. Without one, a group still
                // at its defaults needs only the settings on the default pathway, while a changed
                // group needs every setting fetched in pages.
                var newGeneralSettings = (cachedGeneralSet != null && cachedGeneralSet.Checksum == summary.Checksums.General.Current ? cachedGeneralSet : null)
                                         ?? (summary.Checksums.General.Default == summary.Checksums.General.Current
                                            ? RetrieveNecessarySettingsOnTheDefaultSettingsPathway(DynamicSettingGroup.GeneralSettings)
                                            : RetrieveEveryDynamicSettingInPages(DynamicSettingGroup.GeneralSettings));

                // Chosen the same way as general settings. A cached set is used only when its
                // checksum equals the device's current checksum, otherwise current == default
                // picks the default pathway and any other case fetches every setting in pages.
                var newFactorySettings = (cachedFactorySet != null && cachedFactorySet.Checksum == summary.Checksums.Factory.Current ? cachedFactorySet : null)
                                         ?? (summary.Checksums.Factory.Default == summary.Checksums.Factory.Current
                                            ? RetrieveNecessarySettingsOnTheDefaultSettingsPathway(DynamicSettingGroup.FactorySettings)
                                            : RetrieveEveryDynamicSettingInPages(DynamicSettingGroup.FactorySettings));

                // A mismatch is only logged. The retrieved collection is still assigned and cached
                // below.
                if (summary.Checksums.General.Current != newGeneralSettings.Checksum)
                {
                    Console.WriteLine($"{Name} Error: {DynamicSettingGroup.GeneralSettings} doesn't match device-reported checksum!\n" +
                        $"Device reported: {summary.Checksums.General.Current}, EZAnything retrieved: {newGeneralSettings.Checksum}");
                }
                if (summary.Checksums.Factory.Current != newFactorySettings.Checksum)
                {
                    Console.WriteLine($"{Name} Error: {DynamicSettingGroup.FactorySettings} doesn't match device-reported checksum!\n" +
                        $"Device reported: {summary.Checksums.Factory.Current}, EZAnything retrieved: {newFactorySettings.Checksum}");
                }

                if (options.HasFlag(DynamicSettingsOptions.SettingProfiles))
                {
                    // Profile settings are derived from the newly chosen general settings, not
                    // from anything already on the device object.
                    profileSettings = CreateProfileSettingsCollection(newGeneralSettings);
                    // DistinctBy keeps the first checksum reported for each unique ID, so a
                    // repeated ID is counted only once.
                    List<SettingProfileChecksum> activeProfileChecksums = summary.Profiles.DistinctBy(c => c.UniqueID).ToList();

                    // Entries whose ID is None are removed; the message is logged once no matter
                    // how many there are.
                    if (activeProfileChecksums.FindIndex(IsBadChecksum) >= 0)
                    {
                        Console.WriteLine($"Error: {Name} sent {SettingProfile.ID.None} profile uniqueID during initialization. Ignoring.");
                        activeProfileChecksums.RemoveAll(IsBadChecksum);
                    }

                    // Profile definitions registered for this device type, taken from
                    // ProfileManager.
                    var registeredProfiles = ProfileManager.GetProfilesFor(Type).Select(mp => mp.Definition);
                    // Both sides are keyed by the pair (unique ID, checksum), so a registered
                    // definition matches only when its checksum equals the device's. Otherwise the
                    // profile is built from the device's ID and checksum by CreateSettingProfile.
                    var myProfileSet = CreateSettingProfileCollection(registeredProfiles.RightJoin(activeProfileChecksums,
                        profileDefinition => (id: profileDefinition.UniqueID, profileDefinition.Checksum),
                        profileChecksum => (id: profileChecksum.UniqueID, profileChecksum.Checksum),
                        profileChecksum => CreateSettingProfile(profileChecksum.UniqueID, profileChecksum.Checksum),
                        (definition, _) => definition));
                    // The device reports which profile is active, if any; None means no profile is
                    // active.
                    SettingProfile.ID existingActiveProfileID = summary.ActiveProfile;

                    SettingProfile profileSettingIsActive = default;
                    if (existingActiveProfileID != SettingProfile.ID.None)
                    {
                        Console.WriteLine($"{Name} DS: Has ACTIVE profile with checksum {existingActiveProfileID}.");
                        // Looks the active profile up by its ID in the collection just built,
                        // which contains one entry per reported profile ID.
                        profileSettingIsActive = myProfileSet[existingActiveProfileID];
                    }
                    else
                    {
                        Console.WriteLine($"{Name} DS: Has no ACTIVE profile.");
                    }

                    profileInfo = (myProfileSet, profileSettingIsActive);
                }

                // Properties and flags are set only after every retrieval has succeeded. An
                // earlier exception leaves them untouched and the flags false, so the call may be
                // tried again.
                FactorySettingsCollection = newFactorySettings;
                GeneralSettingsCollection = newGeneralSettings;

                _isInitialized_FactorySettings = true;
                _isInitialized_GeneralSettings = true;

                ProfileSettingsCollection = profileSettings;

                Profiles = profileInfo?.Item1;
                ActiveProfile = profileInfo?.Item2;

                // Set only when profiles were requested. A later call asking for profiles still
                // throws at the general and factory guards above.
                _isInitialized_Profiles = options.HasFlag(DynamicSettingsOptions.SettingProfiles);

                Console.WriteLine($"{Name} DS: ...DONE initializing ALL settings and profiles!");
                Console.WriteLine($"{Name} DS: Caching current settings for faster initialization next time.");
                // Runs after assignment, so if caching throws, the settings stay assigned while
                // the error goes to the catch below.
                DynamicSettingCache.CacheSettings(this);
            }
            catch (System.Exception e)
            {
                // Catches every exception from the retrieval steps and turns it into an error
                // event for this device, without rethrowing it.
                Console.WriteLine($"Exception Initializing Dynamic Settings AND Setting Profiles {e.ToString()}");
                OnError(this, new ErrorEventArgs("Error Initializing Dynamic Settings and Setting Profiles",
                    "Error Dynamic Settings & Setting Profiles", nameof(InitializeAllSettingsAndProfiles), e, new EZSimpleDevice(this)));
            }

            // Used both to detect and to remove summary entries that carry the None ID.
            bool IsBadChecksum(SettingProfileChecksum checksum)
            {
                return checksum.UniqueID == SettingProfile.ID.None;
            }
        }

        /// <summary>
        /// Initial-settings requests share the preconditions of dynamic-setting requests.
        /// </summary>
        private void Assert_InitialSetting_CommonPreconditions()
        {
            Assert_DynamicSetting_CommonPreconditions();
        }
        /// <summary>
        /// Waits up to 10000 ms for the ReceivedInitialSettings event, with no cancellation token.
        /// Device errors and timeouts are each reported through OnError and then rethrown to the
        /// caller.
        /// </summary>
        private InitialSettingsSummary GetInitialSettingSummary()
        {
            Assert_InitialSetting_CommonPreconditions();
            try
            {
                return SendMessageThenWaitForResponseEvent(MessageType.InitialSettings, ReceivedInitialSettingsRef, 10000).Summary;
            }
            catch (EZAnything.Data.Errors.Abstract.Error.Exception e)
            {
                Console.WriteLine(e.ToString());
                OnError(this, new ErrorEventArgs("EZDevice InitialSettings request failed.",
                    "Initial Settings", nameof(GetInitialSettingSummary), e, new EZSimpleDevice(this)));
                throw;
            }
            catch (TimeoutException e)
            {
                Console.WriteLine(e.ToString());
                OnError(this, new ErrorEventArgs("EZDevice did not respond to InitialSettings request.",
                    "Initial Settings", nameof(GetInitialSettingSummary), e, new EZSimpleDevice(this)));
                throw;
            }
        }

        /// <summary>
        /// Raised when the device's initial-settings summary arrives; GetInitialSettingSummary
        /// waits on it.
        /// </summary>
        public event EventHandler<ReceivedSettingsSummaryEventArgs> ReceivedInitialSettings;
        /// <summary>
        /// Wraps the event's add and remove accessors so the waiting helpers can subscribe a
        /// handler for one reply and then remove it.
        /// </summary>
        public EventRef<ReceivedSettingsSummaryEventArgs> ReceivedInitialSettingsRef
        {
            get { return ReceivedInitialSettings.ByRef(handler => ReceivedInitialSettings += handler, handler => ReceivedInitialSettings -= handler); }
        }
        /// <summary>
        /// Raises ReceivedInitialSettings with this device as the sender; it does nothing when no
        /// handler is attached.
        /// </summary>
        public void FireReceivedInitialSettings(ReceivedSettingsSummaryEventArgs eventArgs)
        {
            ReceivedInitialSettings?.Invoke(this, eventArgs);
        }

        /* Editlock Definition Dynamic Setting Support*/
        internal DynamicSetting.Property<float> LatchScoreTol
        {
            // Each edit-lock property looks up its key in GeneralSettings on every access and
            // keeps no value of its own. The setter converts the wrapper back to a float before
            // storing it.
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_LATCH_SCORE_TOL].GetProperty<float>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_LATCH_SCORE_TOL].SetProperty<float>((float)value);
        }
        internal DynamicSetting.Property<float> AWaveUpperTol
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_A_WAVE_UPPER_TOL].GetProperty<float>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_A_WAVE_UPPER_TOL].SetProperty<float>((float)value);
        }
        internal DynamicSetting.Property<float> GWaveUpperTol
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_G_WAVE_UPPER_TOL].GetProperty<float>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_G_WAVE_UPPER_TOL].SetProperty<float>((float)value);
        }
        internal DynamicSetting.Property<float> VWaveUpperTol
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_V_WAVE_UPPER_TOL].GetProperty<float>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_V_WAVE_UPPER_TOL].SetProperty<float>((float)value);
        }
        internal DynamicSetting.Property<float> AWaveLowerTol
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_A_WAVE_LOWER_TOL].GetProperty<float>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_A_WAVE_LOWER_TOL].SetProperty<float>((float)value);
        }
        internal DynamicSetting.Property<float> GWaveLowerTol
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_G_WAVE_LOWER_TOL].GetProperty<float>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_G_WAVE_LOWER_TOL].SetProperty<float>((float)value);
        }
        internal DynamicSetting.Property<float> VWaveLowerTol
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_V_WAVE_LOWER_TOL].GetProperty<float>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_V_WAVE_LOWER_TOL].SetProperty<float>((float)value);
        }
        internal DynamicSetting.Property<float> AWaveWeight
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_A_WAVE_WEIGHT].GetProperty<float>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_A_WAVE_WEIGHT].SetProperty<float>((float)value);
        }
        internal DynamicSetting.Property<float> GWaveWeight
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_G_WAVE_WEIGHT].GetProperty<float>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_G_WAVE_WEIGHT].SetProperty<float>((float)value);
        }
        internal DynamicSetting.Property<float> VWaveWeight
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_V_WAVE_WEIGHT].GetProperty<float>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_V_WAVE_WEIGHT].SetProperty<float>((float)value);
        }
        /// <summary>
        /// These booleans follow the same pattern, one per wave (A, G, V): whether the measured
        /// wave is inverted.
        /// </summary>
        internal DynamicSetting.Property<bool> AWaveInverted
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_A_INVERT_MEASURED_WAVE].GetProperty<bool>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_A_INVERT_MEASURED_WAVE].SetProperty<bool>((bool)value);
        }
        internal DynamicSetting.Property<bool> GWaveInverted
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_G_INVERT_MEASURED_WAVE].GetProperty<bool>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_G_INVERT_MEASURED_WAVE].SetProperty<bool>((bool)value);
        }
        internal DynamicSetting.Property<bool> VWaveInverted
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_V_INVERT_MEASURED_WAVE].GetProperty<bool>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_V_INVERT_MEASURED_WAVE].SetProperty<bool>((bool)value);
        }
        /// <summary>
        /// These map to the USE_IN_SCORE keys, so "Enabled" here means the wave counts toward the
        /// score.
        /// </summary>
        internal DynamicSetting.Property<bool> AWaveEnabled
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_A_USE_IN_SCORE].GetProperty<bool>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_A_USE_IN_SCORE].SetProperty<bool>((bool)value);
        }
        internal DynamicSetting.Property<bool> GWaveEnabled
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_G_USE_IN_SCORE].GetProperty<bool>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_G_USE_IN_SCORE].SetProperty<bool>((bool)value);
        }
        internal DynamicSetting.Property<bool> VWaveEnabled
        {
            get => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_V_USE_IN_SCORE].GetProperty<bool>();
            set => GeneralSettings[DynamicSettingInfo.Key.EDITLOCK_V_USE_IN_SCORE].SetProperty<bool>((bool)value);
        }

        internal DynamicSetting.Property<UEnum8[,]> LatchTable
        {
            // Passes a converter that uses 'as', so a stored value that is not a UEnum8[,] comes
            // back as null instead of throwing.
            get => GeneralSettings[DynamicSettingInfo.Key.LATCH_TABLE].
                GetProperty<UEnum8[,]>(v => v as UEnum8[,]);
            set => GeneralSettings[DynamicSettingInfo.Key.LATCH_TABLE].SetProperty<UEnum8[,]>((UEnum8[,])value);
        }

        /// <summary>
        /// Raised through FireLatchDetectReceived with this device as the sender.
        /// </summary>
        public event EventHandler<LatchDetectReceivedEventArgs> LatchDetectReceived;

        /// <summary>
        /// Custom Event handler fire
        /// </summary>
        public void FireLatchDetectReceived(LatchDetectReceivedEventArgs eventArgs)
        {
            LatchDetectReceived?.Invoke(this, eventArgs);
        }

        #region ErrorHandling

        /// <summary>
        /// A new detector is built on each access, so these helpers share no detector state between
        /// calls.
        /// </summary>
        private ErrorEventDetector ErrorEventDetector => new ErrorEventDetector(this);

        public IErrorSource GetErrorSource(Specifier source)
        {
            // Once initialized, firmware below 12 always gets the legacy source: for example,
            // FirmwareNum 11 returns the singleton for any specifier, while 12 goes on to the
            // lookups below.
            if (Status == InitializationStatus.Initialized && FirmwareNum < 12)
            {
                return ExampleLegacy.Error.Source.Singleton;
            }

            // Known sources come from the ErrorSources table first.
            if (ErrorSources.Value.TryGetValue(source, out var commandErrorSource))
            {
                return commandErrorSource;
            }

            // Failing that, a source is built from the command's message definition; it is not
            // added to ErrorSources.
            try
            {
                var definition = MessageDefinition.GetCommandDefinition(
                    MessageDefinition.MessageDefinition(source.First, source.Second));
                return new MessageErrorSource(definition);
            }
            catch (NotFoundMessageDefinitionException)
            {
                Console.WriteLine($"{Name} Error: No message definition found for {source}. " +
                               $"We couldn't have sent this! Maybe something is wrong with the device?");
            }

            // Reached only when no message definition exists; any other exception from the lookup
            // propagates instead.
            throw new InvalidErrorSourceSpecifierException(source, this);
        }
        /// <summary>
        /// The specifier is built from the first two bytes of the message type's definition, the
        /// same pair that GetErrorSource resolves back into a definition.
        /// </summary>
        internal Specifier GetErrorSourceSpecifier(MessageType messageType)
        {
            MessageDefinitions.MessageDefinitions messageDefinition = MessageDefinition.GetMessageTypeDefinition(messageType);
            return Specifier.CreateCommand(messageDefinition.Bytes[0], messageDefinition.Bytes[1]);
        }
        /// <summary>
        /// Device errors attributed to this message type, produced by the error event detector.
        /// </summary>
        internal IObservable<IError> GetErrors(MessageType messageType)
        {
            return ErrorEventDetector.GetErrors(GetErrorSourceSpecifier(messageType));
        }

        /// <summary>
        /// Acts only on an allocation failure controlled by MANUAL_MEASUREMENT_FRAMES_TO_AUTO; any
        /// other error passes through without effect.
        /// </summary>
        internal void HandlePotentialManualModeBufferAllocationFailure(IError error)
        {
            if (error is AnyCommonError {Underlying: FailedAllocationError autofailAllocationError} anyError
                && autofailAllocationError.Info is SettingControlled settingControlled
                && settingControlled.Setting.Key == DynamicSettingInfo.Key.MANUAL_MEASUREMENT_FRAMES_TO_AUTO)
            {
                SettingControlled.SettingInfo setting = settingControlled.Setting;
                uint? previousValue = null;
                // Changes the local value only when general settings are loaded and the local
                // entry has the same data type and checksum as the setting named in the error.
                // This ensures the error describes the value held here.
                if (_isInitialized_GeneralSettings
                    && GeneralSettings.TryGetValue(setting.Key, out DynamicSetting generalSetting)
                    && setting.DataType == generalSetting.DataType
                    && setting.Checksum == DynamicSetting.Checksum.Calculate(generalSetting))
                {
                    // Saves the old value for the exception, then sets the setting to 1, converted
                    // to its own type; for a UInt16 setting, for example, the stored value becomes
                    // (ushort)1.
                    previousValue = Convert.ToUInt32(generalSetting.Value);
                    generalSetting.Value = Convert.ChangeType(1, generalSetting.DataType.ToType());
                }

                // previousValue stays null when the local setting could not be matched, so the
                // exception shows that nothing was changed.
                var ezDevice = new EZSimpleDevice(this);

                var manualModeAllocationException = new ManualModeBufferFailedAllocationException(
                    ezDevice,
                    previousValue,
                    anyError.CreateException());

                const string header = "Manual Mode - Manual Measurement";
                const string message = "EZDevice failed to allocate buffers for Manual Mode recording.";
                OnError(
                    this,
                    new ErrorEventArgs(
                        msg: message,
                        header: header,
                        functionName: nameof(HandlePotentialManualModeBufferAllocationFailure),
                        exc: manualModeAllocationException,
                        sender: ezDevice));
            }
        }

        /// <summary>
        /// Core overload. The send is handed to CallThenWaitForNext as a callback, so the waiting
        /// helper decides when it runs. The detector cancels the inner token if an error arrives
        /// for this message's specifier.
        /// </summary>
        private TEventArgs SendMessageThenWaitForResponseEvent<TEventArgs>(MessageType messageType, EventRef<TEventArgs> eventRef, int millisecondTimeout, CancellationToken cancellationToken, Predicate<TEventArgs> predicate = null, object parameter = null)
        {
            return ErrorEventDetector.CallButCancelOnError(
                innerCancellationToken => eventRef.CallThenWaitForNext(() => SendMessage(messageType, parameter),
                    millisecondTimeout, innerCancellationToken, predicate), cancellationToken,
                GetErrorSourceSpecifier(messageType));
        }
        /// <summary>
        /// Core overload that collects errors matching accumulatePredicate into errors instead of
        /// only cancelling. Detector behavior decides which errors still cancel the wait.
        /// </summary>
        private TEventArgs SendMessageThenWaitForResponseEvent<TEventArgs, TError>(MessageType messageType, EventRef<TEventArgs> eventRef, int millisecondTimeout, CancellationToken cancellationToken, out TError[] errors, object parameter = null, Predicate<TEventArgs> responsePredicate = null, Predicate<TError> accumulatePredicate = null) where TError : IError
        {
            return ErrorEventDetector.CallAndAccumulateOrCancelOnErrors(
                innerCancellationToken =>
                    eventRef.CallThenWaitForNext(() => SendMessage(messageType, parameter), millisecondTimeout, innerCancellationToken, responsePredicate),
                GetErrorSourceSpecifier(messageType), cancellationToken, out errors, accumulatePredicate);
        }
        /// <summary>
        /// Passes -1 as the timeout, which in .NET is Timeout.Infinite, so only the token or an
        /// error ends the wait.
        /// </summary>
        private TEventArgs SendMessageThenWaitForResponseEvent<TEventArgs, TError>(MessageType messageType, EventRef<TEventArgs> eventRef, CancellationToken cancellationToken, out TError[] errors, object parameter = null, Predicate<TEventArgs> responsePredicate = null, Predicate<TError> accumulatePredicate = null) where TError : IError
        {
            return SendMessageThenWaitForResponseEvent(messageType, eventRef, -1, cancellationToken, out errors, parameter, responsePredicate, accumulatePredicate);
        }
        /// <summary>
        /// Same -1 timeout, applied to the overload that cancels on error.
        /// </summary>
        private TEventArgs SendMessageThenWaitForResponseEvent<TEventArgs>(MessageType messageType, EventRef<TEventArgs> eventRef, CancellationToken cancellationToken, Predicate<TEventArgs> predicate = null, object parameter = null)
        {
            return SendMessageThenWaitForResponseEvent(messageType, eventRef, -1, cancellationToken, predicate, parameter);
        }
        /// <summary>
        /// Timeout without a token: CancellationToken.None means only the timeout or a detected
        /// error stops the wait.
        /// </summary>
        private TEventArgs SendMessageThenWaitForResponseEvent<TEventArgs, TError>(MessageType messageType, EventRef<TEventArgs> eventRef, int millisecondTimeout, out TError[] errors, object parameter = null, Predicate<TEventArgs> responsePredicate = null, Predicate<TError> accumulatePredicate = null) where TError : IError
        {
            return SendMessageThenWaitForResponseEvent(messageType, eventRef, millisecondTimeout, CancellationToken.None, out errors, parameter, responsePredicate, accumulatePredicate);
        }
        /// <summary>
        /// Used by GetInitialSettingSummary, with no cancellation token and no predicate, so the
        /// next event raised is taken as the reply.
        /// </summary>
        private TEventArgs SendMessageThenWaitForResponseEvent<TEventArgs>(MessageType messageType, EventRef<TEventArgs> eventRef, int millisecondTimeout, Predicate<TEventArgs> predicate = null, object parameter = null)
        {
            return SendMessageThenWaitForResponseEvent(messageType, eventRef, millisecondTimeout,
                CancellationToken.None, predicate, parameter);
        }
        #endregion
    }
}
