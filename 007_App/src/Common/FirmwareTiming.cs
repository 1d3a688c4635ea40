/*
 * Decodes packed uint values into pen timing records and formats them as text.
 * PenTimings.FromRegisters hands each of ten SyncRegisters timing values to one of PenTiming's two
 * decoders. PenAdcDelays splits two further values into ten small delays. Every decoded number
 * comes from a call to Capture.BitField.A with a pair of integer arguments.
 */
using Capture;
using CheckFramework;
using Datasets;

namespace Common
{
    internal struct PenTiming
    {
        public ushort SampleCount;
        public byte LoopCount;
        public byte InitTime;
        public byte ResetTime;
        /// <summary>
        /// Starts from default(PenTiming) and fills all four fields from BitField.A on value, using
        /// the argument pairs (20, 12), (16, 4), (8, 6) and (0, 7).
        /// </summary>
        public static PenTiming DecodeWide(uint value)
        {
            PenTiming timing;
            timing = default(PenTiming);
            timing.SampleCount = (ushort)global::Capture.BitField.A(value, 20, 12);
            timing.LoopCount = (byte)global::Capture.BitField.A(value, 16, 4);
            timing.InitTime = (byte)global::Capture.BitField.A(value, 8, 6);
            timing.ResetTime = (byte)global::Capture.BitField.A(value, 0, 7);
            return timing;
        }
        /// <summary>
        /// Differs from DecodeWide only in the pairs for SampleCount, (19, 13) instead of (20, 12),
        /// and LoopCount, (15, 4) instead of (16, 4). Picking the wrong decoder therefore changes
        /// just those two fields.
        /// </summary>
        public static PenTiming DecodeNarrow(uint value)
        {
            PenTiming timing;
            timing = default(PenTiming);
            timing.SampleCount = (ushort)global::Capture.BitField.A(value, 19, 13);
            timing.LoopCount = (byte)global::Capture.BitField.A(value, 15, 4);
            timing.InitTime = (byte)global::Capture.BitField.A(value, 8, 6);
            timing.ResetTime = (byte)global::Capture.BitField.A(value, 0, 7);
            return timing;
        }
        /// <summary>
        /// The "+1" after SampleCount is literal text, not arithmetic. InitTime is shown as
        /// (InitTime + 1) * 32 ticks and ResetTime as (ResetTime + 1) * 64 ticks, each converted by
        /// ToMicroseconds. For example, InitTime 2 gives 96 ticks, which is 2 usec, and ResetTime 5
        /// gives 384 ticks, which is 8 usec.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Sample count = {0}+1, loops = {1}, init = {2}({3} usec), reset = {4}({5} usec)", new object[]{this.SampleCount, this.LoopCount, this.InitTime, SyncReport.ToMicroseconds((uint)(((this.InitTime + 1) * 32))), this.ResetTime, SyncReport.ToMicroseconds((uint)(((this.ResetTime + 1) * 64)))});
        }
    }
}
namespace Common
{
    internal struct PenTimings
    {
        public PenTiming DiscPenTiming;
        public PenTiming ConfPenTiming;
        public PenTiming MdChkPenTiming;
        public PenTiming Sync1p5BcPenTiming;
        public PenTiming Sync1p5PressPenTiming;
        public PenTiming Sync2p0BcPenTiming;
        public PenTiming Sync2p0RsrvPenTiming;
        public PenTiming Sync2p0PtPenTiming;
        public PenTiming Sync2p0PressPenTiming;
        public PenTiming Sync2p0HfbcPenTiming;
        /// <summary>
        /// Uses DecodeNarrow only for ConfPenTimingRegister and DecodeWide for the other nine
        /// values, so a new timing field must choose its decoder explicitly.
        /// </summary>
        public static PenTimings FromRegisters(SyncRegisters registers)
        {
            return new PenTimings{DiscPenTiming = PenTiming.DecodeWide(registers.DiscPenTimingRegister), ConfPenTiming = PenTiming.DecodeNarrow(registers.ConfPenTimingRegister), MdChkPenTiming = PenTiming.DecodeWide(registers.MdChkPenTimingRegister), Sync1p5BcPenTiming = PenTiming.DecodeWide(registers.Sync1p5BcPenTimingRegister), Sync1p5PressPenTiming = PenTiming.DecodeWide(registers.Sync1p5PressPenTimingRegister), Sync2p0BcPenTiming = PenTiming.DecodeWide(registers.Sync2p0BcPenTimingRegister), Sync2p0RsrvPenTiming = PenTiming.DecodeWide(registers.Sync2p0RsrvPenTimingRegister), Sync2p0PtPenTiming = PenTiming.DecodeWide(registers.Sync2p0PtPenTimingRegister), Sync2p0PressPenTiming = PenTiming.DecodeWide(registers.Sync2p0PressPenTimingRegister), Sync2p0HfbcPenTiming = PenTiming.DecodeWide(registers.Sync2p0HfbcPenTimingRegister)};
        }
    }
}
namespace Common
{
    internal struct PenAdcDelays
    {
        public byte DiscoveryMode;
        public byte ConfirmMode;
        public byte ModeCheck;
        public byte Pen1p5Beacon;
        public byte Pen1p5Pressure;
        public byte Pen2p0Beacon;
        public byte Pen2p0Reserved;
        public byte Pen2p0Pt;
        public byte Pen2p0Hfbc;
        public byte Pen2p0Pressure;
        /// <summary>
        /// Takes eight delays from low with the pairs (0, 3) through (28, 3), stepping the first
        /// argument by 4. It takes the last two from high with (0, 3) and (4, 3).
        /// </summary>
        public static PenAdcDelays FromAdcRegisters(uint low, uint high)
        {
            return new PenAdcDelays{DiscoveryMode = (byte)global::Capture.BitField.A(low, 0, 3), ConfirmMode = (byte)global::Capture.BitField.A(low, 4, 3), ModeCheck = (byte)global::Capture.BitField.A(low, 8, 3), Pen1p5Beacon = (byte)global::Capture.BitField.A(low, 12, 3), Pen1p5Pressure = (byte)global::Capture.BitField.A(low, 16, 3), Pen2p0Beacon = (byte)global::Capture.BitField.A(low, 20, 3), Pen2p0Reserved = (byte)global::Capture.BitField.A(low, 24, 3), Pen2p0Pt = (byte)global::Capture.BitField.A(low, 28, 3), Pen2p0Hfbc = (byte)global::Capture.BitField.A(high, 0, 3), Pen2p0Pressure = (byte)global::Capture.BitField.A(high, 4, 3)};
        }
    }
}
