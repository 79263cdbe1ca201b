using CalvoMex.Data;
using CalvoMex.EZAnything.Data.Models;


namespace CalvoMex.EZAnything.Data.DynamicSettings.Persistence {
    internal static class EZDeviceExtensions{
        /// <summary>
        /// Extension shortcut onto the shared singleton; a null device still throws
        /// ArgumentNullException.
        /// </summary>
        public static void CacheSettings(this EZDevice device, CacheOptions options = CacheOptions.None)
            => DynamicSettingCache.Instance.Cache(device, options);
    }
}
