/*
 * Wraps the COM scanner object behind ICoreScanner. It forwards the object's BarcodeEvent to the
 * settable WhenBarcodeScanned handler. It opens the service, registers or unregisters events, and
 * reads scanner details by building inArgs XML for ExecCommand. After each call, the integer
 * status goes through ValidateStatus, which throws for only a few codes. Manager creates the
 * single shared instance and calls Open and RegisterEvents before handing it out. GetScanners
 * resolves each reported id through GetScannerInfo and drops the ones that fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CalvoMex.BarcodeInput.Scanner;
using CoreScanner;

namespace CalvoMex.BarcodeInput.Scanner
{
    internal class CoreScannerComImpl : ICoreScanner
    {
        public EventHandler<BarcodeEventArgs> WhenBarcodeScanned { get; set; }

        private readonly CCoreScanner _cCoreScanner;

        public CoreScannerComImpl()
        {
            _cCoreScanner = new CCoreScannerClass();
            // The subscription is made in the constructor, so scans are forwarded as soon as the
            // service delivers events, with no extra step.
            _cCoreScanner.BarcodeEvent += CCoreScannerOnBarcodeEvent;
        }

        /// <summary>
        /// Only InvalidAppHandle, CommLibUnavailable and OperationFailed throw. Every other listed
        /// code passes silently, and so does any number that matches no case, such as one with no
        /// enum member.
        /// </summary>
        private void ValidateStatus(ScannerStatus status)
        {
            switch (status)
            {
                case ScannerStatus.Success:
                case ScannerStatus.AlreadyOpened:
                case ScannerStatus.AlreadyClosed:
                case ScannerStatus.Closed:
                case ScannerStatus.Locked:
                case ScannerStatus.OpcodeNotSupported:
                case ScannerStatus.InvalidXml:
                case ScannerStatus.XmlInvalidArg:
                case ScannerStatus.XmlExceedBufferLength:
                case ScannerStatus.XmlWriteFail:
                case ScannerStatus.XmlInXmlLengthExceeded:
                case ScannerStatus.XmlElementCantRead:
                case ScannerStatus.XmlPropertyNotSet:
                case ScannerStatus.XmlReaderInputNotSet:
                case ScannerStatus.XmlWriterOutputNotSet:
                case ScannerStatus.XmlReaderNotCreated:
                case ScannerStatus.XmlWriterNotCreated:
                case ScannerStatus.XmlWriterProprtyNotSet:
                case ScannerStatus.RequestFailed:
                    break;
                case ScannerStatus.FirmwareSwCampResident:
                case ScannerStatus.FirmwareReadFailedDatFile:
                case ScannerStatus.FirmwareInvalidDatFile:
                case ScannerStatus.FirmwareUpdateFailedInScanner:
                case ScannerStatus.FirmwareScannerDetached:
                case ScannerStatus.FirmwareUpdateInProgress:
                case ScannerStatus.FirmwareUpdateAborted:
                case ScannerStatus.FirmwareUpdateAlreadyAborted:
                    break;
                case ScannerStatus.AsyncNotSupported:
                case ScannerStatus.NullBufferPointer:
                case ScannerStatus.InvalidBufferPointer:
                case ScannerStatus.IncorrectBufferSize:
                case ScannerStatus.DuplicateTypes:
                case ScannerStatus.IncorrectNumberOfTypes:
                case ScannerStatus.InvalidType:
                case ScannerStatus.NullPointer:
                case ScannerStatus.InvalidArg:
                case ScannerStatus.InvalidScannerId:
                case ScannerStatus.IncorrectNumberOfEvents:
                case ScannerStatus.DuplicateClient:
                case ScannerStatus.InvalidEventId:
                case ScannerStatus.DeviceUnavailable:
                case ScannerStatus.InvalidOpcode:
                    break;
                case ScannerStatus.InvalidAppHandle:
                    throw new ArgumentException("Application handle is invalid");
                case ScannerStatus.CommLibUnavailable:
                    throw new InvalidOperationException("COM library unavailable");
                case ScannerStatus.OperationFailed:
                    throw new Exception("Operation Failed");
            }
        }

        /// <summary>
        /// Passes the raw event type and scan XML on to BarcodeEventArgs. With no subscriber, the
        /// scan is dropped.
        /// </summary>
        private void CCoreScannerOnBarcodeEvent(short eventType, ref string pscanData)
        {
            WhenBarcodeScanned?.Invoke(this, new BarcodeEventArgs(eventType, pscanData));
        }

        public void Open(ScannerTypes scannerTypes)
        {
            int status;
            // ScannerTypes.All gives the single entry 1, so the service receives one type and a
            // count of 1.
            var lTypesArray = scannerTypes.GetFlags<short>().ToArray();
            // Application.Handle is 0 and is sent as the application handle on every call.
            _cCoreScanner.Open(Application.Handle.ToValue(), lTypesArray, (short)lTypesArray.Length, out status);
            ValidateStatus(status.ToStatusEnum());
        }

        public void Close()
        {
            int status;
            _cCoreScanner.Close(Application.Handle.ToValue(), out status);
            ValidateStatus(status.ToStatusEnum());
        }

        public void RegisterEvents(ScannerEvents scannerEvents)
        {
            // Status starts at 0 (Success), so when no flags are set ValidateStatus passes without
            // any command being sent.
            int status = 0;
            var events = scannerEvents.GetFlags<int>().ToArray();
            int numberOfAssignedEvents = events.Length;
            if (numberOfAssignedEvents > 0)
            {

                // For Barcode | Other, the flags come out as 1 and 32, giving a count element of 2
                // and a list element of "1,32".
                XElement inXml = new XElement("inArgs",
                    new XElement("cmdArgs",
                        new XElement("arg-int", numberOfAssignedEvents),
                        new XElement("arg-int", String.Join(",", events))));
                string inXmlString = inXml.ToString();
                string outXml;
                _cCoreScanner.ExecCommand(ScannerCommand.RegisterEvents.ToValue(), ref inXmlString, out outXml, out status);
            }
            ValidateStatus(status.ToStatusEnum());
        }

        public void UnregisterEvents(ScannerEvents scannerEvents)
        {
            var events = scannerEvents.GetFlags<int>().ToArray();
            int numberOfAssignedEvents = events.Length;
            // Unlike RegisterEvents, validation happens only when a command was actually sent.
            if (numberOfAssignedEvents > 0)
            {
                XElement inXml = new XElement("inArgs",
                    new XElement("cmdArgs",
                        new XElement("arg-int", numberOfAssignedEvents),
                        new XElement("arg-int", String.Join(",", events))));

                string inXmlString = inXml.ToString();
                string outXml;
                int status;
                _cCoreScanner.ExecCommand(ScannerCommand.UnregisterEvents.ToValue(), ref inXmlString, out outXml, out status);
                ValidateStatus(status.ToStatusEnum());
            }
        }

        public IEnumerable<ScannerInfo> GetScanners()
        {
            short numberOfScanners;
            int status;
            string outXml;

            // The service fills up to 255 ids, and only the first numberOfScanners are used.
            int[] scannerIdList = new int[255];
            _cCoreScanner.GetScanners(out numberOfScanners, scannerIdList, out outXml, out status);
            ValidateStatus(status.ToStatusEnum());

            // Evaluation is deferred, so each enumeration of the result queries the service again.
            // A scanner whose details throw, for example an unknown device class, is dropped
            // instead of failing the list.
            return scannerIdList.Take(numberOfScanners).Select(i => { try { return GetScannerInfo(i); } catch { return null; } }).Where(i => i != null);
        }

        /// <summary>
        /// Makes two round trips: GetAllAttributes returns the scanner's attribute ids, then
        /// GetAttribute fetches all of their values in one request, and ScannerInfo parses that
        /// reply.
        /// </summary>
        public ScannerInfo GetScannerInfo(int scannerId)
        {
            string outXml;
            int status;

            var inXml = new XElement("inArgs",
                    new XElement("scannerID", scannerId));

            var x = inXml.ToString();
            _cCoreScanner.ExecCommand(ScannerCommand.GetAllAttributes.ToValue(), ref x, out outXml, out status);
            ValidateStatus(status.ToStatusEnum());

            var p = XElement.Parse(outXml);

            inXml = new XElement("inArgs",
                new XElement("scannerID", scannerId),
                new XElement("cmdArgs",
                    new XElement("arg-xml",
                        new XElement("attrib_list", String.Join(",",
                            p.Descendants().Where(e => e.Name == "attribute").Select(e => e.Value))))));

            x = inXml.ToString();
            _cCoreScanner.ExecCommand(ScannerCommand.GetAttribute.ToValue(), ref x, out outXml, out status);
            ValidateStatus(status.ToStatusEnum());
            
            return new ScannerInfo(outXml);
        }
    }
}
