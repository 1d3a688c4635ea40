/*
 * Wraps a configuration block as typed accessors for four integer log values and three
 * output-orientation flags. Parse reads the block header and items, then BindOptions looks up each
 * named item and caches it in a private field. The public getters and setters read and write
 * through those cached nodes. Until BindOptions has run, or when a lookup does not yield a
 * ConfigNode, getters return 0 or false and setters do nothing. Serialize writes the base body
 * back out with a block wrapper.
 */
using Control;
using Hardware.Layouts;

namespace CheckFramework
{
    class LogSettings : ConfigStore
    {
        /// <summary>
        /// Each cached handle is filled only by BindOptions and stays null when its item cannot be
        /// bound, which the accessors treat as 0 or false.
        /// </summary>
        private ConfigNode driveLogX1;
        private ConfigNode driveLogXn;
        private ConfigNode driveLogY1;
        private ConfigNode driveLogYn;
        private ConfigNode outSwapXy;
        private ConfigNode outFlipX;
        private ConfigNode outFlipY;
        [System.Runtime.CompilerServices.SpecialName]
        protected ConfigNode LogX1Node()
        {
            return driveLogX1;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetLogX1Node(ConfigNode S)
        {
            driveLogX1 = S;
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected ConfigNode LogXNNode()
        {
            return driveLogXn;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetLogXNNode(ConfigNode S)
        {
            driveLogXn = S;
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected ConfigNode LogY1Node()
        {
            return driveLogY1;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetLogY1Node(ConfigNode S)
        {
            driveLogY1 = S;
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected ConfigNode LogYNNode()
        {
            return driveLogYn;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetLogYNNode(ConfigNode S)
        {
            driveLogYn = S;
        }
        /// <summary>
        /// Reads the stored long and narrows it to int with a cast, so in the default unchecked
        /// context a value outside int range wraps instead of throwing; 0x100000005 would read as
        /// 5.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int LogX1Value()
        {
            return (int)(LogX1Node()?.GetValue() ?? 0L);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetLogX1Value(int d)
        {
            // The int is widened to long before storing, so negative values keep their sign; with
            // no bound node the write is dropped without any signal.
            LogX1Node()?.SetValue((long)d);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public int LogXNValue()
        {
            return (int)(LogXNNode()?.GetValue() ?? 0L);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetLogXNValue(int d)
        {
            LogXNNode()?.SetValue((long)d);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public int LogY1Value()
        {
            return (int)(LogY1Node()?.GetValue() ?? 0L);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetLogY1Value(int d)
        {
            LogY1Node()?.SetValue((long)d);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public int LogYNValue()
        {
            return (int)(LogYNNode()?.GetValue() ?? 0L);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetLogYNValue(int d)
        {
            LogYNNode()?.SetValue((long)d);
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected ConfigNode OutSwapXYNode()
        {
            return outSwapXy;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetOutSwapXYNode(ConfigNode S)
        {
            outSwapXy = S;
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected ConfigNode OutFlipXNode()
        {
            return outFlipX;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetOutFlipXNode(ConfigNode S)
        {
            outFlipX = S;
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected ConfigNode OutFlipYNode()
        {
            return outFlipY;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetOutFlipYNode(ConfigNode S)
        {
            outFlipY = S;
        }
        /// <summary>
        /// Any nonzero stored value reads as true, 2 as well as 1, and a missing node reads as
        /// false.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool OutSwapXY()
        {
            return (OutSwapXYNode()?.GetValue() ?? 0L) != 0L;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetOutSwapXY(bool T)
        {
            // Only 1 or 0 is written, so a stored 2 becomes 1 after a round trip through this
            // setter.
            OutSwapXYNode()?.SetValue((long)(T ? 1 : 0));
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool OutFlipX()
        {
            return (OutFlipXNode()?.GetValue() ?? 0L) != 0L;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetOutFlipX(bool T)
        {
            OutFlipXNode()?.SetValue((long)(T ? 1 : 0));
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool OutFlipY()
        {
            return (OutFlipYNode()?.GetValue() ?? 0L) != 0L;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetOutFlipY(bool T)
        {
            OutFlipYNode()?.SetValue((long)(T ? 1 : 0));
        }
        /// <summary>
        /// Construction binds no items; Parse must succeed, or BindOptions must run on parsed
        /// items, before the accessors return stored values.
        /// </summary>
        public LogSettings(uint n = 0, int s = 0) : base ("0032", n, s)
        {
        }
        /// <summary>
        /// Returns a fresh, unbound instance with n and s of 0 for callers that need a new store of
        /// this kind.
        /// </summary>
        public override ConfigStore Create()
        {
            return new LogSettings(0, 0);
        }
        public override bool Parse(byte[] n)
        {
            // The header is read from the start of the buffer and its version copied to the base
            // before any items are parsed.
            const int SourceOffset = 0;
            BlockHeader s = new BlockHeader(n, SourceOffset);
            base.SetVersion((uint)s.GetVersion());
            // Items start after a 16-byte header, and BindOptions runs only when item parsing
            // succeeds, so on failure the cached nodes keep whatever they held before.
            byte HeaderSize = 16;
            if (this.ParseItems(n, HeaderSize))
            {
                this.BindOptions();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Output is the body held by the base, wrapped by BlockWriter.Build with n passed through
        /// and 0 as its second argument; no field of this class is written directly.
        /// </summary>
        public override byte[] Serialize(uint n)
        {
            byte[] s = base.GetBody();
            return BlockWriter.Build(n, 0, s);
        }
        /// <summary>
        /// Must run after items are parsed. GetNode is called with false for each name, and the as
        /// cast turns any result that is not a ConfigNode into null instead of throwing.
        /// </summary>
        public void BindOptions()
        {
            // The LOG_X* names are bound to the X accessors, and the LOG_Y* names to the Y
            // accessors.
            this.SetLogX1Node((object)this.GetNode("LOG_X1", false) as ConfigNode);
            this.SetLogXNNode((object)this.GetNode("LOG_XN", false) as ConfigNode);
            this.SetLogY1Node((object)this.GetNode("LOG_Y1", false) as ConfigNode);
            this.SetLogYNNode((object)this.GetNode("LOG_YN", false) as ConfigNode);
            this.SetOutSwapXYNode((object)this.GetNode("OUT_SWAP_XY", false) as ConfigNode);
            this.SetOutFlipXNode((object)this.GetNode("OUT_FLIP_X", false) as ConfigNode);
            this.SetOutFlipYNode((object)this.GetNode("OUT_FLIP_Y", false) as ConfigNode);
        }
    }
}
