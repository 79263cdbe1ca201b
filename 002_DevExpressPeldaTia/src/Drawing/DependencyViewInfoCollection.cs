/*
 * A List of DependencyViewInfo objects with the usual List constructors, plus a pass that asks
 * each item to compute its own bounds.
 */
namespace DevExpress.PeldaTia.Drawing {
    using System.Collections.Generic;
    using System.Threading;

    public class DependencyViewInfoCollection : List<DependencyViewInfo> {
        public DependencyViewInfoCollection() {
        }
        public DependencyViewInfoCollection(int capacity)
            : base(capacity) {
        }
        public DependencyViewInfoCollection(IEnumerable<DependencyViewInfo> collection)
            : base(collection) {
        }

        /// <summary>
        /// Checks the token before each item, so a cancel ends the loop early: items already done
        /// keep their new bounds and later ones are not recalculated.
        /// </summary>
        protected internal virtual void CalculateBounds(CancellationToken token) {
            int count = Count;
            for (int i = 0; i < count; i++) {
                if (token.IsCancellationRequested)
                    return;
                this[i].CalculateBounds();
            }
        }
    }
}
