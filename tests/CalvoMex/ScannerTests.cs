using System;
using CalvoMex.BarcodeInput.Scanner;
using Xunit;

namespace Tests.CalvoMex
{
    public class ScannerTests
    {
        /// <summary>
        /// As Audit connects a barcode reader: the Toughbook reader first, whose library this
        /// machine lacks, then the scanner service, whose stand-in opens and takes the event
        /// registration but has no scanner attached.
        /// </summary>
        [Fact]
        public void NoToughbookReaderAndAScannerServiceWithNoScanner()
        {
            var toughbook = new ToughBookManager();
            Assert.ThrowsAny<Exception>(() => toughbook.InitateScanners());
            Assert.True(toughbook.ApiOpen);

            Assert.Empty(MotorolaBarcodeScanner.Scanners);
        }
    }
}
