using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Drawing.Internal {
    internal static class ItemLayoutPositionHelper {
        /// <summary>
        /// Calculates the position.
        /// </summary>
        /// <param name="index">The index of the current item.</param>
        /// <param name="count">The number of the items.</param>
        public static SchedulerItemLayoutPosition CalculatePosition(int index, int count) {
            // Index 0 is First even when count is 1, so a single item is never reported as Last.
            if (index == 0) {
                return SchedulerItemLayoutPosition.First;
            }

            // Any index that is neither 0 nor count - 1 is Middle, including indices outside the
            // range.
            if (index == count - 1) {
                return SchedulerItemLayoutPosition.Last;
            }

            return SchedulerItemLayoutPosition.Middle;
        }
    }
}
