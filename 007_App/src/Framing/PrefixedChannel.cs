/*
 * Prefixes every outgoing frame with a one-byte marker chosen at construction. When the host is a
 * Catalog.o or Catalog.O and yields factory chip ID data, the marker is the lowest value from 0x80
 * upward that differs from ftn and from the five ParameterSet values; otherwise it is 0. Incoming
 * data passes through unchanged.
 */
using ConfigFiles;
using Firmware;
using System;

namespace Framing
{
    class PrefixedChannel : FramedBase
    {
        byte marker;

        public PrefixedChannel(IControlHost rom, byte sig = 0xFF) : base(rom, sig)
        {
            bool foundMarker = false;
            ushort ftn = 0;

            ParameterSet sh = new ParameterSet();
            if (base.m_rom is Catalog.o)
            {
                Catalog.o p = this.m_rom as Catalog.o;
                if (p.K() && p.TryGetFactoryChipIdInfo(out sh))
                {
                    ftn = p.Q().W;

                    foundMarker = true;
                }
            }
            else if (base.m_rom is Catalog.O)
            {
                Catalog.O pb = this.m_rom as Catalog.O;
                if (pb.K() && pb.TryGetFactoryChipIdInfo(out sh))
                {
                    ftn = pb.Q().W;

                    foundMarker = true;
                }
            }

            if (foundMarker)
            {
                // For example, if ftn is 0x80 and sh.W is 0x81 while the rest lie elsewhere, the
                // loop stops at 0x82. If every value up to 0xFF is taken, the loop ends at 0x100,
                // which the byte cast below turns into 0.
                int tg = 0x80;
                for (; tg <= 0xFF; tg++)
                {
                    if (tg != ftn)
                    {
                        if (tg != sh.W)
                        {
                            if (tg != sh.X)
                            {
                                if (tg != sh.V)
                                {
                                    if (tg != sh.U)
                                    {
                                        if (tg != sh.T)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                this.marker = (byte)tg;
            }
            else
            {
                this.marker = 0;
            }
        }

        public override bool ReceiveBytes(Array buffer, int offset, int length)
        {
            // Forwards without change; no marker is removed from incoming data.
            return base.ReceiveBytes(buffer, offset, length);
        }
        public override bool ReceiveBytesChecked(Array buffer, int offset, int length)
        {
            return base.ReceiveBytesChecked(buffer, offset, length);
        }

        public override bool SendWithHeaderCopy(Array src, Array dest, int srcIdx, int destIdx)
        {
            // The payload is shifted by one byte to make room for the marker, so the frame is one
            // byte longer than src. The whole of src is copied regardless of srcIdx, which is
            // passed on to the base unchanged.
            byte[] buffer1 = new byte[src.Length + 1];
            Buffer.BlockCopy(src, 0, buffer1, 1, src.Length);
            buffer1[0] = this.marker;

            return base.SendWithHeaderCopy(buffer1, dest, srcIdx, destIdx);
        }

        public override bool SendWithHeader(Array buffer, int offset, int length)
        {
            // Only length bytes from offset are copied behind the marker, and the new buffer is
            // sent from index 0 with length + 1 bytes.
            byte[] bufU = new byte[length + 1];
            Buffer.BlockCopy(buffer, offset, bufU, 1, length);
            bufU[0] = this.marker;

            return base.SendWithHeader(bufU, 0, bufU.Length);
        }
    }
}
