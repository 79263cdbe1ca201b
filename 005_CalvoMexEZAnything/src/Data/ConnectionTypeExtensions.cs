/*
 * Converts single ConnectionType values into ConnectionTypes bit masks and provides set operations
 * on those masks. It offers membership tests, copies with bits added or removed, and in-place
 * forms that overwrite the caller's variable through a ref receiver. Every ConnectionType overload
 * first goes through AsFlag and then delegates to its mask overload.
 */
namespace CalvoMex.EZAnything.Data
{

    public static class ConnectionTypeExtensions
    {

        public static ConnectionTypes AsFlag(this ConnectionType connectionType)
        {
            // The enum value is read as a bit position, so a value of 3 gives 1 << 3 = 8. Values
            // below 0 or above 31 map to ConnectionTypes.None instead of being shifted.
            var bitNumber = (int)connectionType;
            return (bitNumber >= 0) && (bitNumber < 32) ? (ConnectionTypes) (1 << bitNumber) : ConnectionTypes.None;
        }

        /// <summary>
        /// Returns true only when every bit of flags is also set in connectionTypes, and extra bits
        /// there do not matter. For example, 0b0110 has 0b0010 but does not have 0b0011.
        /// </summary>
        public static bool Has(this ConnectionTypes connectionTypes, ConnectionTypes flags)
        {
            return (connectionTypes & flags) == flags;
        }

        public static bool Has(this ConnectionTypes connectionTypes, ConnectionType flag)
        {
            return connectionTypes.Has(flag.AsFlag());
        }

        public static ConnectionTypes Without(this ConnectionTypes connectionTypes, ConnectionTypes flags)
        {
            return connectionTypes & ~flags;
        }

        public static ConnectionTypes Without(this ConnectionTypes connectionTypes, ConnectionType flag)
        {
            return connectionTypes.Without(flag.AsFlag());
        }

        /// <summary>
        /// Unlike Without, this writes the result back into the caller's variable, so the receiver
        /// must be an assignable variable.
        /// </summary>
        public static void Remove(this ref ConnectionTypes connectionTypes, ConnectionTypes flags)
        {
            connectionTypes = connectionTypes.Without(flags);
        }

        public static void Remove(this ref ConnectionTypes connectionTypes, ConnectionType flag)
        {
            connectionTypes.Remove(flag.AsFlag());
        }

        public static ConnectionTypes With(this ConnectionTypes connectionTypes, ConnectionTypes flags)
        {
            return connectionTypes | flags;
        }

        public static ConnectionTypes With(this ConnectionTypes connectionTypes, ConnectionType flag)
        {
            return connectionTypes.With(flag.AsFlag());
        }

        public static void Add(this ref ConnectionTypes connectionTypes, ConnectionTypes flags)
        {
            connectionTypes = connectionTypes.With(flags);
        }

        public static void Add(this ref ConnectionTypes connectionTypes, ConnectionType flag)
        {
            connectionTypes.Add(flag.AsFlag());
        }

        public static ConnectionTypes Intersect(this ConnectionTypes connectionTypes, ConnectionTypes flags)
        {
            return connectionTypes & flags;
        }

        /// <summary>
        /// Keeps only the bits that are also present in flags and drops all others from the
        /// caller's variable.
        /// </summary>
        public static void RemoveExcept(this ref ConnectionTypes connectionTypes, ConnectionTypes flags)
        {
            connectionTypes = connectionTypes.Intersect(flags);
        }

    }

}
