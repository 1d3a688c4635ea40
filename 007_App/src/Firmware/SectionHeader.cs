/*
 * Reads, builds and writes a 16-byte section header in the machine's byte order through
 * BitConverter. Flags sit at byte 0, checksum at 2, length at 4, address at 8 and seed at 12. The
 * header checksum covers only length, address and seed. Changing flags therefore leaves it valid,
 * while changing length needs it recomputed.
 */
using System;
using System.Runtime.InteropServices;

namespace Firmware;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal class SectionHeader
{
    public const int HeaderSize = 16;

    private ushort flags;

    private ushort checksum;

    private uint length;

    private uint address;

    private uint seed;

    public ushort GetFlags()
    {
        return flags;
    }

    private void SetFlags(ushort value)
    {
        flags = value;
    }

    public ushort GetChecksum()
    {
        return checksum;
    }

    private void SetChecksum(ushort value)
    {
        checksum = value;
    }

    public uint GetLength()
    {
        return length;
    }

    private void SetLength(uint value)
    {
        length = value;
    }

    public uint GetAddress()
    {
        return address;
    }

    private void SetAddress(uint value)
    {
        address = value;
    }

    public uint GetSeed()
    {
        return seed;
    }

    private void SetSeed(uint value)
    {
        seed = value;
    }

    public SectionHeader(byte[] data, int offset = 0)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        // Needs 16 bytes from offset. Parsing does not test the checksum; callers use
        // IsChecksumValid for that.
        if (data.Length < offset + 16)
        {
            throw new ArgumentOutOfRangeException();
        }
        SetLength(BitConverter.ToUInt32(data, offset + 4));
        SetAddress(BitConverter.ToUInt32(data, offset + 8));
        SetSeed(BitConverter.ToUInt32(data, offset + 12));
        SetChecksum(BitConverter.ToUInt16(data, offset + 2));
        SetFlags(BitConverter.ToUInt16(data, offset));
    }

    public SectionHeader(uint length, uint address, uint seed)
    {
        SetLength(length);
        SetAddress(address);
        SetSeed(seed);
        SetChecksum(ComputeChecksum());
        // Flags start at zero. SectionValidator compares this field against a payload checksum, so
        // callers set it with WriteFlags after building.
        SetFlags(0);
    }

    private ushort ComputeChecksum()
    {
        // Feeds each result of A into the next call, starting from 0 and taking length, then
        // address, then seed; flags are not included.
        return C.Checksum.A(C.Checksum.A(C.Checksum.A(0, GetLength()), GetAddress()), GetSeed());
    }

    public bool IsChecksumValid()
    {
        return GetChecksum() == ComputeChecksum();
    }

    public void UpdateChecksum()
    {
        SetChecksum(ComputeChecksum());
    }

    public void SetLengthAndRefresh(uint value)
    {
        // Length is covered by the header checksum, so the checksum is recomputed straight after.
        SetLength(value);
        SetChecksum(ComputeChecksum());
    }

    public void WriteFlags(ushort value)
    {
        SetFlags(value);
    }

    public byte[] ToBytes()
    {
        // Uses the same offsets the byte-array constructor reads, so its output parses back to the
        // same five fields.
        byte[] array = new byte[16];
        BitConverter.GetBytes(GetFlags()).CopyTo(array, 0);
        BitConverter.GetBytes(GetChecksum()).CopyTo(array, 2);
        BitConverter.GetBytes(GetLength()).CopyTo(array, 4);
        BitConverter.GetBytes(GetAddress()).CopyTo(array, 8);
        BitConverter.GetBytes(GetSeed()).CopyTo(array, 12);
        return array;
    }
}
