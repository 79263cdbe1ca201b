/*
 * Keeps a device's setting profiles in step with the device itself. InitializeSettingProfiles asks
 * the device for the checksums of its stored profiles and for its active profile ID, wraps each
 * entry in a lazy profile, and then fills ProfileSettingsCollection, Profiles and ActiveProfile.
 * ActivateProfile checks the device state and then assigns ActiveProfile, either directly or on a
 * child task that reports progress. Event handlers clear ActiveProfile when the active profile's
 * checksum changes or when a setting in ProfileSettingsCollection changes value. Each device query
 * shares one precondition check, sends a SettingProfiles message and waits up to 5000 ms for a
 * matching response, reporting failures through OnError before rethrowing.
 */
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.SettingProfiles;
using CalvoMex.EZAnything.Data.SettingProfiles.Lazy;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.EventArgs;
using CalvoMex.EZAnything.IO;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvoMex.Collections;
using CalvoMex.Events;
using CalvoMex.Extensions;
using CalvoMex.MVVM.Commands;
using CalvoMex.Tasks;
using static CalvoMex.EZAnything.Data.DynamicSettings.DynamicSetting;

namespace CalvoMex.EZAnything.Data.Models {
    public partial class EZDevice {
        #region Setting Profiles
        /// <summary>
        /// A null profile means "deactivate the current profile". Each failed precondition is
        /// reported through OnError and returns without throwing, unlike the
        /// Assert_SettingProfile_CommonPreconditions path used by the device queries.
        /// </summary>
        public void ActivateProfile(SettingProfile profile, IProgress<ProgressEventArgs> progressHandler = null) {
            if (!HasSettingProfiles) {
                OnError(this, new ErrorEventArgs("This EZDevice does not support Setting Profiles!",
                                                "Setting Profiles Error - Not Supported",
                                                nameof(ActivateProfile),
                                                new Exception("Device Not Supported"),
                                                new EZSimpleDevice(this)));
                return;
            }
            if (ConnectionStatus != ConnectionStatuses.Connected) {
                OnError(this, new ErrorEventArgs("EZDevice must be connected to active a profile!",
                                                "Setting Profiles Error - Not Connected",
                                                nameof(ActivateProfile),
                                                new Exception("Device Not Connected"),
                                                new EZSimpleDevice(this)));
                return;
            }
            // Only requires the channel to exist. Unlike
            // Assert_SettingProfile_CommonPreconditions, it does not check that the channel is
            // Opened.
            if (this.messagingService?.NetworkChannel == null) {
                OnError(this, new ErrorEventArgs("EZDevice does not have a set Network Channel!",
                                                "Setting Profiles Error - No Network Channel",
                                                nameof(ActivateProfile),
                                                new Exception("No Network Channel"),
                                                new EZSimpleDevice(this)));
                return;
            }
            if (!_isInitialized_Profiles) {
                OnError(this, new ErrorEventArgs("This EZDevice must have Setting Profiles initialized!",
                                                "Setting Profiles Error - Not Initialized",
                                                nameof(ActivateProfile),
                                                new Exception("Setting Profiles Not Initialized"),
                                                new EZSimpleDevice(this)));
                return;
            }
            // reporter is null when no progressHandler is given. In that case every progress call
            // below is skipped through the null-conditional operator, and the assignment happens
            // synchronously further down.
            var reporter = progressHandler?.GetProgressReporter(new ProgressEventArgs {
                Device = new EZSimpleDevice(this),
                State = ProgressEventArgs.ProgressState.NotStarted,
                Progress = 0,
                ProgressCertainty = ProgressEventArgs.ValueCertainty.Unknown,
                TotalCertainty = ProgressEventArgs.ValueCertainty.NotSet,
            });
            // A LazySettingProfile gets an Unknown total instead of one read from Settings. Any
            // other profile gets a Known total equal to its settings count, so 12 settings give a
            // total of 12, and a null profile gives 0.
            if (profile is LazySettingProfile) {
                _ = reporter?.UpdateProgress(total: null,
                                            progressCertainty: null,
                                            totalCertainty: ProgressEventArgs.ValueCertainty.Unknown);
            } else {
                _ = reporter?.UpdateProgress(total: (ulong)(profile?.Settings.Count ?? 0),
                                            progressCertainty: null,
                                            totalCertainty: ProgressEventArgs.ValueCertainty.Known);
            }
            // Sends a report with every argument null, after UpdateProgress has already set the
            // total and its certainty.
            _ = reporter?.ReportProgress(progressState: null,
                                        progress: null,
                                        progressCertainty: null,
                                        total: null,
                                        totalCertainty: null);
            // A profile that is not the exact instance stored in Profiles under its UniqueID is
            // cloned, whether the ID is absent or maps to a different object. The caller's object
            // is therefore never the one assigned. A clone is a new object, so it never matches
            // ActiveProfile in the shortcut check below.
            if (profile is not null && (Profiles.TryGetProfile(profile.UniqueID, out var profileInProfiles) == false || ReferenceEquals(profile, profileInProfiles) == false)) {
                profile = profile.Clone();
            }
            Console.WriteLine(profile is not null ? $"{Name} DS: {{{profile}}} profile activation REQUESTED." : $"{Name} DS: Current profile deactivation REQUESTED.");
            // Only the same instance, or null while no profile is active, takes this path. For
            // null the Done report carries progress 0.
            if (ReferenceEquals(ActiveProfile, profile)) {
                //We can shortcut this; it's already activated
                _ = reporter?.ReportProgress(progressState: ProgressEventArgs.ProgressState.Done,
                                            progress: (ulong)(profile?.Settings.Count ?? 0),
                                            progressCertainty: null,
                                            total: null,
                                            totalCertainty: null);
                return;
            }
            if (reporter is null) {
                ActiveProfile = profile;
                return;
            }
            // The assignment runs on a child task. The continuation runs synchronously on
            // DeviceScheduler.CriticalScheduler and is attached to its parent, and it turns the
            // task's final status into a Done or Error report.
            StartChildTask(() => {
                _ = reporter.ReportProgress(progressState: ProgressEventArgs.ProgressState.Working,
                                            progress: null,
                                            progressCertainty: ProgressEventArgs.ValueCertainty.Estimate,
                                            total: null,
                                            totalCertainty: null);
                ActiveProfile = profile;
            }).ContinueWith(t => {
                switch (t.Status) {
                    case TaskStatus.RanToCompletion:
                        // On success, progress is set to the profile's settings count, or 0 for a
                        // null profile, and marked Known.
                        reporter.ReportProgress(progressState: ProgressEventArgs.ProgressState.Done,
                                                progress: (ulong)(profile?.Settings.Count ?? 0),
                                                progressCertainty: ProgressEventArgs.ValueCertainty.Known,
                                                total: null,
                                                totalCertainty: null);
                        break;
                    // Both cancellation and a fault are reported the same way, as the Error state,
                    // with no progress value.
                    case TaskStatus.Canceled:
                    case TaskStatus.Faulted:
                        reporter.ReportProgress(progressState: ProgressEventArgs.ProgressState.Error,
                                                progress: null,
                                                progressCertainty: null,
                                                total: null,
                                                totalCertainty: null);
                        break;
                    default:
                        throw new InvalidOperationException($"Unexpected task status for: {{{t}}}");
                }
            }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.AttachedToParent, DeviceScheduler.CriticalScheduler);
        }

