using CalvoMex.BarcodeInput.Scanner;
using Xunit;

namespace Tests.CalvoMex
{
    public class ScannerTests
    {
        /// <summary>
        /// The scanner service stand-in opens and takes the event registration but has no scanner
        /// attached, so the list is empty and the program turns to no scanner.
        /// </summary>
        [Fact]
        public void ScannerServiceWithNoScannerListsNone()
        {
            Assert.Empty(MotorolaBarcodeScanner.Scanners);
        }
    }
}
