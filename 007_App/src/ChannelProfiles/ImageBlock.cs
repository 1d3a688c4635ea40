using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Control;
using App.FlashImage;
using Capture;

namespace ChannelProfiles
{
    class ImageBlock : ConfigStore
    {
        public ImageBlock(uint _id = 0, int _Checksum = 0) : base("0025", _id, _Checksum)
        {
        }
        public override ConfigStore CreateNew()
        {
            return new ImageBlock();
        }

        public override bool Parse(byte[] pbuf)
        {
            SampleRecord header;
            BufferHelper.ReadStruct<SampleRecord>(pbuf, 0, out header);

            SetDataLength(header.Timestamp);
            return LoadData(pbuf, Marshal.SizeOf(typeof(SampleRecord)));
        }

        //initialize and return CmdBuf
        public override byte[] Serialize(UInt32 mode)
        {
            // Layout: checksum at 0, data length at 4, mode at 8, and 12 is zeroed; the data
            // follows the header.
            int headerSize = Marshal.SizeOf(typeof(SampleRecord));

            byte[] CmdBuf = new byte[headerSize + GetDataLength()];

            byte[] tpbuf = GetData();
            // Fails if GetData returns more bytes than GetDataLength reports.
            System.Buffer.BlockCopy(tpbuf, 0, CmdBuf, headerSize, tpbuf.Length);
            BitConverter.GetBytes((UInt32)GetDataLength()).CopyTo(CmdBuf, 4);   //data length
            BitConverter.GetBytes(mode).CopyTo(CmdBuf, 8);          //mode
            // Must be zeroed before the checksum, which covers this field.
            BitConverter.GetBytes((UInt32)0).CopyTo(CmdBuf, 12);    //Check sum at later
            // Runs last and covers every byte after the first four, header included; a 16-byte
            // header with 100 data bytes sums 112 bytes.
            BitConverter.GetBytes((UInt32)Checksum.Compute(0, CmdBuf, 4, (CmdBuf.Length - 4))).CopyTo(CmdBuf, 0); //Check sum

            return CmdBuf;
        }
    }
}
