using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia {
    /// <summary>
    /// Draws the band (status strip and subject) that the appointment flyout shows above its text fields.
    /// </summary>
    public interface IAppointmentBandDrawer {
        Rectangle Bounds { get; }
        void CalculateViewInfo(GraphicsCache cache, AppointmentBandDrawArgs drawArgs);
        void DrawBand(GraphicsCache cache, AppointmentBandDrawArgs drawArgs);
    }
}
