using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static CalvoMex.EZAnything.Data.DynamicSettings.Messaging.DynamicSettingMessage;
using static CalvoMex.EZAnything.Data.DynamicSettings.DynamicSettingInfo;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.DynamicSettings.Persistence;
using CalvoMex.Events;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.EventArgs;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.MessageBuilderArguments;
using CalvoMex.EZAnything.Data.SettingProfiles.Persistence;
using System.Collections.Concurrent;
using System.Windows.Threading;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.MVVM;
using CalvoMex.EZAnything.Data.SettingProfiles.Lazy;
using CalvoMex.EZAnything.Data.SettingProfiles;

using System.Runtime.Serialization.Json;
using CalvoMex.EZAnything.Data.Errors;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using FailedAllocation = CalvoMex.EZAnything.Data.Errors.CommonErrors.FailedAllocation;
using static CalvoMex.EZAnything.Data.Errors.CommonErrors.FailedAllocation.Info;
using CalvoMex.Extensions;
using System.Net.Sockets;
using static CalvoMex.EZAnything.Data.DynamicSettings.Messaging.DynamicSettingMessage;
using DS = CalvoMex.EZAnything.Data.DynamicSettings;
using System.Runtime.InteropServices.ComTypes;
using static CalvoMex.Events.Extensions.EventHandlerExtensions;
using static CalvoMex.EZAnything.Data.SettingProfiles.SettingProfile;
using InTheHand.Net.Sockets;


namespace CalvoMex.EZAnything.Data.Models
{
    public partial class EZDevice
    {
        #region Misc Helper Functions

