/*
 * Lazily creates the one shared CoreScannerComImpl. The instance is opened for all types and
 * registered for barcode and other events before it is stored, so every caller gets a ready
 * instance.
 */
using System.Linq;

namespace CalvoMex.BarcodeInput.Scanner
{
    internal class Manager
    {
        private static ICoreScanner _coreScannerInstance;

        public static ICoreScanner Scanners
        {
            get
            {
                // The lock makes concurrent first accesses produce a single instance and a single
                // Open.
                lock (CoreScannerMutex)
                {
                    if (_coreScannerInstance != null) return _coreScannerInstance;
                    var lScanner = new CoreScannerComImpl();
                    lScanner.Open(ScannerTypes.All);
                    lScanner.RegisterEvents(ScannerEvents.Barcode | ScannerEvents.Other);
                    _coreScannerInstance = lScanner;
                    return _coreScannerInstance;
                }
            }
        }

        private static readonly object CoreScannerMutex = new object();
    }
}
