/*
 * Returns a reader that decodes the whole byte array with the given encoding.
 */
using System.IO;
using System.Text;

namespace CalvoMex.Extensions
{
    public static class BufferExtensions
    {
        public static TextReader ReadText(this byte[] buffer, Encoding encoding)
            => new StreamReader(new MemoryStream(buffer), encoding);
    }
}