        /// <summary>
        /// Keeps only the settings whose UniqueKey, cast to ushort, DynamicSettingKeys marks as
        /// defaulted on profile activation. If no source is given, it uses
        /// GeneralSettingsCollection.
        /// </summary>
        private DynamicSettingCollection CreateProfileSettingsCollection(IEnumerable<DynamicSetting> generalSettings = null) {
            return new DynamicSettingCollection((generalSettings ?? GeneralSettingsCollection).Where(setting => DynamicSettingKeys.IsDefaultedOnProfileActivation((ushort)setting.UniqueKey)));
        }

        /// <summary>
        /// Each profile is built only from its ID and checksum; the device instance is passed in
        /// along with them.
        /// </summary>
        private SettingProfile CreateSettingProfile(SettingProfile.ID uniqueID, Checksum checksum) {
            return new ConcreteLazySettingProfile(this, uniqueID, checksum);
        }

        /// <summary>
        /// The profile collection is given this device along with the optional starting profiles.
        /// </summary>
        private LazyAwareSettingProfileCollection CreateSettingProfileCollection(IEnumerable<SettingProfile> profiles = null) {
            return new DeviceSynchronizedSettingProfileCollection(this, profiles);
        }

        /// <summary>
        /// Its three preconditions throw InvalidOperationException. It needs the device initialized
        /// and general settings initialized, and profiles must not be initialized yet. Failures
        /// inside the try block are caught and reported through OnError instead.
        /// </summary>
        private void InitializeSettingProfiles() {
            if (Status != InitializationStatus.Initialized) {
                throw new InvalidOperationException($"{nameof(EZDevice)} must be initialized before initializing setting profiles.");
            }
            if (_isInitialized_GeneralSettings == false) {
                throw new InvalidOperationException($"{DynamicSettingGroup.GeneralSettings} must be initialized before initializing setting profiles.");
            }
            if (_isInitialized_Profiles) {
                throw new InvalidOperationException("Setting profiles are already initialized.");
            }
            Console.WriteLine($"{Name} DS: Initializing {nameof(SettingProfile)}s...");
            try {
                Console.WriteLine($"{Name} DS: Getting the checksums of all stored profiles...");
                // DistinctBy keeps the first checksum seen for each UniqueID. For example, [A:x,
                // A:y, B:z] becomes [A:x, B:z].
                var checksums = GetAllProfileChecksums().DistinctBy(c => c.UniqueID).ToList();
                // Entries carrying SettingProfile.ID.None are logged and dropped, so no profile is
                // built for that ID.
                if (checksums.FindIndex(checksum => checksum.UniqueID == SettingProfile.ID.None) >= 0) {
                    Console.WriteLine($"Error: {Name} sent {SettingProfile.ID.None} profile uniqueID during initialization. Ignoring.");
                    checksums.RemoveAll(checksum => checksum.UniqueID == SettingProfile.ID.None);
                }
                var profiles = CreateSettingProfileCollection(checksums.Select(c => CreateSettingProfile(c.UniqueID, c.Checksum)));
                Console.WriteLine($"{Name} DS: Checking if any profile currently ACTIVE...");
                SettingProfile activeProfile = null;
                // GetActiveProfileID returns null when the device reports ID.None, so the else
                // branch means the device has no active profile.
                if (GetActiveProfileID() is SettingProfile.ID activeProfileID) {
                    Console.WriteLine($"{Name} DS: ...ACTIVE is profile with checksum {activeProfileID}.");
                    activeProfile = profiles[activeProfileID];
                } else {
                    Console.WriteLine($"{Name} DS: ...no ACTIVE profile.");
                }
                // No field is assigned until both device queries have returned. The ready flag is
                // set last, so an exception leaves _isInitialized_Profiles false and
                // initialization can be attempted again.
                var profileSettingsCollection = CreateProfileSettingsCollection();
                ProfileSettingsCollection = profileSettingsCollection;
                Profiles = profiles;
                ActiveProfile = activeProfile;
                _isInitialized_Profiles = true;
                Console.WriteLine($"{Name} DS: ...DONE initializing {nameof(SettingProfile)}s!");
            } catch (Exception ex) {
                // This also catches the exceptions that GetAllProfileChecksums and
                // GetActiveProfileID rethrow after their own OnError call, so those failures are
                // reported again here under this method's name.
                Console.WriteLine("Exception Initializing Setting Profiles " + ex.ToString());
                OnError(this, new ErrorEventArgs("Error Initializing Setting Profiles",
                                                "Error Setting Profiles",
                                                nameof(InitializeSettingProfiles),
                                                ex,
                                                new EZSimpleDevice(this)));
            }
        }
        /// <summary>
        /// Builds a DynamicSettingSet from the current GeneralSettings, cast to DynamicSettingInfo,
        /// as the source SettingProfile.FillMissingNames uses for this profile.
        /// </summary>
        private void FillMissingNames(SettingProfile profile) {
            SettingProfile.FillMissingNames(profile, new DynamicSettingSet(GeneralSettings.Select(setting => (DynamicSettingInfo)setting)));
        }

