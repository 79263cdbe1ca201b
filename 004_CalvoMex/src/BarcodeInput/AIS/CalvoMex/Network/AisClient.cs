/*
 * Talks to the AIS over a serial port: it reads VIN text framed by a carriage return and writes
 * door results in the same framing. The constructor sets the line to 9600 baud, 8 data bits, no
 * parity and one stop bit. Both methods use the port's raw BaseStream, not SerialPort's line
 * reads, and echo the traffic to the console through ToLiteral.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using System.IO;
using System.IO.Ports;

namespace CalvoMex.BarcodeInput.AIS.CalvoMex.Network
{
    public class AisClient
    {
        private SerialPort Port { get; }

        public AisClient(SerialPort port)
        {
            Port = port;
            Port.BaudRate = 9600;
            Port.DataBits = 8;
            Port.Parity = Parity.None;
            Port.StopBits = StopBits.One;
            // Both methods use NewLine as the frame terminator, when matching on read and when
            // appending on write.
            Port.NewLine = "\r";
        }

        public async Task<String> ReadVinAsync()
        {
            var buffer = new byte[32];
            // Bytes build up from offset across reads, so a frame can arrive in several pieces.
            var offset = 0;
            while (true)
            {
                var bytesRead = await Port.BaseStream.ReadAsync(buffer, offset, buffer.Length - offset).ConfigureAwait(false);

                // A zero-byte read means the stream has ended, and it surfaces as a plain
                // Exception.
                if (bytesRead == 0)
                {
                    throw new Exception();
                }
                Console.WriteLine(ToLiteral($"Read from     AIS: {System.Text.Encoding.UTF8.GetString(buffer, offset, bytesRead)}"));

                offset += bytesRead;

                // Only the last byte of the latest read is tested. For example, reads of "AB" and
                // then "C\r" leave offset at 4 and return "ABC".
                if (Convert.ToChar(buffer[offset - 1]).ToString() == Port.NewLine)
                {
                    return (System.Text.Encoding.UTF8.GetString(buffer, 0, offset - Port.NewLine.Length));
                }

            }
                
        }
        
        public async Task SendDoorResultAsync(bool isRight, bool isFront, bool passed)
        {
            // With isRight true, isFront false and passed true, the frame written is "prpass"
            // followed by "\r".
            var side = isRight ? "p" : "d";
            var location = isFront ? "f" : "r";
            var status = passed ? "pass" : "fail";

            var doorResult = System.Text.Encoding.UTF8.GetBytes($"{side}{location}{status}{Port.NewLine}");
            await Port.BaseStream.WriteAsync(doorResult, 0, doorResult.Length).ConfigureAwait(false);
            Console.WriteLine(ToLiteral($"Writing to    AIS: {$"{side}{location}{status}{Port.NewLine}"}"));

        }

        /// <summary>
        /// Renders text as a quoted C# string literal through CodeDom, so control characters such
        /// as the trailing carriage return print as escapes.
        /// </summary>
        static string ToLiteral(string source)
        {
            using (var writer = new StringWriter())
            {
                using (var provider = System.CodeDom.Compiler.CodeDomProvider.CreateProvider("CSharp"))
                {
                    provider.GenerateCodeFromExpression(new System.CodeDom.CodePrimitiveExpression(source), writer, null);
                    return writer.ToString();
                }
            }
        }
    }
}
