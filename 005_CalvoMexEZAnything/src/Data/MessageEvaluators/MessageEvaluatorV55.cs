using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalvoMex.EZAnything.Data.MessageDefinitions;
using CalvoMex.EZAnything.Log;

namespace CalvoMex.EZAnything.Data.MessageEvaluators
{
    /// <summary>
    /// Frames the V55 protocol: '*', serial (LE16), two command characters, data, '~' (or '}').
    /// Commands with fixed lengths take them from MessageTable; the others carry their data length:
    /// sub-command messages after their command byte, the rest at the start of the data. A 7-byte
    /// frame whose single data byte is 0 is the device's reply to a command (unless a whole longer
    /// frame of that command is there).
    /// </summary>
    public class MessageEvaluatorV55 : IMessageEvaluator
    {
        private const int HEADER_LENGTH = 5;
        private const int REPLY_LENGTH = 7;

        /// <summary>
        /// Offset of the 16-bit data length inside the data of a variable-length message.
        /// </summary>
        private static readonly Dictionary<string, int> LengthOffsets = new Dictionary<string, int>
        {
            ["GS"] = 1, ["FS"] = 1, ["SP"] = 1, ["MS"] = 1,
            // A pod measurement starts with its two-letter kind ("FF", "PC"...), then the length.
            ["PM"] = 2,
            ["IS"] = 0, ["JS"] = 0, ["!!"] = 4, ["RR"] = 0, ["WM"] = 0,
        };

        private readonly MessageDefinitionV55 _definition = new MessageDefinitionV55();
        private readonly List<byte> _buffer = new List<byte>();

        public bool ShouldLogAccumulatedBytesToFile { get; set; } = true;
        public Queue<EssentialMessage> Messages { get; } = new Queue<EssentialMessage>();
        public bool MessageCompleted => Messages.Count > 0;
        public bool MessageStarted => _buffer.Count > 0;

        public event EventHandler<ErrorEventArgs> Error;

        public void Accumulate(byte[] fragment)
        {
            if (fragment == null || fragment.Length == 0) return;
            if (ShouldLogAccumulatedBytesToFile)
                EZLogger.LogIt(EZLogger.EZLoggerTypes.Received, "RX", fragment);
            _buffer.AddRange(fragment);
            EssentialMessage message;
            while ((message = FindMessage()) != null)
                Messages.Enqueue(message);
        }

        public void Reset() => _buffer.Clear();

        public bool IsMessageBufferEmpty() => _buffer.Count == 0;

        public int GetMessageBufferSize() => _buffer.Count;

        /// <summary>
        /// Takes the first whole frame out of the buffer. Bytes before a start character, and
        /// starts that lead to no valid frame, are dropped; a frame still arriving stays.
        /// </summary>
        public EssentialMessage FindMessage()
        {
            while (true)
            {
                var start = _buffer.IndexOf(_definition.MessageStartChar);
                if (start < 0)
                {
                    _buffer.Clear();
                    return null;
                }
                if (start > 0)
                    _buffer.RemoveRange(0, start);
                if (_buffer.Count < HEADER_LENGTH)
                    return null;

                var definition = MessageTable.List.FirstOrDefault(d => d.Bytes[0] == _buffer[3] && d.Bytes[1] == _buffer[4]);
                if (definition == null)
                {
                    Drop($"Unknown command bytes 0x{_buffer[3]:X2} 0x{_buffer[4]:X2}.");
                    continue;
                }

                var (length, complete) = FrameLength(definition);
                if (IsReplyFrame())
                    return complete && length > REPLY_LENGTH
                        ? TakeFrame(definition, length, isReply: false)
                        : TakeFrame(definition, REPLY_LENGTH, isReply: true);
                if (!complete)
                    return null;
                if (length > 0)
                    return TakeFrame(definition, length, isReply: false);
                Drop($"No valid \"{definition.Command}\" frame.");
            }
        }

        /// <summary>
        /// The frame length, 0 when no valid frame of this command starts the buffer, or
        /// incomplete while more bytes could still make one.
        /// </summary>
        private (int length, bool complete) FrameLength(MessageDefinitions.MessageDefinitions definition)
        {
            bool waiting = false;
            foreach (var candidate in CandidateLengths(definition))
            {
                if (candidate < 0)
                {
                    waiting = true;
                    continue;
                }
                if (_buffer.Count < candidate)
                {
                    waiting = true;
                    continue;
                }
                if (IsEndChar(_buffer[candidate - 1]))
                    return (candidate, true);
            }
            return (0, !waiting);
        }

        private IEnumerable<int> CandidateLengths(MessageDefinitions.MessageDefinitions definition)
        {
            if (definition.LengthList.Count > 0)
                return definition.LengthList;
            if (definition.Command == "IM")
            {
                // Image: width (2), height (2) and depth (1), then the pixels.
                if (_buffer.Count < HEADER_LENGTH + 5) return new[] { -1 };
                var pixels = BitConverter.ToUInt16(_buffer.ToArray(), HEADER_LENGTH) * BitConverter.ToUInt16(_buffer.ToArray(), HEADER_LENGTH + 2) * _buffer[HEADER_LENGTH + 4];
                return new[] { HEADER_LENGTH + 5 + pixels + 1 };
            }
            var offset = LengthOffsets.TryGetValue(definition.Command, out var o) ? o : 0;
            var lengthIndex = HEADER_LENGTH + offset;
            if (_buffer.Count < lengthIndex + 2) return new[] { -1 };
            var dataLength = _buffer[lengthIndex] | (_buffer[lengthIndex + 1] << 8);
            return new[] { lengthIndex + 2 + dataLength + 1 };
        }

        private bool IsReplyFrame()
            => _buffer.Count >= REPLY_LENGTH && _buffer[5] == 0 && IsEndChar(_buffer[6]);

        private bool IsEndChar(byte value)
            => value == _definition.MessageEndChar || value == _definition.MessageEndCharAlt;

        private EssentialMessage TakeFrame(MessageDefinitions.MessageDefinitions definition, int length, bool isReply)
        {
            var frame = _buffer.Take(length).ToArray();
            _buffer.RemoveRange(0, length);
            var data = new byte[length - HEADER_LENGTH - 1];
            Buffer.BlockCopy(frame, HEADER_LENGTH, data, 0, data.Length);
            var serial = BitConverter.ToUInt16(frame, 1).ToString();
            return new EssentialMessage(0, length - 1, serial, definition.Command, length, data,
                definition.ExpectsReply && !isReply, isReply ? MessageType.Reply : definition.MessageType)
            {
                OriginalMessage = !isReply,
                ParseAction = definition.Action,
            };
        }

        private void Drop(string reason)
        {
            _buffer.RemoveAt(0);
            Error?.Invoke(this, new ErrorEventArgs(reason, "Message Evaluator", nameof(FindMessage), new InvalidDataException(reason)));
        }
    }
}
