using System;
using System.Runtime.InteropServices;
using App.Merging;
using App.Sweep;

namespace App.Test
{
    class DataBlockCommand : DeviceContext
    {
        public DataBlockCommand(uint number = 0u, int offset = 0) : base("0025", number, offset) { }


        public override DeviceContext Clone()
        {
            // Returns a default command: number 0, offset 0, and no buffer content from this
            // instance.
            return new DataBlockCommand();
        }

        public override bool Parse(byte[] thisTxData)
        {
            MeasureHeader header;
            StructMarshaller.ByteArr2Structure<MeasureHeader>(thisTxData, 0, out header);
            // The header's Length field gives the payload size that follows the header.
            CmdBufferLength = header.Length;

            return Parse(thisTxData, Marshal.SizeOf(typeof(MeasureHeader)));
        }

        /// <summary>
        /// The header carries the checksum at bytes 0–3, the length at 4–7, the protocol number at
        /// 8–11 and zero at 12–15. CommandBuffer must not be longer than CmdBufferLength.
        /// </summary>
        public override byte[] Serialize(UInt32 ProtocolNumber)
        {
            int headerLength = Marshal.SizeOf(typeof(MeasureHeader));
            byte[] rtn = new byte[headerLength + CmdBufferLength];
            byte[] thisbuff = CommandBuffer;
            System.Buffer.BlockCopy(thisbuff, 0, rtn, headerLength, thisbuff.Length);
            BitConverter.GetBytes((uint)CmdBufferLength).CopyTo(rtn, 4);
            BitConverter.GetBytes(ProtocolNumber).CopyTo(rtn, 8);
            BitConverter.GetBytes(0x00000000).CopyTo(rtn, 12);
            // Written last because the checksum covers everything from byte 4 onward. Example: a
            // 16-byte header and 8 payload bytes give a 24-byte packet checksummed over 20 bytes.
            BitConverter.GetBytes((uint)C.Checksum.GenerateUInt32(0, rtn, 4, rtn.Length - 4)).CopyTo(rtn, 0);

            return rtn;
        }
    }
}
