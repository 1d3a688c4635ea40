/*
 * Drives programming, verification and version readout of the bridge firmware through a
 * MelrolixDevice, with settings taken from the BRIDGE_FLASH_PROGRAM section of an IniFile. RunTask
 * is the entry point: after switching the device to command mode it runs ProgramBridgeFW,
 * CompareBridgeFW and GetFirmwareVersion as the ini enables them, adding a pass/fail line for each
 * to msg while the detailed log goes to the StreamWriter. Most bridge requests follow the same
 * pattern: SetReportCommand, then WaitCommandBusy, then GetBufferedResponse, whose first two bytes
 * must echo the command. The image is judged by comparing a locally folded misr checksum with one
 * the bridge computes over the same flash range.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace DrasaVio
{
    class BridgeProtocol
    {
        public enum BridgeCommand : byte
        {
            DATA_ACCESS = 0x80,
            SET_REQUEST = 0x81,
            BATCH_WRITE_FLASH = 0x82,
        }

        /// <summary>
        /// Parsed from byte 3 of the version response; any other byte value becomes an undeclared
        /// enum value, which compares unequal to all three members.
        /// </summary>
        public enum BridgeMode : byte
        {
            UNKNOWN = 0x00,

            APP = 0x41,     // 'A'
            BOOT = 0x42     // 'B'
        }

        internal const UInt32 FlashFwOffset = 0x08006800;   // 0x08000000 + 26K
        /// <summary>
        /// Erase length and upper size limit for the image; FlashFwOffset + FlashFwSection =
        /// 0x08010000, the end of the firmware area.
        /// </summary>
        internal const int FlashFwSection = 0x9800;         // 38K

        IniFile ini;
        MelrolixDevice device;
        /// <summary>
        /// Read once in the constructor, so a later change to BinPath is not seen, while the other
        /// keys are re-read on every RunTask.
        /// </summary>
        string bin_path;

        public BridgeProtocol(IniFile ini_file, MelrolixDevice device)
        {
            ini = ini_file;
            bin_path = ini_file.ReadIni("BRIDGE_FLASH_PROGRAM", "BinPath");
            this.device = device;
        }

        // Runs Bridge firmware flash programming and verifying
        public bool RunTask(StreamWriter sw, ref string msg)
        {
            if (device.SwitchDeviceMode(MelrolixDevice.DeviceMode.MODE_COMMAND, 150, 5))
            {
                bool success = true;
                // Keeps only the text before the first ';' or '#', so an inline remark is dropped:
                // "PreVerify ; skip if same" gives "PreVerify". Any other value skips programming.
                string program_mode = ini.ReadIni("BRIDGE_FLASH_PROGRAM", "Program").Split(new char[] { ';', '#' })[0].Trim();

                if (program_mode.Equals("Normal") || program_mode.Equals("PreVerify"))
                {
                    if (ProgramBridgeFW(sw, program_mode))
                        msg += "$ Bridge Flash Program PASS.\n";
                    else
                    {
                        msg += "$ Bridge Flash Program FAIL.\n";
                        success = false;
                    }
                }

                // The three stages are independent: a failure clears success but later enabled
                // stages still run.
                if (ini.ReadIni("BRIDGE_FLASH_PROGRAM", "Verify") == "1")
                {
                    if (CompareBridgeFW(sw))
                        msg += "$ Bridge Flash Verify PASS.\n";
                    else
                    {
                        msg += "$ Bridge Flash Verify FAIL.\n";
                        success = false;
                    }
                }

                if (ini.ReadIni("BRIDGE_FLASH_PROGRAM", "GetVersion") == "1")
                {
                    if (GetFirmwareVersion(out string version, out BridgeMode mode))
                        msg += "$ Bridge Firmware Version: " + version + "\n";
                    else
                    {
                        msg += "$ Get Bridge Firmware Version FAIL.\n";
                        success = false;
                    }
                }

                return success;
            }

            msg += "Fail to switch device mode!";
            return false;
        }

        // Program bridge firmware in Boot mode
        private bool ProgramBridgeFW(StreamWriter sw, string program_mode)
        {
            // Step 1. catch the firmware file and calculate checksum
            sw.WriteLine("\n[Program Bridge Firmware]");
            if (!File.Exists(bin_path))
            {
                sw.WriteLine("Bin file path error.");
                return false;
            }
            byte[] image;
            try
            {
                image = GetImageFromFile(bin_path);
            }
            catch (Exception ex)
            {
                sw.WriteLine(ex.Message);
                return false;
            }
            ushort misr_checksum = misr_for_bytes(0, image, 0, image.Length);

            // Step 2. check bridge mode
            GetFirmwareVersion(out string version, out BridgeMode mode);
            if (mode == BridgeMode.APP)
                sw.WriteLine("Bridge APP Firmware " + version);
            else
                sw.WriteLine("Bridge BOOT Firmware " + version);

            // step 2.1 if program mode is 'PreVerify', check image first
            if (program_mode.Equals("PreVerify") && mode == BridgeMode.APP)
            {
                // GetFlashChecksum leaves this at 0 if the request fails, so a failed read is
                // compared as checksum 0.
                ushort checksum = 0;
                GetFlashChecksum(FlashFwOffset, image.Length, ref checksum);
                if (misr_checksum == checksum)
                {
                    sw.WriteLine("Program pre-verified. (checksum 0x" + misr_checksum.ToString("X4") + ")");
                    return true;
                }
            }

            // Step 3. switch to bridge boot mode
            if (mode != BridgeMode.BOOT)
            {
                SwitchBridgeMode(BridgeMode.BOOT);
                Reboot();
                GetFirmwareVersion(out version, out mode);
                if (mode != BridgeMode.BOOT)
                {
                    sw.WriteLine("Switch Boot mode failed.");
                    return false;
                }
            }

            // Step 4. check bridge boot driver version before program
            if (!ConfigDriverVersion())
            {
                sw.WriteLine("Check boot driver version failed.");
                return false;
            }

            // Step 5. configure bridge firmware & checksum
            if (!EraseFlash(FlashFwOffset, FlashFwSection))
            {
                sw.WriteLine("Erase Flash failed.");
                return false;
            }
            if (!WriteFlash(FlashFwOffset, image))
            {
                sw.WriteLine("Program Flash failed.");
                return false;
            }

            // Step 6. check flash checksum after programming
            ushort flash_checksum = 0;
            GetFlashChecksum(FlashFwOffset, image.Length, ref flash_checksum);
            if (misr_checksum != flash_checksum)
            {
                sw.WriteLine("Checksum error after programming. (0x" + flash_checksum.ToString("X4") + " but 0x" + misr_checksum.ToString("X4") + " expected)");
                return false;
            }

            // Step 7. switch back to bridge app mode & fetch firmwar version
            SwitchBridgeMode(BridgeMode.APP);
            Reboot();
            GetFirmwareVersion(out version, out mode);
            if (mode != BridgeMode.APP)
            {
                sw.WriteLine("Switch back App mode failed.");
                return false;
            }

            sw.WriteLine("Program finished. (checksum 0x" + misr_checksum.ToString("X4") + ")");
            return true;
        }

        private bool CompareBridgeFW(StreamWriter sw)
        {
            sw.WriteLine("\n[Compare Bridge Firmware]");

            // Step 1. check file & bridge mode
            if (!File.Exists(bin_path))
            {
                sw.WriteLine("Bin file path error.");
                return false;
            }
            GetFirmwareVersion(out string version, out BridgeMode mode);
            if (mode != BridgeMode.APP)
            {
                sw.WriteLine("Bridge is not App mode.");
                return false;
            }

            // Step 2. catch the firmware file and calculate checksum
            byte[] image;
            try
            {
                image = GetImageFromFile(bin_path);
            }
            catch (Exception ex)
            {
                sw.WriteLine(ex.Message);
                return false;
            }
            ushort misr_checksum = misr_for_bytes(0, image, 0, image.Length);

            // Step 3. Get checksum of flash to check
            ushort checksum = 0;
            GetFlashChecksum(FlashFwOffset, image.Length, ref checksum);

            // Step 4. Compare flash checksum with image checksum
            if (misr_checksum != checksum)
            {
                sw.WriteLine("Checksum mismatch. (0x" + checksum.ToString("X4") + " but 0x" + misr_checksum.ToString("X4") + " expected)");
                return false;
            }
            sw.WriteLine("Checksum OK. (0x" + misr_checksum.ToString("X4") + ")");
            return true;
        }


        // Get Bridge firmware version in ascii string
        private bool GetFirmwareVersion(out string version, out BridgeMode mode)
        {
            version = string.Empty;
            mode = BridgeMode.UNKNOWN;

            // The response must echo these two bytes before any other field is trusted.
            byte[] version_command = { 0x04, 0x02 };
            device.SetReportCommand(0x81, version_command);
            if (!device.WaitCommandBusy(5000, 10))
                return false;

            byte[] ret = device.GetBufferedResponse(8);
            if (ret[0] != version_command[0] || ret[1] != version_command[1])
                return false;

            mode = (BridgeMode)ret[3];
            // The prefix is chosen from byte 7 before the reversal; an unlisted value leaves no
            // prefix. With bytes 4..7 = '5','0','1','2' the second prefix is picked and the
            // reversed text "2105" is appended to it.
            if (ret[7] == (byte)'1')
                version = "STM32v";
            else if (ret[7] == (byte)'2')
                version = "GD32v";
            else if (ret[7] == (byte)'3')
                version = "STM32L4v";

            Array.Reverse(ret, 4, 4);
            version += Encoding.ASCII.GetString(ret, 4, 4);

            if (mode == BridgeMode.BOOT)
                version += "-(Boot)";

            return true;
        }

        private bool SwitchBridgeMode(BridgeMode mode)
        {
            // Third byte is 0 for BOOT and 1 for any other requested mode.
            byte[] refer_command = { 0x04, 0xee, (byte)(mode == BridgeMode.BOOT ? 0 : 1) };
            device.SetReportCommand(0x81, refer_command);
            if (!device.WaitCommandBusy(5000, 10))
                return false;

            byte[] ret = device.GetBufferedResponse(3);
            if (ret[0] != refer_command[0] || ret[1] != refer_command[1])
                return false;

            return true;
        }

        /// <summary>
        /// Uses report 0x80 with GetCommandResponse instead of the busy-wait pattern, and a 0xff
        /// first byte means the device rejected the request.
        /// </summary>
        private bool Reboot(int polling_timeout_ms = 1500, int polling_intv_ms = 5)
        {
            byte[] command = { 0x00, 0x04, 0x05, (byte)'S', (byte)'T', (byte)'M', (byte)'3', (byte)'2', (byte)'F', (byte)'0', (byte)'C' };
            device.SetReportCommand(0x80, command);
            byte[] result = device.GetCommandResponse(1);
            if (result[0] == 0xff)
                return false;
            Thread.Sleep(100);

            // With the defaults this polls at most 300 times, 5 ms apart, on top of the 100 ms
            // pause; do-while makes at least one attempt even for a non-positive timeout.
            do
            {
                byte[] polling = { 0x00, 0x04, 0x01, (byte)'U' };
                device.SetReportCommand(0x80, polling);
                result = device.GetCommandResponse(1);
                if (result[0] != 0xff)
                {
                    byte[] fw_version1 = { 0x01 };
                    device.SetReportCommand(0x80, fw_version1);
                    byte[] fw_version = device.GetCommandResponse(7);
                    // Ready only when the 7-byte reply echoes the polling bytes 0x04, 0x01 and
                    // ends with 'U'.
                    if (fw_version[0] == polling[1] && fw_version[1] == polling[2] && fw_version[6] == (byte)'U')
                        return true;
                }
                Thread.Sleep(polling_intv_ms);
                polling_timeout_ms -= polling_intv_ms;
            } while (polling_timeout_ms > 0);

            return false;
        }

        private bool ConfigDriverVersion()
        {
            // Only the echo of the first two bytes is checked; the reply carries no other field
            // that is read.
            byte[] command = { 0x02, 0x05, (byte)'S', (byte)'T', (byte)'M', (byte)'3', (byte)'2', (byte)'F', (byte)'0', (byte)'C' };
            device.SetReportCommand(0x81, command);
            if (!device.WaitCommandBusy(5000, 10))
                return false;

            byte[] ret = device.GetBufferedResponse(3);
            if (ret[0] != command[0] || ret[1] != command[1])
                return false;

            return true;
        }

        // Get checksum of flash
        private bool GetFlashChecksum(uint address, int length, ref ushort misr)
        {
            // Layout: [0] command, [1] sub-function, [2..3] zero, [4..7] length, [8..11] address,
            // both in host byte order via BitConverter.
            byte[] command = new byte[12];
            command[0] = (byte)BridgeCommand.DATA_ACCESS;
            command[1] = 0xef;      // checksum
            BitConverter.GetBytes(length).CopyTo(command, 4);
            BitConverter.GetBytes(address).CopyTo(command, 8);
            device.SetReportCommand(0x81, command);
            if (!device.WaitCommandBusy(5000, 10))
                return false;

            byte[] ret = device.GetBufferedResponse(5);
            if (ret[0] != command[0] || ret[1] != command[1])
                return false;

            // Bytes 3..4 of the reply hold the bridge's checksum; misr is changed only on success.
            misr = BitConverter.ToUInt16(ret, 3);
            return true;
        }

        // Clear flash
        private bool EraseFlash(uint address, int length)
        {
            // Same 12-byte layout as GetFlashChecksum, differing only in the sub-function byte.
            byte[] command = new byte[12];
            command[0] = (byte)BridgeCommand.DATA_ACCESS;
            command[1] = 0xee;      // erase
            BitConverter.GetBytes(length).CopyTo(command, 4);
            BitConverter.GetBytes(address).CopyTo(command, 8);
            device.SetReportCommand(0x81, command);
            if (!device.WaitCommandBusy(5000, 10))
                return false;

            byte[] ret = device.GetBufferedResponse(3);
            if (ret[0] != command[0] || ret[1] != command[1])
                return false;

            return true;
        }

        private bool WriteFlash(uint address, byte[] buffer)
        {
            int length = buffer.Length;
            int offset = 0;

            // Splits the image into chunks: a 5000-byte image goes out as 2048, 2048 and 904
            // bytes, provided the device allows at least 2048 per block and WriteBlockTransfer
            // returns the count it sent.
            while (length > 0)
            {
                // Write buffer
                int transfer_size = device.SetBlockTransfer(0x09);      // 2K^2
                transfer_size = Math.Min(transfer_size, 2048);          // <= 2048, since bootloader buffer is 2K
                transfer_size = Math.Min(transfer_size, length);
                length -= device.WriteBlockTransfer(buffer, offset, transfer_size);

                // Calculate the checksum
                ushort misr = MelrolixDevice.misr_for_bytes(0, buffer, offset, transfer_size);

                // Ask bridge program flash
                byte[] command = new byte[8];
                // 8-byte request: [0..3] target address, [4..5] chunk size, [6..7] chunk checksum;
                // the bridge replies with the checksum it read back from flash.
                BitConverter.GetBytes(address + offset).CopyTo(command, 0);
                BitConverter.GetBytes((ushort)transfer_size).CopyTo(command, 4);
                BitConverter.GetBytes(misr).CopyTo(command, 6);
                device.SetReportCommand(0x82, command);
                if (!device.WaitCommandBusy(5000, 10))
                    return false;

                byte[] ret = device.GetBufferedResponse(2);
                ushort flash_csum = BitConverter.ToUInt16(ret, 0);
                // One mismatched chunk stops the whole write; chunks already written stay in
                // flash.
                if (misr != flash_csum)
                    return false;

                offset += transfer_size;
            }

            return true;
        }

        // Get firmware binary image for flash programming
        internal byte[] GetImageFromFile(string filename)
        {
            filename = filename.Trim();
            // Empty files and files over 0x9800 = 38912 bytes are rejected with an exception,
            // which both callers catch and log.
            byte[] image = File.ReadAllBytes(filename);
            if (image.Length == 0 || image.Length > FlashFwSection)
                throw new Exception("Bridge firmware size shall be less than 38kB.");
            return image;
        }

        /// <summary>
        /// Folds size bytes from start through MelrolixDevice.misr starting at current_value, so a
        /// size of 0 returns current_value unchanged and results can be chained across calls.
        /// Starting from 0 over the whole image gives the value compared with the bridge's flash
        /// checksum.
        /// </summary>
        public static ushort misr_for_bytes(ushort current_value, byte[] bytes, int start, int size)
        {
            ushort value = current_value;
            for (int i = 0; i < size; i++)
                value = MelrolixDevice.misr(value, bytes[start + i]);
            return value;
        }
    }
}
