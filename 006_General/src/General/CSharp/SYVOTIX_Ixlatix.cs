using System;
using System.Linq;
using System.Text;

namespace General.CSharp
{
    /// <summary>
    /// Parses one binary IXLATIX frame per call and builds the reply frame, or returns null when no
    /// reply is due. DispMsg always holds a status text for the last frame handled.
    /// Frame: FF FF FF FF, length of the whole frame, 00, command 0x20, sub-command, data,
    /// CRC-8 (Dallas/Maxim) of the bytes from the length up to the data, 5A.
    /// </summary>
    internal class SYVOTIX_Ixlatix
    {
        internal enum ScSubCmd : byte { SC_SUB_CMD_NONE = 0x00, SC_SUB_CMD_QR_CODE = 0x01, SC_SUB_CMD_ON = 0x03, SC_SUB_CMD_OFF = 0x11, SC_SUB_CMD_CLOSE = 0x13 }

        private const byte SC_CMD = 0x20, FRAME_END = 0x5A, FRAME_MIN = 10;

        internal string Name1 = "", Name2 = "", DispMsg = "", ProtocolVer = "", Id1 = "";
        /// <summary>
        /// The station status (e.g. the last test result) sent back after the ack byte.
        /// </summary>
        internal string status = "";
        internal ScSubCmd CmdType = ScSubCmd.SC_SUB_CMD_NONE;

        //-----SYVOTIX_Ixlatix Flags
        internal bool MainFormRdy = false;
        internal bool MainFormRun = false;
        internal bool MainFormRst = false;
        internal bool MainFormClose = false;
        internal int SyvotixAckNgCnt = 0;

        private static byte Crc8(byte[] data, int start, int count)
        {
            byte crc = 0;
            for (int i = start; i < start + count; i++)
            {
                crc ^= data[i];
                for (int b = 0; b < 8; b++)
                    crc = (byte)(((crc & 0x01) != 0) ? (crc >> 1) ^ 0x8C : crc >> 1);
            }
            return crc;
        }

        private static byte[] Frame(byte station, byte cmd, byte sub, byte[] payload)
        {
            byte[] f = new byte[FRAME_MIN + payload.Length];
            f[0] = f[1] = f[2] = f[3] = 0xFF;
            f[4] = (byte)f.Length; f[5] = station; f[6] = cmd; f[7] = sub;
            Array.Copy(payload, 0, f, 8, payload.Length);
            f[f.Length - 2] = Crc8(f, 4, f.Length - 6);
            f[f.Length - 1] = FRAME_END;
            return f;
        }

        //-----External API
        internal byte[] ClientResps(byte[] data)
        {
            // The receive buffer is larger than the frame, so the length byte says where it ends.
            int len = (data != null && data.Length >= FRAME_MIN) ? data[4] : 0;
            if (len < FRAME_MIN || len > data.Length || data.Take(4).Any(b => b != 0xFF) || data[len - 1] != FRAME_END
                || data[len - 2] != Crc8(data, 4, len - 6))
            { DispMsg = "Frame Error"; return null; }
            if (data[6] != SC_CMD || !Enum.IsDefined(typeof(ScSubCmd), data[7]))
            { DispMsg = "Command Error"; return null; }
            CmdType = (ScSubCmd)data[7];
            byte ack = 0;
            switch (CmdType)
            {
                case ScSubCmd.SC_SUB_CMD_QR_CODE:
                    DispMsg = "Server send ID";
                    Id1 = Encoding.ASCII.GetString(data, 8, len - FRAME_MIN).Trim('\0', ' ');
                    break;
                case ScSubCmd.SC_SUB_CMD_ON:
                    DispMsg = "Server REQ ON";
                    // A run is accepted only when the main form is ready; otherwise the reply carries NG.
                    if (MainFormRdy) MainFormRun = true;
                    else ack = 1;
                    break;
                case ScSubCmd.SC_SUB_CMD_OFF: DispMsg = "Server REQ OFF"; MainFormRst = true; break;
                case ScSubCmd.SC_SUB_CMD_CLOSE: DispMsg = "Server REQ CLOSE"; MainFormClose = true; break;
                default: DispMsg = "Command Error"; return null;
            }
            byte[] payload = new[] { ack }.Concat(Encoding.ASCII.GetBytes(status ?? "")).ToArray();
            return Frame(data[5], SC_CMD, data[7], payload);
        }
    }
}
