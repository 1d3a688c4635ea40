/*
 * A PacketBase packet built in one of two ways: from received bytes, which fills the entry list,
 * or from header values, which fills the payload. Each constructor sets only its own field, so the
 * other stays null. Update therefore succeeds only on a packet made by the second constructor.
 */
using System;
using System.Collections.Generic;
using CheckFramework;
using Control;

namespace DeviceAccess
{
    /// <summary>
    /// MpLib에서 사용하는 명령 구조.
    /// </summary>
    class ResponsePacket : PacketBase
    {
        #region [ Property ]

        protected List<PacketEntry> entries;
        protected Byte[] payload;

        /// <summary>
        /// 패킷 구조체.
        /// </summary>
        public Byte[] Payload()
        {
            return this.payload;
        }
        /// <summary>
        /// 파라미터 옵션 리스트.
        /// </summary>
        public List<PacketEntry> Entries()
        {
            return this.entries;
        }

        #endregion

        #region [ Contructor ]

        public ResponsePacket(Byte[] r)
        {
            this.entries = base.A (r);
        }
        public ResponsePacket(UInt32 r, UInt32 t, UInt32 u, ChannelAddress aa, ChannelAddress ab)
        {
            payload = base.A (r, t, u, aa, ab, 0, 0, 0);
        }

        #endregion

        #region [ Public Method ]

        /// <summary>
        /// 지정한 파라미터 리스트로 명령을 생성.
        /// </summary>
        public Boolean Update (UInt32 r, UInt32 t, ChannelAddress u, UInt32 aa, global::Hardware.Layouts.PacketSettings ab)
        {
            if (this.payload != null)
            {
                // base.A may return null; in that case payload becomes null, and every later
                // Update call also returns false.
                this.payload = base.A (this.payload, r, t, u, aa, ab);
                if (this.payload != null) { return true; }
            }
            return false;
        }

        #endregion

        #region [ Internal method ]

        internal override bool IsValidHeader (PacketBase.PacketHeader r)
        {
            // The two masks combine to 0xF0000000, so this requires the top four bits of b to be
            // 0x4. For example, 0x4ABCDEF0 passes and 0x5ABCDEF0 fails.
            if ((r.b & 0xff000000 & 0xf0000000) != 0x40000000u)
            {// command packet 이 아닌 경우.
                return false;
            }

            // Only the top byte of C is checked: 0x00 and 0x35 are accepted, and anything else is
            // rejected.
            switch (r.C & 0xff000000)
            {
                case 0x00000000: // Lib_Ping
                case 0x35000000: // Lib_Connect
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Keeps the low 16 bits of r and the low 8 bits of t. For example, r = 0x1234 and t = 0x05
        /// give 0x35051234.
        /// </summary>
        internal override uint BuildHeader (uint r, uint t)
        {
            return 0x35000000u | (r & 0x0000ffff) | ((t << 16) & 0x00ff0000);
        }

        internal override uint DefaultHeader()
        {
            return (uint) PacketKind.None;
        }

        #endregion

        internal enum PacketKind : uint
        {
            None = 0x00000000,
            Signature = 0x59564352,
        }
    }
}
