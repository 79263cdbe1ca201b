/*
 * Serializes watermarks for the report service. The watermark is saved into a memory stream and
 * its bytes are returned, and the reverse path restores a new Watermark from such bytes. Both
 * members are explicit interface implementations, so they are reached only through
 * ISerializationService.
 */
using System.IO;
using System.Linq;
using DevExpress.Utils;
using DevExpress.DalratraPrinting.Drawing;
using DevExpress.DalratraReports.Service.Native.Services;

namespace ReportDesignExternalTool.ReportService {
    class DesignerSerializationService : SerializationService, ISerializationService {
        #region ISerializationService members
        byte[] ISerializationService.Serialize(Watermark watermark) {
            using(var memoryStream = new MemoryStream()) {
                watermark.SaveToStream(memoryStream);
                return memoryStream.ToArray();
            }
        }
        Watermark ISerializationService.DeserializeWatermark(byte[] data) {
            var watermark = new Watermark();
            using(var memoryStream = new MemoryStream(data)) {
                watermark.RestoreFromStream(memoryStream);
                return watermark;
            }
        }
        #endregion ISerializationService
    }
}
