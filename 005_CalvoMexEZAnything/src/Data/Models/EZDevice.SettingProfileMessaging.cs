/*
 * Drives the setting-profile commands sent to an EZDevice: deleting profiles, uploading and
 * downloading a profile, and reading profile checksums and names or writing names. Every operation
 * first runs Assert_SettingProfile_CommonPreconditions. It then sends a
 * MessageType.SettingProfiles message through SendMessageThenWaitForResponseEvent and waits on
 * ReceivedSettingProfilesRef for an event that a local predicate accepts. The batch operations
 * resend the IDs or names still outstanding until each one has been echoed back. Error.Exception
 * and TimeoutException are written to the console, reported through OnError with an EZSimpleDevice
 * snapshot of this device, and rethrown.
 */
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.Errors;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Data.SettingProfiles;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.EventArgs;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.MessageBuilderArguments;
using CalvoMex.Events;
using CalvoMex.Events.Extensions;
using CalvoMex.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.Models
{
    public partial class EZDevice : BindableBase, IComparable<EZDevice>, IErrorSourceFactory
    {
        #region Methods

        #region Messaging
        #region Setting Profiles
        #region Delete Profiles
        /// <summary>
        /// Deletes the given profiles in rounds: each round asks for all IDs not yet confirmed, and
        /// the method returns only when every requested ID has come back in a DeleteProfiles reply.
        /// An empty input sends nothing.
        /// </summary>
        private void DeleteProfilesByID(IEnumerable<SettingProfile.ID> profileIDs)
        {
            List<SettingProfile.ID> requestedProfileIDs;

            // The predicate reads requestedProfileIDs each time it is called, so after IDs are
            // removed, only a reply naming at least one still-pending ID is accepted.
            bool predicate(ISettingProfileEventArgs e) => e is ReceivedManyIDsEventArgs mrasp && mrasp.Command == SettingProfileMessage.MessageCommand.DeleteProfiles && mrasp.UniqueIDs.Any(c => requestedProfileIDs.Contains(c));

            // Runs before the try, so any exception it throws reaches the caller without an
            // OnError report.
            Assert_SettingProfile_CommonPreconditions();

            try
            {
                // Copies the input into a list, so removing confirmed IDs never changes the
                // caller's sequence and the sequence is enumerated only once.
                requestedProfileIDs = profileIDs.ToList();

                while (requestedProfileIDs.Any())
                {
                    // The timeout grows with the number of pending IDs. For 3 IDs it is 1990 * 2 +
                    // 5000 = 8980 ms, and for a single ID it is 5000 ms.
                    int timeout = 1990 * (requestedProfileIDs.Count - 1) + 5000;

                    var arg = new SelectManyArgument(SettingProfileMessage.MessageCommand.DeleteProfiles, requestedProfileIDs);

                    var response = SendMessageThenWaitForResponseEvent(MessageType.SettingProfiles, ReceivedSettingProfilesRef, timeout, predicate, arg) as ReceivedManyIDsEventArgs;

                    // Only IDs echoed by the device are removed. Remove drops one occurrence, so
                    // an ID passed twice needs two confirmations.
                    foreach (var id in response.UniqueIDs)
                    {
                        if (requestedProfileIDs.Contains(id))
                        {
                            requestedProfileIDs.Remove(id);
                        }
                    }
                }
            }
            catch (Error.Exception ex)
            {
                // Failures are logged and reported once here and then rethrown. Exception types
                // other than Error.Exception and TimeoutException pass through without a report.
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs($"EZDevice DeleteProfiles request failed.", "Setting Profiles - Delete Profiles", nameof(DeleteProfilesByID), ex, new EZSimpleDevice(this)));
                throw ex;
            }
            catch (TimeoutException ex)
            {
                // A TimeoutException from the wait ends the whole delete, even if earlier rounds
                // already confirmed some IDs.
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs($"EZDevice did not respond to DeleteProfiles request.", "Setting Profiles - Delete Profiles", nameof(DeleteProfilesByID), ex, new EZSimpleDevice(this)));
                throw ex;
            }
        }
        #endregion

        #region Upload Profiles
        /// <summary>
        /// Uploads one profile definition and returns once the device sends back a description
        /// matching it. Nothing is returned, because a match is the only confirmation.
        /// </summary>
        private void UploadSettingProfile(SettingProfileDefinition profileDefinition, DynamicSetting.Checksum expectedChecksum)
        {
            bool predicate(ISettingProfileEventArgs e)
            {
                if (e is ReceivedDescriptionEventArgs ret_args)
                {
                    // The reply must match on command, ID, name, date and the caller's expected
                    // checksum. Dates are compared in whole Unix seconds, so a difference below
                    // one second still matches.
                    return ret_args.Command == SettingProfileMessage.MessageCommand.UploadProfile
                        && ret_args.Description.UniqueID == profileDefinition.UniqueID
                        && ret_args.Description.Name == profileDefinition.Name
                        && ret_args.Description.Date.ToUnixTimeSeconds() == profileDefinition.Date.ToUnixTimeSeconds()  //not dealing with milliseconds for now
                        && ret_args.Description.Checksum == expectedChecksum;
                }

                // Any other event type is rejected, and the wait goes on until a match arrives or
                // the timeout expires.
                return false;
            }

            Assert_SettingProfile_CommonPreconditions();

            try
            {
                var uploadArg = (ISettingProfileArgument)new UploadArgument(SettingProfileMessage.MessageCommand.UploadProfile, profileDefinition);

                // Encodes the upload payload once, only to measure its byte length for the
                // timeout.
                var messageBytes = uploadArg.GetMessageDataBytes().Length;

                // Worked example: a 1000-byte payload gives (int)(1114.1) + 4568 + 10000 = 15682
                // ms.
                int timeout = (int)(1.1141 * messageBytes) + 4568 + 10000;

                // The matched reply is kept in a local but not used further.
                var response = SendMessageThenWaitForResponseEvent(MessageType.SettingProfiles, ReceivedSettingProfilesRef, timeout, predicate, uploadArg) as ReceivedDescriptionEventArgs;
            }
            catch (Error.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs($"EZDevice UploadProfile request failed.", "Setting Profiles - Upload Profile", nameof(UploadSettingProfile), ex, new EZSimpleDevice(this)));
                throw ex;
            }
            catch (TimeoutException ex)
            {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs($"EZDevice did not respond to UploadProfile request.", "Setting Profiles - Upload Profile", nameof(UploadSettingProfile), ex, new EZSimpleDevice(this)));
                throw ex;
            }
        }
        #endregion

        #region Download Profile
        /// <summary>
        /// Requests one profile, collects any exclusion errors the device reports for it, and
        /// compares the profile's checksum with the expected value. Exclusions for one particular
        /// key and type are reported without stopping the download, and any other exclusion is
        /// thrown.
        /// </summary>
        private SettingProfileDefinition DownloadSettingProfile(SettingProfile.ID profileID, DynamicSetting.Checksum expectedChecksum)
        {
            // Accepts only a DownloadProfile reply that carries the requested profile ID.
            bool predicate(ISettingProfileEventArgs e) => e is ReceivedProfileEventArgs ret_args && ret_args.Command == SettingProfileMessage.MessageCommand.DownloadProfile && ret_args.Profile.UniqueID == profileID;
            // Selects exclusion errors whose Info is a setting belonging to this profile, which is
            // what makes the later Cast to ProfileExcludedSetting.Info.Setting hold.
            bool settingExclusionPredicate(ProfileExcludedSetting.Error e) => e.Info is ProfileExcludedSetting.Info.Setting settingInfo && settingInfo.Profile == profileID;

            Assert_SettingProfile_CommonPreconditions();

            ReceivedProfileEventArgs args;

            try
            {
                var arg = new SelectArgument(SettingProfileMessage.MessageCommand.DownloadProfile, profileID);

                var timeout = 5000;

                // Along with the reply, this overload fills settingExclusionErrors with the errors
                // that matched settingExclusionPredicate.
                var response = SendMessageThenWaitForResponseEvent(MessageType.SettingProfiles, ReceivedSettingProfilesRef, timeout, out ProfileExcludedSetting.Error[] settingExclusionErrors, arg, predicate, settingExclusionPredicate) as ReceivedProfileEventArgs;

                args = response;

                // The length check is needed because Aggregate without a seed throws on an empty
                // sequence.
                if (settingExclusionErrors.Length > 0)
                {
                    // Excluded settings are missing from the payload, so their checksums are
                    // subtracted from the expected total in uint arithmetic. Example: an expected
                    // 1000 with excluded checksums 200 and 50 gives 1000 - 250 = 750.
                    expectedChecksum = (DynamicSetting.Checksum)((uint)expectedChecksum - (uint)settingExclusionErrors.Select(error => error.Info).Cast<ProfileExcludedSetting.Info.Setting>().Select(setting => setting.Checksum).Aggregate((sum, next) => (DynamicSetting.Checksum)((uint)sum + (uint)next)));
                }

                // Recomputes the checksum from the (key, type, value) triple of each received
                // setting.
                var checksum = DynamicSetting.Checksum.Calculate(response.Profile.Settings.Select(dsv => (dsv.Key, dsv.DataType, dsv.Value)));

                // A mismatch is only written to the console, and the profile is still returned.
                if (checksum != expectedChecksum)
                {
                    Console.WriteLine($"{this.Name} Error: Responded to DownloadProfile request, but the profile ({profileID}) did not have the expected checksum (Expected: {expectedChecksum}, Actual: {checksum}). Ignoring...");
                }

                {
                    // Each exclusion is handled in order, so any exclusions reported before a
                    // throwing one have already gone through OnError.
                    foreach (var settingError in settingExclusionErrors)
                    {
                        var setting = settingError.Info as ProfileExcludedSetting.Info.Setting;

                        // Only this key and data-type pair is treated as recoverable. Every other
                        // exclusion aborts the download.
                        if ((ushort)setting.Key == 64 && (int)setting.DataType == -37)
                        {
                            var devicesize = setting.Size;
                            // Worked example: a Size of 225 gives (225 - 3) / 22 = 10 rows.
                            var maxrowcountreal = (uint)((devicesize - 1 - 2) / 22);

                            var control = new EZSimpleDevice(this);
                            // Uses args, which was set from the reply above, so the exception
                            // carries the downloaded profile.
                            var exception = new LatchTableDroppedException(control, args.Profile, maxrowcountreal, settingError.CreateException());
                            OnError(this, new ErrorEventArgs($"EZDevice excluded the Latch Table setting from the downloaded profile.", "Setting Profiles - Download Profile", nameof(DownloadSettingProfile), exception, control));
                        }
                        else
                        {
                            // The thrown exception leaves the loop at once, and the catch below
                            // reports and rethrows it if it is an Error.Exception.
                            throw settingError.CreateException();
                        }
                    }
                }
            }
            catch (Error.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs($"EZDevice DownloadProfile request failed.", "Setting Profiles - Download Profile", nameof(DownloadSettingProfile), ex, new EZSimpleDevice(this)));
                throw ex;
            }
            catch (TimeoutException ex)
            {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs($"EZDevice did not respond to DownloadProfile request.", "Setting Profiles - Download Profile", nameof(DownloadSettingProfile), ex, new EZSimpleDevice(this)));
                throw ex;
            }

            // Reached only when no exclusion caused a throw.
            return args.Profile;
        }
        #endregion

        #region Get Profile Checksums
        /// <summary>
        /// Collects one checksum entry per requested ID. It resends the remaining IDs until each
        /// one has been answered and returns the entries in the order they arrived.
        /// </summary>
        private IEnumerable<SettingProfileChecksum> GetSettingProfileChecksums(IEnumerable<SettingProfile.ID> profileIDs)
        {
            List<SettingProfile.ID> requestedProfileIDs;

            // A reply counts only if it holds at least one checksum for an ID still pending.
            bool predicate(ISettingProfileEventArgs e) => e is ReceivedChecksumsEventArgs gpcrasp && gpcrasp.Command == SettingProfileMessage.MessageCommand.GetProfileChecksums && gpcrasp.Checksums.Any(c => requestedProfileIDs.Contains(c.UniqueID));

            Assert_SettingProfile_CommonPreconditions();

            // Created before the try, so it always exists when returned. An empty input returns an
            // empty list.
            var checksums = new List<SettingProfileChecksum>();

            try
            {
                requestedProfileIDs = profileIDs.ToList();

                while (requestedProfileIDs.Any())
                {
                    var arg = new SelectManyArgument(SettingProfileMessage.MessageCommand.GetProfileChecksums, requestedProfileIDs);

                    var timeout = 5000;

                    var response = SendMessageThenWaitForResponseEvent(MessageType.SettingProfiles, ReceivedSettingProfilesRef, timeout, predicate, arg) as ReceivedChecksumsEventArgs;

                    // Entries for IDs not requested, or already answered, are skipped. If an ID
                    // appears twice, only the first entry is kept.
                    foreach (var checksum in response.Checksums)
                    {
                        if (requestedProfileIDs.Contains(checksum.UniqueID))
                        {
                            // The result list and the pending list are updated together, so each
                            // requested ID is added at most once.
                            checksums.Add(checksum);

                            requestedProfileIDs.Remove(checksum.UniqueID);
                        }
                    }
                }
            }
            catch (Error.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs($"EZDevice GetProfileChecksums request failed.", "Setting Profiles - Get Profile Checksums", nameof(GetSettingProfileChecksums), ex, new EZSimpleDevice(this)));
                throw ex;
            }
            catch (TimeoutException ex)
            {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs($"EZDevice did not respond to GetProfileChecksums request.", "Setting Profiles - Get Profile Checksums", nameof(GetSettingProfileChecksums), ex, new EZSimpleDevice(this)));
                throw ex;
            }

            return checksums;
        }
        #endregion

        #region Get Profile Names
        /// <summary>
        /// Works like the checksum request, but collects profile names. It resends only the IDs
        /// without a name yet and returns the names in the order they arrived.
        /// </summary>
        private IEnumerable<SettingProfileName> GetSettingProfileNames(IEnumerable<SettingProfile.ID> profileIDs)
        {
            List<SettingProfile.ID> requestedProfileIDs;

            // Reads the current pending list, so stale replies that cover only answered IDs are
            // ignored.
            bool predicate(ISettingProfileEventArgs e) => e is ReceivedNamesEventArgs gpnrasp && gpnrasp.Command == SettingProfileMessage.MessageCommand.GetProfileNames && gpnrasp.Names.Any(n => requestedProfileIDs.Contains(n.UniqueID));

            Assert_SettingProfile_CommonPreconditions();

            var names = new List<SettingProfileName>();

            try
            {
                requestedProfileIDs = profileIDs.ToList();

                while (requestedProfileIDs.Any())
                {
                    var arg = new SelectManyArgument(SettingProfileMessage.MessageCommand.GetProfileNames, requestedProfileIDs);

                    var timeout = 5000;

                    var response = SendMessageThenWaitForResponseEvent(MessageType.SettingProfiles, ReceivedSettingProfilesRef, timeout, predicate, arg) as ReceivedNamesEventArgs;

                    foreach (var name in response.Names)
                    {
                        // Matching is by UniqueID alone. Extra or repeated entries in a reply are
                        // dropped.
                        if (requestedProfileIDs.Contains(name.UniqueID))
                        {
                            names.Add(name);

                            requestedProfileIDs.Remove(name.UniqueID);
                        }
                    }
                }
            }
            catch (Error.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs($"EZDevice GetProfileNames request failed.", "Setting Profiles - Get Profile Names", nameof(GetSettingProfileNames), ex, new EZSimpleDevice(this)));
                throw ex;
            }
            catch (TimeoutException ex)
            {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs($"EZDevice did not respond to GetProfileNames request.", "Setting Profiles - Get Profile Names", nameof(GetSettingProfileNames), ex, new EZSimpleDevice(this)));
                throw ex;
            }

            // Returns an empty list when no IDs were given.
            return names;
        }
        #endregion

        #region Set Profile Names
        /// <summary>
        /// Sends name assignments and repeats with those not yet confirmed until the device has
        /// echoed every one.
        /// </summary>
        private void SetSettingProfileNames(IEnumerable<SettingProfileName> profileNames)
        {
            List<SettingProfileName> requestedProfileNames;

            // Unlike the getters, the whole SettingProfileName value is compared, so an echo
            // counts only if it is equal under that type's equality, not just a matching ID.
            bool predicate(ISettingProfileEventArgs e) => e is ReceivedNamesEventArgs gpnrasp && gpnrasp.Command == SettingProfileMessage.MessageCommand.SetProfileNames && gpnrasp.Names.Any(n => requestedProfileNames.Contains(n));

            Assert_SettingProfile_CommonPreconditions();

            try
            {
                requestedProfileNames = profileNames.ToList();

                while (requestedProfileNames.Any())
                {
                    // Each round sends only the names still waiting for confirmation.
                    var arg = new NameArgument(SettingProfileMessage.MessageCommand.SetProfileNames, requestedProfileNames);

                    var timeout = 5000;

                    var response = SendMessageThenWaitForResponseEvent(MessageType.SettingProfiles, ReceivedSettingProfilesRef, timeout, predicate, arg) as ReceivedNamesEventArgs;

                    foreach (var name in response.Names)
                    {
                        // Contains and Remove use the same equality as the predicate, so an echo
                        // that differs in any compared part leaves its entry pending.
                        if (requestedProfileNames.Contains(name))
                        {
                            requestedProfileNames.Remove(name);
                        }
                    }
                }
            }
            catch (Error.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs($"EZDevice SetProfileNames request failed.", "Setting Profiles - Set Profile Names", nameof(SetSettingProfileNames), ex, new EZSimpleDevice(this)));
                throw ex;
            }
            catch (TimeoutException ex)
            {
                Console.WriteLine(ex.ToString());
                OnError(this, new ErrorEventArgs($"EZDevice did not respond to SetProfileNames request.", "Setting Profiles - Set Profile Names", nameof(SetSettingProfileNames), ex, new EZSimpleDevice(this)));
                throw ex;
            }
        }
        #endregion
        #endregion
        #endregion
        #endregion

        #region Events
        /// <summary>
        /// Raised for each setting-profile message received from the device. Every wait in this
        /// file listens on it through ReceivedSettingProfilesRef.
        /// </summary>
        public event EventHandler<ISettingProfileEventArgs> ReceivedSettingProfiles;
        /// <summary>
        /// Wraps the event together with add and remove delegates, so the event can be passed as a
        /// value whose handlers can be attached and detached later.
        /// </summary>
        public EventRef<ISettingProfileEventArgs> ReceivedSettingProfilesRef => ReceivedSettingProfiles.ByRef(h => ReceivedSettingProfiles += h, h => ReceivedSettingProfiles -= h);
        /// <summary>
        /// The null-conditional invoke makes raising with no subscribers do nothing.
        /// </summary>
        public void FireReceivedSettingProfiles(ISettingProfileEventArgs eventArgs) => ReceivedSettingProfiles?.Invoke(this, eventArgs);
        #endregion
    }
}
