/*
 * Represents one scanner from its ScannerInfo. Each instance subscribes to Manager's shared scan
 * handler and keeps only the events whose ScannerId matches its own. It decodes the data label as
 * ASCII and raises OnBarCodeReceived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Runtime.InteropServices;

namespace CalvoMex.BarcodeInput.Scanner
{
    public class MotorolaBarcodeScanner
    {
        public EventHandler<BarcodeReceivedEventArgs> OnBarCodeReceived;
        private readonly int _scannerId;


        public DateTime DateOfManufacture { get; }

        public DeviceClass DeviceClass { get; }

        public Guid Guid { get; }

        public string ModelNumber { get; }

        public string SerialNumber { get; }

        internal MotorolaBarcodeScanner(ScannerInfo scannerInfo)
        {
            DateOfManufacture = scannerInfo.DateOfManufacture;
            DeviceClass = scannerInfo.DeviceClass;
            Guid = scannerInfo.Guid;
            ModelNumber = scannerInfo.ModelNumber;
            _scannerId = scannerInfo.ScannerId;
            SerialNumber = scannerInfo.SerialNumber;
            // Touching Manager.Scanners here creates and opens the shared service on first use.
            Manager.Scanners.WhenBarcodeScanned += WhenBarcodeScanned;
        }

        /// <summary>
        /// Each access queries the service again and builds new instances, and each new instance
        /// adds its own subscription until Disconnect is called.
        /// </summary>
        public static List<MotorolaBarcodeScanner> Scanners
            =>
                Manager.Scanners.GetScanners().Where(s => s != null)
                    .Select(scannerInfo => new MotorolaBarcodeScanner(scannerInfo)).ToList();

        private void WhenBarcodeScanned(object sender, BarcodeEventArgs e)
        {
            // Every instance sees every scan, so this id check keeps only the scans from this
            // scanner.
            if (e.ScannerId != _scannerId) return;
            OnBarCodeReceived?.Invoke(this, new BarcodeReceivedEventArgs(Encoding.ASCII.GetString(e.DataLabel)));
        }

        /// <summary>
        /// Clears listeners and removes the subscription to the shared scanner.
        /// </summary>
        public void Disconnect()
        {
            OnBarCodeReceived = null;
            Manager.Scanners.WhenBarcodeScanned -= WhenBarcodeScanned;
        }
    }
}