        #region Deactivate Profile Events
        /// <summary>
        /// Once a profile is active, the sender must be that same profile. Only a change of
        /// checksum deactivates it; an identity change that keeps the checksum leaves it active.
        /// </summary>
        private void ActiveProfile_IdentityChanged(object sender, SettingProfile.IdentityChangedEventArgs e) {
            if (ActiveProfile is not null && sender != ActiveProfile) {
                throw new ArgumentException("Unexpected sender.", nameof(sender));
            }
            if (e.OldChecksum != e.NewChecksum) {
                Console.WriteLine($"{Name} DS: {{{ActiveProfile}}} ACTIVE profile checksum changed from {e.OldChecksum}. Deactivating...");
                ActiveProfile = null;
            }
        }

        /// <summary>
        /// The sender must be the exact DynamicSetting instance stored in ProfileSettingsCollection
        /// under its UniqueKey. Any value change of such a setting clears ActiveProfile.
        /// </summary>
        private void DeactivateProfile_ValueChanged(object sender, DynamicSetting.ValueChangedEventArgs e) {
            var setting = sender as DynamicSetting ?? throw new ArgumentException("Must be sent by a DynamicSetting object.", nameof(sender));
            if (ProfileSettingsCollection[setting.UniqueKey] is not DynamicSetting collectionSetting || ReferenceEquals(collectionSetting, setting) == false) {
                throw new ArgumentException("Must be a DynamicSetting contained within the ProfileSettingsCollection.", nameof(sender));
            }
            Console.WriteLine($"{Name} DS: {{{setting}}} value changed. Deactivating ACTIVE profile...");
            ActiveProfile = null;
        }
        /// <summary>
        /// Keeps the DeactivateProfile_ValueChanged subscriptions in step with the collection's
        /// membership. It passes a subscribe delegate and an unsubscribe delegate, together with
        /// the change arguments, to HandleSubscriptionsOnCollectionChanged.
        /// </summary>
        private void DeactivateProfile_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (ReferenceEquals(sender, ProfileSettingsCollection) == false) {
                throw new ArgumentException("Must be sent by ProfileSettingsCollection.", nameof(sender));
            }
            ProfileSettingsCollection.HandleSubscriptionsOnCollectionChanged(setting => setting.ValueChanged += DeactivateProfile_ValueChanged,
                                                                            setting => setting.ValueChanged -= DeactivateProfile_ValueChanged,
                                                                            e);
        }
        #endregion

