/*
 * Drives two kinds of reader for one consumer. The scanner service is reached through its COM
 * object, whose BarcodeEvent feeds MotorolaBarcodeScanned. Toughbook readers come from the native
 * GetBarcodeDevices call and report through OnPanasonicScanData. Both paths raise
 * PanasonicBarcodeScanned with a BarcodeScannedEventArgs. InitateScanners must run first, because
 * GetScanners, Reset and the event path all use the COM object it creates. Dispose releases only
 * the Toughbook readers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using Panasonic.Toughbook.BCR;
using MoreLinq;

namespace CalvoMex.BarcodeInput.Scanner
{
    public class Toughbook_wrapper
    {
        /// <summary>
        /// Cdecl P/Invoke into the Toughbook library; the result is enumerated directly in
        /// InitateScanners.
        /// </summary>
        [DllImport("Toughbook_DotNET.dll", EntryPoint = "GetBarcodeDevices", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
        public static extern Panasonic.Toughbook.BCR.BarcodeScanner[] GetBCRDevices();
    }

    public class ToughBookManager
    {
        private CoreScanner.CCoreScannerClass _cCoreScannerClass;
        public Panasonic.Toughbook.BCR.BarcodeScanner[] toughScanners;

        /// <summary>
        /// True only when the service's Open returned Success; a Locked status counts as not open.
        /// </summary>
        public bool ApiOpen { get; set; }

        /// <summary>
        /// Opens the scanner service with its scans hooked, then initializes and enables every
        /// Toughbook reader; throws when the Toughbook reader library is absent, so callers can
        /// turn to other scanners.
        /// </summary>
        public void InitateScanners()
        {
            _cCoreScannerClass = new CoreScanner.CCoreScannerClass();
            _cCoreScannerClass.BarcodeEvent += MotorolaBarcodeScanned;
            ApiOpen = OpenApi(ScannerTypes.All);

            toughScanners = Toughbook_wrapper.GetBCRDevices();
            foreach (var scanner in toughScanners)
            {
                scanner.Initialize();
                scanner.ScanDataReceived += OnPanasonicScanData;
                scanner.Enable();
            }
        }

        /// <summary>
        /// Opens the service for one type with handle 0 and logs the outcome. A thrown exception is
        /// logged and reported as false instead of propagating.
        /// </summary>
        private bool OpenApi(ScannerTypes scannerType)
        {
            try
            {
                short[] lTypesArray = new short[1];
                lTypesArray[0] = (short)scannerType;
                short numberOfScannerTypes = 1;
                int status;
                _cCoreScannerClass.Open(0, lTypesArray, numberOfScannerTypes, out status);
                CoreScannerStatus openStatus = (CoreScannerStatus)status;
                switch (openStatus)
                {
                    case CoreScannerStatus.Success:
                        Debugging.Logger.Log($"Core Scanner API Started Successfully", Debugging.LogType.Info);
                        break;
                    case CoreScannerStatus.StatusLocked:
                        Debugging.Logger.Log($"Core Scanner API Locked.", Debugging.LogType.Error);
                        break;
                    default:
                        Debugging.Logger.Log($"Core Scanner API Failed To Start, Error Code: {openStatus.ToString()}", Debugging.LogType.Error);
                        break;
                };
                return openStatus == CoreScannerStatus.Success;
            }
            catch(Exception ex)
            {
                ZebraScannerLogging.Log("Error Opening API", ScannerLogType.Error, ex);
                return false;
            }
        }

        /// <summary>
        /// Parses the service's scanner list XML and builds one BarcodeScanner from each "scanner"
        /// element's XML text. On any error it logs and returns whatever list it has built so far,
        /// which may be empty.
        /// </summary>
        public List<BarcodeScanner> GetScanners()
        {
            List<BarcodeScanner> ret = new List<BarcodeScanner>();
            int status;
            short nScanCount;
            int[] scanners = new int[255];
            string strScanners;

            XDocument doc;
            try
            {
                _cCoreScannerClass.GetScanners(out nScanCount, scanners, out strScanners, out status);
                doc = XDocument.Parse(strScanners);
                doc.Descendants("scanner").ForEach(scanner =>
                {
                    BarcodeScanner s = new BarcodeScanner(scanner.ToString());
                    ret.Add(s);
                });
            }
            catch (Exception ex)
            {
                ZebraScannerLogging.Log("Error Retreiving Scanners", ScannerLogType.Error, ex);
            }
            return ret;
        }

        /// <summary>
        /// For each scanner it reopens the service and then sends opcode 2019 with that scanner's
        /// id and an empty arg-int, printing the reply. A failure on one scanner is logged and the
        /// loop goes on to the next.
        /// </summary>
        public void Reset()
        {
            var scanners = GetScanners();
            // Each scanner's own id is sent as scannerID.
            for (int i = 0; i < scanners.Count(); i++)
            {
                try
                {
                    short[] lTypesArray = new short[1];

                    lTypesArray[0] = (short)ScannerTypes.All;

                    short numberOfScannerTypes = 1;
                    int status;
                    _cCoreScannerClass.Open(0, lTypesArray, numberOfScannerTypes, out status);

                    int opcode = 2019;
                    string outXML = "";
                    string inXML = @"<inArgs><scannerID>" + scanners[i].ScannerId + "</scannerID><cmdArgs><arg-int></arg-int></cmdArgs></inArgs>";
                    _cCoreScannerClass.ExecCommand(opcode, ref inXML, out outXML, out status);
                    Console.WriteLine(outXML);
                }
                catch (Exception ex)
                {
                    ZebraScannerLogging.Log("Could not reset connected devices. ", ScannerLogType.Error, ex);
                }
            }
            
        }

        public event EventHandler<BarcodeScannedEventArgs> PanasonicBarcodeScanned;

        /// <summary>
        /// Public so other code can raise the same event that both reader paths use.
        /// </summary>
        public void FireOnBarcodeScanned(object sender, BarcodeScannedEventArgs e)
        {
            PanasonicBarcodeScanned?.Invoke(sender, e);
        }

        /// <summary>
        /// Prints the received fields for inspection, then raises the event with TextData minus its
        /// first three characters, so "XYZ123" becomes "123". Scanner and PScanData are left unset
        /// on this path.
        /// </summary>
        private void OnPanasonicScanData(object sender, ScanDataEventArgs scanData)
        {
            Console.WriteLine("Toughbook Scanner Scanned Barcode ");
            Console.WriteLine($"AimTextData: {scanData.AimTextData}");
            Console.WriteLine($"AimLength" + scanData.AimLength);
            string AimBinaryDataString = "";
            scanData.AimBinaryData.ForEach(b => AimBinaryDataString += (int)b + " ");
            Console.WriteLine("AimBinaryData(as int): " + AimBinaryDataString);
            Console.WriteLine("TextData: " + scanData.TextData);
            Console.WriteLine($"DataLength" + scanData.DataLength);
            string BinaryDataString = "";
            scanData.BinaryData.ForEach(b => BinaryDataString += (int)b + " ");
            Console.WriteLine("BinaryData(as int): " + BinaryDataString);
            PanasonicBarcodeScanned?.Invoke(this, new BarcodeScannedEventArgs()
            {
                Barcode = scanData.TextData.Substring(3)
            });

        }

        
        /// <summary>
        /// Builds text from the scan XML's datalabel, which is a space-separated list of hex codes.
        /// For example, "0x41 0x42" becomes "41 42", then 65 and 66, then "AB".
        /// </summary>
        private void MotorolaBarcodeScanned(short eventType, ref string pscanData)
        {
            try
            {
                XDocument doc = XDocument.Parse(pscanData);
                string dataLabel = doc.Descendants("arg-xml").Descendants("scandata").Elements().Where(e => e.Name == "datalabel").Select(e => e.Value).FirstOrDefault();
                
                string stringHex = "";
                // If no datalabel element exists, dataLabel is null and Replace throws; the catch
                // below logs it and no event is raised.
                stringHex = dataLabel.Replace("0x", "");

                string scannerScanningId = doc.Descendants("scannerID").FirstOrDefault()?.Value;
                Console.WriteLine(scannerScanningId);
                // Looks up the sending scanner by querying the service's scanner list again on
                // every scan. An unmatched id leaves Scanner null.
                var scanner = GetScanners().FirstOrDefault(s => s.ScannerId == scannerScanningId);

                var intArray = stringHex.Split(' ').Select(a => int.Parse(a, System.Globalization.NumberStyles.HexNumber));

                StringBuilder decodedData = new StringBuilder();
                foreach (var asInt in intArray)
                {
                    decodedData.Append((char)asInt);
                }

                FireOnBarcodeScanned(this, new BarcodeScannedEventArgs { Barcode = decodedData.ToString(), Scanner = scanner, PScanData = pscanData });

            }
            catch (Exception ex)
            {
                ZebraScannerLogging.Log("Error processing scanned barcode", ScannerLogType.Error, ex);
            }
            
        }

        /// <summary>
        /// Disables each enabled reader before uninitializing it. Errors are logged per reader so
        /// the rest are still released.
        /// </summary>
        public void Dispose()
        {
            if (toughScanners == null)
                return;

            foreach (var scanner in toughScanners)
            {
                try
                {
                    if(scanner.IsEnabled)
                        scanner.Disable();
                    scanner.Uninitialize();
                }
                catch (Exception ex)
                {
                    ZebraScannerLogging.Log("Error disposing scanner", ScannerLogType.Error, ex);
                }
            }
        }
    }
    /// <summary>
    /// Carries the decoded barcode. The service path also sets the matched scanner and the raw scan
    /// XML; the Toughbook path sets only Barcode.
    /// </summary>
    public class BarcodeScannedEventArgs
    {
        public BarcodeScanner Scanner;
        public string Barcode;
        public string PScanData;
    }

}
