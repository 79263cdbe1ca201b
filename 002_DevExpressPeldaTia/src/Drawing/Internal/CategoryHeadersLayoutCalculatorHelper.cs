/*
 * Fills in a resource header that stands for a whole resource category, setting its caption,
 * tooltip and category link. It then caches the cell color of each member resource on the view,
 * keyed by resource id. Each color is looked up by the resource's position among the view's
 * filtered resources.
 */
using System.Linq;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Drawing.Internal {
    internal static class CategoryHeadersLayoutCalculatorHelper {
        internal static void InitializeResourceHeaderWithCategory(
            SchedulerHeader header, ResourceCategory category, SchedulerViewBase view) {
            if (string.IsNullOrEmpty(category.Caption)) {
                // When the category has no caption, the member captions are joined with ", ", so
                // "A", "B", "C" gives "A, B, C". Aggregate with no seed throws
                // InvalidOperationException if the category has no resources.
                header.Caption = category.Resources.Select(x => x.Caption).Aggregate((current, next) =>
                    string.Format("{0}, {1}", current, next));
            } else {
                header.Caption = category.Caption;
            }

            header.ToolTipText = header.Caption;
            header.ResourceCategory = category;

            CacheCategoryColors(category, view);
        }

        internal static int GetResourceIndex(Resource resource, SchedulerViewBase view) {
            return view.FilteredResources.IndexOf(resource);
        }

        private static void CacheCategoryColors(ResourceCategory category, SchedulerViewBase view) {
            foreach (var item in category.Resources) {
                var index = GetResourceIndex(item, view);

                var cellColor = view.GetResourceColorSchema(item, index).Cell;

                view.CacheResourceColor(item.Id, cellColor);
            }
        }
    }
}
