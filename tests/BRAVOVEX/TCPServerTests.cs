using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using BRAVOVEX;
using BRAVOVEX.TCP;
using Xunit;

namespace Tests.BRAVOVEX
{
    /// <summary>
    /// Plays the CAD program against SealScan's TCP server, on the loopback address and port the server listens on.
    /// </summary>
    public class TCPServerTests
    {
        [Fact]
        public void CadProgramHandshakesSendsFramedCommandsAndReadsFramedReplies()
        {
            var server = new TCPServer();
            var received = new BlockingCollection<string>();
            var joined = new ManualResetEventSlim();
            // As SealScan's MainViewModel does: every client that passes the handshake gets the message handler.
            EventHandler<TCPServer.ChangedEventHandler> onClient = (s, e) =>
            {
                // The handler is attached inside the event, to the client that has just passed the
                // handshake.
                server.QCADClient.Message += (o, m) => received.Add(m.Message);
                joined.Set();
            };
            TCPServer.ClientChanged += onClient;
            server.StartServer();
            try
            {
                using (var cad = Connect())
                {
                    var stream = cad.GetStream();
                    Assert.Equal("Who is this", Read(stream));
                    // A frame is "*", the payload length, "^", then the payload; "QCAD" gives
                    // "*4^QCAD".
                    Write(stream, "*4^QCAD");
                    Assert.True(joined.Wait(30000));

                    foreach (var command in new[] { "Refresh", "Session$Scan", "Setting$SurfaceType#2" })
                    {
                        Write(stream, "*" + command.Length + "^" + command);
                        Assert.True(received.TryTake(out var message, 30000));
                        Assert.Equal(command, message);
                    }

                    server.QCADClient.Send("^Device$List#SealScan 01~");
                    // The server adds the frame prefix itself; the payload is 25 characters long.
                    Assert.Equal("*25^Device$List#SealScan 01~", Read(stream));
                }

                // A peer that answers the handshake with anything else is closed and never becomes the CAD client.
                var cadClient = server.QCADClient;
                using (var other = Connect())
                {
                    var stream = other.GetStream();
                    Assert.Equal("Who is this", Read(stream));
                    Write(stream, "*4^ACAD");
                    // A read of 0 bytes means the server closed the connection.
                    Assert.Equal(0, stream.Read(new byte[16], 0, 16));
                }
                Assert.Same(cadClient, server.QCADClient);
            }
            finally
            {
                // ClientChanged is static, so leaving the handler attached would let later servers
                // call it.
                TCPServer.ClientChanged -= onClient;
                server.StopServer();
            }
        }

        [Fact]
        public void FramesSplitAcrossReadsAreJoinedAndOverlongOnesDropped()
        {
            var client = new TCPClient();
            var received = new List<string>();
            client.Message += (s, m) => received.Add(m.Message);

            // The 12-character payload arrives in two reads and is reported once, after "an"
            // completes it.
            client.AccumulateMessage("*12^Session$Sc");
            client.AccumulateMessage("an");
            // "*4^" followed by "LoadXY" carries more than 4 characters, so that frame is dropped,
            // while the next "*7^Refresh" still gets through.
            client.AccumulateMessage("*4^Lo");
            client.AccumulateMessage("adXY");
            client.AccumulateMessage("*7^Refresh");

            Assert.Equal(new[] { "Session$Scan", "Refresh" }, received);
        }

        // The address and port the server listens on, from its own settings (loopback, 5000).
        private static readonly string Address = (string)typeof(TCPServer).GetField("SERVER_IP", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        private static readonly int Port = (int)typeof(TCPServer).GetField("PORT_NO", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        private static TcpClient Connect()
        {
            // Connecting is retried every 100 ms while the server starts listening. After 50
            // failed attempts the SocketException is passed on.
            for (int attempt = 0; ; attempt++)
            {
                try { return new TcpClient(Address, Port) { ReceiveTimeout = 30000 }; }
                catch (SocketException) when (attempt < 50) { Thread.Sleep(100); }
            }
        }

        private static void Write(NetworkStream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string Read(NetworkStream stream)
        {
            var buffer = new byte[1024];
            return Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
        }
    }
}
