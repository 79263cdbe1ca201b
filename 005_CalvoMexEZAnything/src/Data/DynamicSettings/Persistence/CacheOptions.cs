/*
 * Flag set for settings caching, where None is 0 and FastCache is the single bit 1.
 */
using System;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Persistence
{
    [Flags]
    internal enum CacheOptions
    {
        None = 0,
        FastCache = 1
    }
}