        /// <summary>
        /// Only devices where IsLegacy is true are paused between sends.
        /// </summary>
        private bool ShouldSleepBetweenSends => IsLegacy;

        /// <summary>
        /// Blocks the calling thread for sleepTime milliseconds, but only when
        /// ShouldSleepBetweenSends is true; otherwise it returns at once.
        /// </summary>
        private void SleepIfDeviceTypeShouldSleep(int sleepTime) {
            if (ShouldSleepBetweenSends) {
                Thread.Sleep(sleepTime);
            }
        }

        /// <summary>
        /// The conditions are checked in order, and the first failure throws a plain Exception
        /// whose message names it. The channel must exist and also be Opened.
        /// </summary>
        private void Assert_SettingProfile_CommonPreconditions() {
            if (HasSettingProfiles is false) {
                throw new Exception("Device Not Supported");
            }
            if (ConnectionStatus != ConnectionStatuses.Connected) {
                throw new Exception("Device Not Connected");
            }
            if (messagingService is null) {
                throw new Exception("No Messaging Service");
            }
            if (messagingService?.NetworkChannel is null) {
                throw new Exception("No Network Channel");
            }
            if (messagingService?.NetworkChannel.Status != NetworkChannelStatus.Opened) {
                throw new Exception("Network Channel Not Opened");
            }
        }

