using System;
using System.Collections.Generic;
using System.Linq;
using CalvoMex.DRM;

namespace CalvoMex.Utils
{
    public static class SeveralUtils
    {
        /// <summary>
        /// True when both hold the same elements the same number of times, in any order.
        /// </summary>
        public static bool ScrambledEquals<T>(IEnumerable<T> list1, IEnumerable<T> list2)
        {
            if (list1 == null || list2 == null)
                return ReferenceEquals(list1, list2);

            var counts = new Dictionary<T, int>();
            int nulls = 0;
            foreach (var item in list1)
            {
                if (item == null) nulls++;
                else counts[item] = counts.TryGetValue(item, out var n) ? n + 1 : 1;
            }
            foreach (var item in list2)
            {
                if (item == null) nulls--;
                else if (counts.TryGetValue(item, out var n) && n > 0) counts[item] = n - 1;
                else return false;
            }
            return nulls == 0 && counts.Values.All(n => n == 0);
        }

        /// <summary>
        /// One line per licensed product: its name and the names of its features, e.g.
        /// "Audit: Recorder, Viewer".
        /// </summary>
        public static string FormatLicenseInformation(Dictionary<Product, List<int>> licenses)
        {
            if (licenses == null)
                return string.Empty;

            return string.Join(Environment.NewLine, licenses.Select(license =>
            {
                var featureType = DRM.Enums.ProductFeature[license.Key];
                var features = license.Value.Select(feature => Enum.GetName(featureType, feature) ?? feature.ToString());
                return $"{license.Key}: {string.Join(", ", features)}";
            }));
        }
    }
}
