/*
 * Binds a configuration record to seven named parameter links: four integer log values and three
 * output flags for swapping and flipping axes. "0031" is passed to the base. Parse takes the
 * version from the first four bytes and loads parameters from byte 16. It binds the links only
 * when that load succeeds, so the value accessors have nothing to act on until Parse or
 * LoadLogSettings has run. Each accessor tolerates a missing link: getters yield 0 or false and
 * setters do nothing.
 */
using App.Merging;
using App.ParameterLinks;
using DeviceAccess;

namespace ConfigFiles
{
    internal class LogSettings : DeviceContext
    {
        /// <summary>
        /// Each stays null until LoadLogSettings binds a parameter to it.
        /// </summary>
        ParameterLink logX1, logXN, logY1, logYN, outSwapXY, outFlipX, outFlipY;

        public LogSettings(uint version = 0, int slot = 0) : base("0031", version, slot) { }

        /// <summary>
        /// Returns a new instance with version and slot 0; nothing from this one is carried over.
        /// </summary>
        public override DeviceContext CreateNew() => new LogSettings();

        public override bool Parse(byte[] data)
        {
            var reader = new ByteReader(data, 0);
            // The version is set from bytes 0–3 even when the parameter load below fails.
            SetVersion((uint)reader.ReadInt32());
            // Parameters start at byte 16. A false result skips binding and leaves the current
            // links as they were.
            if (this.LoadParameters(data, 16))
            {
                LoadLogSettings();
                return true;
            }
            return false;
        }

        public override byte[] Pack(uint value)
        {
            byte[] content = GetData();
            return DataPacker.Pack(value, 0, content);
        }

        /// <summary>
        /// A lookup that returns null or something other than a ParameterLink leaves that field
        /// null through the as cast. The accessors then read it as 0 or false.
        /// </summary>
        public void LoadLogSettings()
        {
            SetLogY1(FindParameter("LOG_X1", false) as ParameterLink);
            SetLogYN(FindParameter("LOG_XN", false) as ParameterLink);
            SetLogX1(FindParameter("LOG_Y1", false) as ParameterLink);
            SetLogXN(FindParameter("LOG_YN", false) as ParameterLink);
            SetOutSwapXY(FindParameter("OUT_SWAP_XY", false) as ParameterLink);
            SetOutFlipX(FindParameter("OUT_FLIP_X", false) as ParameterLink);
            SetOutFlipY(FindParameter("OUT_FLIP_Y", false) as ParameterLink);
        }

        protected ParameterLink GetLogX1() => logX1;

        private void SetLogX1(ParameterLink link) => logX1 = link;

        protected ParameterLink GetLogXN() => logXN;

        private void SetLogXN(ParameterLink link) => logXN = link;

        protected ParameterLink GetLogY1() => logY1;

        private void SetLogY1(ParameterLink link) => logY1 = link;

        protected ParameterLink GetLogYN() => logYN;

        private void SetLogYN(ParameterLink link) => logYN = link;

        /// <summary>
        /// The long value is cast to int, so only its low 32 bits survive; a missing link reads as
        /// 0.
        /// </summary>
        public int GetLogX1Value() => (int)(GetLogX1()?.GetValue() ?? 0L);

        public void SetLogX1Value(int value) => GetLogX1()?.SetValue(value);

        public int GetLogXNValue() => (int)(GetLogXN()?.GetValue() ?? 0L);

        public void SetLogXNValue(int value) => GetLogXN()?.SetValue(value);

        public int GetLogY1Value() => (int)(GetLogY1()?.GetValue() ?? 0L);

        public void SetLogY1Value(int value) => GetLogY1()?.SetValue(value);

        public int GetLogYNValue() => (int)(GetLogYN()?.GetValue() ?? 0L);

        public void SetLogYNValue(int value) => GetLogYN()?.SetValue(value);

        protected ParameterLink GetOutSwapXY() => outSwapXY;

        private void SetOutSwapXY(ParameterLink link) => outSwapXY = link;

        protected ParameterLink GetOutFlipX() => outFlipX;

        private void SetOutFlipX(ParameterLink link) => outFlipX = link;

        protected ParameterLink GetOutFlipY() => outFlipY;

        private void SetOutFlipY(ParameterLink link) => outFlipY = link;

        /// <summary>
        /// Any nonzero stored value reads as true; the setter writes exactly 1 or 0.
        /// </summary>
        public bool GetOutSwapXYValue() => (GetOutSwapXY()?.GetValue() ?? 0) != 0;

        public void SetOutSwapXYValue(bool value) => GetOutSwapXY()?.SetValue(value ? 1 : 0);

        public bool GetOutFlipXValue() => (GetOutFlipX()?.GetValue() ?? 0) != 0;

        public void SetOutFlipXValue(bool value) => GetOutFlipX()?.SetValue(value ? 1 : 0);

        public bool GetOutFlipYValue() => (GetOutFlipY()?.GetValue() ?? 0) != 0;

        public void SetOutFlipYValue(bool value) => GetOutFlipY()?.SetValue(value ? 1 : 0);
    }
}
