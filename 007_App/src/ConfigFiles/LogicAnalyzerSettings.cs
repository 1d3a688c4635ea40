/*
 * Exposes axis-related settings of a device configuration record of type "0032" as typed getters
 * and setters. Deserialize loads the record and then binds seven named value slots. The accessors
 * read and write through those slots, returning 0 or false and ignoring writes when a slot is
 * absent or not yet bound. Serialize turns the current values back into bytes for a given version.
 */
using App.Merging;
using App.ParameterLinks;
using Flash;
using System;

namespace ConfigFiles
{
    class LogicAnalyzerSettings : DeviceContext
    {
        #region Field

        ValueSlot LOG_X1;
        ValueSlot LOG_XN;
        ValueSlot LOG_Y1;
        ValueSlot LOG_YN;
        ValueSlot OUT_SWAP_XY;
        ValueSlot OUT_FLIP_X;
        ValueSlot OUT_FLIP_Y;

        protected ValueSlot GetLogX1Pin() { return LOG_X1; }
        protected ValueSlot GetLogXnPin() { return LOG_XN; }
        protected ValueSlot GetLogY1Pin() { return LOG_Y1; }
        protected ValueSlot GetLogYnPin() { return LOG_YN; }

        #endregion

        #region Property

        public int GetLogX1Value() { return (int)(GetLogX1Pin()?.value ?? 0); }
        public void SetLogX1Value(int value) { GetLogX1Pin()?.Set(value); }
        public int GetLogXnValue() { return (int)(GetLogXnPin()?.value ?? 0); }
        public void SetLogXnValue(int value) { GetLogXnPin()?.Set(value); }
        public int GetLogY1Value() { return (int)(GetLogY1Pin()?.value ?? 0); }
        public void SetLogY1Value(int value) { GetLogY1Pin()?.Set(value); }
        public int GetLogYnValue() { return (int)(GetLogYnPin()?.value ?? 0); }
        public void SetLogYnValue(int value) { GetLogYnPin()?.Set(value); }

        protected ValueSlot GetSwapXyPin() { return OUT_SWAP_XY; }
        protected ValueSlot GetFlipXPin() { return OUT_FLIP_X; }
        protected ValueSlot GetFlipYPin() { return OUT_FLIP_Y; }

        public bool IsSwapXyEnabled() { return (GetSwapXyPin()?.value ?? 0) != 0; }
        /// <summary>
        /// Writes only 1 or 0, while reading treats any nonzero stored value as true.
        /// </summary>
        public void SetSwapXyEnabled(bool value) { GetSwapXyPin()?.Set(value ? (long)1 : 0); }
        public bool IsFlipXEnabled() { return (GetFlipXPin()?.value ?? 0) != 0; }
        public void SetFlipXEnabled(bool value) { GetFlipXPin()?.Set(value ? (long)1 : 0); }
        public bool IsFlipYEnabled() { return (GetFlipYPin()?.value ?? 0) != 0; }
        public void SetFlipYEnabled(bool value) { GetFlipYPin()?.Set(value ? (long)1 : 0); }

        #endregion

        /// <summary>
        /// Both parameters default to 0, which CreateEmpty relies on to make a blank instance of
        /// the same type.
        /// </summary>
        public LogicAnalyzerSettings(uint typeFlag = 0, int headerLength = 0) : base("0032", typeFlag, headerLength)
        {
        }

        public override DeviceContext CreateEmpty()
        {
            return new LogicAnalyzerSettings();
        }

        public override bool Deserialize(byte[] buffer)
        {
            R br = new R(buffer, 0);
            // NewVersion gets the value ReadInt32 returns at offset 0, and Load then parses from
            // offset 16. Slots are bound only after a successful load, so after a failure the
            // accessors keep returning defaults.
            base.NewVersion((uint)br.ReadInt32());

            if (this.Load(buffer, 16))
            {
                BindNamedPins();

                return true;
            }

            return false;
        }
        public override byte[] Serialize(uint ver)
        {
            byte[] bytes = base.ToBytes();
            return r.Clone(ver, 0, bytes);
        }
        public override byte[] SerializeRange(uint ver, uint carryOn)
        {
            throw new NotSupportedException();
        }

        public void BindNamedPins()
        {
            // Get is called with false and each result is cast with as, so a missing name or a
            // slot of another type leaves the field null instead of throwing.
            LOG_Y1 = this.Get("LOG_X1", false) as ValueSlot;
            LOG_YN = this.Get("LOG_XN", false) as ValueSlot;
            LOG_X1 = this.Get("LOG_Y1", false) as ValueSlot;
            LOG_XN = this.Get("LOG_YN", false) as ValueSlot;
            OUT_SWAP_XY = this.Get("OUT_SWAP_XY", false) as ValueSlot;
            OUT_FLIP_X = this.Get("OUT_FLIP_X", false) as ValueSlot;
            OUT_FLIP_Y = this.Get("OUT_FLIP_Y", false) as ValueSlot;
        }
    }
}
