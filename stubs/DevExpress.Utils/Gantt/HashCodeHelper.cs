// Stand-in for DevExpress.Utils.HashCodeHelper (outside assembly, not served): combines hash codes.
namespace DevExpress.Utils {
    public static class HashCodeHelper {
        public const int NullHash = 0;
        public static int Calculate(int hash) => Calculate(NullHash, hash);
        public static int Calculate(int hash1, int hash2) {
            unchecked { return (hash1 * 397) ^ hash2; }
        }
        public static int Calculate(int hash1, int hash2, int hash3) => Calculate(Calculate(hash1, hash2), hash3);
        public static int CalculateGeneric(params object[] values) {
            int result = 0;
            foreach(var value in values) result = Calculate(result, value != null ? value.GetHashCode() : NullHash);
            return result;
        }
    }
}
