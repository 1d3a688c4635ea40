/*
 * Checks a section at an offset in three steps, throwing on the first failure. It first checks the
 * header checksum, then that the declared length fits after the 16-byte header. Last, it checks
 * that the flags field equals a payload checksum seeded with the header checksum.
 */
using System;

namespace Firmware;

internal class SectionValidator
{
    public static void Validate(byte[] data, int offset = 0)
    {
        SectionHeader header = new SectionHeader(data, offset);
        if (!header.IsChecksumValid())
        {
            throw new Exception("Invalid section header.");
        }
        // The long cast keeps offset + 16 + length from overflowing int when length is large.
        if (offset + 16 + (long)header.GetLength() > data.Length)
        {
            throw new Exception("Invalid section length.");
        }
        byte[] payload = new byte[header.GetLength()];
        Buffer.BlockCopy(data, offset + 16, payload, 0, (int)header.GetLength());
        if (header.GetFlags() != C.Checksum.a(header.GetChecksum(), payload, 0, payload.Length))
        {
            throw new Exception("Payload checksum error.");
        }
    }

    public static bool IsValid(byte[] data, int offset = 0)
    {
        // Any exception, including null data or a buffer too short for the header, becomes false.
        try
        {
            Validate(data, offset);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
