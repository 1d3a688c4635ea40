/*
 * Mirrors a packed binary header for one partition and turns its fields into display strings.
 * Sequential layout with Pack = 1 keeps the fields in declaration order with no padding, so
 * marshalling maps them to a 57-byte block. In order that block holds three 32-bit words, five
 * single bytes, the 16-byte label, an 8-byte signature, two 16-bit values, the 4-byte vendor and
 * the 8-byte serial. Reordering or resizing a field changes that mapping.
 */
using System.Runtime.InteropServices;
using System.Reflection;

namespace App.Sync
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    class PartitionHeader
    {
        public uint VersionWord;

        public uint BuildWord;

        public uint ImageWord;

        public byte Reserved0;

        public byte Reserved1;

        public byte PartitionIndex;

        public byte MinorVersion;

        public byte Flags;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Label;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        [Obfuscation(Exclude = true)]
        public byte[] RomSignature;

        public ushort Checksum;

        public ushort HeaderLength;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Vendor;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Serial;

        public string FormatVersion()
        {
            // Each of the top four nibbles becomes one hex digit: '0' plus the nibble for 0–9, and
            // '7' (code 55) plus the nibble for 10–15, so 10 yields 'A'.
            char offset0 = (int)(this.VersionWord >> 28 & 15u) > 9 ? '7' : '0';
            char offset1 = (int)(this.VersionWord >> 24 & 15u) > 9 ? '7' : '0';
            char offset2 = (int)(this.VersionWord >> 20 & 15u) > 9 ? '7' : '0';
            char offset3 = (int)(this.VersionWord >> 16 & 15u) > 9 ? '7' : '0';
            char[] chars = new char[] { '\0', '.', '\0', '.', '\0', '.', '\0' };
            chars[0] = (char)(offset0 + (this.VersionWord >> 28 & 15u));
            chars[2] = (char)(offset1 + (this.VersionWord >> 24 & 15u));
            chars[4] = (char)(offset2 + (this.VersionWord >> 20 & 15u));
            chars[6] = (char)(offset3 + (this.VersionWord >> 16 & 15u));
            int length = chars.Length;
            // When bits 16–23 are all zero the last two groups are dropped. For example,
            // 0x1A20xxxx gives "1.A.2.0" but 0x0300xxxx gives "0.3".
            if ((this.VersionWord >> 16 & 255u) == 0u)
            {
                length -= 4;
            }
            return new string(chars, 0, length);
        }

        public byte ReservedValue
        {
            get { return 0; }
        }

        public uint GetBlockCount()
        {
            // Low 12 bits of VersionWord, range 0–4095; 0x00000123 gives 291.
            return this.VersionWord & 4095u;
        }

        public string GetVersionString()
        {
            if (this.MinorVersion == 0)
            {
                return this.GetBlockCount().ToString();
            }
            // A block count of 291 with MinorVersion 5 gives "291.5", and with minor 0 just "291".
            return string.Format("{0}.{1}", this.GetBlockCount(), this.MinorVersion);
        }

        public string GetRomVersion()
        {
            return new string(new char[] { (char)(48 + (this.ReservedValue >> 8 & 255)), '.', (char)(48 + (this.ReservedValue & 255)) });
        }

        public string GetVendorName()
        {
            // All four bytes are decoded with no trimming, so any padding bytes stay in the
            // string.
            return System.Text.Encoding.ASCII.GetString(this.Vendor);
        }

        public string GetLabel()
        {
            // Trims NUL, 0xFF and '?' only from the ends. The .NET ASCII decoder turns bytes above
            // 0x7F into '?', so 0xFF padding arrives as '?'.
            return System.Text.Encoding.ASCII.GetString(this.Label).Trim('\0', 'ÿ', '?');
        }

        public byte[] GetSerialNumber()
        {
            // Returns the field's own array, not a copy, so changes made by the caller alter this
            // header.
            return this.Serial;
        }

        public string GetPartitionName()
        {
            // PartitionIndex is zero-based, so index 0 gives "partition 1". The sum is computed as
            // an int, so 255 gives 256.
            return "partition " + (this.PartitionIndex + 1);
        }
    }
}
