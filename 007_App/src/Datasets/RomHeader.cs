/*
 * Maps a packed 57-byte ROM header record and turns its fields into display text: version digits,
 * revision, vendor and device names, and the partition number. Sequential layout with Pack=1
 * places the fields back to back with no padding. The ByValArray sizes fix each array field at 8
 * or 4 bytes. The name helpers join the 8-byte header and 8-byte tail fields whenever the device
 * name field does not start with a fixed three-byte marker.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;

namespace Datasets
{
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal class RomHeader
    {
        public uint version;
        public uint reserved1;
        public uint reserved2;
        public byte flags1;
        public byte flags2;
        public byte partition;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        public byte[] header;
        [Obfuscation(Exclude=true)]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        public byte[] RomSignature;
        public byte romVersionMajor;
        public byte romRevision;
        public ushort reserved3;
        public ushort reserved4;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
        public byte[] vendorName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        public byte[] deviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        public byte[] tail;
        public byte[] GetFullName()
        {
            // Joins header and tail into one 16-byte buffer and keeps only what comes before the
            // first '-'.
            byte[] array = new byte[this.header.Length + this.tail.Length];
            Buffer.BlockCopy(this.header, 0, array, 0, this.header.Length);
            Buffer.BlockCopy(this.tail, 0, array, this.header.Length, this.tail.Length);
            // Without a '-', only the header's 8 bytes are kept. A '-' at index 10 gives 10 bytes,
            // and one at index 0 gives an empty array.
            int length = this.header.Length;
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == (byte)'-')
                {
                    length = i;
                    break;
                }
            }
            byte[] result = new byte[length];
            Buffer.BlockCopy(array, 0, result, 0, result.Length);
            return result;
        }
        
        public string GetVersionText()
        {
            // Each of the top four nibbles becomes one hex digit. The base is '0' for 0–9 and '7'
            // for 10–15, because '7' + 10 is 'A'.
            char c = ((this.version >> 28 & 15U) > 9 ? '7' : '0');
            char c2 = ((this.version >> 24 & 15U) > 9 ? '7' : '0');
            char c3 = ((this.version >> 20 & 15U) > 9 ? '7' : '0');
            char c4 = ((this.version >> 16 & 15U) > 9 ? '7' : '0');
            char[] array = new char[] {
                '\0',
                '.',
                '\0',
                '.',
                '\0',
                '.',
                '\0'
            };
            array[0] = (char)(c + (this.version >> 28 & 15U));
            array[2] = (char)(c2 + (this.version >> 24 & 15U));
            array[4] = (char)(c3 + (this.version >> 20 & 15U));
            array[6] = (char)(c4 + (this.version >> 16 & 15U));
            int i = array.Length;
            if ((this.version >> 16 & 255U) == 0U)
            {
                i -= 4;
            }
            return new string(array, 0, i);
        }
        
        public uint GetMajorVersion()
        {
            // Keeps the low 12 bits only: 0x00001234 gives 0x234, which is 564.
            return this.version & 4095U;
        }
        
        public string GetRevisionText()
        {
            // A zero revision is left out. Major 564 with revision 3 gives "564.3".
            if (this.romRevision == 0)
            {
                return this.GetMajorVersion().ToString();
            }
            return string.Format("{0}.{1}", this.GetMajorVersion(), this.romRevision);
        }
        
        /// <summary>
        /// The high nibble of the byte gives the first digit and the low nibble the second.
        /// </summary>
        public string GetRomVersionText()
        {
            // For example, byte 0x21 gives "2.1".
            return new string(new char[] {
                (char)(48 + (this.romVersionMajor >> 4 & 15)),
                '.',
                (char)(48 + (this.romVersionMajor & 15))
            });
        }
        
        public string GetVendorName()
        {
            // All four bytes are decoded, including any NULs.
            return Encoding.ASCII.GetString(this.vendorName);
        }
        
        public string GetDeviceName()
        {
            // The "ZALNOZA" prefix selects the name field; otherwise the name is built from
            // header plus tail.
            if (this.deviceName[0] == 87 &&
                this.deviceName[1] == 68 &&
                this.deviceName[2] == 84)
            {
                // Only the name field is used. NUL and '?' are trimmed from both ends; NULs inside
                // the name remain.
                string text = Encoding.ASCII.GetString(this.deviceName);
                char[] trimChars = new char[] {
                    '\0',
                    '?'
                };
                return text.Trim(trimChars);
            }
            // The fallback joins header and tail (16 bytes) and trims them the same way.
            byte[] array = new byte[this.header.Length + this.tail.Length];
            Buffer.BlockCopy(this.header, 0, array, 0, this.header.Length);
            Buffer.BlockCopy(this.tail, 0, array, this.header.Length, this.tail.Length);
            string text2 = Encoding.ASCII.GetString(array);
            char[] trimChars2 = new char[] {
                '\0',
                '?'
            };
            return text2.Trim(trimChars2);
        }
        
        public byte[] GetDeviceBytes()
        {
            // With the marker present, bytes 3 to 6 are scanned; byte 7 is not checked. Any byte
            // above 127 returns the field's own array, otherwise eight zero bytes are returned.
            if (this.deviceName[0] == 87 &&
                this.deviceName[1] == 68 &&
                this.deviceName[2] == 84)
            {
                for (int i = 3; i < 7; i++)
                {
                    if (this.deviceName[i] > 127)
                    {
                        return this.deviceName;
                    }
                }
                return new byte[8];
            }
            // Without the marker, the field's own array is returned rather than a copy.
            return this.deviceName;
        }

        public string GetPartitionText()
        {
            // The stored value is zero-based, so 0 gives "partition 1". The addition is done in
            // int, so 255 gives "partition 256".
            return "partition " + (this.partition + 1);
        }
    }
}
