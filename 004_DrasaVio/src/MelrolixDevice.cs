/*
 * Drives a HID device through feature reports on a handle it is given. Each command is built as a
 * packed struct, either WritePacket9 (ID 0x06, command byte, 8 data bytes) or WritePacket63 (ID
 * 0x07, command byte, 62 data bytes), and SetFeatureReport marshals it to unmanaged memory.
 * Replies come back through GetFeatureReport<T> into ReadPacket9 or ReadPacket63 on the matching
 * ID. Mode changes and slow operations are confirmed by repeatedly sending READ_DEVICE_STATUS and
 * reading the short reply. Flash reads and writes send the start address once with
 * SetFlashAddress, after which the READ_FLASH and WRITE_FLASH packets carry only lengths and data.
 * The static misr functions fold 16-bit values into a checksum without any I/O.
 */
using System.Runtime.InteropServices;
using System.Threading;
using System.Linq;
using Microsoft.Win32.SafeHandles;
using Drawing.InteropHelper;
using WindowsHid;
using System;

namespace DrasaVio
{
    /// <summary>
    /// Driver for a Melrolix touch controller behind an open HID handle. Every exchange is a
    /// feature report: a command is sent with SetFeature, then its reply is read back with
    /// GetFeature on the matching report ID.
    /// </summary>
    class MelrolixDevice
    {
        /// <summary>
        /// The two ROM signatures accepted by CheckDeviceInfo and GetFWRevision, compared byte for
        /// byte with DeviceInfo.rom_signature.
        /// </summary>
        static readonly byte[] kt6739_sig = { 0xA6, 0x97, 0x53, 0x11, 0xDE, 0x7F, 0x2E, 0xD7 };
        static readonly byte[] kt6740_sig = { 0x6B, 0x6B, 0xA2, 0x08, 0xC6, 0x4C, 0x4D, 0xDD };

        /// <summary>
        /// Command bytes placed in the cmd field of a write packet, right after the report ID;
        /// replies, where the code reads any, come back on VND_CMD9 or VND_CMD63 depending on their
        /// length.
        /// </summary>
        public enum CommandGroup : byte
        {
            // Device Setup/Initialization Command Group:
            SET_MEMORY_ADDRESS = 0xC0,

            // MASS Production Command Group:
            READ_BYTES = 0xC3,
            WRITE_BYTES = 0xC6,
            READ_BUFFERED_RESPONSE = 0xC7,
            READ_DEVICE_STATUS = 0xC9,
            SET_DEVICE_MODE = 0xCA,

            // Flash Programming Command Group:
            SET_FLASH_ADDRESS = 0xD0,
            READ_FLASH = 0xD1,
            ERASE_FLASH = 0xD2,
            WRITE_FLASH = 0xD3,
            PROTECT_FLASH = 0xD4,
            CALCULATE_FLASH_CHECKSUM = 0xD5,
            SET_BLOCK_TRANSFER = 0xE0,
            ESCAPE_FROM_FLASH_MODE = 0xE6,
        }

        /// <summary>
        /// Values are sent as the mode byte of SET_DEVICE_MODE or ESCAPE_FROM_FLASH_MODE and
        /// compared with the first byte of the status reply; GetDeviceMode also returns MODE_NONE
        /// when its status read fails.
        /// </summary>
        public enum DeviceMode : byte
        {
            MODE_INIT = 0x00,
            MODE_SENSING = 0x01,
            MODE_DOZE = 0x02,
            MODE_SLEEP = 0x03,
            MODE_COMMAND = 0x90,
            MODE_FLASH_PROGRAM = 0x96,
            MODE_PARAMETER_PROGRAM = 0x99,
            MODE_MEASUREMENT = 0x9F,
            MODE_NONE = 0xFF,
        }

        /// <summary>
        /// 16-bit masks for PROTECT_FLASH. Each region has two names with the same value, because
        /// protecting an upper region leaves the lower remainder writable: ProtectUpper256k and
        /// UnprotectLower256k are both 0x000C, and ProtectAll512k and UnprotectNone are both
        /// 0x007C. ProtectSpiFlash uses only ProtectAll512k and the Unprotect names.
        /// </summary>
        public enum FlashProtect : ushort
        {
            ProtectNone         = 0x0000,
            // Lower 512K
            UnprotectAll512k    = 0x0000,
            // Lower 256K
            ProtectLower256k    = 0x0028 | 0x0004,
            UnprotectUpper256k  = 0x0028 | 0x0004,
            // Upper 256K
            ProtectUpper256k    = 0x000C,
            UnprotectLower256k  = 0x000C,
            // Upper 384K
            ProtectUpper384k    = 0x4008 | 0x0020,
            UnprotectLower128k  = 0x4008 | 0x0020,
            // Upper 128K
            ProtectUpper128k    = 0x0008,
            UnprotectLower384k  = 0x0008,
            // Upper 4K
            ProtectUpper4k      = 0x0040 | 0x0004,
            UnprotectLower508k  = 0x0040 | 0x0004,
            // Whole 512K
            ProtectAll512k      = 0x007C,
            UnprotectNone       = 0x007C,
        }

