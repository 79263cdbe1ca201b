// Stand-in for the Zebra (Motorola) CoreScanner COM service: it opens and closes, accepts event
// registrations, and has no scanner attached, so it lists none and refuses commands addressed to
// a scanner id. No barcode event is ever raised.
using System.Linq;
using System.Xml.Linq;

namespace CoreScanner
{
    public delegate void _ICoreScannerEvents_BarcodeEventEventHandler(short eventType, ref string pscanData);

    public interface CCoreScanner
    {
        event _ICoreScannerEvents_BarcodeEventEventHandler BarcodeEvent;

        void Open(int appHandle, short[] sfScannerTypesArray, short sfNumScannerTypes, out int status);

        void Close(int appHandle, out int status);

        void GetScanners(out short numberOfScanners, int[] sfScannerIDList, out string outXml, out int status);

        void ExecCommand(int opcode, ref string inXml, out string outXml, out int status);
    }

    public class CCoreScannerClass : CCoreScanner
    {
        private const int StatusSuccess = 0;
        private const int StatusNotOpened = 3;
        private const int StatusInvalidScannerId = 108;

        private bool _open;

        public event _ICoreScannerEvents_BarcodeEventEventHandler BarcodeEvent;

        public void Open(int appHandle, short[] sfScannerTypesArray, short sfNumScannerTypes, out int status)
        {
            _open = true;
            status = StatusSuccess;
        }

        public void Close(int appHandle, out int status)
        {
            _open = false;
            status = StatusSuccess;
        }

        public void GetScanners(out short numberOfScanners, int[] sfScannerIDList, out string outXml, out int status)
        {
            numberOfScanners = 0;
            outXml = new XElement("scanners").ToString();
            status = _open ? StatusSuccess : StatusNotOpened;
        }

        public void ExecCommand(int opcode, ref string inXml, out string outXml, out int status)
        {
            // Any opcode without a scanner id succeeds without acting here, unlike the CoreScanner
            // service, which carries the opcode out.
            outXml = string.Empty;
            if (!_open)
                status = StatusNotOpened;
            else if (XDocument.Parse(inXml).Descendants("scannerID").Any())
                status = StatusInvalidScannerId;
            else
                status = StatusSuccess;
        }
    }
}
