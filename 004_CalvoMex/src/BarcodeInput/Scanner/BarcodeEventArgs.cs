/*
 * Turns one XML scan report into read-only barcode details: the constructor walks outArgs, arg-xml
 * and scandata, parses hex byte lists, numbers, a GUID and text fields, and the properties only
 * hand those values back. The event type is not in the XML; it comes from the caller's short and
 * is cast to BarcodeEventType. Each lookup chains Element calls, so a missing element ends in a
 * NullReferenceException and a malformed number in a FormatException, and no half-built instance
 * is returned.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace CalvoMex.BarcodeInput.Scanner
{
    internal class BarcodeEventArgs : EventArgs
    {
        private readonly byte[] _dataLabel;
        private readonly BarcodeDataType _dataType;
        private readonly BarcodeEventType _eventType;
        private readonly Guid _guid;
        private readonly string _modelNumber;
        private readonly byte[] _rawData;
        private readonly int _scannerId;
        private readonly string _serialNumber;

        public byte[] DataLabel
        {
            get { return _dataLabel; }
        }

        public BarcodeDataType DataType
        {
            get { return _dataType; }
        }

        public BarcodeEventType EventType
        {
            get { return _eventType; }
        }

        public Guid Guid
        {
            get { return _guid; }
        }

        public string ModelNumber
        {
            get { return _modelNumber; }
        }

        public byte[] RawData
        {
            get { return _rawData; }
        }

        public int ScannerId
        {
            get { return _scannerId; }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
        }

        public BarcodeEventArgs(short eventType, string pscanData)
        {
            XElement payload = XDocument.Parse(pscanData).Element("outArgs");
            XElement scanData = payload.Element("arg-xml").Element("scandata");

            // The text is trimmed, split on single spaces and each token parsed as hex after
            // removing "0x", so "0x41 0x42" gives bytes 65 and 66; two spaces in a row leave an
            // empty token that fails to parse.
            _dataLabel = scanData.Element("datalabel").Value.Trim().Split(' ').Select(s => byte.Parse(s.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber)).ToArray();
            _dataType = (BarcodeDataType) int.Parse(scanData.Element("datatype").Value.Trim());
            _eventType =  (BarcodeEventType) eventType;
            _guid = Guid.Parse(scanData.Element("GUID").Value.Trim());
            _modelNumber = scanData.Element("modelnumber").Value.Trim();
            _rawData = scanData.Element("rawdata").Value.Trim().Split(' ').Select(s => byte.Parse(s.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber)).ToArray();
            // scannerID sits directly under outArgs, not under scandata like the other fields.
            _scannerId = int.Parse(payload.Element("scannerID").Value.Trim());
            _serialNumber = scanData.Element("serialnumber").Value.Trim();
        }
    }
}
