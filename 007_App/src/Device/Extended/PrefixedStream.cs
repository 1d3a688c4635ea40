/*
 * Adapts a device bridge so each outgoing Send or Transfer buffer gains one leading prefix byte,
 * while Read and Write pass through unchanged. The constructor picks that byte once, from the
 * chip's pattern version when the bridge exposes one, and otherwise uses 0.
 */
using System;
using CheckFramework;
using Checks2;

namespace Device.Extended
{
    class PrefixedStream : TransportAdapter
    {
        private byte prefix;
        public PrefixedStream(IDeviceBridge e, byte n = 255) : base(e, n)
        {
            bool n1 = false;
            ushort u = 0;
            VersionInfo Version_ = default(VersionInfo);
            if (bridge is SrvChip vv)
            {
                if (vv.HasPatternVersion() && vv.TryGetPatternVersion(out Version_))
                {
                    u = vv.RomConfig().WeakProgramBitmask;
                    n1 = true;
                }
            }
            else if (bridge is IChildFlashChip ll)
            {
                if (ll.HasPatternVersion() && ll.TryGetPatternVersion(out Version_))
                {
                    u = ll.RomConfig().WeakProgramBitmask;
                    n1 = true;
                }
            }
            // Takes the first value from 128 upward that differs from the bitmask and all five
            // version fields. With only six values excluded, the loop always breaks by 134; for
            // example, if 128 and 129 are taken, the prefix is 130.
            if (n1)
            {
                int _i = 128;
                for (; _i <= 255; _i++)
                {
                    if (_i != u
                    && _i != Version_.SSID
                    && _i != Version_.SRBD
                    && _i != Version_.Asic_major
                    && _i != Version_.PMBP
                    && _i != Version_.Asic_minor
                    )
                    {
                        break;
                    }
                }
                prefix = (byte)_i;
                return;
            }
            prefix = 0;
        }
        public override bool Read(Array r, int e, int n)
        {
            return base.Read(r, e, n);
        }
        public override bool Write(Array r, int e, int n)
        {
            return base.Write(r, e, n);
        }
        /// <summary>
        /// Copies n bytes starting at byte offset e into a buffer one byte longer, puts the prefix
        /// at index 0 and sends all n + 1 bytes.
        /// </summary>
        public override bool Send(Array r, int e, int n)
        {
            byte[] _aa = new byte[n + 1];
            Buffer.BlockCopy(r, e, (Array)_aa, 1, n);
            _aa[0] = prefix;
            return base.Send((Array)_aa, 0, _aa.Length);
        }
        /// <summary>
        /// Prefixes the whole of r regardless of n and a, which are passed on unchanged.
        /// </summary>
        public override bool Transfer(Array r, Array e, int n, int a)
        {
            byte[] bb = new byte[r.Length + 1];
            Buffer.BlockCopy(r, 0, (Array)bb, 1, r.Length);
            bb[0] = prefix;
            return base.Transfer((Array)bb, e, n, a);
        }
    }
}
