using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using CalvoMex.BarcodeInput.AIS.CalvoMex.Network;
using SerialLine;
using Xunit;

namespace Tests.CalvoMex
{
    /// <summary>
    /// The AIS station on a serial line: the test plays the station, which sends a VIN ended by a
    /// carriage return and receives the door results.
    /// </summary>
    public class AisClientTests : IDisposable
    {
        private readonly PtySerialLine _line = new PtySerialLine();
        private readonly SerialPort _port;
        private readonly AisClient _client;

        public AisClientTests()
        {
            _port = new SerialPort(_line.PortName) { ReadTimeout = 5000 };
            _client = new AisClient(_port);
            _port.Open();
        }

        private void StationSends(string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            _line.Device.Write(bytes, 0, bytes.Length);
        }

        [Fact]
        public void ReadsTheVinAndSendsTheDoorResult()
        {
            var vin = _client.ReadVinAsync();
            StationSends("1HGCM82633A004352\r");
            Assert.Equal("1HGCM82633A004352", vin.Result);

            _client.SendDoorResultAsync(isRight: false, isFront: true, passed: false).Wait();
            var received = new StringBuilder();
            while (!received.ToString().EndsWith("\r"))
                received.Append((char)_line.Device.ReadByte());
            Assert.Equal("dffail\r", received.ToString());
        }

        /// <summary>
        /// A reply that fills the 32-byte buffer with no carriage return ends the read with an error.
        /// </summary>
        [Fact]
        public void AReplyLongerThanTheBufferFails()
        {
            var vin = _client.ReadVinAsync();
            StationSends(new string('X', 40));
            var error = Assert.Throws<AggregateException>(() => vin.Wait());
            Assert.IsType<Exception>(error.InnerException);
        }

        public void Dispose()
        {
            _port.Close();
            _line.Dispose();
        }
    }
}
