/*
 * Tests whether PropertyChanged event args concern given property names.
 */
using System.ComponentModel;
using System.Linq;

namespace CalvoMex.Extensions
{
    public static class PropertyChangedEventArgsExtensions
    {
        /// <summary>
        /// A null or empty PropertyName means every property changed, so it matches. An empty name
        /// list also returns true.
        /// </summary>
        public static bool HaveAnyChanged(this PropertyChangedEventArgs e, params string[] propertyNames)
        {
            return propertyNames.Length == 0 || string.IsNullOrEmpty(e.PropertyName) || propertyNames.Any(e.PropertyName.Equals);
        }

        public static bool HasChanged(this PropertyChangedEventArgs e, string propertyName)
        {
            // A null propertyName argument throws on Equals, unless the event name is empty.
            return string.IsNullOrEmpty(e.PropertyName) || propertyName.Equals(e.PropertyName);
        }
    }
}
