/*
 * Parsing helpers on TextReader. They match expected text, read fixed-length fields, read up to a
 * delimiter or the end, and stream the lines of a reader built on demand. Calls consume characters
 * in order, so each read starts where the previous one stopped. Failures throw
 * EndOfStreamException or InvalidDataException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CalvoMex.Extensions
{
    public static class TextReaderExtensions
    {
        /// <summary>
        /// Reads one character per expected character and stops at the first mismatch. The wrong
        /// character has already been consumed by then. A read of -1 means the stream ended, which
        /// throws EndOfStreamException instead.
        /// </summary>
        public static void Read(this TextReader reader, string text)
        {
            for(var i = 0; i < text.Length; ++i)
            {
                var read = reader.Read();
                
                if (read != text[i])
                {
                    if(read < 0) throw new EndOfStreamException($"Could not read \"{text}\": stream ended when testing character {text[i]} at {i}.");

                    throw new InvalidDataException($"Could not read \"{text}\": read {(char) read} instead of {text[i]} at {i}.");
                }
            }
        }

        public static void Read(this TextReader reader, int count, out string text)
        {
            var chars = new char[count];
            // ReadBlock keeps reading until count characters arrive or the stream ends. A short
            // result therefore means the input ran out.
            var read = reader.ReadBlock(chars, 0, count);

            // Built before the check, so the exception message can show the partial text.
            text = new string(chars, 0, read);

            if (read < count)
                throw new InvalidDataException($"Could not read {count} characters: only read \"{text}\".");
        }

        public static void Read<TResult>(this TextReader reader, int count, Func<string, TResult> resultSelector, out TResult result)
        {
            reader.Read(count, out var text);
            result = resultSelector.Invoke(text);
        }

        public static bool ReadLine(this TextReader reader, out string line)
        {
            return (line = reader.ReadLine()) != null;
        }

        /// <summary>
        /// Collects characters until the predicate matches or the stream ends. The matching
        /// character is consumed but not stored in text. flag is true only when the end was reached
        /// first, e.g. "ab,c" with ',' gives "ab" and false.
        /// </summary>
        public static void ReadUntilEndOr(this TextReader reader, Func<char, bool> predicate, out string text, out bool flag)
        {
            var sb = new StringBuilder( );
            
            for(; ; )
            {
                var read = reader.Read( );

                if(read < 0)
                {
                    flag = true;
                    break;
                }

                var c = (char) read;

                if(predicate(c))
                {
                    flag = false;
                    break;
                }

                sb.Append(c);
            }

            text = sb.ToString( );
        }

        public static void ReadUntilEndOr(this TextReader reader, Func<char, bool> predicate, out string text)
        {
            reader.ReadUntilEndOr(predicate, out text, out _);
        }

        public static void ReadUntilEndOr(this TextReader reader, char delimiter, out string text, out bool flag)
        {
            // The delimiter's Equals serves as the predicate, so only that exact character ends
            // the read.
            reader.ReadUntilEndOr(delimiter.Equals, out text, out flag);
        }

        public static void ReadUntilEndOr(this TextReader reader, char delimiter, out string text)
        {
            reader.ReadUntilEndOr(delimiter, out text, out _);
        }

        public static void ReadUntil(this TextReader reader, char delimiter, out string text)
        {
            reader.ReadUntilEndOr(delimiter, out text, out var flag);
            // When the stream ends without the delimiter, this throws; the message shows the text
            // read so far.
            if(flag) throw new EndOfStreamException($"Could not read delimiter '{delimiter}': stream ended after reading \"{text}\".");
        }

        /// <summary>
        /// Calls the factory again for each enumeration and disposes the reader when enumeration
        /// ends or is abandoned. A null reader yields no lines.
        /// </summary>
        public static IEnumerable<string> ReadLines(this Func<TextReader> read)
        {
            using (var reader = read( ))
            {
                if (reader == null)
                    yield break;

                while (reader.ReadLine(out var line))
                {
                    yield return line;
                }
            }
        }
    }
}
