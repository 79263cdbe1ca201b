/*
 * Parses the GetAttribute reply from CoreScannerComImpl into scanner details. Attribute id 20007
 * supplies the device class text and 535 the manufacture date; GUID, model number, serial number
 * and scanner id come from their own elements.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace CalvoMex.BarcodeInput.Scanner
{
    internal class ScannerInfo
    {
        public DateTime DateOfManufacture { get; }

        public DeviceClass DeviceClass { get; }
        private readonly Guid _guid;

        public Guid Guid => _guid;

        public string ModelNumber { get; }

        public int ScannerId { get; }

        public string SerialNumber { get; }

        public ScannerInfo(string xmlArgs)
        {
            var xOutArgs = XDocument.Parse(xmlArgs).Element("outArgs");
            var xArgXml = xOutArgs.Element("arg-xml");
            var xResponse = xArgXml.Element("response");
            var xAttribList = xResponse.Element("attrib_list");
            var attributes = xAttribList.Elements();
            // First throws if either attribute is missing, and any missing element above causes a
            // NullReferenceException; GetScanners then drops that scanner.
            var s_dc = attributes.First(a => a.Element("id").Value == "20007").Element("value").Value.Trim();
            var s_dom = attributes.First(a => a.Element("id").Value == "535").Element("value").Value.Trim();
            DeviceClass = ParseDeviceClass(s_dc);
            DateOfManufacture = DateTime.Parse(s_dom);
            // A GUID that fails to parse becomes Guid.Empty instead of an error.
            if (!Guid.TryParse(xArgXml.Element("GUID").Value.Trim(), out _guid)) _guid = Guid.Empty;
            ModelNumber = xArgXml.Element("modelnumber").Value.Trim();
            ScannerId = int.Parse(xOutArgs.Element("scannerID").Value.Trim());
            SerialNumber = xArgXml.Element("serialnumber").Value.Trim();
        }

        /// <summary>
        /// Only the exact trimmed texts "Cordless Imager" and "Cordless Base" map to a value.
        /// Anything else throws ArgumentException.
        /// </summary>
        private DeviceClass ParseDeviceClass(string dc)
        {
            switch (dc)
            {
                case "Cordless Imager":
                    return DeviceClass.CordlessImager;
                case "Cordless Base":
                    return DeviceClass.CordlessBase;
                default:
                    throw new ArgumentException();
            }
        }
    }
}