        /// <summary>
        /// Retrieves the default settings (values and names) specified in uniqueKeys, synchronously. If the device does not know about a given key, its default value and associated setting name will not be returned, and no exception will thrown. Therefore, client code can edit the returned collection with no knowledge of what's supported.
        /// </summary>
        /// <param name="group">The group to retrieve defaults from</param>
        /// <param name="uniqueKeys">The keys with which to do the lookup.</param>
        /// <returns></returns>
        private IEnumerable<DynamicSettingValue> GetDynamicSettingDefaults(DynamicSettingGroup group, IEnumerable<Key> uniqueKeys)
        {
            Assert_DynamicSetting_CommonPreconditions();
            if (uniqueKeys == null) { throw new ArgumentNullException(nameof(uniqueKeys)); }

            // Only Error.Exception and TimeoutException are reported through OnError here. Any
            // other exception propagates without a report.
            try
            {
                var requested = uniqueKeys.ToList();
                var toReturn = new List<DynamicSettingValue>();
                // Each round asks only for keys not yet answered. The loop ends once every
                // requested key has appeared in a response. An empty key list returns an empty
                // result without sending anything.
                while (requested.Any())
                {
                    var parameter = new SelectSettingArgument(MessageCommand.GetDefaults, requested);
                    var messageType = (MessageType) group;
                    // The wait accepts only a ReceivedSettingsEventArgs of this group and command
                    // that names at least one outstanding key, so responses to other requests are
                    // ignored. DynamicSettingGroup is cast to MessageType and compared as int, so
                    // both enums must share numeric values.
                    foreach (var resp in ((ReceivedSettingsEventArgs)SendMessageThenWaitForResponseEvent(messageType, ReceivedDynamicSettingsRef, 5000
                        , e => e is ReceivedSettingsEventArgs re && (int)re.MessageType == (int)group && re.Command == MessageCommand.GetDefaults && re.Settings.Any(s => requested.Contains(s.Key)), parameter)).Settings)
                    {
                        if (requested.Contains(resp.Key))
                        {
                            toReturn.Add(resp);
                            // Remove drops one occurrence. A key listed twice must be answered
                            // twice, and then appears twice in the result.
                            requested.Remove(resp.Key);
                        }
                    }
                }
                return toReturn;
            }
            catch (Error.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // "Task.Error" might only be set AFTER the "await" in our caller's method, if we pass it to "MaybeShowMessageBeforeThrow" via the Errors property. Provide it explicitly instead.
                OnError(this, new ErrorEventArgs("EZDevice GetDefaults request failed.", "Dynamic Settings - Get Defaults", nameof(GetDynamicSettingDefaults), ex, new EZSimpleDevice(this)));
                throw ex;
            }
            catch (TimeoutException tex)
            {
                Console.WriteLine(tex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice did not respond to GetDefaults request.", "Dynamic Settings - Get Defaults", nameof(GetDynamicSettingDefaults), tex, new EZSimpleDevice(this)));
                throw tex;
            }
        }

        /// <summary>
        /// Requests that the EZDevice set the default settings for the keys specified in the uniqueKeys parameter. If the EZDevice doesn't support a given key, that key's name and value will not be set (in same way as a low-level Hardware call, no exceptions are thrown).
        /// </summary>
        /// <param name="group">The group to retrieve defaults from</param>
        /// <param name="uniqueKeys">The keys to reset to defrault values.</param>
        private void SetDynamicSettingDefaults(DynamicSettingGroup group, IEnumerable<Key> uniqueKeys)
        {
            Assert_DynamicSetting_CommonPreconditions();
            if (uniqueKeys == null) { throw new ArgumentNullException(nameof(uniqueKeys)); }

            // Only Error.Exception and TimeoutException are reported through OnError. Other
            // exceptions propagate without a report.
            try
            {
                var requested = uniqueKeys.ToList();
                // Ends once every requested key has been acknowledged in a ReceivedKeysEventArgs
                // for this group and command. An empty key list sends nothing.
                while (requested.Any())
                {
                    var parameter = new SelectSettingArgument(MessageCommand.SetDefaults, requested);
                    var messageType = (MessageType)group;
                    // The group is cast to MessageType and compared as int, as in the other
                    // requests.
                    var received = (ReceivedKeysEventArgs)SendMessageThenWaitForResponseEvent(messageType, ReceivedDynamicSettingsRef, 5000
                        , e => e is ReceivedKeysEventArgs re && (int)re.MessageType == (int)group && re.Command == MessageCommand.SetDefaults && re.Keys.Any(s => requested.Contains(s)), parameter);

                    foreach (var key in received.Keys)
                    {
                        if (requested.Contains(key))
                        {
                            // Remove drops one occurrence, so a key listed twice needs two
                            // acknowledgements.
                            requested.Remove(key);
                        }
                    }
                }
            }
            catch (Error.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // "Task.Error" might only be set AFTER the "await" in our caller's method, if we pass it to "MaybeShowMessageBeforeThrow" via the Errors property. Provide it explicitly instead.
                OnError(this, new ErrorEventArgs("EZDevice SetDefaults request failed.", "Dynamic Settings - Set Defaults", nameof(SetDynamicSettingDefaults), ex, new EZSimpleDevice(this)));
                throw ex;
            }
            catch (TimeoutException tex)
            {
                Console.WriteLine(tex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice did not respond to SetDefaults request.", "Dynamic Settings - Set Defaults", nameof(SetDynamicSettingDefaults), tex, new EZSimpleDevice(this)));
                throw tex;
            }
        }

        /// <summary>
        /// Retrieves the current values of the settings specified in uniqueKeys, synchronously. If the device does not know about a given key, its value will not be returned, and no exception will thrown. Therefore, client code can edit the returned collection with no knowledge of what's supported.
        /// </summary>
        /// <param name="group">The group to retrieve defaults from</param>
        /// <param name="uniqueKeys">The keys with which to do the lookup.</param>
        /// <returns></returns>
        private IEnumerable<DynamicSettingValue> GetDynamicSettingValues(DynamicSettingGroup group, IEnumerable<Key> uniqueKeys)
        {
            Assert_DynamicSetting_CommonPreconditions();
            if (uniqueKeys == null) { throw new ArgumentNullException(nameof(uniqueKeys)); }

            try
            {
                var requested = uniqueKeys.ToList();
                var toReturn = new List<DynamicSettingValue>();
                // Same round structure as GetDynamicSettingDefaults: only unanswered keys are
                // asked again, and an empty list returns an empty result without a request.
                while (requested.Any())
                {
                    var parameter = new SelectSettingArgument(MessageCommand.GetValues, requested);
                    var messageType = (MessageType)group;
                    foreach (var resp in ((ReceivedSettingsEventArgs)SendMessageThenWaitForResponseEvent(messageType, ReceivedDynamicSettingsRef, 5000
                       , e => e is ReceivedSettingsEventArgs re && (int)re.MessageType == (int)group && re.Command == MessageCommand.GetValues && re.Settings.Any(s => requested.Contains(s.Key)), parameter)).Settings)
                    {
                        if (requested.Contains(resp.Key))
                        {
                            toReturn.Add(resp);
                            requested.Remove(resp.Key);
                        }
                    }
                }
                return toReturn;
            }
            catch (Error.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // "Task.Error" might only be set AFTER the "await" in our caller's method, if we pass it to "MaybeShowMessageBeforeThrow" via the Errors property. Provide it explicitly instead.
                OnError(this, new ErrorEventArgs("EZDevice GetValues request failed.", "Dynamic Settings - Get Values", nameof(GetDynamicSettingValues), ex, new EZSimpleDevice(this)));
                throw ex;
            }
            catch (TimeoutException tex)
            {
                Console.WriteLine(tex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice did not respond to GetValues request.", "Dynamic Settings - Get Values", nameof(GetDynamicSettingValues), tex, new EZSimpleDevice(this)));
                throw tex;
            }
        }

        /// <summary>
        /// Request that the EZDevice set the values specified in settings. If the EZDevice doesn't support a given key-value pair, that pair will not be set (in same way as a low-level Hardware call, that doesn't return an error). Therefore, given a collection of settings retrived using GetValues... you can edit the returned collection with no knowledge of what settings are actually supported, without sending a pair that the EZDevice won't support.
        /// </summary>
        /// <param name="group">The group to set the values in</param>
        /// <param name="settings">The settings to set.</param>
        private void SetDynamicSettingValues(DynamicSettingGroup group, IEnumerable<DynamicSettingValue> settings)
        {
            Assert_DynamicSetting_CommonPreconditions();
            if (settings == null) { throw new ArgumentNullException(nameof(settings)); }

            try
            {
                var requested = settings.ToList();

                // An empty settings collection sends nothing.
                while (requested.Any())
                {
                    var parameter = new SetSettingArgument(MessageCommand.SetValues, requested);
                    var messageType = (MessageType)group;

                    // The wait accepts a response of this group and command that echoes at least
                    // one outstanding setting. A setting must equal a requested value, except
                    // ApplyActiveSettingProfile, which matches by key alone. Only failed
                    // allocations controlled by ApplyActiveSettingProfile are collected into
                    // errors.
                    var received = (ReceivedSettingsEventArgs)SendMessageThenWaitForResponseEvent<IDynamicSettingEventArgs, AnyCommonError>(messageType, ReceivedDynamicSettingsRef, 5000,
                                                                                                  out var errors,  parameter, e => e is ReceivedSettingsEventArgs re && (int)re.MessageType == (int)group && re.Command == MessageCommand.SetValues && re.Settings.Any(s => requested.Any(v => (v.Key == s.Key && v.Key == Key.ApplyActiveSettingProfile) || v == s)), 
                                                                                                  e => e.Underlying is FailedAllocation.Error fae && fae.Info is SettingControlled setctrl && setctrl.Setting.Key == Key.ApplyActiveSettingProfile);

                    // After such an error the loop stops waiting for ApplyActiveSettingProfile.
                    // The other settings must still be echoed back before it ends.
                    if (errors.Length > 0)
                    {
                        requested.RemoveAll(v => v.Key == Key.ApplyActiveSettingProfile);
                    }

                    foreach (var response in received.Settings)
                    {
                        // Contains and Remove use DynamicSettingValue equality, and Remove drops
                        // one occurrence per echoed setting.
                        if (requested.Contains(response))
                        {
                            requested.Remove(response);
                        }
                        else if (response.Key == Key.ApplyActiveSettingProfile)
                        {
                            // ApplyActiveSettingProfile matches by key alone, as in the wait.
                            var index = requested.FindIndex(v => v.Key == Key.ApplyActiveSettingProfile);
                            if (index >= 0)
                            {
                                requested.RemoveAt(index);
                            }
                        }
                    }
                }
            }
            catch (Error.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // "Task.Error" might only be set AFTER the "await" in our caller's method, if we pass it to "MaybeShowMessageBeforeThrow" via the Errors property. Provide it explicitly instead.
                OnError(this, new ErrorEventArgs("EZDevice SetValues request failed.", "Dynamic Settings - Set Values", nameof(SetDynamicSettingValues), ex, new EZSimpleDevice(this)));

                throw ex;
            }
            catch (TimeoutException tex)
            {
                Console.WriteLine(tex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice did not respond to SetValues request.", "Dynamic Settings - Set Values", nameof(SetDynamicSettingValues), tex, new EZSimpleDevice(this)));
                throw tex;
            }
        }        

        /// <summary>
        /// Retrieves the human readable names for the keys specified in the collection passed in the uniqueKeys parameter.
        /// </summary>
        /// <param name="group">The group to retrieve names from</param>
        /// <param name="uniqueKeys">The keys with which to do the lookup.</param>
        /// <returns></returns>
        private IEnumerable<DynamicSettingName> GetDynamicSettingNames(DynamicSettingGroup group, IEnumerable<Key> uniqueKeys)
        {
            Assert_DynamicSetting_CommonPreconditions();
            if (uniqueKeys == null) { throw new ArgumentNullException(nameof(uniqueKeys)); }

            try
            {
                var toReturn = new List<DynamicSettingName>();
                var requested = uniqueKeys.ToList();
                // Same round structure as the other lookups: only unanswered keys are asked again,
                // and an empty list returns an empty result without a request.
                while (requested.Any())
                {
                    var parameter = new SelectSettingArgument(MessageCommand.GetNames, requested);
                    var messageType = (MessageType)group;
                    foreach (var resp in ((ReceivedNamesEventArgs)SendMessageThenWaitForResponseEvent(messageType, ReceivedDynamicSettingsRef, 5000
                       , e => e is ReceivedNamesEventArgs re && (int)re.MessageType == (int)group && re.Command == MessageCommand.GetNames && re.Names.Any(kn => requested.Contains(kn.Key)), parameter)).Names)
                    {
                        if (requested.Contains(resp.Key))
                        {
                            toReturn.Add(resp);
                            requested.Remove(resp.Key);
                        }
                    }
                }
                return toReturn;
            }
            catch (Error.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // "Task.Error" might only be set AFTER the "await" in our caller's method, if we pass it to "MaybeShowMessageBeforeThrow" via the Errors property. Provide it explicitly instead.
                OnError(this, new ErrorEventArgs("EZDevice GetNames request failed.", "Dynamic Settings - Get Names", nameof(GetDynamicSettingNames), ex, new EZSimpleDevice(this)));
                throw ex;
            }
            catch (TimeoutException tex)
            {
                Console.WriteLine(tex.ToString());
                OnError(this, new ErrorEventArgs("EZDevice did not respond to GetNames request.", "Dynamic Settings - Get Names", nameof(GetDynamicSettingNames), tex, new EZSimpleDevice(this)));
                throw tex;
            }
        }

        #endregion

        public event EventHandler<IDynamicSettingEventArgs> ReceivedDynamicSettings;

        /// <summary>
        /// Returns a reference typed ahead of time to be used for waiting for, or unsubscribing from, response events.
        /// </summary>
        public EventRef<IDynamicSettingEventArgs> ReceivedDynamicSettingsRef => ReceivedDynamicSettings.ByRef(h => ReceivedDynamicSettings += h, h => ReceivedDynamicSettings -= h);

        /// <summary>
        /// The request methods wait on this event through ReceivedDynamicSettingsRef. A response
        /// completes a wait only when it is raised here. With no subscribers the call does nothing.
        /// </summary>
        public void FireReceivedDynamicSettings(IDynamicSettingEventArgs eventArgs)
        {
            ReceivedDynamicSettings?.Invoke(this, eventArgs);
        }        

        public bool HasSettingProfiles => Type.HasSettingProfiles();

        #region Dynamic Setting Profiles

        /// <summary>
        /// A lookup over the profile settings collection, recreated whenever that collection is replaced, so that it can be bound against, for example, to display in a UI.
        /// </summary>
        public DynamicSettingLookup ProfileSettings
        {
            get => _profileSettings;
            private set
            {
                // An equal value raises no change notification.
                if (_profileSettings == value) { return; }

                _profileSettings = value;
                OnPropertyChanged(nameof(ProfileSettings));
            }
        }

        /// <summary>
        /// Internal. The collection of DynamicSettings that the ActiveProfile is activated on.
        /// </summary>
        private DynamicSettingCollection ProfileSettingsCollection
        {
            get => _profileSettingsCollection;
            set
            {
                if (_profileSettingsCollection == value) { return; }

                _profileSettingsCollection = value;
                if (_profileSettingsCollection != null)
                {
                    // A new lookup is built for each new non-null collection, which notifies
                    // bindings through ProfileSettings.
                    ProfileSettings = new DynamicSettingLookup(_profileSettingsCollection);
                }
            }
        }

        /// <summary>
        /// The setting profiles this device knows about.
        /// </summary>
        public LazyAwareSettingProfileCollection Profiles
        {
            get => _profiles;
            private set => this.SetValue(ref _profiles, value, false, nameof(Profiles));
        }

        public SettingProfile ActiveProfile
        {
            get
            {
                // Reading before _isInitialized_Profiles is set throws, even if a profile is
                // already stored. The setter has no such check.
                if (!_isInitialized_Profiles)
                    throw new InvalidOperationException("Must call InitializeSettingProfiles first!");

                return _activeProfile;
            }
            private set
            {
                // Assigning an equal profile does nothing, not even a change notification.
                if (_activeProfile == value) { return; }

                var priorActiveProfile = _activeProfile;

                // Both helpers do nothing without an active profile. Otherwise they assume
                // ProfileSettingsCollection is not null.
                void StopListeningToActive()
                {
                    if (_activeProfile == null) { return; }
                    _activeProfile.IdentityChanged -= ActiveProfile_IdentityChanged;
                    ProfileSettingsCollection.ForEach(ds => ds.ValueChanged -= DeactivateProfile_ValueChanged);
                    ProfileSettingsCollection.CollectionChanged -= DeactivateProfile_CollectionChanged;
                }

                void StartListeningToActive()
                {
                    if (_activeProfile == null) { return; }
                    ProfileSettingsCollection.CollectionChanged += DeactivateProfile_CollectionChanged;
                    ProfileSettingsCollection.ForEach(ds => ds.ValueChanged += DeactivateProfile_ValueChanged);
                    _activeProfile.IdentityChanged += ActiveProfile_IdentityChanged;
                }

                #region Activation and deactivation
                // Deactivation logs only after initialization, but always unsubscribes before
                // clearing the field.
                if (value == null)
                {
                    if (_isInitialized_Profiles)
                    {
                        Console.WriteLine($"{Name} DS: {{{_activeProfile}}} profile deactivating...");
                    }
                    StopListeningToActive();
                    _activeProfile = null;
                }
                else // a profile is specified
                {
                    #region Initialized case
                    // Before profiles are initialized, a profile is only activated locally.
                    // Nothing is logged, Profiles is not updated, no message goes to the device
                    // and no cache refresh happens.
                    if (_isInitialized_Profiles)
                    {
                        Console.WriteLine($"{Name} DS: {{{value}}} profile activating...");
                        // Update the profile list with the one we're activating
                        Profiles.Replace(value);
                        priorActiveProfile = _activeProfile;
                    }
                    #endregion

                    // Must run before _activeProfile is replaced, because it unsubscribes from the
                    // current profile. It also unsubscribes from whatever
                    // ProfileSettingsCollection is now, so that must still be the instance
                    // StartListeningToActive subscribed to.
                    StopListeningToActive();

                    _activeProfile = value;

                    // Detached while ActivateOn writes the profile into the collection, so those
                    // writes do not reach GeneralSettings_SettingsChanged_Sync. It is reattached
                    // right after.
                    GeneralSettings.SettingsChanged -= GeneralSettings_SettingsChanged_Sync;
                    _activeProfile.ActivateOn(ProfileSettingsCollection);
                    GeneralSettings.SettingsChanged += GeneralSettings_SettingsChanged_Sync;
                    // Subscribes only after ActivateOn, so value changes made by the activation
                    // itself raise no DeactivateProfile handlers.
                    StartListeningToActive();
                }
                #endregion

                #region Common to both activation and deactivation
                // Only after initialization is the device told about the change and the settings
                // cache refreshed.
                if (_isInitialized_Profiles)
                {
                    // True both when deactivating (_activeProfile is null) and when the new
                    // profile's identity differs from the prior one. A different instance with a
                    // matching identity sends nothing to the device and skips the cache refresh,
                    // but the ActiveProfile change notification below still fires.
                    if (_activeProfile?.IdentityMatches(priorActiveProfile) != true)
                    {
                        // Captured here so the child task sends the ID chosen by this assignment,
                        // even if ActiveProfile changes again before the task runs. Null tells the
                        // device that no profile is active.
                        SettingProfile.ID? activated = _activeProfile?.UniqueID;

                        Console.WriteLine(_activeProfile != null ? $"{Name} DS: {{{_activeProfile}}} profile activated. Queued message." :
                                                                   $"{Name} DS: {{{priorActiveProfile}}} profile deactivated. Queued message.");

                        // Failures of the device call go to this callback and are reported through
                        // OnError. They are not thrown out of this setter.
                        StartChildTask(() => SetActiveProfileByID(activated),
                            aex => {
                                OnError(this, new ErrorEventArgs("Failed to set the EZDevice's active setting profile.", "Setting Profiles - Set Active Profile Failed", nameof(ActiveProfile), aex, new EZSimpleDevice(this)));                                
                            });
                        // Refreshed only when the active identity actually changed.
                        this.CacheSettings(CacheOptions.FastCache);
                    }
                    else
                    {
                        Console.WriteLine($"{Name} DS: " + $"{{{_activeProfile}}} profile activated." + " IDENTICAL to previous. No message queued.");
                    }
                }

                // Raised for every assignment that passes the equality check. That includes
                // deactivation, identity-matching replacements and assignments made before
                // initialization.
                OnPropertyChanged(nameof(ActiveProfile));
                #endregion
            }
        }

        #endregion

    }
}
