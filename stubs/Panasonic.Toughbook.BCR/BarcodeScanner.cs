// Stand-in for the Panasonic Toughbook barcode reader library: a reader object that can be
// initialized and enabled and reports scans through ScanDataReceived. This machine has no
// built-in reader, so no instance is ever handed out and no scan is ever reported.
using System;

namespace Panasonic.Toughbook.BCR
{
    public class ScanDataEventArgs : EventArgs
    {
        public string AimTextData { get; set; }
        public int AimLength { get; set; }
        public byte[] AimBinaryData { get; set; }
        public string TextData { get; set; }
        public int DataLength { get; set; }
        public byte[] BinaryData { get; set; }
    }

    public class BarcodeScanner
    {
        public bool IsInitialized { get; private set; }

        public bool IsEnabled { get; private set; }

        public event EventHandler<ScanDataEventArgs> ScanDataReceived;

        public void Initialize() => IsInitialized = true;

        public void Uninitialize()
        {
            IsEnabled = false;
            IsInitialized = false;
        }

        public void Enable()
        {
            if (!IsInitialized)
                throw new InvalidOperationException("The reader is not initialized.");
            IsEnabled = true;
        }

        public void Disable() => IsEnabled = false;
    }
}
