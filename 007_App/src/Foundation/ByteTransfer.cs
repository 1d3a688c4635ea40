/*
 * Defines a byte transport. Subclasses supply four primitives over a buffer, offset and count, and
 * the base adds whole-buffer and allocate-and-return helpers. Counts come from Buffer.ByteLength,
 * so an int[4] is moved as 16 bytes. Each allocating helper returns null when its primitive
 * reports false.
 */
using System;
using Datasets;

namespace Foundation
{
    internal abstract class ByteTransfer
    {
        /// <summary>
        /// Each primitive returns false on failure, which is how every helper below decides
        /// success.
        /// </summary>
        public abstract bool TryRead(Array buffer, int offset, int count);
        public abstract bool TryWrite(Array buffer, int offset, int count);
        public abstract bool TryReadBlock(Array buffer, int offset, int count);
        public abstract bool TryTransfer(Array output, Array input, int offset, int count);

        public ReadMode Transport { get; set; }

        public byte SlotA { get; protected set; }

        public byte SlotB { get; protected set; }

        public byte SlotC { get; protected set; }

        public byte SlotD { get; protected set; }

        public bool TryReadAll(Array buffer)
        {
            return TryRead(buffer, 0, Buffer.ByteLength(buffer));
        }

        public bool TryWriteAll(Array buffer)
        {
            return TryWrite(buffer, 0, Buffer.ByteLength(buffer));
        }

        /// <summary>
        /// Returns null rather than a partial buffer when the read fails, so callers must check.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            if (TryRead(buffer, 0, buffer.Length))
            {
                return buffer;
            }
            return null;
        }

        public bool TryFillAll(Array buffer)
        {
            return TryReadBlock(buffer, 0, Buffer.ByteLength(buffer));
        }

        /// <summary>
        /// The count comes from input, not output, so output must hold at least that many bytes.
        /// </summary>
        public bool TryTransferAll(Array output, Array input)
        {
            return TryTransfer(output, input, 0, Buffer.ByteLength(input));
        }

        /// <summary>
        /// Sends output and collects count bytes into a new array, or returns null if the transfer
        /// fails.
        /// </summary>
        public byte[] TransferBytes(Array output, int count)
        {
            byte[] input = new byte[count];
            if (TryTransferAll(output, input))
            {
                return input;
            }
            return null;
        }
    }
}
