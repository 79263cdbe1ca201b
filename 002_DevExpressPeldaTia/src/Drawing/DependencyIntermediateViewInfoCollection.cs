/*
 * Typed DXCollection of DependencyIntermediateViewInfo items; it adds nothing beyond a
 * parameterless constructor.
 */
namespace DevExpress.PeldaTia.Drawing {
    using DevExpress.Utils;

    public class DependencyIntermediateViewInfoCollection : DXCollection<DependencyIntermediateViewInfo> {
        public DependencyIntermediateViewInfoCollection() {
        }

    }
}
