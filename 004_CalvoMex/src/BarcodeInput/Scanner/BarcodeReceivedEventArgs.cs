/*
 * Carries one barcode string, fixed at construction, to handlers of a barcode event.
 */
using System;

namespace CalvoMex.BarcodeInput.Scanner
{
    public class BarcodeReceivedEventArgs : EventArgs
    {
        public string Barcode { get; }

        public BarcodeReceivedEventArgs(string barcode)
        {
            Barcode = barcode;
        }
    }
}
