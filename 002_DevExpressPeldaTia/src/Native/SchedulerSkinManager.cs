/*
 * Caches skin-derived values per scheduler control, which is found by walking a look-and-feel's
 * parent chain. Init drops any earlier state for that scheduler. In async mode it registers a
 * SchedulerAsyncSkinInfo that preloads the scheduler skin; otherwise values go into a plain
 * per-scheduler Hashtable. The readers take GlobalLock and route to whichever store the scheduler
 * has. Dispose removes both entries when the control goes away.
 */
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.PeldaTia.Internal;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.PeldaTia.Native
{
	static class SchedulerSkinManager
	{

		internal static readonly object GlobalLock = new object();

		/// <summary>
		/// A ThreadStatic initializer runs only on the thread that initializes the class, so other
		/// threads see null here; the getter creates one key per thread on first use.
		/// </summary>
		[ThreadStatic]
		static object skinSchedulerThreadKey = new object();
		static object SkinSchedulerThreadKey
		{
			get
			{
				if (skinSchedulerThreadKey == null)
					skinSchedulerThreadKey = new object();

				return skinSchedulerThreadKey;
			}
		}
		[ThreadStatic]
		static object skinTabThreadKey = new object();
		static object SkinTabThreadKey
		{
			get
			{
				if (skinTabThreadKey == null)
					skinTabThreadKey = new object();

				return skinTabThreadKey;
			}
		}


		/// <summary>
		/// A scheduler with an entry here is in async mode, and its reads bypass skinCacheStorage.
		/// </summary>
		static Dictionary<SchedulerControl, SchedulerAsyncSkinInfo> skinInfoStorage;
		static Dictionary<SchedulerControl, Hashtable> skinCacheStorage;

		static Skin tempCurrentSkin;

		internal static void Init(UserLookAndFeel lookAndFeel, bool useAsyncMode)
		{
			if (skinInfoStorage == null)
				skinInfoStorage = new Dictionary<SchedulerControl, SchedulerAsyncSkinInfo>();
			if (skinCacheStorage == null)
				skinCacheStorage = new Dictionary<SchedulerControl, Hashtable>();

			SchedulerControl scheduler = FindScheduler(lookAndFeel);
			if (scheduler == null)
				return;

			// Re-initializing disposes the old async info and empties the cache, so switching
			// modes or skins starts from freshly loaded values.
			if (skinInfoStorage.ContainsKey(scheduler))
			{
				SchedulerAsyncSkinInfo oldSkinInfo = skinInfoStorage[scheduler];
				oldSkinInfo.Dispose();
				skinInfoStorage.Remove(scheduler);
			}
			if (skinCacheStorage.ContainsKey(scheduler))
				skinCacheStorage.Remove(scheduler);

			// In synchronous mode nothing is registered here; the Hashtable cache is created
			// later, on first read.
			if (!useAsyncMode)
				return;

			SchedulerAsyncSkinInfo skinInfo = new SchedulerAsyncSkinInfo(lookAndFeel);
			skinInfoStorage[scheduler] = skinInfo;

			skinInfo.Preload<Skin>(SkinSchedulerThreadKey, GetSkin);
		}
		internal static void Dispose(SchedulerControl owner)
		{
			if (skinInfoStorage != null && skinInfoStorage.TryGetValue(owner, out var skinInfo))
			{
				skinInfo.Dispose();
				skinInfoStorage.Remove(owner);
			}

			if (skinCacheStorage != null && skinCacheStorage.ContainsKey(owner))
				skinCacheStorage.Remove(owner);
		}
		internal static T GetOrLoadSkinValue<T>(UserLookAndFeel lookAndFeel, string cacheId, Func<Skin, T> loadSkinValue)
		{
			lock (GlobalLock)
			{
				SchedulerControl scheduler = FindScheduler(lookAndFeel);
				// With no async info, a found scheduler gets a lazily created Hashtable cache.
				// With no scheduler at all, the value is computed afresh on every call.
				SchedulerAsyncSkinInfo skinInfo = skinInfoStorage.Get(scheduler);
				if (skinInfo == null)
				{
					if (skinCacheStorage != null && scheduler != null)
					{
						Hashtable storage = skinCacheStorage.GetOrAdd(scheduler, () => new Hashtable());
						return GetOrLoad(storage, cacheId, (skinProvider) => loadSkinValue(GetSkin(lookAndFeel)));
					}
					else
						return loadSkinValue(GetSkin(lookAndFeel));
				}
				else
				{
					// The skin is parked in tempCurrentSkin so the load delegate can read it, and
					// it is cleared right after while still under the lock.
					tempCurrentSkin = skinInfo.GetOrLoad<Skin>(SkinSchedulerThreadKey, GetSkin);
					T result = skinInfo.GetOrLoad(cacheId, (skinProvider) => loadSkinValue(tempCurrentSkin));
					tempCurrentSkin = null;
					return result;
				}
			}
		}
		internal static bool HasSkinValue(UserLookAndFeel lookAndFeel, Func<Skin, bool> hasSkinValue)
		{
			lock (GlobalLock)
			{
				SchedulerControl scheduler = FindScheduler(lookAndFeel);
				SchedulerAsyncSkinInfo skinInfo = skinInfoStorage.Get(scheduler);
				if (skinInfo == null)
					return hasSkinValue(GetSkin(lookAndFeel));

				tempCurrentSkin = skinInfo.GetOrLoad<Skin>(SkinSchedulerThreadKey, GetSkin);
				try
				{
					return hasSkinValue(GetSkin(lookAndFeel));
				}
				finally
				{
					tempCurrentSkin = null;
				}
			}
		}
		internal static void PreLoadAndTryTabSkin<T>(UserLookAndFeel lookAndFeel, string cacheId, Func<Skin, T> loadSkinValue, Func<Skin, T> loadTabSkinValue)
		{
			lock (GlobalLock)
			{
				SchedulerControl scheduler = FindScheduler(lookAndFeel);
				if (scheduler == null)
					return;

				SchedulerAsyncSkinInfo skinInfo = skinInfoStorage.Get(scheduler);
				if (skinInfo == null)
				{
					// The scheduler skin is tried first. When it yields null, the tab skin is
					// asked instead, and the result is stored under cacheId, including a null.
					Hashtable storage = skinCacheStorage.GetOrAdd(scheduler, () => new Hashtable());
					tempCurrentSkin = GetSkin(lookAndFeel);
					T value = loadSkinValue(tempCurrentSkin);
					if (value == null)
					{
						tempCurrentSkin = GetTabSkin(lookAndFeel);
						value = loadTabSkinValue(tempCurrentSkin);
					}
					storage[cacheId] = value;
					tempCurrentSkin = null;
				}
				else
				{
					// In async mode the same two-step lookup is handed to Preload, and each skin
					// is fetched through its own per-thread key.
					skinInfo.Preload(cacheId, (provider) =>
					{
						tempCurrentSkin = skinInfo.GetOrLoad<Skin>(SkinSchedulerThreadKey, GetSkin);
						T value = loadSkinValue(tempCurrentSkin);
						if (value == null)
						{
							tempCurrentSkin = skinInfo.GetOrLoad<Skin>(SkinTabThreadKey, GetTabSkin);
							value = loadTabSkinValue(tempCurrentSkin);
						}
						tempCurrentSkin = null;
						return value;
					});
				}
			}
		}
		internal static void InitLookAndFeelForNonUIThread(SchedulerControl scheduler)
		{
			SchedulerAsyncSkinInfo skinInfo = skinInfoStorage.Get(scheduler);
			if (skinInfo == null)
				return;

			SchedulerAsyncSkinInfo.InitLookAndFeelForNonUIThread(skinInfo);
		}
		internal static void ClearLookAndFeelForNonUIThread()
		{
			SchedulerAsyncSkinInfo.ClearLookAndFeelForNonUIThread();
		}
		static Skin GetSkin(ISkinProvider provider)
		{
			return SchedulerSkins.GetSkin(provider);
		}
		static Skin GetTabSkin(ISkinProvider provider)
		{
			return TabSkins.GetSkin(provider);
		}
		static SchedulerControl FindScheduler(UserLookAndFeel lookAndFeel)
		{
			// Returns the nearest owner that is a SchedulerControl, starting from lookAndFeel
			// itself and moving up the parents; returns null if no level has one.
			for (UserLookAndFeel laf = lookAndFeel; laf != null; laf = laf.ParentLookAndFeel)
			{
				if (laf.OwnerControl != null && laf.OwnerControl is SchedulerControl)
					return laf.OwnerControl as SchedulerControl;
			}

			return null;
		}
		public static T GetOrLoad<T>(Hashtable storage, object key, Func<ISkinProvider, T> load)
		{
			// A null key yields default(T). A stored null counts as missing, so a loader that
			// returns null runs again on each call. When the stored value is not a T, default(T)
			// is returned without reloading: an int 5 stored under "x" and read as string gives
			// null. The loader receives a null provider.
			if (key == null)
				return default(T);
			object storageValue = storage[key];
			if (storageValue == null)
			{
				storageValue = load(null);
				storage[key] = storageValue;
			}

			if (!(storageValue is T))
				return default(T);

			return (T)storageValue;
		}
	}
}
