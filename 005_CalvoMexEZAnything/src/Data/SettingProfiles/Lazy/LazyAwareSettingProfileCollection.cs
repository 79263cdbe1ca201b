/*
 * Keeps a profile collection in which lazy profiles whose names have not loaded yet are stored
 * under a null name and tracked by ID in NeedsNameDict. Add, Remove, Replace and Contains send
 * such profiles to the base class's lower-level profile operations with a null name, and send all
 * other profiles down the normal base paths. HandleIfInitialized picks the path, and it also drops
 * a profile from the pending set once its name has appeared. InitializeNamesAsync asks the
 * subclass to load the pending names, then removes each profile that now has a name from the
 * pending set and returns those profiles.
 */
using CalvoMex.EZAnything.Data.DynamicSettings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Lazy
{
    public abstract class LazyAwareSettingProfileCollection: SettingProfileCollection
    {
        /// <summary>
        /// Implemented by subclasses to load names. Afterwards InitializeNamesAsync clears only the
        /// profiles whose IsNameCreated has become true.
        /// </summary>
        protected abstract Task InitializeNames(IEnumerable<LazySettingProfile> lazyProfiles);

        /// <summary>
        /// Pending lazy profiles keyed by ID. An entry leaves only through OnNameInitialized,
        /// Remove or Clear.
        /// </summary>
        private Dictionary<SettingProfile.ID, LazySettingProfile> NeedsNameDict { get; }

        /// <summary>
        /// Each profile goes to the base as an (ID, checksum, name, profile) tuple. A lazy profile
        /// without a name gets null here, because reading its Name would start loading the name and
        /// block until it finishes.
        /// </summary>
        public LazyAwareSettingProfileCollection(IEnumerable<SettingProfile> profiles = null)
            : base(profiles?.Select(p => p is LazySettingProfile lp && !lp.IsNameCreated
                ? (lp.UniqueID, lp.Checksum, (string)null, (SettingProfile)lp)
                : (p.UniqueID, p.Checksum, p.Name, p)))
        {
            // Built after the base constructor has filled the collection. ToDictionary throws if
            // two pending lazy profiles share an ID.
            NeedsNameDict = InitNeedsNameDict();
        }

        private Dictionary<SettingProfile.ID, LazySettingProfile> InitNeedsNameDict()
        {
            return this.OfType<LazySettingProfile>().Where(lp => !lp.IsNameCreated).ToDictionary(lp => lp.UniqueID);
        }

        public override void Add(SettingProfile profile)
        {
            // A profile whose name is pending is registered under a null name and tracked. The
            // base Add runs for every other profile.
            if(!HandleIfInitialized(profile, out LazySettingProfile lazyProfile))
            {
                // Rejects, with ArgumentException, a profile whose ID the collection already
                // reports as contained.
                if (Contains(lazyProfile.UniqueID))
                {
                    throw new ArgumentException(string.Format("Lazy profile with this {0}: {1} has already been added.", "Id", lazyProfile.UniqueID), nameof(profile));
                }
                AddProfile(lazyProfile.UniqueID, lazyProfile.Checksum, null, lazyProfile);
                NeedsNameDict[lazyProfile.UniqueID] = lazyProfile;
                return;
            }
            base.Add(profile);
        }
        public override bool Remove(SettingProfile profile)
        {
            if (!HandleIfInitialized(profile, out LazySettingProfile lazyProfile))
            {
                // Passes a null name to match how a pending profile was registered. The pending
                // entry is dropped only if the base removal succeeds.
                if (RemoveProfile(lazyProfile.UniqueID, lazyProfile.Checksum, null, lazyProfile))
                {
                    NeedsNameDict.Remove(lazyProfile.UniqueID);
                    return true;
                }
                return false;
            }
            return base.Remove(profile);
        }
        public override bool Replace(SettingProfile profile)
        {
            string name = null;
            // The incoming profile goes in under a null name and is tracked as pending if its name
            // has not loaded; otherwise it goes in under its real name.
            if (!HandleIfInitialized(profile, out LazySettingProfile lazyProfile))
            {
                NeedsNameDict[lazyProfile.UniqueID] = lazyProfile;
            }
            else name = profile.Name;
            if(Dictionary.TryGetValue(profile.UniqueID, out SettingProfile replacing))
            {
                string replacingName = null;
                // The existing profile is described by its real name only if it is not a pending
                // lazy profile, matching how it was registered. This call also clears it from the
                // pending set if its name has arrived since.
                if (HandleIfInitialized(replacing, out lazyProfile))
                {
                    replacingName = replacing.Name;
                }
                return ReplaceProfile(profile.UniqueID, replacing.Checksum, replacingName, replacing, profile.Checksum, name, profile);
            }
            // With no existing entry for the ID, the profile is added and false is returned.
            AddProfile(profile.UniqueID, profile.Checksum, name, profile);
            return false;
        }
        public override void Clear()
        {
            base.Clear();
            NeedsNameDict.Clear();
        }
        public override bool Contains(SettingProfile profile)
        {
            // A pending lazy profile is checked through ContainsProfile by ID, without reading its
            // name.
            if (!HandleIfInitialized(profile, out LazySettingProfile lazyProfile))
            {
                return ContainsProfile(lazyProfile.UniqueID, lazyProfile);
            }
            return base.Contains(profile);
        }

        /// <summary>
        /// This function should be called just before the UI shows this collection.
        /// </summary>
        public async Task<IEnumerable<LazySettingProfile>> InitializeNamesAsync()
        {
            if (NeedsNameDict.Count > 0)
            {
                List<LazySettingProfile> needsInit = new List<LazySettingProfile>(NeedsNameDict.Count);
                // The filter skips tracked profiles whose names have already loaded, so the
                // subclass loads only the missing ones; it is not called when none remain.
                needsInit.AddRange(NeedsNameDict.Values.Where(lp => !lp.IsNameCreated));
                if (needsInit.Count > 0)
                {
                    await InitializeNames(needsInit);
                }
                List<LazySettingProfile> name = new List<LazySettingProfile>(NeedsNameDict.Count);
                // Collects every tracked profile that now has a name, including those named before
                // this call. Each one is then removed through OnNameInitialized, working from this
                // copy so the dictionary is not changed while it is being enumerated.
                name.AddRange(NeedsNameDict.Values.Where(lp => lp.IsNameCreated));
                name.ForEach(OnNameInitialized);
                return name;
            }
            return Enumerable.Empty<LazySettingProfile>();
        }
        private bool NeedsNameInitialized(LazySettingProfile profile, SettingProfile.ID uniqueID)
        {
            // True only when the ID is tracked and the stored entry compares equal with == to the
            // given profile.
            return NeedsNameDict.TryGetValue(uniqueID, out LazySettingProfile value) && profile == value;
        }
        private bool NeedsNameInitialized(LazySettingProfile profile)
        {
            return NeedsNameInitialized(profile ?? throw new ArgumentNullException(nameof(profile)), profile.UniqueID);
        }
        /// <summary>
        /// Validates before removing: null throws ArgumentNullException. A profile without a name,
        /// or one that is not the tracked entry, throws ArgumentOutOfRangeException.
        /// </summary>
        private void OnNameInitialized(LazySettingProfile profile)
        {
            if(profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }
            if (!profile.IsNameCreated)
            {
                throw new ArgumentOutOfRangeException(nameof(profile), profile, string.Format("{0} is false.", nameof(profile.IsNameCreated)));
            }
            if (!NeedsNameInitialized(profile, profile.UniqueID))
            {
                throw new ArgumentOutOfRangeException(nameof(profile), profile, string.Format("Not in {0}.", nameof(NeedsNameDict)));
            }
            NeedsNameDict.Remove(profile.UniqueID);
        }
        /// <returns>
        /// Returns <see langword="true"/> if name of the profile is available otherwise <see langword="false"/>.
        /// </returns>
        private bool HandleIfInitialized(SettingProfile profile, out LazySettingProfile lazyProfile)
        {
            // A profile that is not lazy counts as named and leaves lazyProfile null. A named lazy
            // profile that is still tracked is removed from the pending set here.
            lazyProfile = profile as LazySettingProfile;
            if (lazyProfile == null)
            {
                return true;
            }
            if (lazyProfile.IsNameCreated)
            {
                if (NeedsNameInitialized(lazyProfile))
                {
                    OnNameInitialized(lazyProfile);
                }
                return true;
            }
            return false;
        }

        protected override void OnProfileIdentityChanged(SettingProfile profile, SettingProfile.IdentityChangedEventArgs eventArgs)
        {
            // A profile whose name has loaded is taken out of the pending set before the base
            // class handles the change.
            if (profile is LazySettingProfile lProfile && lProfile.IsNameCreated && NeedsNameInitialized(lProfile))
            {
                OnNameInitialized(lProfile);
            }
            base.OnProfileIdentityChanged(profile, eventArgs);
        }

        private async Task EnsureNamesInitializedAsync()
        {
            if (NeedsNameDict.Count > 0)
            {
                await InitializeNamesAsync();
            }
        }
        private void EnsureNamesInitialized()
        {
            // Blocks the calling thread until InitializeNamesAsync finishes. Task.Wait wraps any
            // failure in AggregateException.
            EnsureNamesInitializedAsync().Wait();
        }
    }
}