        /// <summary>
        /// Waits up to 5000 ms for a ReceivedChecksumsEventArgs whose command is GetAllProfiles.
        /// Error exceptions and timeouts are logged, reported through OnError and rethrown; any
        /// other exception propagates without either step.
        /// </summary>
        private IEnumerable<SettingProfileChecksum> GetAllProfileChecksums() {
            Assert_SettingProfile_CommonPreconditions();
            ReceivedChecksumsEventArgs response;
            try {
                response = (ReceivedChecksumsEventArgs)SendMessageThenWaitForResponseEvent(MessageType.SettingProfiles,
                                                                                            ReceivedSettingProfilesRef,
                                                                                            5000,
                                                                                            e => (e is ReceivedChecksumsEventArgs received && received.Command == SettingProfileMessage.MessageCommand.GetAllProfiles),
                                                                                            new SettingProfiles.Messaging.MessageBuilderArguments.GetArgument(SettingProfileMessage.MessageCommand.GetAllProfiles));

            } catch (CalvoMex.EZAnything.Data.Errors.Abstract.Error.Exception ex) {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice GetAllProfiles request failed.",
                                                "Dynamic Settings - Get All Profiles",
                                                nameof(GetAllProfileChecksums),
                                                ex,
                                                new EZSimpleDevice(this)));
                throw ex;
            } catch (TimeoutException ex) {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice did not respond to GetAllProfiles request.",
                                                "Setting Profiles - Get All Profiles",
                                                nameof(GetAllProfileChecksums),
                                                ex,
                                                new EZSimpleDevice(this)));
                throw ex;
            }
            // ToArray copies the checksums into a new array, so the caller gets a fixed snapshot
            // of the response.
            return response.Checksums.ToArray();
        }

        /// <summary>
        /// Waits up to 5000 ms for a ReceivedUniqueIdEventArgs whose command is GetActiveProfile,
        /// handling errors the same way as GetAllProfileChecksums.
        /// </summary>
        private SettingProfile.ID? GetActiveProfileID() {
            Assert_SettingProfile_CommonPreconditions();
            ReceivedUniqueIdEventArgs response;
            try {
                response = (ReceivedUniqueIdEventArgs)SendMessageThenWaitForResponseEvent(MessageType.SettingProfiles,
                                                                                            ReceivedSettingProfilesRef,
                                                                                            5000,
                                                                                            e => (e is ReceivedUniqueIdEventArgs received && received.Command == SettingProfileMessage.MessageCommand.GetActiveProfile),
                                                                                            new SettingProfiles.Messaging.MessageBuilderArguments.GetArgument(SettingProfileMessage.MessageCommand.GetActiveProfile));

            } catch (CalvoMex.EZAnything.Data.Errors.Abstract.Error.Exception ex) {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice GetActiveProfile request failed.",
                                                "Setting Profiles - Get Active Profiles",
                                                nameof(GetActiveProfileID),
                                                ex,
                                                new EZSimpleDevice(this)));
                throw ex;
            } catch (TimeoutException ex) {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice did not respond to GetActiveProfile request.",
                                                "Setting Profiles - Get Active Profile",
                                                nameof(GetActiveProfileID),
                                                ex,
                                                new EZSimpleDevice(this)));
                throw ex;
            }
            // The device signals "no active profile" with ID.None, which is mapped to null here.
            if (response.UniqueID != SettingProfile.ID.None) {
                return response.UniqueID;
            }
            return null;
        }

        /// <summary>
        /// A null profileID is sent as ID.None. The response must echo that same ID with the
        /// SetActiveProfile command, so a response carrying any other ID is ignored until the 5000
        /// ms wait runs out.
        /// </summary>
        private void SetActiveProfileByID(SettingProfile.ID? profileID) {
            Assert_SettingProfile_CommonPreconditions();
            try {
                _ = (ReceivedUniqueIdEventArgs)SendMessageThenWaitForResponseEvent(MessageType.SettingProfiles,
                                                                            ReceivedSettingProfilesRef,
                                                                            5000,
                                                                            e => (e is ReceivedUniqueIdEventArgs received &&
                                                                                    received.Command == SettingProfileMessage.MessageCommand.SetActiveProfile &&
                                                                                    received.UniqueID == (profileID ?? SettingProfile.ID.None)),
                                                                            new SettingProfiles.Messaging.MessageBuilderArguments.SelectArgument(SettingProfileMessage.MessageCommand.SetActiveProfile, profileID ?? SettingProfile.ID.None));

            } catch (CalvoMex.EZAnything.Data.Errors.Abstract.Error.Exception ex) {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice SetActiveProfile request failed.",
                                                "Setting Profiles - Set Active Profile",
                                                nameof(SetActiveProfileByID),
                                                ex,
                                                new EZSimpleDevice(this)));
                throw ex;
            } catch (TimeoutException ex) {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice did not respond to SetActiveProfile request.",
                                                "Setting Profiles - Set Active Profile",
                                                nameof(SetActiveProfileByID),
                                                ex,
                                                new EZSimpleDevice(this)));
                throw ex;
            }
        }

        /// <summary>
        /// Waits up to 5000 ms for a SaveProfile response whose Description equals the one sent.
        /// Error exceptions and timeouts are logged, reported through OnError and rethrown.
        /// </summary>
        private void SaveActiveSettingsAsProfile(SettingProfileDescription profileDescription) {
            Assert_SettingProfile_CommonPreconditions();
            try {
                _ = (ReceivedDescriptionEventArgs)SendMessageThenWaitForResponseEvent(MessageType.SettingProfiles,
                                                                            ReceivedSettingProfilesRef,
                                                                            5000,
                                                                            e => (e is ReceivedDescriptionEventArgs received &&
                                                                                    received.Command == SettingProfileMessage.MessageCommand.SaveProfile &&
                                                                                    received.Description == profileDescription),
                                                                            new SettingProfiles.Messaging.MessageBuilderArguments.SaveArgument(SettingProfileMessage.MessageCommand.SaveProfile, profileDescription));
            } catch (CalvoMex.EZAnything.Data.Errors.Abstract.Error.Exception ex) {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice SaveProfile request failed.",
                                                "Setting Profiles - Save Profile",
                                                nameof(SaveActiveSettingsAsProfile),
                                                ex,
                                                new EZSimpleDevice(this)));
                throw ex;
            } catch (TimeoutException ex) {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice did not respond to SaveProfile request.",
                                                "Setting Profiles - Save Profile",
                                                nameof(SaveActiveSettingsAsProfile),
                                                ex,
                                                new EZSimpleDevice(this)));
                throw ex;
            }
        }
        #endregion
    }
}
