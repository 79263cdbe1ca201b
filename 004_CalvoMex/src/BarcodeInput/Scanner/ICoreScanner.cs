/*
 * Lists the scanners, reads one scanner's details by id, and exposes the shared handler that
 * receives every scan.
 */
using System;
using System.Collections.Generic;

namespace CalvoMex.BarcodeInput.Scanner
{
    internal interface ICoreScanner
    {
        IEnumerable<ScannerInfo> GetScanners();

        ScannerInfo GetScannerInfo(int scannerId);

        EventHandler<BarcodeEventArgs> WhenBarcodeScanned { get; set; }
    }
}
