using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using CalvoMex.Collections;
using CalvoMex.EZAnything.Data.DynamicSettings;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Persistence
{
	/// <summary>
	/// Class which manages a set of profiles corresponding to <see cref="DeviceType">DeviceType</see>'s.
	/// </summary>
	public sealed
	class ProfileManager
	{
		#region Cached paths
		/// <summary>Directory name (relative to current CalvoMex folder) to which device settings profiles and tags are saved.</summary>
		private const string DIR_PROFILES_DEPRECATED = "Profiles";
		/// <summary>Directory name (relative to current CalvoMex folder) to which device settings profiles are saved.</summary>
		private const string DIR_PROFILES = ".profiles";

		/// <summary>
		/// Resolved once, when the type is initialised. The CalvoMex folder has to be known before
		/// any profile access.
		/// </summary>
		private static readonly string
			PATH_CALVOMEX = CalvoMex.Data.Settings.CalvoMexFullPath,
			PATH_PROFILES_DEPRECATED = Path.Combine(PATH_CALVOMEX, DIR_PROFILES_DEPRECATED),
			PATH_PROFILES = Path.Combine(PATH_CALVOMEX, DIR_PROFILES);
		#endregion

		#region Singleton instance and static accessors
		/// <summary>
		/// Static access to an instantiation of the ProfileManager.
		/// </summary>
		public static
		ProfileManager Instance { get; }

		/// <summary>
		/// Runs before Instance is created, so the folder is moved before the constructor creates
		/// or scans it. The move happens only when the new folder does not exist yet, so an
		/// existing .profiles folder is never overwritten.
		/// </summary>
		static
		ProfileManager()
		{
			if (Directory.Exists(PATH_PROFILES_DEPRECATED)
				&& !Directory.Exists(PATH_PROFILES))
			{
				//Move deprecated Profiles folder to
				// the new hidden profiles (".profiles") folder
				Directory.Move(PATH_PROFILES_DEPRECATED, PATH_PROFILES);
			}

			Instance = new ProfileManager();
		}

		static 
		public ReadOnlyObservableCollection<ManagedProfile>
		GetProfilesFor(DeviceType deviceType)
		{
			return Instance[deviceType];
		}
		#endregion
		#region Construction

		readonly
		ReadOnlyDictionary<DeviceType, ProfileManager.ManagedProfileCollection> _dictionary;

		DirectoryInfo ProfileDirectory { get; }

		/// <summary>
		/// Constructs a new ProfileManager at the specified path.
		/// </summary>
		/// <param name="path"></param>
		public ProfileManager(string path)
        {
            // One collection for each DeviceType that supports profiles. The dictionary is
            // read-only, so other device types never get an entry and looking them up throws
            // KeyNotFoundException.
            _dictionary
                = new ReadOnlyDictionary<DeviceType, ManagedProfileCollection>
                (Enum.GetValues(typeof(DeviceType))
                    .Cast<DeviceType>()
					.Where(dt => dt.HasSettingProfiles())
					.ToDictionary(
                        dt => dt, 
                        _ => new ManagedProfileCollection()));

            ProfileDirectory = new DirectoryInfo(path);

			// Create does nothing if the directory already exists.
			ProfileDirectory.Create();
			// Matches by substring, so any path that contains ".profiles" is hidden. Assigning the
			// attribute replaces all others, including Directory.
			if (path.Contains(DIR_PROFILES))
			{
				//Makes the profiles folder hidden
				ProfileDirectory.Attributes = FileAttributes.Hidden;
			}
            RefreshLoadedProfiles();

		}

        private ProfileManager() : this(PATH_PROFILES) { }
		#endregion
		#region Management

		/// <summary>
		/// Rebuilds every collection from disk. Clearing first means profiles that were deleted
		/// outside the program disappear.
		/// </summary>
		void RefreshLoadedProfiles()
		{
			foreach (var k in _dictionary.Values)
			{
				k.Clear();
			}

			ProfileDirectory.Refresh();

			if (ProfileDirectory.Exists)
			{
				foreach (var folder in ProfileDirectory.EnumerateDirectories())
				{
					DeviceType dt;
					// Folder names must parse as a DeviceType name. Any other folder is logged and
					// skipped.
					try { dt = GetDeviceType(folder.Name); }
					catch { Console.WriteLine($@"Error: Improper folder in {DIR_PROFILES} directory: {folder.Name}."); continue; }

					foreach (var file in folder.EnumerateFiles())
					{
						try
						{
							// If a folder names a DeviceType without profile support, the indexer
							// throws KeyNotFoundException, which neither catch handles.
							_dictionary[dt].Add(
								item: new ConcreteManagedProfile(this, dt, new PersistentProfile(file)));
						}
						catch (ArgumentException ex)
						{
							// Files that are not valid profiles are skipped. An IOException stops
							// the whole load instead, and it can propagate out of the static
							// constructor.
							Console.WriteLine($@"Ignoring ""{file}""...");
							Console.WriteLine(ex.ToString());
						}
						catch (IOException)
						{
							Console.WriteLine($"Error: Failed to read profile at {file.FullName}");
							throw;
						}
					}
				}
			}
		}

        private readonly Dictionary<DeviceType, ReadOnlyObservableCollection<ManagedProfile>>
			_readOnlys = new Dictionary<DeviceType, ReadOnlyObservableCollection<ManagedProfile>>();

        /// <summary>
        /// Gets the set of <see cref="ManagedProfile">managed profiles</see> corresponding to the specified <see cref="DeviceType"/>.
        /// </summary>
        /// <param name="deviceType">device type</param>
        /// <returns>read-only collection of managed profiles</returns>
        public ReadOnlyObservableCollection<ManagedProfile> this[DeviceType deviceType]
        {
            // Creates the read-only wrapper once per device type and caches it, so every caller
            // watches the same instance. This is not thread-safe.
            get
            {
                if (!_readOnlys.TryGetValue(deviceType, out ReadOnlyObservableCollection<ManagedProfile> result))
                {
                    result = _readOnlys[deviceType] = 
						new ReadOnlyObservableCollection<ManagedProfile>(_dictionary[deviceType].Observable);
                }
                return result;
            }
        }

		#region Creation

		/// <summary>
		/// Under this manager's profile directory.
		/// </summary>
		private string GetPath(DeviceType deviceType) => Path.Combine(ProfileDirectory.FullName, deviceType.ToString());
		private static DeviceType GetDeviceType(string directoryName) => (DeviceType)Enum.Parse(typeof(DeviceType), directoryName);

		/// <summary>
		/// Creates a managed profile for the specified device type from the specified setting profile.
		/// </summary>
		/// <param name="deviceType">device type</param>
		/// <param name="profile">setting profile object to be saved to disk.</param>
		/// <returns>a managed profile</returns>
		/// <exception cref="ArgumentNullException">Throws if the
		/// <paramref name="profile"/> is null.</exception>
		/// 
		/// <exception cref="ArgumentOutOfRangeException">Throws if the
		/// specified <paramref name="deviceType"/> is not supported in
		/// <see cref="ProfileManager"/>.</exception>
		/// 
		/// <exception cref="IOException">Throws if an error occurs while opening
		/// the directory exminating profiles for the specified device type.</exception>
		/// 
		/// <seealso cref="DeviceTypeExtensions.HasSettingProfiles(DeviceType)"
		/// 	  >Discovery of supported device types.</seealso>

		public ManagedProfile 
		CreateManagedProfile(DeviceType deviceType, SettingProfile profile)
        {
			#region Error checks
			if (profile == null)
				throw new ArgumentNullException(nameof(profile));
			if (!deviceType.HasSettingProfiles())
				throw new ArgumentOutOfRangeException(nameof(deviceType),
					deviceType,
					"Specified device type doesn't support setting profiles.");
			#endregion
			DirectoryInfo directory;
			var path = GetPath(deviceType);
			try
			{
				directory = new DirectoryInfo(path);
			}
			catch (System.Security.SecurityException ex)
			{
				throw new IOException(
					$@"Could not access required directory for saving {deviceType} profile ""{profile.Name ?? string.Empty}"": {path}",
					ex);
			}
			#region Construct PersistentProfile (not saved yet)
			PersistentProfile template;
			try
			{
				// Date is passed as both the profile date and the persistence time. Settings are
				// copied so the saved profile does not share the caller's DynamicSetting objects.
				template = new PersistentProfile(uniqueID: profile.UniqueID,
												 name: profile.Name ?? string.Empty,
												 dateModified: profile.Date,
												 dateCreated: profile.Date,
												 dirInfo: directory,
												 settings: profile.Settings.Select(ds => new DynamicSetting(ds))
												);
			}
			catch (ArgumentException ex)
			{
				// Invalid file arguments are reported as IOException so callers only need to
				// handle the exception types documented above.
				throw new IOException(
					$@"Could not access required file for saving {deviceType} profile ""{profile.Name ?? string.Empty}"":",
					ex);
			}
			#endregion
			// The profile is not yet in the manager's collection. It is added only when SaveToDisk
			// runs.
			return new ConcreteManagedProfile(this, deviceType, template);
		}

		/// <summary>
		/// Saves the specified setting profile as a managed profile to disk. This method invokes <see cref="CreateManagedProfile(DeviceType, SettingProfile)"/> followed by <see cref="ManagedProfile.SaveToDisk"/>.
		/// </summary>
		/// <param name="deviceType">device type</param>
		/// <param name="profile">setting profile object to be saved to disk.</param>
		/// <returns>a managed profile</returns>
		/// <exception cref="ArgumentNullException">Throws if the
		/// <paramref name="profile"/> is null.</exception>
		/// 
		/// <exception cref="ArgumentOutOfRangeException">Throws if the
		/// specified <paramref name="deviceType"/> is not supported in
		/// <see cref="ProfileManager"/>.</exception>
		/// 
		/// <exception cref="IOException">Throws if an error occurs while opening
		/// the directory exminating profiles for the specified device type.</exception>
		/// 
		/// <seealso cref="DeviceTypeExtensions.HasSettingProfiles(DeviceType)"
		/// 	  >Discovery of supported device types.</seealso>
		public ManagedProfile
		SaveSettingProfile(DeviceType deviceType, SettingProfile profile)
		{
			if (profile == null)
				throw new ArgumentNullException(nameof(profile));

			// If creation throws, nothing is written. If the save throws, the artifact is lost to
			// the caller.
			var artifact = CreateManagedProfile(deviceType, profile);
			artifact.SaveToDisk();
			return artifact;
		}
		#endregion
		#region Profile Observability

		/// <summary>
		/// Keyed by file path, so two profiles cannot share a file. Moving a file needs
		/// UpdateFilePath to change the key.
		/// </summary>
		class ManagedProfileCollection
			: KeyedCollectionWithObservable<string, ManagedProfile>
		{
			protected override
			string GetKeyForItem(ManagedProfile item)
			{
				return item.FilePath;
			}

			public 
			void UpdateFilePath(ManagedProfile profile, string filePath)
			{
				if (Contains(profile))
				{
					// Removes any other item already keyed by the new path before re-keying, so
					// that the key does not collide.
					Remove(filePath);
					ChangeItemKey(profile, filePath);
				}
			}
		}

		class ConcreteManagedProfile 
			: ManagedProfile
		{
			#region Association with profile and device type within the manager
			/// <summary>
			/// Indicates whether this managed profile resides within the manager's collection and is still saved to disk.
			/// </summary>
			public override 
			bool IsSaved => base.IsSaved
						  && Manager.Contains(this);

			public override
			string FilePath
			{
				get => base.FilePath;
				protected set
				{
					// Returns early when the path is unchanged, which avoids a pointless remove
					// and re-key.
					if (base.FilePath == value) return;

					// The key is updated before the base path, while the old key still finds this
					// item.
					Manager._dictionary
						   [DeviceType].UpdateFilePath(this, value);
					base.FilePath = value;
				}
			}
			#endregion
			#region Construction
			public
			ConcreteManagedProfile(ProfileManager manager,
								   DeviceType deviceType,
								   PersistentProfile template)
				: base (manager, deviceType, template)
			{
				// Rejects device types that have no collection, so later lookups of
				// _dictionary[DeviceType] cannot fail.
				if (!manager._dictionary.ContainsKey(deviceType))
					throw new ArgumentOutOfRangeException(nameof(deviceType), deviceType, "Not supported device type.");
			}

			public override void SaveToDisk()
			{
				// The file is written before the item is registered. If the write fails, the
				// collection is left unchanged.
				base.SaveToDisk();
				var mpc = Manager._dictionary[DeviceType];
				if (!mpc.Contains(this))
				{
					// Removes any stale entry at the same path, such as a profile loaded earlier
					// from that file, so Add does not throw on a duplicate key.
					mpc.Remove(FilePath);
					mpc.Add(this);
				}
			}

			public override void DeleteFromDisk()
			{
				// Removed from the collection only after the file is deleted. If the delete fails,
				// the item stays listed.
				base.DeleteFromDisk();
				Manager._dictionary[DeviceType].Remove(this);
			}
			#endregion

		}

		/// <summary>
		/// Indicates whether the specified managed profile is being managed by this profile manager.
		/// </summary>
		/// <param name="profile">The managed profile to query for.</param>
		/// <returns>True if the managed profile is managed by the profile manager.</returns>
		public
		bool IsManaging(ManagedProfile profile)
		{
			return this == profile.Manager;
		}

		/// <summary>
		/// Indicates whether the specified managed profile is both managed by this manager and is saved to disk.
		/// </summary>
		/// <param name="profile">The managed profile to query for.</param>
		/// <returns>True if the profile is managed and saved to disk by this manager.</returns>
		/// <exception cref="ArgumentNullException">Throws if <paramref name="profile"/> is null.</exception>
		public
		bool Contains(ManagedProfile profile)
		{
			if (profile == null)
				throw new ArgumentNullException(nameof(profile));
			
			// Only profiles created by this manager type can be contained. The DeviceType lookup
			// throws if the type has no collection.
			return profile is ConcreteManagedProfile
				&& _dictionary[profile.DeviceType].Contains(profile);
		}
		#endregion
		#endregion
	}
}
