/*
 * Keeps brushes for appointment statuses in a dictionary keyed by any object, and passes the
 * shared white DefaultBrush to the Get helper as the fallback for lookups.
 */
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Data {
    internal class AppointmentStatusBrushProvider {
        public static readonly Brush DefaultBrush = new SolidBrush(DXColor.White);
        readonly Dictionary<object, Brush> brushes;
        /// <summary>
        /// Keeps the caller's dictionary itself, not a copy, so SetByKey writes into it and outside
        /// changes show up here.
        /// </summary>
        public AppointmentStatusBrushProvider(Dictionary<object, Brush> brushes) {
            this.brushes = brushes;
        }
        public Brush GetByKey(object brushKey) {
            return brushes.Get(brushKey, DefaultBrush);
        }
        public void SetByKey(object brushKey, Brush brush) {
            brushes.Set(brushKey, brush);
        }
    }
}
