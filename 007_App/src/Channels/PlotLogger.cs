/*
 * Wraps a configuration record of type code "0031" whose seven setting nodes (four log range
 * values and three orientation flags) are looked up by label after parsing, then read or written
 * through typed accessors. Parse fills the base store and, on success, calls ApplyLogLabels to
 * cache the node references. Until that has happened every node field is null, so value getters
 * return 0 or false and setters do nothing. Serialize hands the base store's bytes to an external
 * packer together with the target address.
 */
namespace Channels
{
    internal class PlotLogger : global::Control.ConfigStore
    {
        protected CheckFramework.ConfigNode GetLogX1()
        {
            return logX1;
        }
        private void SetLogX1(CheckFramework.ConfigNode node)
        {
            logX1 = node;
        }
        protected CheckFramework.ConfigNode GetLogXN()
        {
            return logXN;
        }
        private void SetLogXN(CheckFramework.ConfigNode node)
        {
            logXN = node;
        }
        protected CheckFramework.ConfigNode GetLogY1()
        {
            return logY1;
        }
        private void SetLogY1(CheckFramework.ConfigNode node)
        {
            logY1 = node;
        }
        protected CheckFramework.ConfigNode GetLogYN()
        {
            return logYN;
        }
        private void SetLogYN(CheckFramework.ConfigNode node)
        {
            logYN = node;
        }
        /// <summary>
        /// A missing node reads as 0. The long from b() is cast to int with no range check, so a
        /// stored value outside the int range is truncated.
        /// </summary>
        public int GetLogX1Value()
        {
            return (int)((this.GetLogX1()?.b()).GetValueOrDefault());
        }
        /// <summary>
        /// Widens to long before writing. With no cached node the call is skipped without any
        /// error.
        /// </summary>
        public void SetLogX1Value(int value)
        {
            this.GetLogX1()?.A((long)value);
        }
        public int GetLogXNValue()
        {
            return (int)((this.GetLogXN()?.b()).GetValueOrDefault());
        }
        public void SetLogXNValue(int value)
        {
            this.GetLogXN()?.A((long)value);
        }
        public int GetLogY1Value()
        {
            return (int)((this.GetLogY1()?.b()).GetValueOrDefault());
        }
        public void SetLogY1Value(int value)
        {
            this.GetLogY1()?.A((long)value);
        }
        public int GetLogYNValue()
        {
            return (int)((this.GetLogYN()?.b()).GetValueOrDefault());
        }
        public void SetLogYNValue(int value)
        {
            this.GetLogYN()?.A((long)value);
        }
        protected CheckFramework.ConfigNode GetSwapXY()
        {
            return swapXY;
        }
        private void SetSwapXY(CheckFramework.ConfigNode node)
        {
            swapXY = node;
        }
        protected CheckFramework.ConfigNode GetFlipX()
        {
            return flipX;
        }
        private void SetFlipX(CheckFramework.ConfigNode node)
        {
            flipX = node;
        }
        protected CheckFramework.ConfigNode GetFlipY()
        {
            return flipY;
        }
        private void SetFlipY(CheckFramework.ConfigNode node)
        {
            flipY = node;
        }
        /// <summary>
        /// Any nonzero stored value counts as set, and a missing node reads as false.
        /// </summary>
        public bool GetSwapXYFlag()
        {
            return (this.GetSwapXY()?.b() ?? 0L) != 0;
        }
        /// <summary>
        /// Stores the flag as 1 or 0, so GetSwapXYFlag reads back the same value.
        /// </summary>
        public void SetSwapXYFlag(bool boolean)
        {
            this.GetSwapXY()?.A(boolean ? 1 : 0);
        }
        public bool GetFlipXFlag()
        {
            return (this.GetFlipX()?.b() ?? 0L) != 0;
        }
        public void SetFlipXFlag(bool boolean)
        {
            this.GetFlipX()?.A(boolean ? 1 : 0);
        }
        public bool GetFlipYFlag()
        {
            return (this.GetFlipY()?.b() ?? 0L) != 0;
        }
        public void SetFlipYFlag(bool boolean)
        {
            this.GetFlipY()?.A(boolean ? 1 : 0);
        }
        /// <summary>
        /// The type code "0031" goes to the base store. The defaults of 0 build an empty instance,
        /// such as the one A() returns.
        /// </summary>
        public PlotLogger(uint address = 0u, int length = 0) : base("0031", address, length)
        {
        }
        /// <summary>
        /// Factory hook for the base store. It returns a fresh, unparsed instance whose node fields
        /// stay null until Parse runs on it.
        /// </summary>
        public override global::Control.ConfigStore A()
        {
            return new PlotLogger();
        }
        public override bool Parse(byte[] data)
        {
            // The header at offset 0 supplies the value handed to base.B, before the record body
            // is read by A with an argument of 16.
            global::Foundation.Header header = new global::Foundation.Header(data, 0);
            base.B((uint)header.A());
            // Node references are refreshed only after a successful read. On failure the
            // previously cached nodes stay in place and false is returned.
            if (this.A(data, 16))
            {
                ApplyLogLabels();
                return true;
            }
            return false;
        }
        public override byte[] Serialize(uint address)
        {
            byte[] data = base.D();
            // The store's bytes are packed with the given address and a second argument of 0.
            return global::Datasets.A.ejb(address, 0u, data);
        }
        /// <summary>
        /// Resolves each label with B(label, false) and keeps the result only if it is a
        /// ConfigNode, so a missing or differently typed entry leaves that field null. The LOG_X
        /// labels go into the Y fields and the LOG_Y labels into the X fields, so GetLogX1Value
        /// reads the node labelled LOG_Y1.
        /// </summary>
        public void ApplyLogLabels()
        {
            this.SetLogY1(this.B("LOG_X1", false) as CheckFramework.ConfigNode);
            this.SetLogYN(this.B("LOG_XN", false) as CheckFramework.ConfigNode);
            this.SetLogX1(this.B("LOG_Y1", false) as CheckFramework.ConfigNode);
            this.SetLogXN(this.B("LOG_YN", false) as CheckFramework.ConfigNode);
            this.SetSwapXY(this.B("OUT_SWAP_XY", false) as CheckFramework.ConfigNode);
            this.SetFlipX(this.B("OUT_FLIP_X", false) as CheckFramework.ConfigNode);
            this.SetFlipY(this.B("OUT_FLIP_Y", false) as CheckFramework.ConfigNode);
        }
        /// <summary>
        /// Cached node references, null until ApplyLogLabels runs after a successful Parse.
        /// </summary>
        CheckFramework.ConfigNode logX1;

        CheckFramework.ConfigNode logXN;
        CheckFramework.ConfigNode logY1;
        CheckFramework.ConfigNode logYN;
        CheckFramework.ConfigNode swapXY;
        CheckFramework.ConfigNode flipX;
        CheckFramework.ConfigNode flipY;
    }
}
