/*
 * Builds a scanner description from an XML string, taking each property from the first element
 * with the matching name anywhere in the document, at any depth. A missing element leaves its
 * property null, except the scanner id, and XML that does not parse makes the constructor throw.
 */
using System.Linq;
using System.Xml.Linq;

namespace CalvoMex.BarcodeInput.Scanner
{
    public class BarcodeScanner
    {
        public string ScannerId { get; set; }

        public string SerialNumber { get; set; }

        public string Guid { get; set; }

        public string Vid { get; set; }

        public string Pid { get; set; }

        public string ModelNumber { get; set; }

        public string ManufactureDate { get; set; }

        public string Firmware { get; set; }

        public BarcodeScanner(string barcodeXml)
        {
            XDocument doc = XDocument.Parse(barcodeXml);

            // A missing scannerID becomes "0" rather than null.
            ScannerId = doc.Descendants("scannerID").FirstOrDefault()?.Value ?? "0";
            SerialNumber = doc.Descendants("serialnumber").FirstOrDefault()?.Value;
            Guid = doc.Descendants("GUID").FirstOrDefault()?.Value;
            Vid = doc.Descendants("VID").FirstOrDefault()?.Value;
            Pid = doc.Descendants("PID").FirstOrDefault()?.Value;
            ModelNumber = doc.Descendants("modelnumber").FirstOrDefault()?.Value;
            ManufactureDate = doc.Descendants("DoM").FirstOrDefault()?.Value;
            Firmware = doc.Descendants("firmware").FirstOrDefault()?.Value;
        }
    }
}