        /// <summary>
        /// Report IDs, written as the first byte of every report. DEVICE_INFO is read into a plain
        /// 64-byte array; VND_CMD9 and VND_CMD63 carry commands and replies of 9 or 63 bytes after
        /// the ID; VND_BLK63 carries raw data with no command byte.
        /// </summary>
        public enum VendorReportId : byte
        {
            DEVICE_INFO = 0xF2,
            VND_CMD9 = 0x06,
            VND_CMD63 = 0x07,
            VND_BLK63 = 0x0B,
        }

        /// <summary>
        /// Pack=1 removes padding, so the fields take 41 bytes (three 4-byte IDs, three single
        /// bytes, two 8-byte arrays, two bytes, two ushorts, a 4-byte name). They are parsed from
        /// byte 1 of the DEVICE_INFO report, just after the ID.
        /// </summary>
        [StructLayout (LayoutKind.Sequential, Pack=1)]
        public struct DeviceInfo
        {
            public uint firmware_id;
            public uint hardware_id;
            public uint serial_no;
            byte max_touches;
            byte n_bytes_touch;
            byte partition;
            [MarshalAs (UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] part_number;
            [MarshalAs (UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] rom_signature;
            public byte protocol_revision;
            public byte firmware_revision_ext;
            ushort parameter_section_size;
            ushort parameter_map_id;
            [MarshalAs (UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] program_name;
        }

        /// <summary>
        /// Marshals to 10 bytes: ID 0x06, command, 8 data bytes. The constructor copies size bytes
        /// from buffer at index and leaves the rest zero; a size over 8 makes Array.Copy throw.
        /// data is always allocated at its full SizeConst length, as ByValArray marshaling
        /// requires.
        /// </summary>
        [StructLayout (LayoutKind.Sequential, Pack=1)]
        public struct WritePacket9
        {
            public VendorReportId report_id;
            public byte cmd;
            [MarshalAs (UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] data;

            public WritePacket9 (byte _cmd, byte[] buffer, int index, int size)
            {
                report_id = VendorReportId.VND_CMD9;
                cmd = _cmd;
                data = new byte[8];
                Array.Copy (buffer, index, data, 0, size);
            }
        }

        /// <summary>
        /// Same as WritePacket9 but 64 bytes long: ID 0x07, command and 62 data bytes, so size may
        /// be at most 62.
        /// </summary>
        [StructLayout (LayoutKind.Sequential, Pack=1)]
        public struct WritePacket63
        {
            public VendorReportId report_id;
            public byte cmd;
            [MarshalAs (UnmanagedType.ByValArray, SizeConst = 62)]
            public byte[] data;

            public WritePacket63 (byte _cmd, byte[] buffer, int index, int size)
            {
                report_id = VendorReportId.VND_CMD63;
                cmd = _cmd;
                data = new byte[62];
                Array.Copy (buffer, index, data, 0, size);
            }
        }

        /// <summary>
        /// A 64-byte report with ID 0x0B, 63 data bytes and no command byte; the constructor sizes
        /// data with Cmd63PayloadSize, which equals the SizeConst of 63.
        /// </summary>
        [StructLayout (LayoutKind.Sequential, Pack=1)]
        public struct BlockTransfer
        {
            public VendorReportId report_id;
            [MarshalAs (UnmanagedType.ByValArray, SizeConst = 63)]
            public byte[] data;

            public BlockTransfer (byte[] buffer, int index, int size)
            {
                report_id = VendorReportId.VND_BLK63;
                data = new byte[Cmd63PayloadSize];
                Array.Copy (buffer, index, data, 0, size);
            }
        }

        /// <summary>
        /// Short reply: ID plus 9 bytes, 10 bytes when marshaled; callers pass this marshaled size
        /// to GetFeatureReport&lt;T&gt; as the report length.
        /// </summary>
        [StructLayout (LayoutKind.Sequential, Pack=1)]
        public struct ReadPacket9
        {
            public VendorReportId report_id;
            [MarshalAs (UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] data;
        }

        /// <summary>
        /// Long reply: ID plus 63 bytes, 64 bytes when marshaled.
        /// </summary>
        [StructLayout (LayoutKind.Sequential, Pack=1)]
        public struct ReadPacket63
        {
            public VendorReportId report_id;
            [MarshalAs (UnmanagedType.ByValArray, SizeConst = 63)]
            public byte[] data;
        }

        /// <summary>
        /// Payload sizes after the report ID. Reads larger than Cmd9PayloadSize switch to the long
        /// report; a 63-byte write payload spends one byte on the command and, for WRITE_BYTES and
        /// WRITE_FLASH, one more on the count, leaving 61 data bytes.
        /// </summary>
        protected internal const int Cmd9PayloadSize = 9;
        protected internal const int Cmd63PayloadSize = 63;

        /// <summary>
        /// FlashSize is 0x80000 bytes; EraseSpiFlash counts 4 KiB sectors and WriteFlashPage splits
        /// writes at 256-byte pages.
        /// </summary>
        public const int FlashSize = 512 * 1024;
        public const int FlashSectorSize = 4 * 1024;
        public const int FlashPageSize = 256;

        /// <summary>
        /// Handle supplied by the caller; this class never closes it.
        /// </summary>
        SafeFileHandle handle;

        public MelrolixDevice (SafeFileHandle handle)
        {
            this.handle = handle;
        }

        // Get a presence of the Melrolix device on this handle
        public bool CheckDeviceInfo ()
        {
            // 64 bytes hold the ID and the report; GetFeatureReport stores the ID in byte 0 before
            // reading.
            var response = new byte[64];

            GetFeatureReport ((byte)VendorReportId.DEVICE_INFO, response);

            // Parsing starts at offset 1 to skip the ID byte. A matching program name then returns
            // true at once; only otherwise must the ROM signature match one of the two and the low
            // 16 bits of firmware_id be at least 16.
            Interop.ByteArrayToStructure (response, 1, out DeviceInfo device_info);

            // Validate the program name
            if (device_info.program_name.SequenceEqual (new byte[] { 0x52, 0x43, 0x56, 0x59 }))
                return true;

            // Validate the model signature
            if (!device_info.rom_signature.SequenceEqual (kt6739_sig) &&
                !device_info.rom_signature.SequenceEqual (kt6740_sig))
                return false;

            // The minimized chip revision is 16
            if ((device_info.firmware_id & 0xFFFF) < 16)
                return false;

            return true;
        }

        // Get the current FW revision; Returns non-zero on success
        public uint GetFWRevision ()
        {
            // Reads DEVICE_INFO the same way as CheckDeviceInfo but checks only the ROM signature,
            // so 0 marks an unknown device. The revision is the low 16 bits of firmware_id:
            // 0x00030012 gives 0x12, that is 18.
            var response = new byte[64];

            GetFeatureReport ((byte)VendorReportId.DEVICE_INFO, response);

            Interop.ByteArrayToStructure (response, 1, out DeviceInfo device_info);

            // Validate the model signature
            if (!device_info.rom_signature.SequenceEqual (kt6739_sig) &&
                !device_info.rom_signature.SequenceEqual (kt6740_sig))
                return 0;

            return device_info.firmware_id & 0xFFFF;
        }

        /// <summary>
        /// Sends only; the returned bool is the HidD_SetFeature result, not a confirmation that the
        /// mode changed, which SwitchDeviceMode checks.
        /// </summary>
        bool SetDeviceMode (DeviceMode mode)
        {
            var data = new byte[8];
            data [0] = (byte)mode;

            WritePacket9 packet = new WritePacket9 (
                (byte)CommandGroup.SET_DEVICE_MODE, data, 0, 1);

            return SetFeatureReport (packet);
        }

        /// <summary>
        /// Sends READ_DEVICE_STATUS with arguments 0x04, 0x01, then reads the first byte of the
        /// 9-byte reply as the mode. The send result is not checked; a failed read gives MODE_NONE.
        /// </summary>
        DeviceMode GetDeviceMode ()
        {
            WritePacket9 packet = new WritePacket9 (
                (byte)CommandGroup.READ_DEVICE_STATUS,
                new byte[] { 0x04, 0x01, }, 0, 2);

            SetFeatureReport (packet);

            if (!GetFeatureReport ((byte)VendorReportId.VND_CMD9,
                    out ReadPacket9 packet_in,
                    Marshal.SizeOf (typeof (ReadPacket9))))
                return DeviceMode.MODE_NONE;

            return (DeviceMode)packet_in.data [0];
        }

        /// <summary>
        /// Resends the mode on every round, sleeps, then reads it back. The body runs at least
        /// once; each round takes polling_intv_ms off the budget, so the defaults give up to 30
        /// rounds (150 / 5) before returning false.
        /// </summary>
        public bool SwitchDeviceMode (DeviceMode mode, int polling_timeout_ms = 150, int polling_intv_ms = 5)
        {
            do {
                SetDeviceMode (mode);
                Thread.Sleep (polling_intv_ms);
                polling_timeout_ms -= polling_intv_ms;
                if (GetDeviceMode () == mode)
                    return true;
            } while (polling_timeout_ms > 0);
            return false;
        }

        /// <summary>
        /// Same polling as SwitchDeviceMode, but each round sends ESCAPE_FROM_FLASH_MODE with three
        /// data bytes, the target mode followed by two fixed bytes; success means the status read
        /// reports that mode.
        /// </summary>
        public bool EscapeFromFlashMode (DeviceMode mode, int polling_timeout_ms = 150, int polling_intv_ms = 5)
        {
            do {
                byte[] m = { (byte)mode, 0xFA, 0xEC };
                WritePacket9 packet = new WritePacket9 (
                    (byte)CommandGroup.ESCAPE_FROM_FLASH_MODE, m, 0, m.Length);
                SetFeatureReport (packet);
                Thread.Sleep (polling_intv_ms);
                polling_timeout_ms -= polling_intv_ms;
                if (GetDeviceMode () == mode)
                    return true;
            } while (polling_timeout_ms > 0);

            return false;
        }

        /// <summary>
        /// Polls READ_DEVICE_STATUS until bit 0 of the first reply byte is clear. The budget is
        /// tested before the first poll, so a timeout of 0 or less returns false without any I/O;
        /// the defaults allow up to 500 polls 10 ms apart. A failed read is retried within the same
        /// budget.
        /// </summary>
        public bool WaitCommandBusy (int polling_timeout_ms = 5000, int polling_intv_ms = 10)
        {
            int checkbit = 0x01;
            while (polling_timeout_ms > 0) {
                Thread.Sleep (polling_intv_ms);
                polling_timeout_ms -= polling_intv_ms;
                WritePacket9 packet = new WritePacket9 (
                    (byte)CommandGroup.READ_DEVICE_STATUS, new byte[] { 0x00, 0x01, }, 0, 2);

                SetFeatureReport (packet);

                if (!GetFeatureReport ((byte)VendorReportId.VND_CMD9,
                        out ReadPacket9 packet_in,
                        Marshal.SizeOf (typeof (ReadPacket9))))
                    continue;

                if ((packet_in.data [0] & checkbit) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The payload length picks the report: up to 8 bytes go in WritePacket9, 9 to 62 in
        /// WritePacket63 with zero padding, and more than 62 throws from Array.Copy. For example 10
        /// bytes are followed by 52 zero bytes.
        /// </summary>
        public bool SetReportCommand (byte cmd, byte[] data)
        {
            if (data.Length > 8) {
                WritePacket63 packet = new WritePacket63 (cmd, data, 0, data.Length);

                return SetFeatureReport (packet);
            } else {
                WritePacket9 packet = new WritePacket9 (cmd, data, 0, data.Length);

                return SetFeatureReport (packet);
            }
        }

        /// <summary>
        /// size only chooses the report: over 9 reads VND_CMD63, otherwise VND_CMD9. The whole 63-
        /// or 9-byte payload is returned, not trimmed to size; after a failed read the default
        /// struct yields null.
        /// </summary>
        public byte[] GetCommandResponse (int size)
        {
            if (size > Cmd9PayloadSize) {
                GetFeatureReport ((byte)VendorReportId.VND_CMD63,
                        out ReadPacket63 packet_in,
                        Marshal.SizeOf (typeof (ReadPacket63)));

                return packet_in.data;
            } else {
                GetFeatureReport ((byte)VendorReportId.VND_CMD9,
                        out ReadPacket9 packet_in,
                        Marshal.SizeOf (typeof (ReadPacket9)));

                return packet_in.data;
            }
        }

        /// <summary>
        /// Requests the buffered reply with READ_BUFFERED_RESPONSE, whose one data byte is size
        /// truncated to a byte, then reads it exactly as GetCommandResponse does.
        /// </summary>
        public byte[] GetBufferedResponse (int size)
        {
            WritePacket9 packet = new WritePacket9 (
                (byte)CommandGroup.READ_BUFFERED_RESPONSE, new byte[] { (byte)size }, 0, 1);
            SetFeatureReport (packet);

            if (size > Cmd9PayloadSize) {
                GetFeatureReport ((byte)VendorReportId.VND_CMD63,
                        out ReadPacket63 packet_in,
                        Marshal.SizeOf (typeof (ReadPacket63)));

                return packet_in.data;
            } else {
                GetFeatureReport ((byte)VendorReportId.VND_CMD9,
                        out ReadPacket9 packet_in,
                        Marshal.SizeOf (typeof (ReadPacket9)));

                return packet_in.data;
            }
        }

        /// <summary>
        /// READ_BYTES carries only the byte count, no address. total_size must be at most 63, the
        /// long payload, or Array.Copy throws; 4 items of 2 bytes make 8 bytes and use the short
        /// report.
        /// </summary>
        public bool MemReadItems (byte[] buffer, int start, int item_size, int item_count)
        {
            int total_size = item_size * item_count;
            WritePacket9 packet = new WritePacket9 (
                (byte)CommandGroup.READ_BYTES, new byte[] { (byte)total_size }, 0, 1);

            SetFeatureReport (packet);

            Array.Copy (GetCommandResponse (total_size), 0, buffer, start, total_size);

            return true;
        }

        /// <summary>
        /// Splits the read into batches of 63 / item_size items. With item_size 4 that is 15 items
        /// (60 bytes), so 40 items become reads of 15, 15 and 10. item_size must be 1 to 63; 0
        /// throws on the division.
        /// </summary>
        public bool MemReadArray (byte[] buffer, int start, int item_size, int item_count)
        {
            int items = Cmd63PayloadSize / item_size;
            int index = start;

            while (item_count >= items) {
                if (!MemReadItems (buffer, index, item_size, items))
                    return false;
                index += items * item_size;
                item_count -= items;
            }
            if (item_count > 0)
                return MemReadItems (buffer, index, item_size, item_count);

            return true;
        }

        /// <summary>
        /// The payload starts with item_count, not the byte count, followed by the items, so
        /// total_size can be at most 61. For example 3 items of 4 bytes send a count byte of 3 and
        /// 12 data bytes, 13 in all.
        /// </summary>
        public bool MemWriteItems (byte[] buffer, int start, int item_size, int item_count)
        {
            int total_size = item_count * item_size;
            byte[] data = new byte[Cmd63PayloadSize - 1];

            data [0] = (byte)item_count;
            Array.Copy (buffer, start, data, 1, total_size);

            WritePacket63 packet = new WritePacket63 (
                (byte)CommandGroup.WRITE_BYTES, data, 0, total_size + 1);

            return SetFeatureReport (packet);
        }

        /// <summary>
        /// Same batching as MemReadArray but with 61 / item_size items per packet, the room
        /// MemWriteItems leaves after its count byte; item_size 4 gives 15 items. item_size must be
        /// 1 to 61.
        /// </summary>
        public bool MemWriteArray (byte[] buffer, int start, int item_size, int item_count)
        {
            int items = (Cmd63PayloadSize - 2) / item_size;
            int index = start;

            while (item_count >= items) {
                if (!MemWriteItems (buffer, index, item_size, items))
                    return false;
                index += items * item_size;
                item_count -= items;
            }
            if (item_count > 0)
                return MemWriteItems (buffer, index, item_size, item_count);

            return true;
        }

        /// <summary>
        /// The reply must echo type in its first byte; bytes 1 to 3 then form a little-endian
        /// 24-bit value, so 01 00 10 00 for type 1 gives 0x001000, that is 4096. A different echo
        /// returns 0.
        /// </summary>
        public int SetBlockTransfer (int type)
        {
            WritePacket9 packet = new WritePacket9 (
                (byte)CommandGroup.SET_BLOCK_TRANSFER, new byte[] { (byte)type }, 0, 1);

            SetFeatureReport (packet);

            GetFeatureReport ((byte)VendorReportId.VND_CMD9,
                    out ReadPacket9 packet_in,
                    Marshal.SizeOf (typeof (ReadPacket9)));

            if (packet_in.data [0] == type)
                return packet_in.data [1] | packet_in.data [2] << 8 | packet_in.data [3] << 16;
            else
                return 0;
        }

        /// <summary>
        /// Cuts the data into 63-byte BlockTransfer reports, the last one zero-padded: 130 bytes go
        /// as 63, 63 and 4. The return counts bytes handed to SetFeatureReport, which is size, or 0
        /// when size is 0 or less.
        /// </summary>
        public int WriteBlockTransfer (byte[] buffer, int index, int size)
        {
            int offset = 0;
            while (size > offset) {
                int bytes = Math.Min (size - offset, Cmd63PayloadSize);
                BlockTransfer packet = new BlockTransfer (
                    buffer, index + offset, bytes);

                SetFeatureReport (packet);
                offset += bytes;
            }

            return offset;
        }

        /// <summary>
        /// The device receives the mask and then its complement, low byte first: 0x000C is sent as
        /// 0C 00 F3 FF, followed by four zero bytes.
        /// </summary>
        public bool ProtectFlash (ushort protect_mask)
        {
            ushort mask = protect_mask;
            byte[] data = new byte[8];

            data [0] = (byte)mask;
            data [1] = (byte)(mask >> 8);
            data [2] = (byte)~mask;
            data [3] = (byte)(~mask >> 8);

            WritePacket9 packet = new WritePacket9 (
                (byte)CommandGroup.PROTECT_FLASH, data, 0, data.Length);

            return SetFeatureReport (packet);
        }

        /// <summary>
        /// The address is rounded down and the end of the range up to 256 bytes. The smallest unprotected
        /// region that covers the whole range is chosen. Whole-chip unprotect is only allowed when
        /// the range starts at 0. Any other range returns false.
        /// </summary>
        public bool ProtectSpiFlash (bool protect, uint address = 0, int size = 0)
        {
            if (protect)
                return ProtectFlash ((ushort)FlashProtect.ProtectAll512k);
            else {
                // Example: address 0x1F0F0 with size 0x200 gives addr 0x1F000 and u_size (0xF0 +
                // 0x200 + 0xFF) & ~0xFF = 0x300, so the range ends at 0x1F300 and fits the lower
                // 128K.
                uint addr = address & ~0xFFU;
                uint u_size = ((address - addr) + (uint)size + 0xFFU) & ~0xFFU;

                // Regions are tried from smallest to largest. The fourth limit, 0x7F000, is 508K
                // and leaves the top 4K protected; only a range starting at 0 and reaching past it
                // may unprotect the whole chip.
                if (addr < 0x20000 && addr + u_size <= 0x20000)
                    return ProtectFlash ((ushort)FlashProtect.UnprotectLower128k);
                if (addr < 0x40000 && addr + u_size <= 0x40000)
                    return ProtectFlash ((ushort)FlashProtect.UnprotectLower256k);
                if (addr < 0x60000 && addr + u_size <= 0x60000)
                    return ProtectFlash ((ushort)FlashProtect.UnprotectLower384k);
                if (addr < 0x7F000 && addr + u_size <= 0x7F000)
                    return ProtectFlash ((ushort)FlashProtect.UnprotectLower508k);
                if (addr == 0 && addr + u_size > 0x7F000 && addr + u_size <= FlashSize)
                    return ProtectFlash ((ushort)FlashProtect.UnprotectAll512k);

                return false;
            }
        }

        /// <summary>
        /// Data byte 0 is the first 4 KiB sector, byte 1 the number of sectors the range touches.
        /// Address 0x1800 with size 0x1000 gives sector 1 and (0x800 + 0x1000 + 0xFFF) &gt;&gt; 12
        /// = 2 sectors. The call then waits up to 5 s for the busy bit to clear.
        /// </summary>
        public bool EraseSpiFlash (uint address, int size)
        {
            var data = new byte[2];

            data[0] = (byte)(address >> 12);
            data[1] = (byte)((address & 0xFFF) + size + FlashSectorSize - 1 >> 12);

            WritePacket9 packet = new WritePacket9 (
                (byte)CommandGroup.ERASE_FLASH, data, 0, data.Length);

            return SetFeatureReport (packet) &&
                WaitCommandBusy (5000, 10);
        }

        /// <summary>
        /// Sends a 24-bit address, 24-bit size and 16-bit seed, each low byte first; only the low
        /// 16 bits of checksum seed the device. After the busy wait the first two bytes of the
        /// buffered reply replace checksum, read in BitConverter's host byte order, so the result
        /// never exceeds 0xFFFF.
        /// </summary>
        public bool ChecksumFlash (uint address, int size, ref uint checksum)
        {
            var data = new byte[8];
            data[0] = (byte)address;
            data[1] = (byte)(address >> 8);
            data[2] = (byte)(address >> 16);
            data[3] = (byte)size;
            data[4] = (byte)(size >> 8);
            data[5] = (byte)(size >> 16);
            data[6] = (byte)checksum;
            data[7] = (byte)(checksum >> 8);

            WritePacket9 packet = new WritePacket9 (
                (byte)CommandGroup.CALCULATE_FLASH_CHECKSUM, data, 0, data.Length);

            if (!SetFeatureReport (packet))
                return false;

            if (!WaitCommandBusy (5000, 10))
                return false;

            var retval = GetBufferedResponse (2);

            checksum = BitConverter.ToUInt16 (retval, 0);
            return true;
        }

        /// <summary>
        /// Same as ChecksumFlash with a seed of 0.
        /// </summary>
        public bool GetFlashChecksum (uint address, int size, out uint checksum)
        {
            checksum = 0;

            return ChecksumFlash (address, size, ref checksum);
        }

        /// <summary>
        /// Sends the start address once, then asks for chunks whose single data byte is their
        /// length. While more than 9 bytes remain, a chunk of up to 63 uses the long report; the
        /// last 9 or fewer use the short one. 100 bytes are read as 63 and 37 with no short read;
        /// 70 bytes are read as 63 and then 7 on the short report.
        /// </summary>
        public bool ReadSpiFlash (uint address, byte[] buffer, int start, int size)
        {
            if (!SetFlashAddress (address))
                return false;

            int offset = 0;
            int bytes;

            while ((bytes = size - offset) > Cmd9PayloadSize) {
                if (bytes > Cmd63PayloadSize)
                    bytes = Cmd63PayloadSize;

                byte[] data = new byte[] { (byte)bytes };
                WritePacket9 packet = new WritePacket9 (
                    (byte)CommandGroup.READ_FLASH, data, 0, data.Length);

                SetFeatureReport (packet);

                GetFeatureReport ((byte)VendorReportId.VND_CMD63,
                        out ReadPacket63 packet_in,
                        Marshal.SizeOf (typeof (ReadPacket63)));

                Array.Copy (packet_in.data, 0, buffer, start, bytes);
                address += (uint)bytes;
                start += bytes;
                offset += bytes;
            }

            if (bytes > 0) {
                byte[] data = new byte[] { (byte)bytes };
                WritePacket9 packet = new WritePacket9 (
                    (byte)CommandGroup.READ_FLASH, data, 0, data.Length);

                SetFeatureReport (packet);

                GetFeatureReport ((byte)VendorReportId.VND_CMD9,
                        out ReadPacket9 packet_in,
                        Marshal.SizeOf (typeof (ReadPacket9)));

                Array.Copy (packet_in.data, 0, buffer, start, bytes);
            }

            return true;
        }

        /// <summary>
        /// Writes at most 61 bytes, the space left after the command and count bytes; larger sizes
        /// return false without sending. Each batch waits up to 5 s for the busy bit.
        /// </summary>
        public bool BatchWriteFlash (byte[] buf, int start, int size)
        {
            if (size > Cmd63PayloadSize - 2)
                return false;

            byte[] data = new byte[Cmd63PayloadSize - 1];

            data[0] = (byte)size;
            Array.Copy (buf, start, data, 1, size);

            WritePacket63 packet = new WritePacket63 (
                (byte)CommandGroup.WRITE_FLASH, data, 0, size + 1);

            return SetFeatureReport (packet) &&
                WaitCommandBusy (5000, 10);
        }

        /// <summary>
        /// Feeds BatchWriteFlash 61 bytes at a time, then the remainder: 256 bytes go as four
        /// batches of 61 and one of 12. A size of 0 returns true without sending.
        /// </summary>
        public bool WriteFlash (uint addr, byte[] buf, int start, int size)
        {
            int bytes = size;
            int items = (Cmd63PayloadSize - 2) / 1;
            int index = start;

            while (bytes >= items) {
                if (!BatchWriteFlash (buf, index, items))
                    return false;
                index += items;
                bytes -= items;
            }

            return bytes <= 0 || BatchWriteFlash (buf, index, bytes);
        }

        /// <summary>
        /// The first chunk runs only to the next 256-byte page boundary and the rest are whole
        /// pages, with boundary tracking each chunk's offset from start. At address 0x1040 with 600
        /// bytes, 0x40 into the page leaves 192 bytes, then 256 go at offset 192 and 152 at offset
        /// 448. An aligned address skips the first step.
        /// </summary>
        public bool WriteFlashPage (uint addr, byte[] buf, int start, int size)
        {
            int bytes;

            /* Align the memory address down */
            int signed_page_size = FlashPageSize;
            int boundary = 0;
            if ((addr & (FlashPageSize-1))!=0) {
                boundary = signed_page_size-(int)(addr & (FlashPageSize-1));
                if (size > boundary) {
                    bytes = boundary;
                    size -= boundary;
                }
                else {
                    bytes = size;
                    size = 0;
                }

                if (!WriteFlash (addr, buf, start, bytes))
                return false;
            }

            /* Write blocks in loop */
            while (size > 0) {
                if (size > signed_page_size) {
                    bytes = signed_page_size;
                    size -= signed_page_size;
                } else {
                    bytes = size;
                    size = 0;
                }

                if (!WriteFlash ((uint)(addr + boundary) , buf, start + boundary, bytes))
                    return false;

                boundary += signed_page_size;
            }

            return true;
        }

        // The core Flash writer
        public bool WriteSpiFlash (uint address, byte[] buffer, int start, int size)
        {
            // A start address not on a 4-byte boundary returns false before any I/O. The address
            // is sent once and the page writer follows; no erase or protection change happens
            // here.
            if ((address & 0x03) != 0)
                return false;

            if (!SetFlashAddress (address))
                return false;

            return WriteFlashPage (address, buffer, start, size);
        }

        public bool SetAddress (CommandGroup type, uint address)
        {
            // Only the two address commands are accepted, with the address sent as four bytes, low
            // first; any other command type returns false without sending.
            switch (type) {
            case CommandGroup.SET_MEMORY_ADDRESS:
            case CommandGroup.SET_FLASH_ADDRESS:
                var data = new byte[4];

                data[0] = (byte)address;
                data[1] = (byte)(address >> 8);
                data[2] = (byte)(address >> 16);
                data[3] = (byte)(address >> 24);

                WritePacket9 packet = new WritePacket9 (
                    (byte)type, data, 0, data.Length);

                return SetFeatureReport (packet);
            default:
                break;
            }

            return false;
        }

        public bool SetMemoryAddress (uint address) => SetAddress (CommandGroup.SET_MEMORY_ADDRESS, address);
        public bool SetFlashAddress (uint address) => SetAddress (CommandGroup.SET_FLASH_ADDRESS, address);

        /// <summary>
        /// The buffer must already begin with the report ID; its whole length is sent.
        /// </summary>
        public bool SetFeatureReport (byte[] report_buffer)
        {
            return Hid.HidD_SetFeature (handle,
                    report_buffer, report_buffer.Length);
        }

        /// <summary>
        /// Marshals the packet struct into unmanaged memory and sends its marshaled size, 10 bytes
        /// for WritePacket9 and 64 for WritePacket63 or BlockTransfer. The using block frees the
        /// memory even when the send fails.
        /// </summary>
        public bool SetFeatureReport (object obj)
        {
            int cb = Marshal.SizeOf (obj);

            using (var aptr = new AutoIntPtr (cb)) {
                Marshal.StructureToPtr (obj, aptr, false);

                return Hid.HidD_SetFeature (handle,
                    aptr, cb);
            }
        }

        /// <summary>
        /// Byte 0 must hold the ID before the call so the driver knows which report to fetch.
        /// </summary>
        public bool GetFeatureReport (byte id, byte[] report_buffer)
        {
            report_buffer [0] = id;

            return Hid.HidD_GetFeature (handle,
                    report_buffer, report_buffer.Length);
        }

        /// <summary>
        /// The buffer is the larger of size and the struct's marshaled size, so parsing never reads
        /// past it. The ID goes in the first byte before the read; on failure report is default(T),
        /// whose data array is null.
        /// </summary>
        public bool GetFeatureReport<T> (byte id, out T report, int size)
        {
            using (var aptr = new AutoIntPtr (Math.Max (size, Marshal.SizeOf (typeof (T))))) {
                Marshal.WriteByte (aptr, id);

                if (Hid.HidD_GetFeature (handle, aptr, size)) {
                    report = (T)Marshal.PtrToStructure (aptr, typeof (T));
                    return true;
                } else {
                    report = default (T);
                    return false;
                }
            }
        }

        /// <summary>
        /// One step of a 16-bit shift register. The new bit 0 is the XOR of bits 0, 1, 2, 4, 5, 7,
        /// 11 and 15 of currentValue with bit 0 of newValue, since &amp; binds tighter than ^; bits
        /// 1 to 15 are currentValue shifted left one place, XORed with newValue.
        /// </summary>
        public static ushort misr (ushort currentValue, ushort newValue)
        {
            var parity = currentValue ^ newValue & 1;

            parity ^= currentValue >> 1;
            parity ^= currentValue >> 2;
            parity ^= currentValue >> 4;
            parity ^= currentValue >> 5;
            parity ^= currentValue >> 7;
            parity ^= currentValue >> 11;
            parity ^= currentValue >> 15;

            // Shift by one bit
            var newParity = (currentValue << 1 ^ newValue) & ~1 |  parity & 1;
            return (ushort)newParity;
        }

        /// <summary>
        /// Reads hword_count 16-bit values from buf at start, two bytes each in BitConverter's host
        /// order, and passes them through misr in sequence.
        /// </summary>
        public static ushort misr_for_halfwords (ushort current_value, byte[] buf, int start, int hword_count)
        {
            int i;
            ushort m = current_value;

            for (i = 0; i < hword_count; i++) {
                m = misr (m, BitConverter.ToUInt16 (buf, start + 2 * i));
            }

            return m;
        }

        /// <summary>
        /// Whole byte pairs go through misr_for_halfwords, and an odd last byte is fed alone as a
        /// value from 0 to 255. For size 5 that means halfwords from bytes 0-1 and 2-3, then byte
        /// 4.
        /// </summary>
        public static ushort misr_for_bytes (ushort current_value, byte[] bytes, int start, int size)
        {
            ushort currentValue = current_value;
            if (size / 2 > 0) {
                currentValue = misr_for_halfwords (currentValue, bytes, start, size / 2);
            }

            if (size % 2 != 0) {
                currentValue = misr (currentValue, bytes[start + size - 1]);
            }
            return currentValue;
        }
    }
}
