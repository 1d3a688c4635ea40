/*
 * Describes a packed image header for marshalling and derives display strings from its fields. The
 * version string comes from the top four nibbles of revision and the build number from its low
 * twelve bits. Names come from the identifier field or from prefix and suffix joined together,
 * depending on whether identifier starts with the bytes 'W', 'D', 'T'.
 */
using System;
using System.Runtime.InteropServices;

namespace Foundation
{
    /// <summary>
    /// Pack = 1 removes padding, so with the fixed array sizes the marshalled layout is 57 bytes:
    /// revision at offset 0, prefix at 15, RomSignature at 23, vendor at 37, identifier at 41 and
    /// suffix at 49.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    class RomHeader
    {
        public uint revision;
        public uint size;
        public uint crc;
        public byte imageType;
        public byte flags;
        public byte partitionIndex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] prefix;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        [System.Reflection.Obfuscation(Exclude = true)]
        public byte[] RomSignature;
        public byte formatVersion;
        public byte subVersion;
        public ushort reserved1;
        public ushort reserved2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] vendor;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] identifier;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] suffix;
        /// <summary>
        /// Searches prefix and suffix, joined as one run, for the first '-' and returns the bytes
        /// before it; with no dash the result is all of prefix. A dash at joined index 10 returns
        /// prefix plus the first two suffix bytes.
        /// </summary>
        public byte[] GetNameBeforeDash()
        {
            byte[] combined = new byte[prefix.Length + suffix.Length];
            Buffer.BlockCopy((Array)prefix, 0, (Array)combined, 0, prefix.Length);
            Buffer.BlockCopy((Array)suffix, 0, (Array)combined, prefix.Length, suffix.Length);
            uint length = (uint)prefix.Length;
            {
                for (uint j = 0; (long)(ulong)j < combined.Length; j++)
                {
                    if (combined[(int)j] == '-')
                    {
                        length = j;
                        break;
                    }
                }
            }
            byte[] name = new byte[(int)length];
            Buffer.BlockCopy((Array)combined, 0, (Array)name, 0, name.Length);
            return name;
        }
        public string GetVersionString()
        {
            char aa = ((revision >> 28 & 15) > 9) ? '7' : '0';
            char ab = ((revision >> 24 & 15) > 9) ? '7' : '0';
            char ac = ((revision >> 20 & 15) > 9) ? '7' : '0';
            char ad = ((revision >> 16 & 15) > 9) ? '7' : '0';
            char[] result = new[] { '\0', '.', '\0', '.', '\0', '.', '\0' };
            result[0] = (char)(aa + (revision >> 28 & 15));
            result[2] = (char)(ab + (revision >> 24 & 15));
            result[4] = (char)(ac + (revision >> 20 & 15));
            result[6] = (char)(ad + (revision >> 16 & 15));
            int resultLen = result.Length;
            if ((revision >> 16 & 0xFF) == 0)
            {
                resultLen -= 4;
            }
            return new string(result, 0, resultLen);
        }
        /// <summary>
        /// Keeps the low 12 bits of revision: 0x1A000123 gives 0x123, which is 291.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public uint GetBuildNumber()
        {
            return revision & 0xFFF;
        }
        /// <summary>
        /// Shows the build number alone when subVersion is 0, and otherwise build and subVersion
        /// joined by a dot, for example "291.5".
        /// </summary>
        public string GetDisplayVersion()
        {
            if (subVersion == 0)
            {
                return this.GetBuildNumber().ToString();
            }
            return $"{this.GetBuildNumber()}.{subVersion}";
        }
        /// <summary>
        /// Reads formatVersion as two nibbles, high before low, so 0x21 becomes "2.1".
        /// </summary>
        public string GetFormatString()
        {
            return new string(new[] { (char)('0' + (formatVersion >> 4 & 15)), '.', (char)('0' + (formatVersion & 15)) });
        }
        public string GetVendorName()
        {
            return System.Text.Encoding.ASCII.GetString(vendor);
        }
        /// <summary>
        /// Both branches decode as ASCII and then trim NUL and '?' characters from both ends.
        /// </summary>
        public string GetTrimmedName()
        {
            if (identifier[0] == 'W' && identifier[1] == 'D' && identifier[2] == 'T')
            {
                return System.Text.Encoding.ASCII.GetString(identifier).Trim(new char[] { '\0', '?' });
            }
            byte[] ae = new byte[prefix.Length + suffix.Length];
            Buffer.BlockCopy((Array)prefix, 0, (Array)ae, 0, prefix.Length);
            Buffer.BlockCopy((Array)suffix, 0, (Array)ae, prefix.Length, suffix.Length);
            return System.Text.Encoding.ASCII.GetString(ae).Trim(new char[] { '\0', '?' });
        }
        /// <summary>
        /// With the marker present, bytes 3 to 6 decide: any byte above 127 returns identifier
        /// itself, and otherwise a new zero-filled 8-byte array is returned. Without the marker,
        /// identifier is returned as the same array, not a copy.
        /// </summary>
        public byte[] GetIdentifierBytes()
        {
            if (identifier[0] == 'W' && identifier[1] == 'D' && identifier[2] == 'T')
            {
                for (int af = 3; af < 7; af++)
                {
                    if (identifier[af] > 127)
                    {
                        return identifier;
                    }
                }
                return new byte[8];
            }
            return identifier;
        }
        /// <summary>
        /// partitionIndex is zero-based, so 0 gives "partition 1".
        /// </summary>
        public string GetPartitionLabel()
        {
            return "partition " + (partitionIndex + 1);
        }
    }
}
